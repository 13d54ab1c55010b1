/*
 * Binds an options screen to Global.config in both directions. OnEnable copies config values into
 * the toggles and sliders. While enabled, Update reads every control back into the config each
 * frame and calls Global.UpdatePlayerSettings. OnDisable saves the config to config.dat under the
 * persistent data path. Several numeric settings are shown as single toggles, so the mappings in
 * UpdateUI and ApplyToConfig must stay matched.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionInterfaceBehaviour : MonoBehaviour
{
    // 언어
    public Toggle[] languages;

    // 조작방식
    public Toggle[] controlTypes;

    // 시야감도 슬라이드 
    public Slider sightSensitivity;

    // 화질 { true : 고화질, false : 저화질 }
    public Toggle highQualityTexture;
    public Toggle antiAliasing;
    public Toggle anisotropicFiltering;
    public Toggle animationBlend;
    public Toggle screenEffect;

    // 화면 F/X
    public Slider gamma;

    // 효과음
    public Toggle enableSound;

    // 음악
    public Toggle enableMusic;
    public Slider musicVolume;


    void OnEnable()
    {
        UpdateUI();
    }


    void OnDisable()
    {
        Global.config.Save(Application.persistentDataPath + "/config.dat");
    }


    public void UpdateUI()
    {
        languages[Global.config.language].isOn = true;
        controlTypes[Global.config.controlType].isOn = true;
        // Inverse of the mapping in ApplyToConfig. Sensitivity 0.5 to 1 maps to slider 0 to 0.5
        // through (s - 0.5) / s, and 1 to 2 maps to slider 0.5 to 1 through s / 2. For example,
        // 0.8 gives 0.375, which maps back to 0.5 / 0.625 = 0.8.
        sightSensitivity.value = Global.config.controlSensitivity < 1.0f ? (Global.config.controlSensitivity - 0.5f) / Global.config.controlSensitivity : Global.config.controlSensitivity * 0.5f;

        highQualityTexture.isOn
        = (Global.config.textureQuality == 0) ? true : false;

        antiAliasing.isOn = (Global.config.antiAliasing > 1) ? true : false;

        anisotropicFiltering.isOn
        = (Global.config.anisotropicFiltering > 0) ? true : false;

        animationBlend.isOn = (Global.config.blendWeights > 2) ? true : false;

        screenEffect.isOn = Global.config.screenEffect;

        gamma.value = Global.config.gamma;

        enableSound.isOn = Global.config.enableSound;
        enableMusic.isOn = Global.config.enableMusic;
        musicVolume.value = Global.config.musicVolume;
    }


    public void ApplyToConfig()
    {
        // 언어
        for (int i = 0; i < languages.Length; i++)
        {
            // If several toggles are on, the last one in array order wins; if none is on, the
            // stored language is kept.
            if (languages[i].isOn) { Global.config.language = i; }
        }

        // 조작방식
        for (int i = 0; i < controlTypes.Length; i++)
        {
            if (controlTypes[i].isOn) { Global.config.controlType = i; }
        }

        // 시야감도
        Global.config.controlSensitivity = sightSensitivity.value < 0.5f ? 0.5f / (1.0f - sightSensitivity.value) : sightSensitivity.value * 2.0f;

        // 화질
        Global.config.textureQuality
        = highQualityTexture.isOn
            ? 0 : 1;

        // Written values must meet the tests in UpdateUI: 2 passes antiAliasing > 1 and 1 fails
        // it, so reopening the screen shows the same toggle state.
        Global.config.antiAliasing = antiAliasing.isOn ? 2 : 1;

        Global.config.anisotropicFiltering
        = anisotropicFiltering.isOn
            ? 1 : 0;

        Global.config.blendWeights = animationBlend.isOn ? 4 : 2;

        Global.config.screenEffect = screenEffect.isOn;
        Global.config.gamma = gamma.value;

        // 소리
        Global.config.enableSound = enableSound.isOn;

        // 음악
        Global.config.enableMusic = enableMusic.isOn;
        Global.config.musicVolume = musicVolume.value;
    }


    void Update()
    {
        ApplyToConfig();
        Global.UpdatePlayerSettings();
    }
}
