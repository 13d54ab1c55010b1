/*
 * Shows the particle camera's render target on this RawImage, re-reading targetTexture every
 * LateUpdate so a replaced texture is picked up.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class ParticleLayer : MonoBehaviour
{
    [SerializeField]
    private Camera _particleCamera;
    private RawImage _particleImage;

    void Awake()
    {
        _particleImage = GetComponent<RawImage>();
        _particleImage.enabled = true;
    }

    void LateUpdate()
    {
		_particleImage.texture = _particleCamera.targetTexture;
    }
}
