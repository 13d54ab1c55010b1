/*
 * Static helpers that swap a UI control's runtime listeners for one wrapper that passes the
 * control itself to a typed callback. One handler can then serve many buttons, toggles or sliders
 * and tell them apart by reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEventListenerUtil : MonoBehaviour
{
	public delegate void OnClickButton(Button button);

	public delegate void OnValueChangedToggle(Toggle toggle, bool value);

	public delegate void OnValueChangedSlider(Slider slider, float value);

	public static void SetButtonListener(Button button, OnClickButton listener)
	{
		// Clearing first means calling this again replaces the runtime handler rather than
		// stacking a second one.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(delegate
		{
			listener(button);
		});
	}

	public static void SetToggleListener(Toggle toggle, OnValueChangedToggle listener)
	{
		toggle.onValueChanged.RemoveAllListeners();
		toggle.onValueChanged.AddListener(delegate(bool value)
		{
			listener(toggle, value);
		});
	}

	public static void SetSliderListener(Slider slider, OnValueChangedSlider listener)
	{
		slider.onValueChanged.RemoveAllListeners();
		slider.onValueChanged.AddListener(delegate(float value)
		{
			listener(slider, value);
		});
	}
}
