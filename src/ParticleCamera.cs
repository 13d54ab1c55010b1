using UnityEngine;

/// <summary>
/// Renders this camera into a half-size texture for a RawImage to show, at a quarter of the pixel
/// cost.
/// </summary>
[RequireComponent(typeof(Camera))]
public class ParticleCamera : MonoBehaviour
{
    private RenderTexture _renderTexture;

    void Awake()
    {
        // Create a render texture at half of the screen's current dimensions.
		_renderTexture = new RenderTexture(Screen.width/2, Screen.height/2, 16);
        GetComponent<Camera>().targetTexture = _renderTexture;
		StartCoroutine(RenderParticles());
    }

    void Start()
    {
    }

    void OnDestroy()
    {
        // The texture is not freed with the camera.
        Destroy(_renderTexture);
    }

    System.Collections.IEnumerator RenderParticles()
    {
        while (true)
        {
            RenderTexture currentRT = RenderTexture.active;
            RenderTexture.active = GetComponent<Camera>().targetTexture;

            GetComponent<Camera>().Render();

            // Restores the caller's active target so other rendering is unaffected.
            RenderTexture.active = currentRT;

            yield return new WaitForEndOfFrame();
        }
    }
}
