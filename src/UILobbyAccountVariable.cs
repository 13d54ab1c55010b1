/*
 * Holds inspector references to the account panel's three buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbyAccountVariable : MonoBehaviour, UIVariable
{
	public Button V_Button_SnsConnect;

	public Button V_Button_Back;

	public Button V_Button_AccountInfo;
}
