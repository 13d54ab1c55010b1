/*
 * Pause-menu save panel: enabling it stops game time and lists each save slot's map, play time,
 * picture and difficulty. Clicking a slot asks for confirmation through a popup. On confirm the
 * slot is written, game time resumes, and CoroutineClose refreshes the list, shows a saved message
 * and closes the panel. Disabling restores the time scale and ends the point camera if it is still
 * showing a view.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SavePanelBehaviour : MonoBehaviour {

	public GameObject[] saveSlots;
	public Image background = null;
    public Text uiTextMarkerCnt;

    /// <summary>
    /// Blocks further slot clicks once a popup is open; only cancel or the next OnEnable clears it.
    /// </summary>
    private bool isLock;
	
	void OnEnable()
	{
        isLock = false;
		Global.sound.Play("SFX_UI_Save_Up");
        // Game time stops while the panel is open; OnDisable sets it back to 1.
        Time.timeScale = 0.0f;

		UpdateSaveSlot();
	}

	void OnDisable()
	{
        Time.timeScale = 1.0f;

        if (GameManager.instance.pointCamera.camera.enabled && GameManager.instance.pointCamera.viewType != PointCameraBehaviour.ViewType.None)
            GameManager.instance.pointCamera.EndPointCamera(true);

    }

    void UpdateSaveSlot()
	{
        uiTextMarkerCnt.text = string.Format(Global.strings.GetString("UI_SAVE_MARKER_CNT"), Global.playerInfo.GetItemQuantity((int)ItemID.SavedMarker));

        if (saveSlots == null)
			return;

		GameObject uiparent;
        Text uitext;

        SaveSlotInfo info = null;

        for (int i = 0; i < saveSlots.Length; ++i)
		{
			// Slots are read by array position, so saveSlots[i] shows save index i; a null info
			// means the slot is empty.
			info = SaveAndLoadManager.GetSaveDataInfo(i);

			uiparent = GameHelper.HardFindGameObject(saveSlots[i], "Desc", true);
			uitext = uiparent.GetComponent<Text>();
            if (uitext != null)
			{
                if (info != null)
				{
					string mapstring = GameHelper.GetMapTypeString(info.mapID);
					uitext.text = mapstring != string.Empty ? mapstring : "???";
				}
				else
				{
					uitext.text = "";
				}
			}

			uiparent = GameHelper.HardFindGameObject(saveSlots[i], "Time", true);
			uitext = uiparent.GetComponent<Text>();
            if (uitext != null)
            {
				if(info != null)
				{
					// playTime is in seconds: 3725 gives 1, 2 and 5, shown as "01:02:05"; hours
					// are not wrapped, so 100 hours prints as "100".
					int hour = (int)(info.playTime / 3600);
					int min = (int)(info.playTime / 60) % 60;
					int sec = (int)(info.playTime %60);
					uitext.text = string.Format("{0:D02}:{1:D02}:{2:D02}", hour, min, sec);
				}
				else
				{
					uitext.text = "--:--:--";
				}
            }

			if(info == null)
			{
				uiparent = GameHelper.HardFindGameObject(saveSlots[i], "Image_pic", true);
				uiparent.SetActive(false);
				
				uiparent = GameHelper.HardFindGameObject(saveSlots[i], "Text_level", true);
				uitext = uiparent.GetComponent<Text>();
				uitext.text = "";
			}
			else
			{
				uiparent = GameHelper.HardFindGameObject(saveSlots[i], "Image_pic", true);
				uiparent.SetActive(true);
				uiparent.GetComponent<Image>().sprite = SpriteListData.GetSprite(GameHelper.GetScenarioSpriteString(info.mapID));

				uiparent = GameHelper.HardFindGameObject(saveSlots[i], "Text_level", true);
				uitext = uiparent.GetComponent<Text>();
				uitext.text = GameHelper.GetLevelString(info.levelDifficulty);
			}
		}
	}

	public void OnClickSaveSlot(int index)
	{
        // Clicks are ignored while locked, when saving is globally off, or on VeryHard difficulty.
        if (isLock || !GameManager.instance.isSaveEnable || Global.playerInfo.difficulty == LevelofDifficulty.VeryHard)
            return;
        
        isLock = true;
        
        SaveSlotInfo info = SaveAndLoadManager.GetSaveDataInfo(index);

		if(info == null)
		{
			// The time scale is set back to 1 after the coroutine starts, because its
			// WaitForSeconds waits on scaled time and would not advance at scale 0.
			Singleton<PopupManager>.Instance.Generate<UIPopupAlert>()
				.SetTitle(null)
				.SetMessage(Global.strings.GetString("UI_POPUP_SAVE_ALERT1"))
				.SetPositiveListener(Global.strings.GetString("COMFIRM"), () => { SaveSlot(index); StartCoroutine("CoroutineClose"); Time.timeScale = 1.0f; })
				.SetNegativeListener(Global.strings.GetString("CANCEL"), () => { isLock = false; })
				.Show();
		}
		else
		{
			string mapstring = GameHelper.GetMapTypeString(info.mapID);
			int hour = (int)(info.playTime / 3600);
			int min = (int)(info.playTime / 60) % 60;
			int sec = (int)(info.playTime %60);
			string message = Global.strings.GetString("UI_POPUP_SAVE_ALERT2");
			// The localized template is formatted with map name, hours, minutes and seconds in
			// that order, with "<br>" turned into line breaks.
			message = message.Replace("<br>", "\n");
			
			Singleton<PopupManager>.Instance.Generate<UIPopupAlert>()
				.SetTitle(null)
				.SetMessage(string.Format(message, mapstring != string.Empty ? mapstring : "???", hour, min, sec))
				.SetPositiveListener(Global.strings.GetString("COMFIRM"), () => { SaveSlot(index); StartCoroutine("CoroutineClose"); Time.timeScale = 1.0f; })
				.SetNegativeListener(Global.strings.GetString("CANCEL"), () => { isLock = false; })
				.Show();
		}
	}

    void SaveSlot(int index)
	{
		SaveAndLoadManager.Save(index);
	}

	IEnumerator CoroutineClose()
	{
		// Waits half a second, then refreshes so the new save shows before the panel closes a
		// second later.
		yield return new WaitForSeconds(0.5f);
		UpdateSaveSlot();

		yield return new WaitForSeconds(1.0f);
		GameManager.instance.UI.monologueMessageBar.SetText(Global.strings.GetString("MONOLOGUE_SAVED"));
        OnClickClose();
	}

	public void OnClickClose()
	{
        GameManager.instance.pointCamera.EndPointCamera(true);
        this.gameObject.SetActive(false);
    }
	
}
