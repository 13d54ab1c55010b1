/*
 * Shows the title, description and comment for one difficulty and starts a new game at that
 * difficulty. SetLevel stores the difficulty in mLevel and fills the texts from localized strings.
 * A click on the single button calls StartNewGame, which resets player info to the intro map at
 * that difficulty, adds two starting items, deletes the autosave and sends Fade up the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbyNewGameDetail : MonoBehaviour
{
    private UILobbyNewGameDetailVariable variable;

    /// <summary>
    /// Read by StartNewGame; it keeps the enum's default value until SetLevel runs.
    /// </summary>
    private LevelofDifficulty mLevel;

    void Awake()
    {
        variable = GetComponent<UILobbyNewGameDetailVariable>();
        SetButtonListener(variable.V_Button_Button1);
    }

    void SetButtonListener(Button button)
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => OnClickButton(button));
    }

    void OnEnable()
    {
        // Undoes both the disable from StartNewGame and the hide from very hard, so SetLevel must
        // run after this for very hard's button to stay hidden.
        variable.V_Button_Button1.interactable = true;
		variable.V_Button_Button1.gameObject.SetActive(true);
    }

    void OnDisable()
    {
		variable.V_Button_Button1.gameObject.SetActive(true);
	}

    public void StartNewGame()
    {
        // Disabled first, so further clicks cannot start the sequence a second time.
        variable.V_Button_Button1.interactable = false;
        Global.playerInfo.Reset();
        Global.playerInfo.currentScene = SceneType.Game;
        Global.playerInfo.mapID = MapType.Intro;        
        Global.playerInfo.difficulty = mLevel;

		Global.playerInfo.AddItem(10000, 1);
		Global.playerInfo.AddItem(10010, 1);
		CommonUtil.ReleaseAudioResources();
        Global.sound.Play("start_game", string.Empty);
        Global.sound.dontPlayAnySound = true;

        SaveAndLoadManager.DeleteAutoSave();

        // SendMessageUpwards calls a Fade method on this GameObject and on its ancestors.
        SendMessageUpwards("Fade");
    }

    public void OnClickButton(Button button)
    {
        StartNewGame();        
    }

    public void SetLevel(LevelofDifficulty level)
    {
        mLevel = level;
        string title;
        string descript;
        string comment;
        GetString(level, out title, out descript, out comment);
        variable.V_Text_Text0.text = title;
        variable.V_Text_desc.text = descript;
        variable.V_Text2.text = comment;
    }

    void GetString(LevelofDifficulty level, out string title, out string descript, out string comment)
    {
        switch (level)
        {
            case LevelofDifficulty.Easy:
                title = Global.strings.GetString("LEVEL_EASY");
                descript = Global.strings.GetString("LEVEL_EASY_DESC");
                comment = Global.strings.GetString("LEVEL_EASY_COMMENT");
                break;
            case LevelofDifficulty.Normal:
                title = Global.strings.GetString("LEVEL_NORMAL");
                descript = Global.strings.GetString("LEVEL_NORMAL_DESC");
                comment = Global.strings.GetString("LEVEL_NORMAL_COMMENT");
                break;
            case LevelofDifficulty.Hard:
                title = Global.strings.GetString("LEVEL_HARD");
                descript = Global.strings.GetString("LEVEL_HARD_DESC");
                comment = Global.strings.GetString("LEVEL_HARD_COMMENT");
                break;
            case LevelofDifficulty.VeryHard:
                title = Global.strings.GetString("LEVEL_VERY_HARD");
                descript = Global.strings.GetString("LEVEL_VERY_HARD_DESC");                
                comment = Global.strings.GetString("LEVEL_VERY_HARD_COMMENT_UNLOCK");
				// The start button is hidden as a side effect of the string lookup, so very hard
				// can be viewed but not started here.
				variable.V_Button_Button1.gameObject.SetActive(false);
                break;
            // Any other difficulty value uses the very-easy strings.
            default:
                title = Global.strings.GetString("LEVEL_VERY_EASY");
                descript = Global.strings.GetString("LEVEL_VERY_EASY_DESC");
                comment = Global.strings.GetString("LEVEL_VERY_EASY_COMMENT");
                break;
        }
    }
}
