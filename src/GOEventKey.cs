using UnityEngine;

/// <summary>
/// A key of a GOEventTrack: on its frame it calls _method on its target, either _target (an object
/// of the take's scene) or, when that is empty, the object get_event_target_by_index gives for
/// _target_index (1 GameManager, 2 CinemaObjectManager), with _parameters.
/// </summary>
[System.Serializable]
public class GOEventKey : GOKey
{
	public int _target_index;
	public GameObject _target;
	public string _method;
	public object[] _parameters = new object[0];
} // End of Class
