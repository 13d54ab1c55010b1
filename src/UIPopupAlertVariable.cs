/*
 * Holds the alert popup's inspector references: button labels, message, buttons, title, image,
 * panel and scroll rect. UIPopupAlert fetches it in Init.
 */
using UnityEngine;
using UnityEngine.UI;
using IgaworksUnityAOS;


public class UIPopupAlertVariable : MonoBehaviour, UIVariable 
{

	public Text V_Text_Text_Positive;
	public Text V_Text_Text_Content;
	public Text V_Text_Text_Negative;
	
	public Button V_Button_Button_Positive;
	public Button V_Button_Button_Negative;
	
	public Text V_Text_Text_title;
	
	public Image V_Image_IMGItem00;

	public Image v_Image_panel;
	
	public ScrollRect v_ScrollRect;
}
