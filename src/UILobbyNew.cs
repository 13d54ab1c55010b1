/*
 * Drives the lobby's main menu. Awake wires four buttons to OnClickButton and leaves the third one
 * non-interactable. Each time the screen is shown, OnEnable asks SaveAndLoadManager whether an
 * autosave can be continued and fills the headline texts with either a continue label and the save
 * time or the new-game texts. A click on the first button checks the autosave again, then either
 * continues it and loads the game scene or opens level select. The other buttons open settings,
 * the additional-contents screen or the quit popup through UIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class UILobbyNew : UILobbyMonobehaviour
{
    /// <summary>
    /// Taken from the same GameObject in Awake; every other method reads it, so that component must
    /// be present.
    /// </summary>
    private UILobbyNewVariable variable;
    public Animator animator;

    void Awake()
    {
        variable = GetComponent<UILobbyNewVariable>();
        SetButtonListener(variable.V_Button_BTNClickEvent0);
        SetButtonListener(variable.V_Button_BTNClickEvent1);
        SetButtonListener(variable.V_Button_BTNClickEvent2);
        SetButtonListener(variable.V_Button_BTNClickEvent3);
        // Set after the listener is attached, so the button keeps its handler but takes no clicks
        // while non-interactable.
        variable.V_Button_BTNClickEvent2.interactable = false;
    }

    void Start()
    {
        // The animator is switched on here and on every show in OnEnable, and off in OnDisable, so
        // it only runs while the screen is showing.
        animator.enabled = true;
    }

    void OnEnable()
    {
        animator.enabled = true;
        int magicPens = 0;
        // magicPens is filled by the call and only read in the very-hard branch.
        if (SaveAndLoadManager.IsAutoSaveContinuous(ref magicPens))
        {
            variable.V_Text_Text00.text = Global.strings.GetString("CONTINUE");
            // Reads the save info with the key Int32.MaxValue, the same key OnClickButton uses
            // after continuing the autosave.
            SaveSlotInfo info = SaveAndLoadManager.GetSaveDataInfo(Int32.MaxValue);
            if (info != null)
            {
                variable.V_Text_Text01.text = UILobbyContinue.GetTextSaveTime(variable.V_Text_Text01, info);
                variable.V_Text_Text02.text = string.Empty;

                if (info.levelDifficulty == LevelofDifficulty.VeryHard)
                {
                    // For very hard, a magic-pens line is appended to the save-time text set just
                    // above.
                    variable.V_Text_Text01.text = variable.V_Text_Text01.text + "\n" + string.Format(Global.strings.GetString("UI_GAMEOVER_VERYHARD_DESC2"), magicPens);
                }
            }
        }
        else
        {
            variable.V_Text_Text00.text = Global.strings.GetString("LOBBY_NEW_GAME0");
            variable.V_Text_Text01.text = Global.strings.GetString("LOBBY_NEW_GAME1");
            variable.V_Text_Text02.text = string.Empty;
        }
    }

    void OnDisable()
    {
        animator.enabled = false;
        // Restores full opacity on hide, so a screen left partly faded shows opaque when it is
        // enabled again.
        GetComponent<CanvasGroup>().alpha = 1.0f;
    }

    protected override void OnClickButton(Button button)
    {
        if (button == variable.V_Button_BTNClickEvent0)
        {
            int magicPens = 0;
            // Checked again at click time instead of trusting the text OnEnable set, so the action
            // matches the current save state.
            if (SaveAndLoadManager.IsAutoSaveContinuous(ref magicPens))
            {
                // Input is switched off before the async scene load, so no further clicks reach
                // the lobby while it loads.
                Singleton<UIManager>.Instance.EventSystem.enabled = false;
                SaveAndLoadManager.ContinuedAutoSave();
                SaveSlotInfo info = SaveAndLoadManager.GetSaveDataInfo(Int32.MaxValue);
                Global.playerInfo.mapID = info.mapID;
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SceneGame");
            }
            else
            {
                // Opened under this screen's parent with isClear true, which UIManager stores as
                // escapeAble, so Escape can step back from it.
                Singleton<UIManager>.Instance.OnUI(UILobby.GetUIPath(UILobby.eUIList.UILobbyLevelSelect), true, gameObject.transform.parent.gameObject);
            }
        }
        else if (button == variable.V_Button_BTNClickEvent1)
        {
            Singleton<UIManager>.Instance.OnUI(UILobby.GetUIPath(UILobby.eUIList.UILobbySetting), true, gameObject.transform.parent.gameObject);
        }
        else if (button == variable.V_Button_BTNClickEvent2)
        {
            Singleton<UIManager>.Instance.OnUI(UILobby.GetUIPath(UILobby.eUIList.UILobbyAddContents), true, gameObject.transform.parent.gameObject);
        }
        else if (button == variable.V_Button_BTNClickEvent3)
        {
            CommonUtil.ShowQuitPopup();
        }
    }
}
