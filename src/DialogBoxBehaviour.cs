/*
 * Turns its own object on and puts the given text into the Text component found first.
 */
using UnityEngine;

public class DialogBoxBehaviour : MonoBehaviour {
	
	public void ShowDialog(string str)
	{
		gameObject.SetActive(true);
		
		// This runs after SetActive(true) because GetComponentInChildren skips inactive objects by
		// default.
		UnityEngine.UI.Text text = GetComponentInChildren<UnityEngine.UI.Text>();
		text.text = str;
	}
}
