using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The track of a take that calls the game: each GOEventKey whose frame the take passed since its
/// previous preview calls its method on every component of its target that has it. A method whose
/// single parameter is object[] gets the key's parameters as that array, any other method gets
/// them as its arguments.
/// </summary>
[System.Serializable]
public class GOEventTrack : GOTrack
{
	private const BindingFlags _flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public override string getTrackType()
	{
		return "Event";
	}

	public override void previewFrame(float frame, GOTrack extraTrack = null)
	{
		float passed = _parent_take.passed_frame;
		// A key may stop or start takes, so the keys are copied first.
		foreach (GOKey key in _keys.ToArray())
		{
			if (key._frame > passed && key._frame <= frame)
				call_event(key as GOEventKey);
		}
	}

	private void call_event(GOEventKey key)
	{
		GameObject target = key._target != null ? key._target : get_event_target_by_index(key._target_index);

		//타겟이 없다면 스킵
		if (target == null)
			return;

		foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
		{
			Type type = behaviour.GetType();
			MethodInfo method = type.GetMethod(key._method, _flags, null, new Type[] { typeof(object[]) }, null);
			if (method != null)
			{
				method.Invoke(behaviour, new object[] { key._parameters });
				continue;
			}

			method = type.GetMethod(key._method, _flags, null, Type.GetTypeArray(key._parameters), null);
			if (method != null)
				method.Invoke(behaviour, key._parameters);
		}
	}
} // End of Class
