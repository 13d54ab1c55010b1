/*
 * Holds the main menu's four buttons with their images, plus three text fields. UILobbyNew matches
 * clicks against these buttons and rewrites the texts on each enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbyNewVariable : MonoBehaviour
{
    public Image V_Image_BTNClickEvent1;
    public Button V_Button_BTNClickEvent1;
    public Image V_Image_BTNClickEvent0;
    public Button V_Button_BTNClickEvent0;
    public Image V_Image_BTNClickEvent2;
    public Button V_Button_BTNClickEvent2;
    public Image V_Image_BTNClickEvent3;
    public Button V_Button_BTNClickEvent3;

    public Text V_Text_Text00;
    public Text V_Text_Text01;
    public Text V_Text_Text02;
}
