/*
 * Fades a full-screen Image between transparent and defaultImageColor. FadeIn lowers alpha to zero
 * and then hides the image. FadeOut raises alpha to full and can then load a scene asynchronously.
 * Both ramps run on unscaled time after a pre-delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ScreenFaderBehaviour : MonoBehaviour
{

    public Image image;

    public float fadeInPreDelay = 0f;
    public float fadeOutPreDelay = 0f;
    public float duration = 1.5f;

    public Color defaultImageColor = Color.black;

    void Awake()
    {
        if (image == null)
            return;
        
        // Starts opaque black regardless of defaultImageColor, so the scene begins covered until
        // FadeIn runs.
        image.color = new Color(0f, 0f, 0f, 1f);
        image.enabled = true;
    }

    public void ChangeImageColor(Color color)
    {
        // Only stored here; it takes effect at the next FadeIn or FadeOut.
        defaultImageColor = color;
    }

    public void FadeIn()
	{
		if (image == null)
			return;

		image.color = defaultImageColor;
		image.enabled = true;

		StartCoroutine("CoroutineFadeIn");
	}

    public void FadeOut()
    {
        FadeOut("");
    }

	public void FadeOut(string nextScene)
	{
		if (image == null)
			return;

		Color tempColor = defaultImageColor;
		tempColor.a = 0f;

		image.color = tempColor;
		image.enabled = true;

        StartCoroutine("CoroutineFadeOut", nextScene);
    }

	IEnumerator CoroutineFadeIn()
	{
		// The pre-delay uses WaitForSeconds, which counts scaled time, unlike the ramp below.
		yield return new WaitForSeconds(fadeInPreDelay);

		Color tempColor = defaultImageColor;
        float time = 0.0f;

        while (time < duration)
        {
            time += Time.unscaledDeltaTime;
            // With duration 1.5, after 0.75 seconds alpha is half of defaultImageColor's alpha.
            tempColor.a = defaultImageColor.a * (1.0f - time / duration);
            image.color = tempColor;

            yield return 0;
        }

        tempColor.a = 0.0f;
        image.color = tempColor;

		image.enabled = false;
	}

	IEnumerator CoroutineFadeOut(string nextScene)
	{
        yield return new WaitForSeconds(fadeOutPreDelay);

        Color tempColor = defaultImageColor;
        float time = 0.0f;

        while (time < duration)
        {
            time += Time.unscaledDeltaTime;
            tempColor.a = defaultImageColor.a * (time / duration);
            image.color = tempColor;

            yield return 0;
        }

        image.color = defaultImageColor;

        // A null or empty scene name only fades out.
        if (!string.IsNullOrEmpty(nextScene))
        {
            AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(nextScene);

            while (!async.isDone)
                yield return 0;
        }

    }

}
