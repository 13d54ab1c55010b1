using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Puts the set back in order after a cutscene: the doors its takes swung open are closed again,
/// and the fog it changed is restored.
/// </summary>
public class CinemaETManager : Singleton<CinemaETManager>
{
	// Doors the cutscenes move. Each is closed as it was when the scene woke.
	public List<Transform> _lst_door = null;

	private Vector3[] _closed_positions = null;
	private Quaternion[] _closed_rotations = null;

	void Awake()
	{
		if (_lst_door == null)
			return;

		_closed_positions = new Vector3[_lst_door.Count];
		_closed_rotations = new Quaternion[_lst_door.Count];
		for (int i = 0; i < _lst_door.Count; ++i)
		{
			if (_lst_door[i] == null)
				continue;

			_closed_positions[i] = _lst_door[i].localPosition;
			_closed_rotations[i] = _lst_door[i].localRotation;
		}
	}

	public void close_door()
	{
		if (_closed_positions == null)
			return;

		for (int i = 0; i < _closed_positions.Length; ++i)
		{
			if (_lst_door[i] == null)
				continue;

			_lst_door[i].localPosition = _closed_positions[i];
			_lst_door[i].localRotation = _closed_rotations[i];
		}
	}

	// The fog GameManager.cached_fog_setting kept when the cutscene started.
	public void end_cinema_lightsetting()
	{
		if (GameManager.instance == null)
			return;

		GameManager.instance.set_back_fog_setting();
	}
}
