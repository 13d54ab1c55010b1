// Stand-in for the camera image effect CameraFilterPack_Oculus_NightVision3 (a night-vision look
// of the rendered image): it holds nothing; the CCTV mode switches it on and off (enabled).
using UnityEngine;

public class CameraFilterPack_Oculus_NightVision3 : MonoBehaviour
{
}
