/*
 * Restarts each menu's position and value tweens on every enable and, while enabled, copies each
 * value tween's current value into that menu's CanvasGroup alpha each frame; disabling sets every
 * alpha to 0.
 */
using UnityEngine;
using uTools;

public class MenuVisible : MonoBehaviour
{
	public GameObject[] menus;

	public uTweenPosition[] uTweenPositions;
	public uTweenValue[] uTweenValues;

	private bool init;

	void Awake()
	{
		// Replaces any arrays set in the inspector; each menus entry needs both tween components
		// and a CanvasGroup.
		uTweenPositions = new uTweenPosition[menus.Length];
		uTweenValues = new uTweenValue[menus.Length];

		for (int i = 0; i < menus.Length; i++)
		{
			uTweenPositions[i] = menus[i].gameObject.GetComponent<uTweenPosition>();
			uTweenValues[i] = menus[i].gameObject.GetComponent<uTweenValue>();
		}
	}

	void Update()
	{
		if (init)
		{
			for (int i = 0; i < menus.Length; i++)
			{
				menus[i].GetComponent<CanvasGroup>().alpha = uTweenValues[i].value;
			}
		}
	}

	void OnEnable()
	{
		for (int i = 0; i < menus.Length; i++)
		{
			uTweenPositions[i].ReStart();
			uTweenValues[i].ReStart();
		}

		init = true;
	}

	void OnDisable()
	{
		init = false;

		for (int i = 0; i < menus.Length; i++)
		{
			menus[i].GetComponent<CanvasGroup>().alpha = 0;
		}
	}
}
