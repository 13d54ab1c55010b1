/*
 * Binds the sound and music toggles and the music-volume slider to Global.config. OnEnable copies
 * the stored values into the controls, each change writes straight back to config, and OnDisable
 * saves config to config.dat under the persistent data path.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbySoundSetting : UILobbyMonobehaviour
{
    private UILobbySoundSettingVariable variable;

    void Awake()
    {
        variable = GetComponent<UILobbySoundSettingVariable>();

        SetToggleListener(variable.V_Toggle_EnableSound);
        SetToggleListener(variable.V_Toggle_EnableMusic);
        SetSliderListener(variable.V_Slider_MusicVolumeSlider);
    }

    void OnEnable()
    {
        variable.V_Toggle_EnableSound.isOn = Global.config.enableSound;
        variable.V_Toggle_EnableMusic.isOn = Global.config.enableMusic;
        // Assigning these raises onValueChanged when a value differs, which only writes the same
        // value back to config.
        variable.V_Slider_MusicVolumeSlider.value = Global.config.musicVolume;
    }

    void OnDisable()
    {
        Global.config.Save(Application.persistentDataPath + "/config.dat");
    }

    protected override void OnValueChangedToggle(Toggle toggle, bool value)
    {
        if (toggle == variable.V_Toggle_EnableSound)
        {
            Global.config.enableSound = value;
        }
        else if(toggle == variable.V_Toggle_EnableMusic)
        {
            Global.config.enableMusic = value;
        }
    }

    protected override void OnValueChangedSlider(Slider slider, float value)
    {
        // Any slider event sets music volume; only one slider is registered.
        Global.config.musicVolume = value;
    }
}
