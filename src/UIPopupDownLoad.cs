/*
 * A popup with a progress bar and two buttons. Init wires both buttons to OnClickButton, and Show
 * displays only the negative button. OnStartDownload, OnDownLoadProgress and OnEndDownload reset,
 * stretch and fill the bar, and on success they swap in the positive button. Either button, or the
 * back button, runs the matching stored callback and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIPopupDownLoad : UIPopup
{
    public delegate void Positive();
	public delegate void Negative();

	Positive positiveFunc;
	Negative negativeFunc;

	UIPopupDownLoadVariable m_variable;    

    string mBundleName;

	public override void Init()
	{
		m_variable = GetComponent<UIPopupDownLoadVariable>();

        UIEventListenerUtil.SetButtonListener(m_variable.V_negative, OnClickButton);
		UIEventListenerUtil.SetButtonListener(m_variable.V_Positive, OnClickButton);		                
	}

    public void OnStartDownload()
    {
        m_variable.V_message.text = Global.strings.GetString("UI_POPUP_DOWNLOAD_START");
        m_variable.V_Image_front.sizeDelta = new Vector2(0, 3);
    }

    public void OnDownLoadProgress(string bundleName, int currentCount, int totalCount, float progress)
    {
        // The width is 1280 times progress at a fixed height of 3, so progress is expected from 0
        // to 1; for example, 0.25 gives a width of 320.
        m_variable.V_Image_front.sizeDelta = new Vector2(1280 * progress, 3);
    }
    
    public void OnEndDownload(bool success)
    {
        m_variable.V_Image_front.sizeDelta = new Vector2(1280, 3);
        if (success)
        {
            m_variable.V_message.text = Global.strings.GetString("UI_POPUP_DOWNLOAD_COMPLETE");
            m_variable.V_Positive.gameObject.SetActive(true);
            m_variable.V_negative.gameObject.SetActive(false);
        }
        else
        {
            
        }
    }

	public override void Show()
	{
		m_variable.V_Positive.gameObject.SetActive(false);
		m_variable.V_negative.gameObject.SetActive(true);
		base.Show();

        StartDownLoad();
    }

    public UIPopupDownLoad SetBundleName(string bundleName)
    {
        mBundleName = bundleName;
        return this;
    }

    void StartDownLoad()
    {
    }

    void StopDownLoad()
    {
      
        
    }

    /// <summary>
    /// These setters return this for chaining. SetTitle and SetMessage use m_variable, so Init must
    /// have run first.
    /// </summary>
    public UIPopupDownLoad SetPositiveListener(Positive callback)
	{
		positiveFunc = callback;
		return this;
	}

	public UIPopupDownLoad SetNegativeListener(Negative callback)
	{
		negativeFunc = callback;
		return this;
	}

	public UIPopupDownLoad SetTitle(string text)
	{
		m_variable.V_title.text = text;
		return this;
	}

	public UIPopupDownLoad SetMessage(string text)
	{
		m_variable.V_message.text = text;
		return this;
	}

	public void OnClickButton(Button button)
	{
		if (button == m_variable.V_Positive)
		{
			if (positiveFunc != null)
			{
				positiveFunc();
			}
		}
		else
		{
			// Any button other than the positive one counts as negative.
			if (negativeFunc != null)
			{
				negativeFunc();
			}
		}

        StopDownLoad();
        ClosePopup();
	}


	public override void ClosePopupForBackButton()
	{
		// The back button is treated like the negative button before the base close runs.
		if (negativeFunc != null)
		{
			negativeFunc();
		}

        StopDownLoad();

        base.ClosePopupForBackButton();
	}
}
