/*
 * Shows or hides linked objects as this component is enabled or disabled, and forwards events.
 * Messages go up the hierarchy to ReceiveEventMessage. Sound requests go to the parent
 * CharacterBehaviour, or, when there is none, to Global.sound at this object's position.
 */
using UnityEngine;

public class EventCommonHandler : MonoBehaviour 
{
	public GameObject[] synchronicVisibleObject;
	public GameObject[] exclusiveVisibleObject;
	
	private CharacterBehaviour character;
	
	void Start ()
	{
		character = this.gameObject.GetComponentInParent<CharacterBehaviour>();
	}

	void OnEnable ()
	{
		if (synchronicVisibleObject != null)
		{
			for (int i = 0 ; i < synchronicVisibleObject.Length ; ++i)
			{
				if (synchronicVisibleObject[i] != null)
				{
					synchronicVisibleObject[i].SetActive(true);
				}
			}
		}
		if (exclusiveVisibleObject != null)
		{
			for (int i = 0 ; i < exclusiveVisibleObject.Length ; ++i)
			{
				if (exclusiveVisibleObject[i] != null)
				{
					exclusiveVisibleObject[i].SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Exclusive objects are hidden on enable but are not shown again here.
	/// </summary>
	void OnDisable ()
	{
		if (synchronicVisibleObject != null)
		{
			for (int i = 0 ; i < synchronicVisibleObject.Length ; ++i)
			{
				if (synchronicVisibleObject[i] != null)
				{
					synchronicVisibleObject[i].SetActive(false);
				}
			}
		}
	}

	public void SendEventMessage(string message)
	{
		SendMessageUpwards("ReceiveEventMessage", message);
	}
	
	public void PlaySound(string name)
	{
		// character is set in Start, so calls before Start use Global.sound.
		if (character != null)
		{
			character.OnPlaySound(name);
		}
		else
		{
			Global.sound.Play(name, string.Empty, this.transform.position);
		}
	}
}
