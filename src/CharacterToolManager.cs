using UnityEngine;

/// <summary>
/// Scene object of the character tool. DummyCharacterBehaviour reads it through instance to aim
/// the head at the sound sphere while it is shown, and at the tool camera otherwise.
/// </summary>
public class CharacterToolManager : MonoBehaviour
{
	public static CharacterToolManager instance = null;

	public GameObject soundSphere = null;
	public Camera camera = null;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		// Static fields outlive the scene, so the instance is cleared for the next load.
		if (instance == this)
		{
			instance = null;
		}
	}
}
