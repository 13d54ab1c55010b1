/*
 * Countdown widget: Show starts a timer at maxTime, and Update counts it down with scaled time,
 * shrinks the mask fill and prints minutes and seconds. At zero it invokes the callback once and
 * hides all parts. Awake hides everything, so the widget starts off.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeAttackAlarmBehaviour : MonoBehaviour
{
    public Image maskImage;
    public Image fillImage;
    public Image backgrndImage;
    public Image icon;
    public Text text;

    public bool isOn { get; private set; }

    public float maxTime { get; private set; }
    public float remainedTime { get; private set; }
    public float timeRatio { get; private set; }

    public delegate void Callback();
    private Callback callback;

    void Awake()
    {
        Hide();
    }

    public void Show(float maxTime, Callback callback)
    {
        this.isOn = true;

        this.maxTime = maxTime;
        this.remainedTime = maxTime;
        this.timeRatio = 1.0f;

        // Replaces any earlier callback, so a second Show before expiry drops the first one.
        this.callback = callback;

        if (maskImage != null)
        {
            maskImage.gameObject.SetActive(true);
            maskImage.fillAmount = timeRatio;
        }

        if (fillImage != null)
        {
            fillImage.gameObject.SetActive(true);
        }

        if (backgrndImage != null)
        {
            backgrndImage.gameObject.SetActive(true);
        }

        if (icon != null)
        {
            icon.gameObject.SetActive(true);
        }

        if (text != null)
        {
            text.gameObject.SetActive(true);
            text.text = "";
        }
    }

    public void Hide()
    {
        this.isOn = false;

        this.maxTime = 0.0f;
        this.remainedTime = 0.0f;
        this.timeRatio = 0.0f;

        this.callback = null;

        if (maskImage != null)
            maskImage.gameObject.SetActive(false);

        if (fillImage != null)
            fillImage.gameObject.SetActive(false);

        if (backgrndImage != null)
            backgrndImage.gameObject.SetActive(false);

        if (icon != null)
            icon.gameObject.SetActive(false);

        if (text != null)
            text.gameObject.SetActive(false);
    }

    void Update()
    {
        if (!isOn)
            return;

        // Clamped at 0 so the exact comparison below can fire; timeRatio then runs from 1 down to
        // 0.
        remainedTime = Mathf.Max(remainedTime - Time.deltaTime, 0.0f);
        timeRatio = remainedTime / maxTime;

        if (maskImage != null)
            maskImage.fillAmount = timeRatio;

        if (text != null)
        {
            // 75.4 seconds left gives min 1 and sec 15, shown as "1:15"; minutes wrap past 59.
            int min = (int)(remainedTime / 60) % 60;
            int sec = (int)(remainedTime) % 60;
            
            text.text = string.Format("{0}:{1:D02}", min, sec);
        }

        if (remainedTime == 0.0f)
        {
            // isOn is cleared before the callback runs; a Show called from inside the callback is
            // undone by the Hide that follows.
            isOn = false;

            if (callback != null)
                callback.Invoke();

            Hide();
        }

    }

}
