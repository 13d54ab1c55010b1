using UnityEngine;

/// <summary>
/// Simple class to store a part of the joint chain as structure
/// </summary>
[System.Serializable]
public class bending_segement
{
	//public variables
	public Transform _start_transform;
	public Transform _end_transform;

	public float _bending_multiplier = 0.6f;
	public float _max_angle_difference = 30.0f;
	public float _max_bending_angle = 80.0f; // in degree
	public float _responsiveness = 5.0f;
	public float _threshold_angle_difference; // in degree
	
	//public variables only used internal by the tool
	internal float _angle_h;
	internal float _angle_v;

	internal Vector3 _direction_up;
	internal Vector3 _reference_look_direction; // in local space of the start joint
	internal Vector3 _reference_up_direction;

	internal int _chain_length;
	internal Quaternion[] _original_rotations;
}
