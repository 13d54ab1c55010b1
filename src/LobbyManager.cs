/*
 * Lobby controller that fades the screen in one second after the scene starts. When StartGame is
 * called, it waits a second and then passes "SceneGame" to the fader's FadeOut.
 */
using System.Collections;
using UnityEngine;

public class LobbyManager : SceneManager
{
    // Use this for initialization
    void Awake ()
    {
        Global.CreateDebug();
    }
	
	void Start ()
    {
        // 画面フェードイン
        StartCoroutine("CoroutineFadeIn");
    }

    public void StartGame()
    {
        // Starting by name does not replace a running fade-out, so a second call starts another
        // one.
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

        ScreenFaderBehaviour screenFader = GameObject.Find("/ScreenFader").GetComponent<ScreenFaderBehaviour>();
        if (screenFader == null)
        {
            yield break;
        }

        // 画面フェードアウト
        yield return new WaitForSeconds(1.0f);
        screenFader.FadeOut(nextScene);
    }
}
