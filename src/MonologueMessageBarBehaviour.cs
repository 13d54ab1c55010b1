using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MonologueMessageBarBehaviour : MonoBehaviour
{
    public Text     text;
    public GameObject bubble;
    public RectTransform background;
    public string   showStateName;
    public string   hideStateName;

    RectTransform   rectTransform;
    Animator        animator;


    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        animator = GetComponent<Animator>();
    }


    public void SetText(string message)
    {
        // Cancels a pending auto-hide so each new message gets its full display time.
        StopCoroutine("CoroutineHide");
        
        // A null or empty message hides the bar instead of showing it.
        if(string.IsNullOrEmpty(message))
        {
            Hide();
            return;
        }

        if (text != null)
        {
            text.text = message;
        }


        Vector2 size = Vector2.zero;
        size.x = rectTransform.rect.width;
        size.y = rectTransform.rect.height;

        if (rectTransform != null && text != null)
        {
            // The text width is capped at the bar width, e.g. preferred 300 in a 500-wide bar
            // gives 300.
            size.x = Mathf.Min(text.preferredWidth, rectTransform.rect.width);
            size.y = rectTransform.rect.height;
            text.transform.GetComponent<RectTransform>().sizeDelta = size;
        }

        if (bubble != null && text != null)
        {
            Vector3 pos = bubble.transform.localPosition;
            // 백그라운드 이미지 텍스트 사이즈
            // 처음 예약된 텍스트 사이즈의 중심이 화면 물체로 따름
            // 텍스트 사이즈가 변할때 처음 예약된 텍스트 사이즈 위치에 변화가 생김
            // 텍스트 사이즈의 중심이 변하지 않아야 풍선위치가 변하지 않음.
            // 백그라운드 이미지와 텍스트 크기 오차에 대한 조정
            pos.x = Mathf.Min(text.preferredWidth, rectTransform.rect.width) * -0.5f;
            bubble.transform.localPosition = pos;
        }
        
        if(background != null)
        {
            // The background keeps its own height and is 200 wider than the text, e.g. 300 becomes
            // 500.
            size.x += 200.0f;   // 텍스트 크기( text.preferredWidth )에 따라 자동 사이즈 조절이 되지 않기 때문에 하드코딩 되어 있음
            size.y = background.transform.GetComponent<RectTransform>().sizeDelta.y;
            background.transform.GetComponent<RectTransform>().sizeDelta = size;
        }
        
        if (!string.IsNullOrEmpty(showStateName))
        {
            animator.enabled = true;
            // Restarts the show state from time 0, even if it is already playing.
            animator.Play(showStateName, 0, 0.0f);
        }

        // Hides after 5 seconds of scaled time. It is started by name so StopCoroutine can cancel
        // it.
        StartCoroutine("CoroutineHide", 5.0f);
    }



    public void Hide()
    {
        // An explicit hide also cancels the timer, so the hide animation is not played a second
        // time.
        StopCoroutine("CoroutineHide");

        if (!string.IsNullOrEmpty(hideStateName))
        {
            animator.enabled = true;
            animator.Play(hideStateName);
        }
    }



    IEnumerator CoroutineHide(float duration)
    {
        yield return new WaitForSeconds(duration);

        if (!string.IsNullOrEmpty(hideStateName))
        {
            animator.enabled = true;
            animator.Play(hideStateName);
        }
    }
}
