using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The two-choice panel shown in cutscenes. A take's event key puts a choice on show with
/// show_selection; GameManager.ConfirmSelectionStatement takes the choice (1 or 2).
/// </summary>
public class DialogSelectionManager : Singleton<DialogSelectionManager>
{
	public GameObject _selection_panel = null;
	// Id of the choice on show, -1 when none. Ids from 1200 are locked in the demo.
	public int _current_id = -1;
	public Button _1_selection_object = null;
	public Button _2_selection_object = null;

	// For choices 1 and 2: the friendship slot each raises (0 HeeMin, 1 SungA, 2 JiHyeon; -1 none)
	// and by how much.
	public int[] _friendly_targets = new int[] { -1, -1 };
	public float[] _friendly_points = new float[] { 0f, 0f };

	// Puts choice id on show: each choice raises friendship slot target_n (-1 none) by point_n.
	public void show_selection(int id, int target_1, float point_1, int target_2, float point_2)
	{
		_current_id = id;
		_friendly_targets = new int[] { target_1, target_2 };
		_friendly_points = new float[] { point_1, point_2 };
		_1_selection_object.interactable = true;
		_2_selection_object.interactable = true;
		_selection_panel.SetActive(true);
	}

	public void add_friendly_point(int index)
	{
		int choice = index - 1;
		if (choice < 0 || choice >= _friendly_targets.Length || choice >= _friendly_points.Length)
			return;

		int target = _friendly_targets[choice];
		if (target < 0 || target >= Global.playerInfo.friendlyPoint.Length)
			return;

		// Kept within 0-200, as the event graph's FriendlyPoint node does.
		Global.playerInfo.friendlyPoint[target] = Mathf.Clamp(Global.playerInfo.friendlyPoint[target] + _friendly_points[choice], 0f, 200f);
	}
}
