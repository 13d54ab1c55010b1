/*
 * Holds inspector references for the continue panel: three texts and seven buttons, numbered 0 to
 * 6, compared by reference in UILobbyContinue.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbyContinueVariable : MonoBehaviour
{
	public Text V_Text_Text00;

	public Button V_Button_BTNClickEvent0;

	public Button V_Button_BTNClickEvent1;

	public Button V_Button_BTNClickEvent4;

	public Button V_Button_BTNClickEvent5;

	public Text V_Text_Text01;

	public Text V_Text_Text02;

	public Button V_Button_BTNClickEvent6;

	public Button V_Button_BTNClickEvent3;

	public Button V_Button_BTNClickEvent2;
}
