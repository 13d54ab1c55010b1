/*
 * Holds five toggles, a back button and a five-slot toggle array, and wires UI events to handlers.
 * Each helper clears the control's runtime listeners and adds one lambda that forwards the control
 * itself along with the event value. Because earlier runtime listeners are removed first, calling
 * a helper again replaces the handler instead of adding a second.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbyLoadVariable : MonoBehaviour, UIVariable
{
    public Toggle V_Toggle_BTNClickEvent1;
    public Toggle V_Toggle_BTNClickEvent4;
    public Toggle V_Toggle_BTNClickEvent2;
    public Toggle V_Toggle_BTNClickEvent3;
    public Toggle V_Toggle_BTNClickEvent0;
    public Button V_Button_back;

    /// <summary>
    /// Sized for five entries; the elements come from the Inspector, so unset slots stay null.
    /// </summary>
    public Toggle[] toggles = new Toggle[5];

    public void SetButtonListener(Button button, OnClickButton listener)
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(()=> listener(button));
    }

    public void SetToggleListener(Toggle toggle, OnValueChangedToggle listener)
    {
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener((value)=>listener(toggle, value));
    }

    public void SetSliderListener(Slider slider, OnValueChangedSlider listener)
    {
        slider.onValueChanged.RemoveAllListeners();
        slider.onValueChanged.AddListener((value)=> listener(slider, value));
    }

    public delegate void OnClickButton(Button button);
    public delegate void OnValueChangedToggle(Toggle toggle, bool value);
    public delegate void OnValueChangedSlider(Slider slider, float value);
}
