/*
 * Holds inspector references for the control settings panel: four control-type toggles, a
 * sensitivity slider, and the tutorial and prologue toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbyControlSettingVariable : MonoBehaviour, UIVariable
{
	public Toggle V_OneHandControl;

	public Slider V_Sensitivity;

	public Toggle V_DefaultControl;

	public Toggle V_ProControl;

	public Toggle V_JoystickControl;

	public Toggle V_Toggle_tutorial;

	public Toggle V_Toggle_prologue;
}
