using UnityEngine;

/// <summary>
/// Simple class to store a non affected joint as structure
/// </summary>
[System.Serializable]
public class non_affected_joints {
	/// <summary>
	/// Serializable so lists of these can be edited in the Inspector.
	/// </summary>
	public Transform _joint;
	public float _effect;
}
