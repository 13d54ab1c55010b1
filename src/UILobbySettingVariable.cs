/*
 * Holds the settings toggles and back button, plus a five-slot toggles array that UILobbySetting
 * loops over by index. Each listener helper clears the control's runtime listeners and adds one
 * lambda that forwards the control and its new value. Registering again therefore replaces the
 * handler rather than stacking a second one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbySettingVariable : MonoBehaviour, UIVariable
{
    public Toggle V_Toggle_control;
    public Toggle V_Toggle_language;
    public Toggle V_Toggle_game;
    public Button V_Button_back;
	public Toggle V_Toggle_graphic;
	public Toggle V_Toggle_sound;

	public Toggle[] toggles = new Toggle[5];

    public void SetButtonListener(Button button, OnClickButton listener)
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => listener(button));
    }

    public void SetToggleListener(Toggle toggle, OnValueChangedToggle listener)
    {
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener((value) => listener(toggle, value));
    }

    public void SetSliderListener(Slider slider, OnValueChangedSlider listener)
    {
        slider.onValueChanged.RemoveAllListeners();
        slider.onValueChanged.AddListener((value) => listener(slider, value));
    }

    public delegate void OnClickButton(Button button);
    public delegate void OnValueChangedToggle(Toggle toggle, bool value);
    public delegate void OnValueChangedSlider(Slider slider, float value);
}
