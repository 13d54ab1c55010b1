/*
 * Loads a game map and survives the scene changes this causes. It stops sound, unloads unused
 * assets, loads the map scene for the current map ID, then adds the base scene and any cutscene
 * scene. Afterwards it shows the game UI, removes the loading UI, notifies every SceneManager and
 * destroys itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Derives from the project's SceneManager base, not UnityEngine.SceneManagement.SceneManager, so
/// the loads below use the full name.
/// </summary>
public class LevelLoader : SceneManager
{
    public GameObject loadingUI;
    public bool isLoadingEnvironment = true;

    // Use this for initialization
    void Awake ()
    {
        Global.CreateDebug();

        // いくつかの項目をシーン間で破棄しないように (%´･ω･)｀

        DontDestroyOnLoad(gameObject);

        if (loadingUI != null)
        {
            DontDestroyOnLoad(loadingUI);
        }
    }
	
	void Start ()
    {
        StartCoroutine("CoroutineLoadLevel");
    }

    void CompleteLoading(bool success)
    {
        // ローディング画面を消去
        if (loadingUI != null)
        {
            Destroy(loadingUI);
        }

        // 残ってる画面に完了メッセージを送信 (%´･ω･)｀
        SceneManager[] objects = FindObjectsOfType<SceneManager>();
        // This includes LevelLoader itself, since it is also a SceneManager, and its
        // OnLoadingCompleted is the empty base one.
        foreach (SceneManager manager in objects)
        {
            manager.OnLoadingCompleted();
        }

        // 自身を消去
        Destroy(gameObject);
    }

    IEnumerator CoroutineLoadLevel()
    {
        yield return 0;

        Global.sound.StopAll(false);
        Global.sound.StopMusic(false);
        yield return new WaitForSeconds(1.0f);

        // 冗長化を防ぐための強制ガベージコレクション
        AsyncOperation async = Resources.UnloadUnusedAssets();
        while (!async.isDone)
        {
            yield return 0;
        }
        System.GC.Collect();

        yield return 0;

        // 環境をロード
        if (isLoadingEnvironment == true)
        {
            string mapSceneName = GameHelper.GetMapSceneName(Global.playerInfo.mapID);
            if (!string.IsNullOrEmpty(mapSceneName))
            {
                // Loaded in single mode, this replaces the open scenes, and the loader survives
                // only because of DontDestroyOnLoad in Awake.
                AsyncOperation asyncMapOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(mapSceneName);
                while (!asyncMapOperation.isDone)
                {
                    yield return 0;
                }
            }
        }

        // 標準ゲーム部品をロード
        AsyncOperation asyncBaseOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SceneGameBase", LoadSceneMode.Additive);
        while (!asyncBaseOperation.isDone)
        {
            yield return 0;
        }

        // カットシーンを持つ場合はロード
        string cinemaSceneName = GameHelper.GetCinemaSceneName(Global.playerInfo.mapID);

        if (string.IsNullOrEmpty(cinemaSceneName) == false)
        {
            AsyncOperation asyncCinemaOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(cinemaSceneName, LoadSceneMode.Additive);
            while (!asyncCinemaOperation.isDone)
            {
                yield return 0;
            }
        }

        // UIを表示
        GameManager.instance.UI.gameObject.GetComponent<Canvas>().enabled = true;

        CompleteLoading(true);
    }
}
