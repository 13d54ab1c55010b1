/*
 * Shows a caption that fades in over about half a second, holds, then fades out and deactivates
 * itself. Show sets the message at zero alpha, activates the text and restarts
 * CoroutineUpdateCaption. Hide, or an empty message, stops the fade and hides the text at once.
 * Alpha is always scaled from the color recorded in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class InGameCaptionBehaviour : MonoBehaviour
{
    public Text text = null;
    private Color defColor = Color.white;
    #region Unity Functions
    void Awake()
    {
        if (text != null)
        {
            text.gameObject.SetActive(false);
            // The default color is recorded before any fade changes its alpha.
            defColor = text.color;
        }
    }
    #endregion
    public void Show(string message)
    { 
        Show(message, 5f);
    }
    public void Show(string message, float time)
    {
        if (text == null)
            return;

        if (string.IsNullOrEmpty(message))
        {
            Hide();
            return;
        }
        
        Color col = defColor;
        col.a = 0f;
        
        text.text = message;
        text.color = col;
        text.gameObject.SetActive(true);
        
        // call routine and clear routine before call
        StopAllCoroutines();
        StartCoroutine("CoroutineUpdateCaption", time);
    }
    #region Coroutines
    IEnumerator CoroutineUpdateCaption(float time)
    {
        yield return null;
        Color col = defColor;
        
        float t = 0f;
        // t rises by twice the elapsed time, so each fade lasts about 0.5 seconds.
        while ((t += Time.deltaTime * 2f) < 1f)
        {
            col.a = defColor.a * Mathf.Min(t, 1f);
            text.color = col;
            yield return null;
        }
        text.color = defColor;
        
        // The hold is max(time, 1.5) − 1, so the total is close to time. The default of 5 gives a
        // 4 second hold between two half-second fades, and any time below 1.5 still holds for 0.5
        // seconds.
        yield return new WaitForSeconds(Mathf.Max(time, 1.5f) - 1f);
        
        t = 0f;
        while ((t += Time.deltaTime * 2f) < 1f)
        {
            
            col.a = defColor.a * (1f - Mathf.Min(t, 1f));
            text.color = col;
            yield return null;
        }
        text.gameObject.SetActive(false);
    }
    #endregion
    public void Hide()
    {
        // Stopping the coroutine first keeps a running fade from changing the color after the text
        // is hidden.
        StopAllCoroutines();
        
        if (text != null)
            text.gameObject.SetActive(false);
    }
}
