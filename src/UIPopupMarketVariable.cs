/*
 * Inspector references to the market popup's title, buttons and button labels, fetched by
 * UIPopupMarket in Init.
 */
using UnityEngine;
using UnityEngine.UI;
using IgaworksUnityAOS;


public class UIPopupMarketVariable : MonoBehaviour, UIVariable
{
	public Text V_Text_Text_title;

	public Button V_Button_Button_Positive;
	public Button V_Button_Button_Negative;


	public Text V_Text_Text_Positive;
	public Text V_Text_Text_Negative;

}
