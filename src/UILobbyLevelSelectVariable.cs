/*
 * Holds the level select controls plus helpers that hook a Button, Toggle or Slider event to a
 * callback that also receives the control, so one handler can serve many controls.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbyLevelSelectVariable : MonoBehaviour, UIVariable
{
	public delegate void OnClickButton(Button button);
	public delegate void OnValueChangedSlider(Slider slider, float value);
	public delegate void OnValueChangedToggle(Toggle toggle, bool value);

	public Toggle V_Toggle_BTNClickEvent2;
	public Toggle V_Toggle_BTNClickEventB2;
	public Toggle V_Toggle_BTNClickEvent1;
	public Toggle V_Toggle_BTNClickEvent0;
	public Image V_Image_Item;
	public Button V_Button_Button;
	public Toggle V_Toggle_BTNClickEvent3;

	/// <summary>
	/// UILobbyLevelSelect wires and resets every entry, so each slot must hold a toggle.
	/// </summary>
	public Toggle[] toggles = new Toggle[5];

	public void SetButtonListener(Button button, OnClickButton listener)
	{
		// RemoveAllListeners clears earlier script-added listeners, so calling a helper again
		// replaces the callback instead of adding a second one; listeners set in the Inspector
		// stay.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() =>
		{
			listener(button);
		});
	}

	public void SetToggleListener(Toggle toggle, OnValueChangedToggle listener)
	{
		toggle.onValueChanged.RemoveAllListeners();
		toggle.onValueChanged.AddListener((value) =>
		{
			listener(toggle, value);
		});
	}

	public void SetSliderListener(Slider slider, OnValueChangedSlider listener)
	{
		slider.onValueChanged.RemoveAllListeners();
		slider.onValueChanged.AddListener((value) =>
		{
			listener(slider, value);
		});
	}
}
