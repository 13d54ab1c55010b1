// Stand-in for the camera image effect CC_Levels (levels correction of the rendered image): it
// only holds the output black levels (0..255) that the cameras set from the gamma option.
using UnityEngine;

public class CC_Levels : MonoBehaviour
{
    public float outputMinR = 0f;
    public float outputMinG = 0f;
    public float outputMinB = 0f;
}
