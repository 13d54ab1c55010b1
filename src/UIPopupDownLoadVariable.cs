/*
 * Holds the popup's title and message texts, both buttons, and the bar's front and back
 * rectangles; UIPopupDownLoad sizes the front rectangle.
 */
using System.Collections; using System.Collections.Generic;  using UnityEngine;
using UnityEngine.UI;

public class UIPopupDownLoadVariable : MonoBehaviour, UIVariable
{    
    public Text V_title;
    public Button V_Positive;
    public Text V_message;
    public Button V_negative;
    public RectTransform V_Image_front;
    public RectTransform V_Image_back;
    public Text  V_Text_negative;
    public Text V_Text_downLoadState;
}
