/*
 * Drives the lobby graphics options panel. OnEnable copies the saved config and the device spec
 * into the toggles, resolution labels and brightness slider. Screen effect, resolution and
 * brightness edits are written to Global.config at once and applied through
 * Global.UpdatePlayerSettings. The low spec toggle is only checked on close: OnDisable either asks
 * for a restart, if it differs from the value captured at opening, or just saves the config file.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI 제비 화면 - 그래픽 옵션
/// </summary>
public class UILobbyGraphicSetting : UILobbyMonobehaviour
{
    /// <summary>
    /// Inspector references on the same GameObject, fetched in Awake; every other method assumes it
    /// is set.
    /// </summary>
    private UILobbyGraphicSettingVariable variable;

    /// <summary>
    /// Effective low spec state captured in OnEnable; the screen effect and resolution handlers
    /// ignore input while it is true, and OnDisable compares the toggle against it.
    /// </summary>
    private bool lowSpecMode;

    /// <summary>
    /// Label colors: mid grey for interactable controls, darker grey for disabled ones.
    /// </summary>
    private static readonly Color activeColor = new Color(0.5f, 0.5f, 0.5f, 1);
    private static readonly Color inactiveColor = new Color(0.25f, 0.25f, 0.25f, 1);

    /// <summary>
    /// Listeners are wired here, and Awake runs before OnEnable, so the isOn assignments in
    /// OnEnable already reach the handlers.
    /// </summary>
    private void Awake()
    {
        variable = GetComponent<UILobbyGraphicSettingVariable>();

        // 리스너 설정
        UIEventListenerUtil.SetToggleListener(variable.V_Toggle_LowSpecMode, OnValueChangedLowSpecMode);

        // 스크린 이펙트 설정	
        UIEventListenerUtil.SetToggleListener(variable.V_Toggle_AnimationBlend, OnValueChangedScreenEffect);

        // 화면 설정 
        UIEventListenerUtil.SetToggleListener(variable.V_Toggle_ResolutionNative, OnValueChangedResolution);
        UIEventListenerUtil.SetToggleListener(variable.V_Toggle_ResolutionSD, OnValueChangedResolution);
        UIEventListenerUtil.SetToggleListener(variable.V_Toggle_ResolutionHD, OnValueChangedResolution);
        UIEventListenerUtil.SetToggleListener(variable.V_Toggle_ResolutionFHD, OnValueChangedResolution);

        // 밝기 설정
        SetSliderListener(variable.V_Slider_BrightnessSlider);
    }

    /// <summary>
    /// Low spec counts as on when the config asks for it or the device spec is anything but
    /// FullSpec. Setting isOn below raises the Awake listeners whenever the value changes, so a
    /// restored resolution is written back and applied again.
    /// </summary>
    private void OnEnable()
    {
        // 설정 정보를 UI에 반영
        lowSpecMode = Global.config.lowSpecMode || Global.system.specs != SystemManager.SystemSpec.FullSpec;

        // Only FullSpec devices may change low spec mode; on any other spec the toggle shows on
        // and is greyed out.
        variable.V_Toggle_LowSpecMode.isOn = lowSpecMode;
        variable.V_Toggle_LowSpecMode.interactable = Global.system.specs == SystemManager.SystemSpec.FullSpec;
        variable.V_Toggle_LowSpecMode.GetComponentInChildren<Text>().color = variable.V_Toggle_LowSpecMode.interactable ? activeColor : inactiveColor;

        // Screen effect shows on only when config low spec is off and screenEffect is set; with
        // config low spec on it is off and locked.
        variable.V_Toggle_AnimationBlend.isOn = !Global.config.lowSpecMode && Global.config.screenEffect;
        variable.V_Toggle_AnimationBlend.interactable = !Global.config.lowSpecMode;
        variable.V_Toggle_AnimationBlend.GetComponentInChildren<Text>().color = variable.V_Toggle_AnimationBlend.interactable ? activeColor : inactiveColor;

        // In low spec mode the SD option is shown selected, whatever resolution is stored.
        if (lowSpecMode)
        {
            variable.V_Toggle_ResolutionSD.isOn = true;
        }
        else
        {
            switch ((Resolution)Global.config.resolution)
            {
                case Resolution.Native: variable.V_Toggle_ResolutionNative.isOn = true; break;
                case Resolution.SD: variable.V_Toggle_ResolutionSD.isOn = true; break;
                case Resolution.HD: variable.V_Toggle_ResolutionHD.isOn = true; break;
                case Resolution.FHD: variable.V_Toggle_ResolutionFHD.isOn = true; break;
            }
        }

        // Labels show the native size and, for the fixed heights 480, 720 and 1080, the width
        // Global.system.GetWidth returns for that height.
        variable.V_Toggle_ResolutionNative.GetComponentInChildren<Text>().text = $"{Global.strings.GetString("UI_SYSTEM_RESOLUTION_NATIVE")}({Global.system.originWidth}x{Global.system.originHeight})";
        variable.V_Toggle_ResolutionSD.GetComponentInChildren<Text>().text = $"SD ({Global.system.GetWidth(480)}x 480)";
        variable.V_Toggle_ResolutionHD.GetComponentInChildren<Text>().text = $"HD ({Global.system.GetWidth(720)}x 720)";
        variable.V_Toggle_ResolutionFHD.GetComponentInChildren<Text>().text = $"FHD ({Global.system.GetWidth(1080)}x 1080)";

        variable.V_Toggle_ResolutionNative.interactable = !Global.config.lowSpecMode;
        // An option is offered only if the original height reaches it: with originHeight 720,
        // Native, SD and HD are enabled and FHD is greyed out.
        variable.V_Toggle_ResolutionSD.interactable = !Global.config.lowSpecMode && Global.system.originHeight >= 480;
        variable.V_Toggle_ResolutionHD.interactable = !Global.config.lowSpecMode && Global.system.originHeight >= 720;
        variable.V_Toggle_ResolutionFHD.interactable = !Global.config.lowSpecMode && Global.system.originHeight >= 1080;

        variable.V_Toggle_ResolutionNative.GetComponentInChildren<Text>().color = variable.V_Toggle_ResolutionNative.interactable ? activeColor : inactiveColor;
        variable.V_Toggle_ResolutionSD.GetComponentInChildren<Text>().color = variable.V_Toggle_ResolutionSD.interactable ? activeColor : inactiveColor;
        variable.V_Toggle_ResolutionHD.GetComponentInChildren<Text>().color = variable.V_Toggle_ResolutionHD.interactable ? activeColor : inactiveColor;
        variable.V_Toggle_ResolutionFHD.GetComponentInChildren<Text>().color = variable.V_Toggle_ResolutionFHD.interactable ? activeColor : inactiveColor;

        // Brightness is adjustable only while screen effects are on, matching what
        // OnValueChangedScreenEffect does when that toggle flips.
        variable.V_Slider_BrightnessSlider.interactable = !Global.config.lowSpecMode && Global.config.screenEffect;
        variable.V_Slider_BrightnessSlider.value = Global.config.gamma;
    }

    private void OnDisable()
    {
        // A changed low spec toggle needs a restart, so the popup handles saving and applying it;
        // otherwise the config is saved straight away.
        if (variable.V_Toggle_LowSpecMode.isOn != lowSpecMode)
        {
            // 로우 스펙 모드 적용은 재실행하여 적용
            ShowRestartPopup();
        }
        else
        {
            SaveConfig();
        }
    }

    protected void OnValueChangedLowSpecMode(Toggle toggle, bool value)
    {
    }

    /// <summary>
    /// Stores the flag, locks or unlocks the brightness slider to match, and applies the settings
    /// immediately.
    /// </summary>
    protected void OnValueChangedScreenEffect(Toggle toggle, bool value)
    {
        if (lowSpecMode) return;

        if (toggle == variable.V_Toggle_AnimationBlend)
        {
            Global.config.screenEffect = value;
            variable.V_Slider_BrightnessSlider.interactable = value;
            Global.UpdatePlayerSettings();
        }
    }

    /// <summary>
    /// Both the toggle switched on and any switched off report here; only the on event writes the
    /// chosen Resolution before applying settings.
    /// </summary>
    protected void OnValueChangedResolution(Toggle toggle, bool value)
    {
        if (lowSpecMode) return;

        if (value)
        {
            if (toggle == variable.V_Toggle_ResolutionNative)
            {
                Global.config.resolution = (int)Resolution.Native;
            }

            if (toggle == variable.V_Toggle_ResolutionSD)
            {
                Global.config.resolution = (int)Resolution.SD;
            }
            else if (toggle == variable.V_Toggle_ResolutionHD)
            {
                Global.config.resolution = (int)Resolution.HD;
            }
            else if (toggle == variable.V_Toggle_ResolutionFHD)
            {
                Global.config.resolution = (int)Resolution.FHD;
            }

            Global.UpdatePlayerSettings();
        }
    }

    /// <summary>
    /// Each brightness change updates gamma and applies it at once; it reaches the file only when
    /// the panel closes.
    /// </summary>
    protected override void OnValueChangedSlider(Slider slider, float value)
    {
        Global.config.gamma = value;
        Global.UpdatePlayerSettings();
    }

    /// <summary>
    /// 그래픽 옵션 변경 재실행 팝업 표시
    /// </summary>
    private void ShowRestartPopup()
    {
        // Confirm copies the low spec toggle into the config, saves and quits; cancel saves the
        // other edits but leaves config.lowSpecMode unchanged, so the toggle shows the stored
        // state the next time the panel opens.
        Singleton<PopupManager>.Instance.Generate<UIPopupAlert>()
            .SetTitle()
            .SetMessage(Global.strings.GetString("UI_SYSTEM_GRAPHICS_RESET_POPUP"))
            .SetPositiveListener(Global.strings.GetString("COMFIRM"), () =>
            {
                Global.config.lowSpecMode = variable.V_Toggle_LowSpecMode.isOn;
                SaveConfig();
                CommonUtil.QuitGame();
            })
            .SetNegativeListener(Global.strings.GetString("CANCEL"), () =>
            {
                SaveConfig();
            })
            .Show();
    }

    /// <summary>
    /// 설정 파일 저장
    /// </summary>
    private void SaveConfig()
    {
        Global.config.Save(Application.persistentDataPath + "/config.dat");
    }
}
