/*
 * Plays the login splash as one timed coroutine: the logo fades in and out, then the main image
 * replaces it and fades in, and finally the fader fades out toward "SceneLobby".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoginManager : SceneManager
{
    // Use this for initialization
    void Start()
    {
        StartCoroutine("CoroutineShowLogin");
    }

    IEnumerator CoroutineShowLogin()
    {
        yield return 0;

        GameObject logo = GameObject.Find("/UI/Image-Logo");
        GameObject image = GameObject.Find("/UI/Image-Image");
        ScreenFaderBehaviour screenFader = GameObject.Find("/ScreenFader").GetComponent<ScreenFaderBehaviour>();
        // If an image is not found or the fader has no ScreenFaderBehaviour, the sequence stops
        // and the scene is never left.
        if (logo == null || image == null || screenFader == null)
        {
            yield break;
        }

        // サークル画像
        yield return new WaitForSeconds(1.0f);
        logo.SetActive(true);
        image.SetActive(false);
        screenFader.FadeIn();

        yield return new WaitForSeconds(3.0f);
        screenFader.FadeOut();

        // メイン画像
        yield return new WaitForSeconds(4.0f);
        logo.SetActive(false);
        image.SetActive(true);
        screenFader.FadeIn();

        yield return new WaitForSeconds(5.0f);
        screenFader.FadeOut("SceneLobby");
    }
}
