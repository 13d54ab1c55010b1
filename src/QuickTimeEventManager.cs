using UnityEngine;

/// <summary>
/// Takes the end of the quick-time events that cannot be failed (drag, shake, tap): each reports
/// a success to GameManager, which ends the take and follows the cutscene's success branch.
/// </summary>
public class QuickTimeEventManager : Singleton<QuickTimeEventManager>
{
	// The item was dropped on the target, or the target shrank away.
	public void complete_drag_event()
	{
		report_success();
	}

	public void complete_shake_event()
	{
		report_success();
	}

	public void complete_touch_event()
	{
		report_success();
	}

	private void report_success()
	{
		if (GameManager.instance == null)
			return;

		GameManager.instance.JudgeQTE(true, QteManager.qte_swipe.swipe_none);
	}
}
