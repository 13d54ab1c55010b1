/*
 * Looks up the object named by ReplayChecker and fires its EventTrigger when CheckReplay returns
 * true.
 */
using UnityEngine;

public class DebugSceneLoaderBehaviour : MonoBehaviour {

	void Replay()
	{
		if (Singleton<ReplayChecker>.Instance.CheckReplay())
			GameObject.Find(Singleton<ReplayChecker>.Instance.GetReplayTriggerName()).GetComponent<EventTrigger>().Trigger();
	}
}
