/*
 * Button hook that asks the shared UIManager to go back to its first UI.
 */
using UnityEngine;

public class UIHomeButton : MonoBehaviour
{
	public void OnHome()
	{
		Singleton<UIManager>.Instance.OnFirstUI();
	}
}
