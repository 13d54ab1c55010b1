/*
 * Runs the cinema letterbox: Start fades the top and bottom bars from transparent to black over
 * about a second and sets the localized skip label, and show_ending_info fills three text fields
 * from string keys built from an ending id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LetterBoxBehaviour : MonoBehaviour
{
    public Image _top_image = null;
    public Image _bottom_image = null;
    public Button _skip_button = null;
    public GameObject _ending_info = null;

    public Text _ending_name = null;
    public Text _ending_time = null;
    public Text _ending_location = null;

    public Text _skip_text = null;

    void Start()
    {
        StartCoroutine("CoroutineFadeOut");
        _skip_text.text = Global.strings.GetString("UI_CINEMA_BUTTON_SKIP");
    }

    void OnDisable()
    {
        // Hides the ending panel so it is not still showing the next time the object is enabled.
        _ending_info.SetActive(false);
    }

    IEnumerator CoroutineFadeOut()
    {
        Color color = Color.black;
        float time = 0.0f;
        // time grows by the frame delta, so alpha reaches 1 after about a second; the exact black
        // set after the loop covers a last step that overshoots.
        while (time < 1.0f)
        {
            time += Time.deltaTime;
            color.a = time / 1.0f;
            _top_image.color = color;
            _bottom_image.color = color;
            yield return null;
        }
        _top_image.color = Color.black;
        _bottom_image.color = Color.black;
        SetVisibleSkipButton(true);
    }

    public void SetVisibleSkipButton(bool state)
    {
    }


    public void show_ending_info(string ending)
    {
        _ending_info.gameObject.SetActive(true);
        _ending_time.gameObject.SetActive(true);
        _ending_name.gameObject.SetActive(true);
        _ending_location.gameObject.SetActive(true);

        // Keys are formed by suffix; e.g. ending "A" reads NOTICE_ENDING_NAME_A.
        _ending_name.text = Global.strings.GetString("NOTICE_ENDING_NAME_" + ending);
        _ending_time.text = Global.strings.GetString("NOTICE_ENDING_TIME_" + ending);
        _ending_location.text = Global.strings.GetString("NOTICE_ENDING_LOCATION_" + ending);
    }
}
