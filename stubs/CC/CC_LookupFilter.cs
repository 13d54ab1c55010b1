// Stand-in for the camera image effect CC_LookupFilter (colour grading of the rendered image
// through a lookup texture): it only holds the blend amount (0..1) that the white-out drives.
using UnityEngine;

public class CC_LookupFilter : MonoBehaviour
{
    public float amount = 1f;
}
