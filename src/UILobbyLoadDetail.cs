/*
 * Detail panel for one save slot in the load screen. UILobbyLoad calls SetSaveInfo with a slot
 * index, which shows the panel and fills the area name, play time, scenario image and difficulty;
 * the Play and Delete buttons then act on that stored index. Deleting asks for confirmation,
 * removes the file, hides the panel and dispatches UPDATE_LIST so the list refreshes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UILobbyLoadDetail : UILobbyMonobehaviour
{
	private UILobbyLoadDetailVariable variable;

	/// <summary>
	/// Slot on display, set by SetSaveInfo and read by both buttons.
	/// </summary>
	private int mIndex;

	public GameObject uiSaveFile;

	public Image uiImageSlot;

	public Text uiTextLevel;

	private void Awake()
	{
		variable = GetComponent<UILobbyLoadDetailVariable>();

		SetButtonListener(variable.V_Button_Play);
		SetButtonListener(variable.V_Button_Delete);
	}

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	/// <summary>
	/// The panel closes before the dispatch, and the list's refresh then finds the slot empty.
	/// </summary>
	private void DeleteSaveFile()
	{
		SaveAndLoadManager.DeleteSaveFile(mIndex);

        gameObject.SetActive(false);

		EventDispatcher.Dispatch(new EventObject(UILobbyLoad.UPDATE_LIST));
	}

	protected override void OnClickButton(Button button)
	{
		if (button == variable.V_Button_Play)
		{
			SaveSlotInfo data = SaveAndLoadManager.GetSaveDataInfo(mIndex);

			// An empty slot does nothing. Otherwise input is blocked while the scene loads: an
			// ending save loads its own scene, any other is copied to the auto save slot and loads
			// SceneGame with its map.
			if (data != null)
			{
				// 버튼 사용 불가
				Singleton<UIManager>.Instance.EventSystem.enabled = false;

				// 씬 전환
				if (data.mapID == MapType.Ending)
				{
					UnityEngine.SceneManagement.SceneManager.LoadScene(GameHelper.GetMapSceneName(data.mapID));
				}
				else
				{
					SaveAndLoadManager.CopySaveDataToAutoSaveSlot(mIndex);
					Global.playerInfo.mapID = data.mapID;
					UnityEngine.SceneManagement.SceneManager.LoadScene("SceneGame");
				}
			}
		}
		else if (button == variable.V_Button_Delete)
		{
			Singleton<PopupManager>.Instance.Generate<UIPopupAlert>()
				.SetTitle()
				.SetMessage(Global.strings.GetString("DELETE_DESC"))
				.SetPositiveListener(Global.strings.GetString("YES"), () =>
				{
					DeleteSaveFile();
				})
				.SetNegativeListener(Global.strings.GetString("NO"))
				.Show();
		}
	}

	public void SetSaveInfo(int index)
	{
		// If already visible, uiSaveFile is switched off and on so its enable callbacks run again
		// for the new slot; a hidden panel is simply shown.
		if (gameObject.activeInHierarchy)
		{
			uiSaveFile.gameObject.SetActive(false);
			uiSaveFile.gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(true);
		}

		mIndex = index;

		SaveSlotInfo info = SaveAndLoadManager.GetSaveDataInfo(index);

		// 지역, 플레이타임
		string map = GameHelper.GetMapTypeString(info.mapID);
        // Same hours:minutes:seconds split as in the slot list.
        int hour = (int)(info.playTime / 3600);
        int min = (int)(info.playTime / 60) % 60;
        int sec = (int)info.playTime % 60;
		variable.V_Text_Desc.text = map != string.Empty ? map : "???";
		variable.V_Text_Time.text = string.Format("{0:D02}:{1:D02}:{2:D02}", hour, min, sec);

		// mapID에 해당하는 스프라이트 리소스 Load
		uiImageSlot.sprite = SpriteListData.GetSprite(GameHelper.GetScenarioSpriteString(info.mapID));

        uiTextLevel.text = GameHelper.GetLevelString(info.levelDifficulty);
    }
}
