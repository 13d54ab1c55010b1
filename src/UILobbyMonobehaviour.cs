/*
 * Base class for lobby screens. Subclasses register their controls with the Set*Listener methods,
 * each of which drops the control's runtime listeners and routes its event to the matching virtual
 * handler. The control is passed along, so one override can branch on which control fired; the
 * handlers here do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbyMonobehaviour : MonoBehaviour
{
    protected virtual void SetButtonListener(Button button)
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => OnClickButton(button));
    }

    protected virtual void SetToggleListener(Toggle toggle)
    {
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener((value) => OnValueChangedToggle(toggle, value));
    }

    protected virtual void SetSliderListener(Slider slider)
    {
        slider.onValueChanged.RemoveAllListeners();
        slider.onValueChanged.AddListener((value) => OnValueChangedSlider(slider, value));
    }

    protected virtual void OnClickButton(Button button)
    {

    }

    protected virtual void OnValueChangedToggle(Toggle toggle, bool value)
    {

    }

    protected virtual void OnValueChangedSlider(Slider slider, float value)
    {

    }
}
