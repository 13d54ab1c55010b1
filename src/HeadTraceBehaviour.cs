using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on a character mesh and turns its head toward _target_transfom after the animation has
/// posed the bones. Each segment (e.g. spine, neck, head) bends part of the way, spread over the
/// joints of its chain; the non affected joints (e.g. shoulders) are held back from following it.
/// With no target the segments ease back to the animated pose.
/// </summary>
public class HeadTraceBehaviour : MonoBehaviour
{
	public bending_segement[] _segments;
	public non_affected_joints[] _non_affected_joints;

	/// <summary>
	/// What the head looks at; null relaxes it.
	/// </summary>
	public Transform _target_transfom;

	// Every joint this tool rotates, with its pose before and after the last bend. A joint still
	// holding the bent rotation was not posed again by the animation, so the bend is undone
	// before the next one instead of piling up.
	private Transform[] _joints;
	private Quaternion[] _pose_rotations;
	private Quaternion[] _bent_rotations;
	private bool _is_bent;

	private Vector3[] _joint_directions;

	void Start()
	{
		if (_segments == null)
		{
			_segments = new bending_segement[0];
		}
		if (_non_affected_joints == null)
		{
			_non_affected_joints = new non_affected_joints[0];
		}

		List<Transform> joints = new List<Transform>();

		foreach (bending_segement segment in _segments)
		{
			segment._chain_length = 0;
			if (segment._start_transform == null || segment._end_transform == null || segment._start_transform.parent == null)
			{
				continue;
			}

			// The character's forward and up, in the space of the chain's parent.
			Quaternion parentRotInv = Quaternion.Inverse(segment._start_transform.parent.rotation);
			segment._reference_look_direction = parentRotInv * transform.rotation * Vector3.forward;
			segment._reference_up_direction = parentRotInv * transform.rotation * Vector3.up;
			segment._direction_up = segment._reference_up_direction;
			segment._angle_h = 0.0f;
			segment._angle_v = 0.0f;

			// The chain runs from the end joint up to the start joint.
			segment._chain_length = 1;
			Transform t = segment._end_transform;
			while (t != segment._start_transform && t.parent != null)
			{
				segment._chain_length++;
				t = t.parent;
			}

			t = segment._end_transform;
			for (int i = 0; i < segment._chain_length; i++)
			{
				if (!joints.Contains(t))
				{
					joints.Add(t);
				}
				t = t.parent;
			}
		}

		foreach (non_affected_joints joint in _non_affected_joints)
		{
			if (joint._joint != null && !joints.Contains(joint._joint))
			{
				joints.Add(joint._joint);
			}
		}

		_joints = joints.ToArray();
		_pose_rotations = new Quaternion[_joints.Length];
		_bent_rotations = new Quaternion[_joints.Length];
		_joint_directions = new Vector3[_non_affected_joints.Length];
	}

	void OnDisable()
	{
		// The next enable starts again from the animated pose.
		UndoBend();

		if (_segments != null)
		{
			foreach (bending_segement segment in _segments)
			{
				segment._angle_h = 0.0f;
				segment._angle_v = 0.0f;
				segment._direction_up = segment._reference_up_direction;
			}
		}
	}

	void LateUpdate()
	{
		if (_joints == null || Time.deltaTime == 0.0f)
		{
			return;
		}

		UndoBend();
		for (int i = 0; i < _joints.Length; i++)
		{
			_pose_rotations[i] = _joints[i].localRotation;
		}

		// Directions of the non affected joints before the bend.
		for (int i = 0; i < _non_affected_joints.Length; i++)
		{
			_joint_directions[i] = GetJointDirection(_non_affected_joints[i]._joint);
		}

		foreach (bending_segement segment in _segments)
		{
			if (segment._chain_length > 0)
			{
				BendSegment(segment);
			}
		}

		// Each non affected joint keeps its direction from before the bend: _effect 0 keeps it fully,
		// 1 lets it follow the bend.
		for (int i = 0; i < _non_affected_joints.Length; i++)
		{
			Transform joint = _non_affected_joints[i]._joint;
			Vector3 newDirection = GetJointDirection(joint);
			if (newDirection == Vector3.zero)
			{
				continue;
			}

			Vector3 keptDirection = Vector3.Slerp(_joint_directions[i], newDirection, _non_affected_joints[i]._effect);
			joint.rotation = Quaternion.FromToRotation(newDirection, keptDirection) * joint.rotation;
		}

		for (int i = 0; i < _joints.Length; i++)
		{
			_bent_rotations[i] = _joints[i].localRotation;
		}
		_is_bent = true;
	}

	private void BendSegment(bending_segement segment)
	{
		Quaternion parentRot = segment._start_transform.parent.rotation;
		Quaternion parentRotInv = Quaternion.Inverse(parentRot);

		Vector3 referenceLook = segment._reference_look_direction;
		Vector3 referenceUp = segment._reference_up_direction;

		// Angles the segment should take; zero without a target, so it eases back.
		float angleH = 0.0f;
		float angleV = 0.0f;

		if (_target_transfom != null)
		{
			// The direction to the target, in the space of the chain's parent.
			Vector3 lookGoal = parentRotInv * (_target_transfom.position - segment._end_transform.position).normalized;

			angleH = AngleAroundAxis(referenceLook, lookGoal, referenceUp);

			Vector3 rightOfTarget = Vector3.Cross(referenceUp, lookGoal);
			Vector3 lookGoalInHPlane = lookGoal - Vector3.Project(lookGoal, referenceUp);
			angleV = AngleAroundAxis(lookGoalInHPlane, lookGoal, rightOfTarget);

			// Below the threshold the segment does not follow. Beyond it, it bends by the
			// multiplier, but never lags the target by more than the max difference.
			float angleHThr = Mathf.Max(0.0f, Mathf.Abs(angleH) - segment._threshold_angle_difference);
			float angleVThr = Mathf.Max(0.0f, Mathf.Abs(angleV) - segment._threshold_angle_difference);

			angleH = Mathf.Max(angleHThr * Mathf.Abs(segment._bending_multiplier), Mathf.Abs(angleH) - segment._max_angle_difference)
				* Mathf.Sign(angleH) * Mathf.Sign(segment._bending_multiplier);
			angleV = Mathf.Max(angleVThr * Mathf.Abs(segment._bending_multiplier), Mathf.Abs(angleV) - segment._max_angle_difference)
				* Mathf.Sign(angleV) * Mathf.Sign(segment._bending_multiplier);

			angleH = Mathf.Clamp(angleH, -segment._max_bending_angle, segment._max_bending_angle);
			angleV = Mathf.Clamp(angleV, -segment._max_bending_angle, segment._max_bending_angle);
		}

		segment._angle_h = Mathf.Lerp(segment._angle_h, angleH, Time.deltaTime * segment._responsiveness);
		segment._angle_v = Mathf.Lerp(segment._angle_v, angleV, Time.deltaTime * segment._responsiveness);

		Vector3 referenceRight = Vector3.Cross(referenceUp, referenceLook);

		Vector3 lookDirection = Quaternion.AngleAxis(segment._angle_h, referenceUp)
			* Quaternion.AngleAxis(segment._angle_v, referenceRight)
			* referenceLook;

		Vector3 upGoal = referenceUp;
		Vector3.OrthoNormalize(ref lookDirection, ref upGoal);

		segment._direction_up = Vector3.Slerp(segment._direction_up, upGoal, Time.deltaTime * 5.0f);
		Vector3.OrthoNormalize(ref lookDirection, ref segment._direction_up);

		// The turn from the reference facing to the new one, in world space.
		Quaternion lookRotation = (parentRot * Quaternion.LookRotation(lookDirection, segment._direction_up))
			* Quaternion.Inverse(parentRot * Quaternion.LookRotation(referenceLook, referenceUp));

		// Spread evenly over the joints of the chain.
		Quaternion jointRotation = Quaternion.Slerp(Quaternion.identity, lookRotation, 1.0f / segment._chain_length);
		Transform t = segment._end_transform;
		for (int i = 0; i < segment._chain_length; i++)
		{
			t.rotation = jointRotation * t.rotation;
			t = t.parent;
		}
	}

	private void UndoBend()
	{
		if (!_is_bent)
		{
			return;
		}

		for (int i = 0; i < _joints.Length; i++)
		{
			Quaternion current = _joints[i].localRotation;
			Quaternion bent = _bent_rotations[i];
			if (current.x == bent.x && current.y == bent.y && current.z == bent.z && current.w == bent.w)
			{
				_joints[i].localRotation = _pose_rotations[i];
			}
		}
		_is_bent = false;
	}

	// From the joint to its first child: the way the bone points. Zero without a child.
	private static Vector3 GetJointDirection(Transform joint)
	{
		if (joint != null)
		{
			foreach (Transform child in joint)
			{
				return child.position - joint.position;
			}
		}
		return Vector3.zero;
	}

	// The signed angle from dirA to dirB around axis, both projected onto the plane of axis.
	private static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
	{
		dirA = dirA - Vector3.Project(dirA, axis);
		dirB = dirB - Vector3.Project(dirB, axis);

		float angle = Vector3.Angle(dirA, dirB);
		return Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0.0f ? -angle : angle;
	}
}
