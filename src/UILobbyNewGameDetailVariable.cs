/*
 * Holds references to the difficulty detail's texts and to the button that starts the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbyNewGameDetailVariable : MonoBehaviour
{ 
    public UITextRolling V_Text_desc;

    public Text V_Text_Text0;
    public Text V_Text2;
    public Button V_Button_Button1;
}
