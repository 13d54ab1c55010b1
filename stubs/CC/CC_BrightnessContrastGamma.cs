// Stand-in for the camera image effect CC_BrightnessContrastGamma (brightness, contrast and gamma
// of the rendered image): it only holds the brightness that the options slider sets.
using UnityEngine;

public class CC_BrightnessContrastGamma : MonoBehaviour
{
    public float brightness = 0f;
}
