/*
 * Control settings panel that copies Global.config into its widgets on enable and writes each
 * widget change straight back to the config. The config file is saved on disable. Four toggles
 * choose control type 0 to 3, two set the tutorial and prologue flags, and a slider maps onto
 * sensitivity.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbyControlSetting : MonoBehaviour
{
	private UILobbyControlSettingVariable variable;

	private void Awake()
	{
		variable = GetComponent<UILobbyControlSettingVariable>();
		UIEventListenerUtil.SetSliderListener(variable.V_Sensitivity, OnValueChangedSlider);
		UIEventListenerUtil.SetToggleListener(variable.V_DefaultControl, OnValueChangedToggle);
		UIEventListenerUtil.SetToggleListener(variable.V_OneHandControl, OnValueChangedToggle);
		UIEventListenerUtil.SetToggleListener(variable.V_ProControl, OnValueChangedToggle);
		UIEventListenerUtil.SetToggleListener(variable.V_JoystickControl, OnValueChangedToggle);
		UIEventListenerUtil.SetToggleListener(variable.V_Toggle_tutorial, OnValueChangedToggle);
		UIEventListenerUtil.SetToggleListener(variable.V_Toggle_prologue, OnValueChangedToggle);
	}

	private void OnDisable()
	{
		// Saving on disable keeps every change made while the panel was open.
		Global.config.Save(Application.persistentDataPath + "/config.dat");
	}

	private void OnEnable()
	{
		// A controlType outside 0 to 3 leaves the four toggles as they were. Assigning isOn and
		// value here fires the handlers below, which write the same values back.
		switch (Global.config.controlType)
		{
		case 0:
			variable.V_OneHandControl.isOn = true;
			variable.V_DefaultControl.isOn = false;
			variable.V_ProControl.isOn = false;
			variable.V_JoystickControl.isOn = false;
			break;
		case 1:
			variable.V_OneHandControl.isOn = false;
			variable.V_DefaultControl.isOn = true;
			variable.V_ProControl.isOn = false;
			variable.V_JoystickControl.isOn = false;
			break;
		case 2:
			variable.V_OneHandControl.isOn = false;
			variable.V_DefaultControl.isOn = false;
			variable.V_ProControl.isOn = true;
			variable.V_JoystickControl.isOn = false;
			break;
		case 3:
			variable.V_OneHandControl.isOn = false;
			variable.V_DefaultControl.isOn = false;
			variable.V_ProControl.isOn = false;
			variable.V_JoystickControl.isOn = true;
			break;
		}
		// Inverse of the slider mapping. Sensitivity under 1 gives (s - 0.5) / s, so 0.8 gives
		// 0.375; from 1 it halves, so 1.5 gives 0.75.
		variable.V_Sensitivity.value = (Global.config.controlSensitivity < 1f) ? ((Global.config.controlSensitivity - 0.5f) / Global.config.controlSensitivity) : (Global.config.controlSensitivity * 0.5f);
		variable.V_Toggle_tutorial.isOn = Global.config.disableTutorial;
		variable.V_Toggle_prologue.isOn = Global.config.disablePrologue;
	}

	public void OnValueChangedSlider(Slider slider, float value)
	{
		// Below 0.5 this uses 0.5 / (1 - v), so 0.2 gives 0.625; from 0.5 it doubles, so 0.75
		// gives 1.5. Both branches meet at 1.
		Global.config.controlSensitivity = (slider.value < 0.5f) ? (0.5f / (1f - slider.value)) : (slider.value * 2f);
		Global.UpdatePlayerSettings();
	}

	public void OnValueChangedToggle(Toggle toggle, bool value)
	{
		if (toggle == variable.V_Toggle_tutorial)
		{
			Global.config.disableTutorial = value;
		}
		else if (toggle == variable.V_Toggle_prologue)
		{
			Global.config.disablePrologue = value;
		}
		else if (value)
		{
			if (toggle == variable.V_DefaultControl)
			{
				Global.config.controlType = 1;
			}
			else if (toggle == variable.V_OneHandControl)
			{
				Global.config.controlType = 0;
			}
			else if (toggle == variable.V_ProControl)
			{
				Global.config.controlType = 2;
			}
			else if (toggle == variable.V_JoystickControl)
			{
				Global.config.controlType = 3;
			}
		}
	}
}
