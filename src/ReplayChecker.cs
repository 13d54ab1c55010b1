using UnityEngine;

/// <summary>
/// Holds the replay that the collection asked for: the name of the EventTrigger object to
/// trigger once the game scene is loaded. Empty means no replay.
/// </summary>
public class ReplayChecker : Singleton<ReplayChecker>
{
	public string replayTriggerName = string.Empty;

	public bool CheckReplay()
	{
		return !string.IsNullOrEmpty(replayTriggerName);
	}

	public string GetReplayTriggerName()
	{
		return replayTriggerName;
	}

	public void EndReplay()
	{
		replayTriggerName = string.Empty;
	}
}
