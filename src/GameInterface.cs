using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The game UI hub on the UI canvas: holds the HUD parts that GameManager, the player and the
/// event triggers reach through GameManager.instance.UI, and shows the HUD notices.
/// </summary>
public class GameInterface : MonoBehaviour
{
	public Inventory inventory;
	public MonologueMessageBarBehaviour monologueMessageBar;
	public InGameCaptionBehaviour inGameCaption;
	public SavePanelBehaviour savePanel;
	public GameObject controlls;	// HUD controls, hidden during cinema
	public GameObject letterbox;	// cinema bars, holds LetterBoxBehaviour
	public VirtualPadBehaviour virtualPad;
	public bool isRun;	// the player asks to run
	public BloodyRectBehaviour bloodyRect;
	public GameObject diePanel;
	public Text dieDescription;
	public Text dieMagicPenCount;
	public Sprite[] itemIcons;	// item icons, matched by ItemInfo.icon against the sprite name

	// HUD notices
	public GameObject inventoryNotice;	// something new is in the inventory
	public GameObject mailNotice;	// a mail arrived
	public GameObject autoSaveNotice;	// the game was auto-saved
	public float autoSaveNoticeTime = 3.0f;

	void Update()
	{
		// Opening the inventory shows what was new, so its notices go.
		if (inventory != null && inventory.gameObject.activeInHierarchy)
		{
			SetNotice(inventoryNotice, false);
			SetNotice(mailNotice, false);
		}
	}

	/// <summary>
	/// The HUD's run toggle: the player runs while it is on.
	/// </summary>
	public void OnRunToggle(bool run)
	{
		isRun = run;
	}

	/// <summary>
	/// The player's items, mails or documents changed. The inventory's lists are refilled; with
	/// notify set (the inventory was not opened on the new entry) the inventory notice shows
	/// until the inventory is opened.
	/// </summary>
	public void OnUpdateInventory(bool notify)
	{
		if (inventory != null)
			inventory.Refresh();

		if (notify && (inventory == null || !inventory.gameObject.activeInHierarchy))
			SetNotice(inventoryNotice, true);
	}

	/// <summary>
	/// A mail arrived: the mail notice shows until the inventory is opened.
	/// </summary>
	public void OnReceivedMail()
	{
		SetNotice(mailNotice, true);
	}

	/// <summary>
	/// The game was auto-saved: the auto-save notice shows for autoSaveNoticeTime seconds.
	/// </summary>
	public void OnAutoSave()
	{
		if (autoSaveNotice == null)
			return;

		// A new save restarts the time.
		StopCoroutine("CoroutineAutoSaveNotice");
		StartCoroutine("CoroutineAutoSaveNotice");
	}

	IEnumerator CoroutineAutoSaveNotice()
	{
		autoSaveNotice.SetActive(true);
		yield return new WaitForSeconds(autoSaveNoticeTime);
		autoSaveNotice.SetActive(false);
	}

	void SetNotice(GameObject notice, bool visible)
	{
		if (notice != null && notice.activeSelf != visible)
			notice.SetActive(visible);
	}
}
