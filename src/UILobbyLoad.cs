/*
 * Shows the save slots for loading, one toggle per slot, with the toggle's index in
 * variable.toggles as the slot number. UpdateUI fills every label from SaveAndLoadManager and
 * disables empty slots; it runs on enable and whenever UPDATE_LIST is dispatched while the screen
 * is active, as UILobbyLoadDetail does after a delete. Selection is kept to one slot by hand
 * through mSelectToggle, and that slot's details go to the detail panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbyLoad : MonoBehaviour
{
	private UILobbyLoadVariable variable;

	public UILobbyLoadDetail detail;

	/// <summary>
	/// Event name shared with UILobbyLoadDetail for refreshing the slot list.
	/// </summary>
	public static string UPDATE_LIST = "UPDATE_LIST";

    /// <summary>
    /// Currently selected slot toggle, or null.
    /// </summary>
    private Toggle mSelectToggle;

    private void Awake()
	{
		variable = GetComponent<UILobbyLoadVariable>();

		for (int i = 0; i < variable.toggles.Length; i++)
		{
			variable.SetToggleListener(variable.toggles[i], OnValueChangedToggle);
		}

		variable.SetButtonListener(variable.V_Button_back, button =>
		{
			Singleton<UIManager>.Instance.OnPrevUI();
		});
	}

	private void OnEnable()
	{
        // Selection is cleared on every opening, the last chosen toggle switched off; OnDisable has
        // already hidden the detail panel and checks.
        if (mSelectToggle != null)
            mSelectToggle.isOn = false;
        mSelectToggle = null;
		// Subscribed only while enabled; OnDisable removes the same handler.
		EventDispatcher.AddEventListener(UPDATE_LIST, UpdateUI);
		UpdateUI(null);
	}

	private void OnDisable()
	{
		EventDispatcher.RemoveEventListener(UPDATE_LIST, UpdateUI);

		detail.gameObject.SetActive(false);

		for (int i = 0; i < variable.toggles.Length; i++)
		{
			Transform check = variable.toggles[i].transform.Find("Check");
			check.gameObject.SetActive(false);
		}
    }

	public void OnValueChangedToggle(Toggle toggle, bool value)
	{
		if (value)
		{
            // The new toggle is stored before the old one is switched off, so the old toggle's off
            // callback no longer matches mSelectToggle and leaves the panel open. Example: slot 0
            // is selected and slot 2 is clicked; slot 0 turns off and the panel moves to slot 2.
            Toggle tempToggle = mSelectToggle;
            mSelectToggle = toggle;

            if (tempToggle != null)
                tempToggle.isOn = false;

            Transform check = toggle.transform.Find("Check");
			check.gameObject.SetActive(value);

			// The slot number is the toggle's position in the array.
			for (int i = 0; i < variable.toggles.Length; i++)
			{
				if (toggle == variable.toggles[i])
				{
					detail.SetSaveInfo(i);
					break;
				}
			}
		}
        else
        {
            Transform check = toggle.transform.Find("Check");
            check.gameObject.SetActive(value);

            if (toggle == mSelectToggle)
            {
                mSelectToggle = null;
                detail.gameObject.SetActive(false);
            }
        }

		toggle.GetComponent<UISelectableTextColor>().SetSelect(value);
	}

	public void UpdateUI(EventObject e)
	{
		for (int i = 0; i < variable.toggles.Length; i++)
		{
			SetButtonUI(variable.toggles[i], i);
		}
	}

	private void SetButtonUI(Toggle toggle, int index)
	{
		Text text00 = toggle.transform.Find("Text00").GetComponent<Text>();

		if (SaveAndLoadManager.GetSaveDataInfo(index) != null)
		{
			SaveSlotInfo data = SaveAndLoadManager.GetSaveDataInfo(index);
			string map = GameHelper.GetMapTypeString(data.mapID);
            // playTime is split as seconds: 3725 becomes 1 hour, 2 minutes, 5 seconds, shown as
            // 01:02:05.
            int hour = (int)(data.playTime / 3600);
            int min = (int)(data.playTime / 60) % 60;
            int sec = (int)data.playTime % 60;
			text00.text = string.Format("{0} <size=18><color=#505050FF>{1:D02}:{2:D02}:{3:D02}</color></size>", map != string.Empty ? map : "???", hour, min, sec);

			toggle.interactable = true;
			toggle.GetComponent<UISelectableTextColor>().interactable = true;
		}
		else
		{
			// Empty slots can't be selected and show the localized EMPTY text in grey.
			toggle.interactable = false;

			Transform check = toggle.transform.Find("Check");
			check.gameObject.SetActive(false);

			text00.text = "<color=#505050FF>" + Global.strings.GetString("EMPTY") + "</color>";

            toggle.GetComponent<UISelectableTextColor>().interactable = false;
		}

		toggle.GetComponent<UISelectableTextColor>().SetSelect(false);
	}
}
