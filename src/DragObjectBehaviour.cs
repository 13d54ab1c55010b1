using UnityEngine;

/// <summary>
/// A physics object the player can push with a finger (tag "DragObject"). TouchPanelBehaviour
/// picks it and calls DragObject with each drag step.
/// </summary>
public class DragObjectBehaviour : MonoBehaviour
{
    private Rigidbody rigidBody;

    void Awake()
    {
        rigidBody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Pushes the body at the touched point, so an off-centre push also turns it. Once the finger
    /// has slid off the object (touched false) the drag no longer moves it.
    /// </summary>
    public void DragObject(bool touched, Vector3 velocity, Vector3 point)
    {
        if (touched == false || rigidBody == null)
        {
            return;
        }

        // The drag step is already a velocity, so it is added regardless of the body's mass.
        rigidBody.AddForceAtPosition(velocity, point, ForceMode.VelocityChange);
    }
}
