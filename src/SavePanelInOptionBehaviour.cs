/*
 * Save panel shown from the options screen. On enable it scales the slot area to the canvas width,
 * then lists every slot or, when saving is blocked, shows invalidPanel instead. Each save costs
 * one SavedMarker item, whose count is displayed, and the list is redrawn after saving.
 * Time.timeScale is left untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class SavePanelInOptionBehaviour : MonoBehaviour {

	public GameObject[] saveSlots;
    public GameObject invalidPanel;
    public Text uiTextMarkerCnt;
    
    private bool isLock;
	
	public RectTransform saveSlotRectTransform;
	void Resize()
	{
		// The slot layout is authored for a width of 920 units; a canvas rect 460 wide gives scale
		// 0.5 on x and y alike.
		float targetWidth = 920.0f;

		var tempRect = RectTransformUtility.PixelAdjustRect(gameObject.GetComponent <RectTransform>(), gameObject.GetComponent<Canvas>());

		float xscale = tempRect.width / targetWidth;
		saveSlotRectTransform.localScale = new Vector3(xscale, xscale, 1.0f);
	}

	void OnEnable()
	{
        isLock = false;
        Resize();
        UpdateSaveSlot();
    }

    /// <summary>
    /// Saving is refused when the global flag is off, or when any EventTrigger in the scene is busy
    /// and marked to disable saving while busy.
    /// </summary>
    private bool IsSaveEnabled()
    {
        if (!GameManager.instance.isSaveEnable)
            return false;

        // Scans the whole scene on each call, so this runs on every enable, refresh and click.
        EventTrigger[] triggers = FindObjectsOfType<EventTrigger>();

        for (int i = 0; i < triggers.Length; ++i)
        {
            if (triggers[i].isSaveDisabledOnBusy && triggers[i].isBusy)
                return false;
        }

        return true;
    }

    void UpdateSaveSlot()
	{
        // The marker count is written before the blocked check, so it updates even when the slots
        // are hidden.
        uiTextMarkerCnt.text = string.Format(Global.strings.GetString("UI_SAVE_MARKER_CNT"), Global.playerInfo.GetItemQuantity((int)ItemID.SavedMarker));

        if (saveSlots == null)
			return;

        // When saving is refused, every slot is hidden and invalidPanel is shown. The success path
        // turns them the other way below.
        if (!IsSaveEnabled())
        {
            if (invalidPanel != null)
            {
                invalidPanel.SetActive(true);
            }

            for (int i = 0; i < saveSlots.Length; ++i)
            {
                saveSlots[i].SetActive(false);
            }

            return;
        }


        GameObject uiparent;
        Text uitext;

        SaveSlotInfo info = null;

        for (int i = 0; i < saveSlots.Length; ++i)
		{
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
					// Same seconds split as above: 125.9 seconds gives 0, 2 and 5, shown as
					// "00:02:05".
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

            // Shows again any slots the blocked path may have hidden earlier.
            saveSlots[i].SetActive(true);
        }

        if (invalidPanel != null)
        {
            invalidPanel.SetActive(false);
        }

    }

	public void OnClickSaveSlot(int index)
	{
        // Besides the lock, the save check and VeryHard difficulty, a click also needs at least
        // one SavedMarker in the inventory.
        if (isLock || !IsSaveEnabled() || Global.playerInfo.difficulty == LevelofDifficulty.VeryHard || !Global.playerInfo.HasItem((int)ItemID.SavedMarker))
            return;

        isLock = true;
        
        SaveSlotInfo info = SaveAndLoadManager.GetSaveDataInfo(index);

		if(info == null)
		{
			// Confirming saves to the slot at once; neither button closes the panel.
			Singleton<PopupManager>.Instance.Generate<UIPopupAlert>()
				.SetTitle(null)
				.SetMessage(Global.strings.GetString("UI_POPUP_SAVE_ALERT1"))
				.SetPositiveListener(Global.strings.GetString("COMFIRM"), () => { SaveSlot(index); })
				.SetNegativeListener(Global.strings.GetString("CANCEL"), () => {})
				.Show();
        }
        else
        {
			string mapstring = GameHelper.GetMapTypeString(info.mapID);
			int hour = (int)(info.playTime / 3600);
			int min = (int)(info.playTime / 60) % 60;
			int sec = (int)(info.playTime %60);
			string message = Global.strings.GetString("UI_POPUP_SAVE_ALERT2");
			message = message.Replace("<br>", "\n");
			
			Singleton<PopupManager>.Instance.Generate<UIPopupAlert>()
				.SetTitle(null)
				.SetMessage(string.Format(message, mapstring != string.Empty ? mapstring : "???", hour, min, sec))
				.SetPositiveListener(Global.strings.GetString("COMFIRM"), () => { SaveSlot(index); })
				.SetNegativeListener(Global.strings.GetString("CANCEL"), () => {})
				.Show();
		}
        
        // The lock is cleared when this method returns, not when the popup is answered; the popup
        // buttons never touch it.
        isLock = false;
    }

	void SaveSlot(int index)
	{
        // 강제종료 전 세이브가 완료되어 마커의 미소모된 상태로 저장된 것을 방지하기 위해 아이템 개수 차감 후 세이브
        Global.playerInfo.RemoveItem((int)ItemID.SavedMarker, 1);
		SaveAndLoadManager.Save(index);

        // Redraws so the lowered marker count and the new slot data appear at once.
        UpdateSaveSlot();
	}
	
}
