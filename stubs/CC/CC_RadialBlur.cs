// Stand-in for the camera image effect CC_RadialBlur (radial blur of the rendered image): it only
// holds the blur amount and its centre in viewport units, which the cameras drive.
using UnityEngine;

public class CC_RadialBlur : MonoBehaviour
{
    public float amount = 0.1f;

    // A field, not a property: callers write center.x and center.y in place.
    public Vector2 center = new Vector2(0.5f, 0.5f);
}
