/*
 * Holds the Inspector-assigned toggles and brightness slider that UILobbyGraphicSetting fetches
 * with GetComponent in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 그래픽옵션 뷰 변수 스크립트
/// </summary>
public class UILobbyGraphicSettingVariable : MonoBehaviour
{
    public Toggle V_Toggle_ResolutionNative;
    public Toggle V_Toggle_ResolutionSD;
    public Toggle V_Toggle_ResolutionHD;
    public Toggle V_Toggle_ResolutionFHD;
    public Toggle V_Toggle_AnimationBlend;
    public Toggle V_Toggle_LowSpecMode;
    public Slider V_Slider_BrightnessSlider;
}
