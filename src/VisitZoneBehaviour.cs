/*
 * Shows the child image only for zones the player has not visited, checked each time the object is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisitZoneBehaviour : MonoBehaviour
{
	public ZoneType zone;

	private Image image;

	void Awake()
	{
		image = GetComponentInChildren<Image>();
	}

	void OnEnable()
	{
		if (zone > ZoneType.None && image != null)
		{
			image.enabled = Global.playerInfo.visitZones.ContainsKey(zone) == false;
		}
	}
}
