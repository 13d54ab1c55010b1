/*
 * Holds references to two buttons and two text fields, assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbyLoadDetailVariable : MonoBehaviour
{
    public Button V_Button_Play;
    public Button V_Button_Delete;
    public Text V_Text_Desc;
    public Text V_Text_Time;
}
