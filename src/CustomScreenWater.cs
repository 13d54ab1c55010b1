/*
 * Builds a material from shaderRGB, loads it with three textures plus speed and intensity values,
 * and assigns it to rawImage so the UI image draws with it. The component disables itself when
 * image effects are unsupported, or when the shader is missing or unsupported.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomScreenWater : MonoBehaviour
{
    public Shader shaderRGB = null;
    private Material m_MaterialRGB = null;

    public Texture2D WaterFlows;
    public Texture2D WaterMask;
    public Texture2D WetScreen;
    public RawImage rawImage;

    public float Speed = 0.5f;
    public float Intens = 0.5f;

    protected void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }

        if (shaderRGB == null)
        {
            enabled = false;
            return;
        }
        else if (!shaderRGB.isSupported)
        {
            enabled = false;
            return;
        }
        Material mat = material;
        mat.SetTexture("_Splat", WaterFlows);
        mat.SetTexture("_Flow", WaterMask);
        mat.SetTexture("_Water", WetScreen);

        // Speed and Intens are copied only once, in Start, so later changes to these fields do not
        // reach the material.
        mat.SetFloat("_Speed", Speed);
        mat.SetFloat("_Intens", Intens);

        rawImage.material = mat;
    }

    // Main material used by effect
    protected Material material
    {
        // Created on first access and flagged HideAndDontSave, so it is neither shown in the
        // hierarchy nor saved with the scene.
        get
        {
            if (m_MaterialRGB == null)
            {
                m_MaterialRGB = new Material(shaderRGB);
                m_MaterialRGB.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_MaterialRGB;
        }
    }
}
