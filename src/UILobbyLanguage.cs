/*
 * Lets the player pick a text language and a voice language without changing Global.config until a
 * restart is accepted. OnEnable ticks the toggles that match the config and resets the pending
 * language and voice fields. The toggle handlers update those fields and flag whether each differs
 * from the config. OnDisable, or the reset button, opens a restart popup: confirm writes only the
 * flagged values, saves the config file and quits, while cancel leaves the config untouched.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI 제비 화면 - 언어 선택
/// </summary>
public class UILobbyLanguage : MonoBehaviour
{
    private UILobbyLanguageVariable variable;

    /// <summary>
    /// True while the pending value differs from the stored config; recomputed on every selection,
    /// so choosing the stored language again clears it.
    /// </summary>
    private bool isChangedLanguage;
    private bool isChangedVoice;

    /// <summary>
    /// Pending Language values as ints, the same encoding Global.config uses.
    /// </summary>
    private int language;
    private int voice;

    private void Awake()
    {
        variable = GetComponent<UILobbyLanguageVariable>();

        // View에 체크 이벤트 설정
        UIEventListenerUtil.SetToggleListener(variable.V_Korean, OnValueChangedToggle);
        UIEventListenerUtil.SetToggleListener(variable.V_English, OnValueChangedToggle);
        UIEventListenerUtil.SetToggleListener(variable.V_French, OnValueChangedToggle);
        UIEventListenerUtil.SetToggleListener(variable.V_German, OnValueChangedToggle);
        UIEventListenerUtil.SetToggleListener(variable.V_Japanese, OnValueChangedToggle);
        UIEventListenerUtil.SetToggleListener(variable.V_Spanish, OnValueChangedToggle);
        UIEventListenerUtil.SetToggleListener(variable.V_Italian, OnValueChangedToggle);
        UIEventListenerUtil.SetToggleListener(variable.V_ChineseSimplified, OnValueChangedToggle);
        UIEventListenerUtil.SetToggleListener(variable.V_ChineseTraditional, OnValueChangedToggle);
        UIEventListenerUtil.SetToggleListener(variable.V_Russian, OnValueChangedToggle);
        UIEventListenerUtil.SetToggleListener(variable.V_VoiceKorean, OnValueChangedToggleVoice);
        UIEventListenerUtil.SetToggleListener(variable.V_VoiceEnglish, OnValueChangedToggleVoice);
    }

    /// <summary>
    /// Only an unsaved change prompts a restart; closing with nothing changed does nothing.
    /// </summary>
    private void OnDisable()
    {
        if (isChangedLanguage || isChangedVoice)
        {
            ShowpRestartPopup();
        }
    }

    /// <summary>
    /// Resets the toggles and, through their callbacks, the pending values and change flags from
    /// the config.
    /// </summary>
    private void OnEnable()
    {
        UpdateLanguageUI();
        UpdateVoiceToggleUI();
    }

    /// <summary>
    /// 언어 변경
    /// </summary>
    /// <param name="toggle"></param>
    /// <param name="value"></param>
    public void OnValueChangedToggle(Toggle toggle, bool value)
    {
        // Toggles switching off also report here; only the newly selected one counts.
        if (!value) return;

        if (toggle == variable.V_Korean)
        {
            language = (int)Language.Korean;
        }
        else if (toggle == variable.V_English)
        {
            language = (int)Language.English;
        }
        else if (toggle == variable.V_French)
        {
            language = (int)Language.French;
        }
        else if (toggle == variable.V_German)
        {
            language = (int)Language.German;
        }
        else if (toggle == variable.V_Japanese)
        {
            language = (int)Language.Japanese;
        }
        else if (toggle == variable.V_Spanish)
        {
            language = (int)Language.Spanish;
        }
        else if (toggle == variable.V_Italian)
        {
            language = (int)Language.Italian;
        }
        else if (toggle == variable.V_ChineseSimplified)
        {
            language = (int)Language.ChineseSimplified;
        }
        else if (toggle == variable.V_ChineseTraditional)
        {
            language = (int)Language.ChineseTraditional;
        }
        else if (toggle == variable.V_Russian)
        {
            language = (int)Language.Russian;
        }

        // Example: the config language is Korean and English is picked, so the flag becomes true;
        // picking Korean again sets it back to false.
        isChangedLanguage = Global.config.language != language;
    }

    /// <summary>
    /// 음성 변경
    /// </summary>
    /// <param name="toggle"></param>
    /// <param name="value"></param>
    public void OnValueChangedToggleVoice(Toggle toggle, bool value)
    {
        if (!value) return;

        if (toggle == variable.V_VoiceKorean)
        {
            voice = (int)Language.Korean;
        }
        else if (toggle == variable.V_VoiceEnglish)
        {
            voice = (int)Language.English;
        }

        // Same comparison as for the text language, made against config.voice.
        isChangedVoice = Global.config.voice != voice;
    }

    /// <summary>
    /// 언어 변경 알림
    /// </summary>
    /// <param name="button"></param>
    public void OnClickReset(Button button)
    {
        // Shows the popup whether or not anything changed; confirming with no change still saves
        // and quits.
        ShowpRestartPopup();
    }

    /// <summary>
    /// 앱 재시작 안내 팝업
    /// </summary>
    private void ShowpRestartPopup()
    {
        // Confirm stores the pending choices and quits so they take effect on the next start;
        // cancel returns without touching the config or the flags.
        Singleton<PopupManager>.Instance.Generate<UIPopupAlert>()
            .SetTitle()
            .SetMessage(Global.strings.GetString("UI_SYSTEM_LANGUAGE_RESET_POPUP"))
            .SetPositiveListener(Global.strings.GetString("COMFIRM"), () =>
            {
                SaveConfig();
                CommonUtil.QuitGame();
            })
            .SetNegativeListener(Global.strings.GetString("CANCEL"), () =>
            {
                return;
            })
            .Show();
    }

    private void SaveConfig()
    {
        // Only flagged values are copied, then the whole config is written to config.dat under
        // Application.persistentDataPath, the same file the graphics screen saves.
        if (isChangedVoice)
        {
            Global.config.voice = voice;
        }

        if (isChangedLanguage)
        {
            Global.config.language = language;
        }
        Global.config.Save(Application.persistentDataPath + "/config.dat");
    }

    /// <summary>
    /// Event callback that re-syncs the voice toggles with the config.
    /// </summary>
    public void OnRemoveSoundResources(EventObject e)
    {
        UpdateVoiceToggleUI();
    }

    private void UpdateLanguageUI()
    {
        // Clearing every toggle first makes the later isOn = true a real change, so
        // OnValueChangedToggle runs for it and recomputes isChangedLanguage as false.
        variable.V_Korean.isOn = false;
        variable.V_English.isOn = false;
        variable.V_French.isOn = false;
        variable.V_German.isOn = false;
        variable.V_Japanese.isOn = false;
        variable.V_Spanish.isOn = false;
        variable.V_Italian.isOn = false;
        variable.V_ChineseSimplified.isOn = false;
        variable.V_ChineseTraditional.isOn = false;
        variable.V_Russian.isOn = false;

        switch (((Language)Global.config.language))
        {
            case Language.Korean:
                variable.V_Korean.isOn = true;
                break;
            case Language.English:
                variable.V_English.isOn = true;
                break;
            case Language.French:
                variable.V_French.isOn = true;
                break;
            case Language.German:
                variable.V_German.isOn = true;
                break;
            case Language.Japanese:
                variable.V_Japanese.isOn = true;
                break;
            case Language.Spanish:
                variable.V_Spanish.isOn = true;
                break;
            case Language.Italian:
                variable.V_Italian.isOn = true;
                break;
            case Language.ChineseSimplified:
                variable.V_ChineseSimplified.isOn = true;
                break;
            case Language.ChineseTraditional:
                variable.V_ChineseTraditional.isOn = true;
                break;
            case Language.Russian:
                variable.V_Russian.isOn = true;
                break;
        }

        // Also set directly, since a stored value outside these cases turns no toggle on and
        // raises no callback.
        language = Global.config.language;
    }

    private void UpdateVoiceToggleUI()
    {
        // Same reset as for languages; only Korean and English voices have toggles, so any other
        // stored voice leaves both off.
        variable.V_VoiceKorean.isOn = false;
        variable.V_VoiceEnglish.isOn = false;

        switch (((Language)Global.config.voice))
        {
            case Language.Korean:
                variable.V_VoiceKorean.isOn = true;
                break;
            case Language.English:
                variable.V_VoiceEnglish.isOn = true;
                break;
        }

        voice = Global.config.voice;
    }
}
