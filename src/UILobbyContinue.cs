/*
 * Lobby panel whose labels and first button depend on whether an autosave can be continued.
 * OnEnable fills the labels from the autosave summary or from new-game strings. OnClickButton
 * routes each of seven buttons, all wired in Awake, to a scene load, the quit popup, or another
 * lobby panel opened under this object's parent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UILobbyContinue : UILobbyMonobehaviour
{
	private UILobbyContinueVariable variable;

	public Animator animator;

	private void Awake()
	{
		// Starts transparent; the animator enabled in Start and on every show is expected to reveal
		// the panel, and OnDisable resets alpha to 1.
		GetComponent<CanvasGroup>().alpha = 0f;
		variable = GetComponent<UILobbyContinueVariable>();
		SetButtonListener(variable.V_Button_BTNClickEvent0);
		SetButtonListener(variable.V_Button_BTNClickEvent1);
		SetButtonListener(variable.V_Button_BTNClickEvent2);
		SetButtonListener(variable.V_Button_BTNClickEvent3);
		SetButtonListener(variable.V_Button_BTNClickEvent4);
		SetButtonListener(variable.V_Button_BTNClickEvent5);
		SetButtonListener(variable.V_Button_BTNClickEvent6);
		// Buttons 2 and 5 start non-interactable, so their branches below run only if something
		// else re-enables them.
		variable.V_Button_BTNClickEvent2.interactable = false;
		variable.V_Button_BTNClickEvent5.interactable = false;
	}

	private void Start()
	{
		animator.enabled = true;
	}

	private void OnDisable()
	{
		animator.enabled = false;
		GetComponent<CanvasGroup>().alpha = 1f;
	}

	/// <summary>
	/// Builds the map name, or ??? when empty, then the difficulty label and play time. Example:
	/// playTime 3725.4 gives hours 1, minutes 62 % 60 = 2 and seconds 3725 % 60 = 5, shown as
	/// 01:02:05.
	/// </summary>
	public static string GetTextSaveTime(Text uiText, SaveSlotInfo info)
	{
		string mapTypeString = GameHelper.GetMapTypeString(info.mapID);
		int hours = (int)(info.playTime / 3600f);
		int minutes = (int)(info.playTime / 60f) % 60;
		int seconds = (int)info.playTime % 60;
		// Indexed by the difficulty's integer value, so the order must follow LevelofDifficulty;
		// index 0 has no key.
		string[] levelKeys = new string[6] { string.Empty, "LEVEL_VERY_EASY", "LEVEL_EASY", "LEVEL_NORMAL", "LEVEL_HARD", "LEVEL_VERY_HARD" };
		string key = levelKeys[(int)info.levelDifficulty];
		// Only Very Hard is drawn in red; other difficulty labels use the same grey as the time.
		return string.Format("{0}\n<color={1}>{2}</color><color=#777777FF> / {3:D02}:{4:D02}:{5:D02}</color>", new object[6]
		{
			(mapTypeString != string.Empty) ? mapTypeString : "???",
			(info.levelDifficulty != LevelofDifficulty.VeryHard) ? "#777777FF" : "#B00000FF",
			Global.strings.GetString(key),
			hours,
			minutes,
			seconds
		});
	}

	private void OnEnable()
	{
		animator.enabled = true;
		int magicPens = 0;
		// magicPens receives a count from this check and is used only for the Very Hard line.
		if (SaveAndLoadManager.IsAutoSaveContinuous(ref magicPens))
		{
			variable.V_Text_Text00.text = Global.strings.GetString("CONTINUE");
			variable.V_Button_BTNClickEvent6.gameObject.SetActive(true);
			SaveSlotInfo saveDataInfo = SaveAndLoadManager.GetSaveDataInfo(int.MaxValue);
			// If the summary is missing, the continue text still shows but the detail labels keep
			// whatever they held.
			if (saveDataInfo != null)
			{
				variable.V_Text_Text01.text = GetTextSaveTime(variable.V_Text_Text01, saveDataInfo);
				variable.V_Text_Text02.text = string.Empty;
				if (saveDataInfo.levelDifficulty == LevelofDifficulty.VeryHard)
				{
					// Very Hard also appends a description formatted with the magic pens left.
					variable.V_Text_Text01.text = variable.V_Text_Text01.text + "\n" + string.Format(Global.strings.GetString("UI_GAMEOVER_VERYHARD_DESC2"), magicPens);
				}
			}
			return;
		}
		variable.V_Text_Text00.text = Global.strings.GetString("LOBBY_NEW_GAME0");
		variable.V_Text_Text01.text = Global.strings.GetString("LOBBY_NEW_GAME1");
		variable.V_Text_Text02.text = string.Empty;
		variable.V_Button_BTNClickEvent6.gameObject.SetActive(false);
	}

	protected override void OnClickButton(Button button)
	{
		// Continues the autosave when one exists, otherwise opens level select, as button 6 does.
		if (button == variable.V_Button_BTNClickEvent0)
		{
			int magicPens = 0;
			if (SaveAndLoadManager.IsAutoSaveContinuous(ref magicPens))
			{
				SaveSlotInfo saveDataInfo = SaveAndLoadManager.GetSaveDataInfo(int.MaxValue);
				if (saveDataInfo != null)
				{
					// Input stays disabled while the scene loads; a null summary does nothing and
					// leaves input enabled.
					Singleton<UIManager>.Instance.EventSystem.enabled = false;
					// An Ending-map autosave loads that map's scene directly. Any other map
					// resumes the autosave, sets the player's map ID and loads SceneGame.
					if (saveDataInfo.mapID == MapType.Ending)
					{
						UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(GameHelper.GetMapSceneName(saveDataInfo.mapID));
					}
					else
					{
						SaveAndLoadManager.ContinuedAutoSave();
						Global.playerInfo.mapID = saveDataInfo.mapID;
						UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SceneGame");
					}
				}
			}
			else
			{
				Singleton<UIManager>.Instance.OnUI(UILobby.GetUIPath(UILobby.eUIList.UILobbyLevelSelect), true, gameObject.transform.parent.gameObject);
			}
		}
		else if (button == variable.V_Button_BTNClickEvent1)
		{
			Singleton<UIManager>.Instance.OnUI(UILobby.GetUIPath(UILobby.eUIList.UILobbyLoad), true, gameObject.transform.parent.gameObject);
		}
		else if (button == variable.V_Button_BTNClickEvent2)
		{
			Singleton<UIManager>.Instance.OnUI(UILobby.GetUIPath(UILobby.eUIList.UILobbyCollection), true, gameObject.transform.parent.gameObject);
		}
		else if (button == variable.V_Button_BTNClickEvent3)
		{
			CommonUtil.ShowQuitPopup();
		}
		else if (button == variable.V_Button_BTNClickEvent4)
		{
			Singleton<UIManager>.Instance.OnUI(UILobby.GetUIPath(UILobby.eUIList.UILobbySetting), true, gameObject.transform.parent.gameObject);
		}
		else if (button == variable.V_Button_BTNClickEvent5)
		{
			Singleton<UIManager>.Instance.OnUI(UILobby.GetUIPath(UILobby.eUIList.UILobbyAddContents), true, gameObject.transform.parent.gameObject);
		}
		else if (button == variable.V_Button_BTNClickEvent6)
		{
			Singleton<UIManager>.Instance.OnUI(UILobby.GetUIPath(UILobby.eUIList.UILobbyLevelSelect), true, gameObject.transform.parent.gameObject);
		}
	}
}
