using UnityEngine;

/// <summary>
/// Takes the result of a quick-time event shown in a cutscene (button mash, item drop) and passes
/// it to GameManager, which ends the take and picks the cutscene's branch from it.
/// </summary>
public class QteManager : Singleton<QteManager>
{
	/// <summary>
	/// Direction of a swipe QTE; swipe_none for the others.
	/// </summary>
	public enum qte_swipe
	{
		swipe_none = 0,
		swipe_left,
		swipe_right,
		swipe_up,
		swipe_down
	}

	public void complete_qte(bool success, qte_swipe swipe)
	{
		if (GameManager.instance == null)
			return;

		GameManager.instance.JudgeQTE(success, swipe);
	}
}
