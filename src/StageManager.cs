/*
 * Title-stage controller. On start it resets player info, re-enables sound, plays the "rain" music
 * and fades the screen in. Starting a new or continued game sets the scene and map in
 * Global.playerInfo, plays "start_game", blocks further sounds and fades out toward "SceneGame".
 */
using System.Collections;
using UnityEngine;

public class StageManager : SceneManager
{
    public StageInterface UI;

    // Use this for initialization
    void Awake ()
    {
        Global.CreateDebug();
    }

    void Start ()
    {
        Global.playerInfo.Reset();

        Global.sound.dontPlayAnySound = false;
        Global.sound.PlayMusic("rain", string.Empty);

        StartCoroutine("CoroutineFadeIn");
    }

    public void StartNewGame()
    {
        SaveAndLoadManager.DeleteAutoSave();

        Global.playerInfo.currentScene = SceneType.Game;
        Global.playerInfo.mapID = MapType.MainBuilding1;

        Global.sound.StopAll(false);
        Global.sound.StopMusic(false);
        Global.sound.Play("start_game", string.Empty);
        // This is raised only after "start_game" has been requested, and Start clears it again.
        Global.sound.dontPlayAnySound = true;

        StartCoroutine("CoroutineFadeOut", "SceneGame");
    }
    public void StartContinuousGame(int slotIndex)
    {
        // セーブデータ情報を取得
        SaveSlotInfo info = SaveAndLoadManager.GetSaveDataInfo(slotIndex);
        // With no save in the slot, nothing is copied and the game starts at MainBuilding1, the
        // same map as a new game.
        if (info != null)
        {
            // 全てのオートセーブスロットをセーブしたデータにする
            SaveAndLoadManager.CopySaveDataToAutoSaveSlot(slotIndex);
        }

        // マップへ移動
        Global.playerInfo.currentScene = SceneType.Game;
        Global.playerInfo.mapID = (info == null ? MapType.MainBuilding1 : info.mapID);

        Global.sound.StopAll(false);
        Global.sound.StopMusic(false);
        Global.sound.Play("start_game", string.Empty);
        Global.sound.dontPlayAnySound = true;

        StartCoroutine("CoroutineFadeOut", "SceneGame");
    }

    IEnumerator CoroutineFadeIn()
    {
        yield return 0;

        ScreenFaderBehaviour screenFader = GameObject.Find("/ScreenFader").GetComponent<ScreenFaderBehaviour>();
        if (screenFader == null)
        {
            yield break;
        }

        // 画面フェードイン
        yield return new WaitForSeconds(1.0f);
        screenFader.FadeIn();
    }

    IEnumerator CoroutineFadeOut(string nextScene)
    {
        yield return 0;

        // Unlike the lobby version, there is no one-second wait before fading out.
        ScreenFaderBehaviour screenFader = GameObject.Find("/ScreenFader").GetComponent<ScreenFaderBehaviour>();
        if (screenFader == null)
        {
            yield break;
        }

        // 画面フェードアウト
        screenFader.FadeOut(nextScene);
    }
}
