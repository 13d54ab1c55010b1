/*
 * Gives a character's bone node a kinematic Rigidbody and a tiny sphere collider, and drives an
 * optional light. The light's color eases toward the color of the zone held by the parent
 * CharacterBehaviour, or back to its starting color. The light can also be turned to face the
 * camera horizontally. Start records the light's starting rotation and color, and OnDisable
 * restores them.
 */
using UnityEngine;

public class CharacterRootNodeBehaviour : MonoBehaviour 
{
    [HideInInspector]
    public CharacterBehaviour charBehaviour { get; private set; }
    public Light charLight;
    public bool charLightTowardCamera;
    Quaternion charLightRotation = Quaternion.identity;
    Color charLightColor = Color.white;

    void OnDisable()
    {
        if (charLight != null)
        {
            charLight.transform.localRotation = charLightRotation;
            charLight.color = charLightColor;
        }
    }
    
    void Start()
    {
        charBehaviour = GetComponentInParent<CharacterBehaviour>();

        // A kinematic body lets physics report contacts for the node without moving it, and the
        // 0.001 radius keeps the collider almost a point.
        Rigidbody rigidBody = gameObject.AddComponent<Rigidbody>();
        if (rigidBody != null)
        {
            rigidBody.isKinematic = true;
        }

        SphereCollider sphereCollider = gameObject.AddComponent<SphereCollider>();
        if (sphereCollider != null)
        {
            sphereCollider.radius = 0.001f;
        }

        if (charLight != null)
        {
            charLightRotation = charLight.transform.localRotation;
            charLightColor = charLight.color;
        }
    }



    void Update()
    {
        if (charLight != null && charBehaviour != null)
        {
            // Lerping by deltaTime * 3 closes about 5 percent of the remaining gap per frame at 60
            // frames per second.
            charLight.color = Color.Lerp(charLight.color, (charBehaviour.zoneTrigger != null && charBehaviour.zoneTrigger.lightController != null) ? charBehaviour.zoneTrigger.lightController.GetCurrentColor() : charLightColor, Time.deltaTime * 3.0f);
        }

        if (charLight != null && charLightTowardCamera && GameManager.currentCamera != null)
        {
            Vector3 lookDirection = GameManager.currentCamera.transform.position - transform.position;

            // A camera straight above or below gives a zero horizontal direction, which
            // LookRotation cannot use, so the camera's forward is used instead.
            if (lookDirection.x == 0.0f && lookDirection.z == 0.0f)
            {
                lookDirection = GameManager.currentCamera.transform.forward;
            }
            
            lookDirection.y = 0.0f;
            // The recorded local rotation is applied as an offset on top of the camera-facing yaw.
            charLight.transform.rotation = Quaternion.LookRotation(lookDirection) * charLightRotation;
        }
    }

    public void SetZoneTrigger(ZoneTriggerBehaviour zoneTrigger)
    {
        // Before Start has run, charBehaviour is null and the call does nothing.
        if (charBehaviour != null)
        {
            charBehaviour.zoneTrigger = zoneTrigger;
        }
    }

    public ZoneTriggerBehaviour GetZoneTrigger()
    {
        if (charBehaviour != null)
        {
            return charBehaviour.zoneTrigger;
        }

        return null;
    }
}
