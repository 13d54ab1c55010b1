/*
 * In VR mode, copies the pose of whichever game camera is enabled onto this camera each frame,
 * preferring the main camera over the point camera.
 */
using UnityEngine;

// VR再生時かどうかを見て、BeingVRCameraのメインカメラならば、
// 起動カメラである作品側カメラor宝箱開封演出カメラの位置情報にトレースする.
// （monoOculusでのCenterEyeAnchorが示す位置情報になるようにトレースする.）.
public class VRCameraBehaviour : MonoBehaviour
{
    [HideInInspector]
    public new Transform transform;

    [HideInInspector]
    public new Camera camera;

    void Awake()
    {
        // These fields hide the inherited transform and camera members with the cached components.
        transform = GetComponent<Transform>();
        camera = GetComponent<Camera>();
    }

	void LateUpdate()
	{
        // インスタンスが存在すること前提.
        if (GameManager.instance != null && GameManager.instance.isVRMode)
        {
            // If neither camera is enabled, this camera keeps the last pose it copied.
            if (GameManager.instance.mainCamera.camera.enabled)
            {
                transform.position = GameManager.instance.mainCamera.transform.position;
                transform.rotation = GameManager.instance.mainCamera.transform.rotation;
            }
            else if (GameManager.instance.pointCamera.camera.enabled)
            {
                transform.position = GameManager.instance.pointCamera.transform.position;
                transform.rotation = GameManager.instance.pointCamera.transform.rotation;
            }
        }
	}
}
