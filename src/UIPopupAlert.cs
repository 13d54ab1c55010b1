/*
 * Alert popup configured with chained setters, then shown. Show and Start call UpdateUI. It sizes
 * the panel to the message, scrolling past the maximum height. It shows and places buttons whose
 * label text is non-empty. It shows either the title or an image. Button labels and callbacks are
 * cleared on disable, so a reused instance starts with no buttons.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Info = PopupInformationAttribute;


[Info(description=
      "메시지, 버튼 1~2개 인 알림 팝업" + "\n" +
      "PopupManager.Instance.Generate<UIPopupAlert>()" + "\n" +
      ".SetPositiveListener(버튼명, () =>{할일})" + "\n" +
      ".SetNegativeListener(버튼명, () =>{할일})" + "\n" +
      ".SetMessage(메시지)")]
public class UIPopupAlert : UIPopup
{
    /// <summary>
    /// Hides the base Variable. It stays null until Init runs.
    /// </summary>
    public new UIPopupAlertVariable Variable
    {
        get { return m_variable; }
    }

    private UIPopupAlertVariable m_variable;

	// 버튼 2개의 개별 위치
	private float mOriginButtonXpos0;
	private float mOriginButtonXpos1;

	// 팝업의 기본 높이
	private float mMinHeight = 380.0f;
	// 라벨의 기본 높이
	private float mDefaultTextHeight = 130.0f;
	// 팝업의 최대 높이
	private float mMaxHeight = 600f;

	// 라벨의 높이와 팝업의 높이가 다를 경우, 적당한 쿠션용 여백
	private float mMargin = 250;

	#region Init

    /// <summary>
    /// Records both buttons' x positions before UpdateUI can centre one at x 0, so the two-button
    /// layout can restore them. Empty labels mean hidden buttons.
    /// </summary>
    public override void Init()
    {
		m_variable = GetComponent<UIPopupAlertVariable>();

		RectTransform btnPositive = m_variable.V_Button_Button_Positive.GetComponent<RectTransform>();
		RectTransform btnNegative = m_variable.V_Button_Button_Negative.GetComponent<RectTransform>();

		mOriginButtonXpos0 = btnPositive.anchoredPosition.x;
		mOriginButtonXpos1 = btnNegative.anchoredPosition.x;

		m_variable.V_Text_Text_Positive.text = null;
		m_variable.V_Text_Text_Negative.text = null;    
	}

    #endregion

    #region Set Listener

    /// <summary>
    /// Shows the button with no callback, so clicking it only closes.
    /// </summary>
    public UIPopupAlert SetPositiveListener(string text)
    {
		m_variable.V_Text_Text_Positive.text = text;
		this.positiveFunc = null;
        return this;
    }

	public UIPopupAlert SetNegativeListener(string text)
    {
		m_variable.V_Text_Text_Negative.text = text;
        
        this.negativeFunc = null;

        return this;

    }

    public UIPopupAlert SetPositiveListener(string text, Positive callback)
    {
		m_variable.V_Text_Text_Positive.text = text;
        this.positiveFunc = callback;

        return this;
    }

    public UIPopupAlert SetNegativeListener(string text, Negative callback)
    {
		m_variable.V_Text_Text_Negative.text = text;
        this.negativeFunc = callback;

        return this;
    }

	/// <summary>
	/// Defaults to null, which makes UpdateUI show the image instead of the title.
	/// </summary>
	public UIPopupAlert SetTitle(string text = null)
	{
		if(m_variable.V_Text_Text_title == null)
		{
			return this;
		}
		m_variable.V_Text_Text_title.text = text;
		
		return this;
	}
	
	/// <summary>
	/// Newlines are substituted before UpdateUI measures the text height.
	/// </summary>
	public UIPopupAlert SetMessage(string text)
	{
		// Line Feed 처리
		string convertedText = text.Replace("<br>", "\n");
		m_variable.V_Text_Text_Content.text = convertedText;

		
		return this;
	}

	#endregion

	// Active 되면 UI 체크
	public override void Show()
	{
		base.Show();

		UpdateUI();
	}


	// Active 되면 UI 체크
	void Start()
	{
		// Start also lays out on the first activation.
		UpdateUI();
	}

	void UpdateUI()
	{
		// 버튼 숨김
		m_variable.V_Button_Button_Positive.gameObject.SetActive(false);
		m_variable.V_Button_Button_Negative.gameObject.SetActive(false);

		// 팝업 크기
		RectTransform rtPanel = m_variable.v_Image_panel.GetComponent<RectTransform>();

		// 팝업의 높이 초기화
		rtPanel.sizeDelta = new Vector2(rtPanel.sizeDelta.x, mMinHeight);

		// 라벨의 높이 초기화
		RectTransform rtText = m_variable.V_Text_Text_Content.GetComponent<RectTransform>();
		// Resets the position and size so preferredHeight is measured the same way on every pass.
		rtText.anchoredPosition = Vector2.zero;
		rtText.sizeDelta = new Vector2(rtText.sizeDelta.x, mDefaultTextHeight);

		// 라벨의 높이 체크
		float textHeight = m_variable.V_Text_Text_Content.preferredHeight;

		m_variable.v_ScrollRect.vertical = false;

		// 라벨의 높이가 기본 높이보다 큰 경우만
		if (textHeight > mDefaultTextHeight)
		{
			// 라벨의 높이 변경
			rtText.sizeDelta = new Vector2(rtText.sizeDelta.x, textHeight);

			// 팝업의 높이 변경
			// 라벨 높이가 최대 높이 보다 높을 경우엔 스크롤
			if(textHeight + mMargin  > mMaxHeight)
			{
				// Example: textHeight 400 gives 400 + 250 = 650 > 600. The panel is capped at 600,
				// the text shifts by -(400 - 350) / 2 = -25, and scrolling is enabled.
				rtPanel.sizeDelta = new Vector2(rtPanel.sizeDelta.x, mMaxHeight);

				// 라벨 포지션 보정
				rtText.anchoredPosition = new Vector2(0.0f, -(textHeight - (mMaxHeight - mMargin)) / 2.0f);

				m_variable.v_ScrollRect.vertical = true;
			}
			else
			{
				// Example: textHeight 200 gives a panel 450 tall.
				rtPanel.sizeDelta = new Vector2(rtPanel.sizeDelta.x, textHeight + mMargin);	
			}
		}

		// 보여줄 버튼 체크
		int buttonCount = 0;
		// The count depends on label text, not on callbacks.
		if (!string.IsNullOrEmpty(m_variable.V_Text_Text_Positive.text)) buttonCount++;
		if (!string.IsNullOrEmpty(m_variable.V_Text_Text_Negative.text)) buttonCount++;


		RectTransform btnPositive = m_variable.V_Button_Button_Positive.GetComponent<RectTransform>();
		RectTransform btnNegative = m_variable.V_Button_Button_Negative.GetComponent<RectTransform>();

		// 버튼이 1개일 경우 중앙에 위치시켜줌
		if (buttonCount == 1)
		{
			// One button is centred on x 0 and keeps its y.
			if (!string.IsNullOrEmpty(m_variable.V_Text_Text_Positive.text))
			{
				m_variable.V_Button_Button_Positive.gameObject.SetActive(true);

				Vector2 tmpAnchoredPosition = btnPositive.anchoredPosition;
				tmpAnchoredPosition.x = 0;
				btnPositive.anchoredPosition = tmpAnchoredPosition;
			}

			if (!string.IsNullOrEmpty(m_variable.V_Text_Text_Negative.text))
			{
				m_variable.V_Button_Button_Negative.gameObject.SetActive(true);

				Vector2 tmpAnchoredPosition = btnNegative.anchoredPosition;
				tmpAnchoredPosition.x = 0;
				btnNegative.anchoredPosition = tmpAnchoredPosition;	
			}
		}
		// 버튼 2개일 경우
		else if (buttonCount == 2)
		{
			// Two buttons go back to the x positions recorded in Init.
			m_variable.V_Button_Button_Positive.gameObject.SetActive(true);
			m_variable.V_Button_Button_Negative.gameObject.SetActive(true);

			// 정해진 포지션으로 위치 변경.
			btnPositive.anchoredPosition = new Vector2(mOriginButtonXpos0, btnPositive.anchoredPosition.y);
			btnNegative.anchoredPosition = new Vector2(mOriginButtonXpos1, btnNegative.anchoredPosition.y);
		}

		// The title is optional in the prefab.
		if(m_variable.V_Text_Text_title != null)
		{
			// 타이틀이 비어있으면 이미지 표시
			if(string.IsNullOrEmpty(m_variable.V_Text_Text_title.text))
			{
				m_variable.V_Image_IMGItem00.gameObject.SetActive(true);
				m_variable.V_Text_Text_title.gameObject.SetActive(false);
			}
			else
			{
				m_variable.V_Text_Text_title.gameObject.SetActive(true);
				m_variable.V_Image_IMGItem00.gameObject.SetActive(false);
			}
		}
	}

	#region OnClick

    public delegate void Positive();
    public delegate void Negative();

    private Positive positiveFunc;
    private Negative negativeFunc;

    public void OnClickPositive()
    {
        if (positiveFunc != null)
        {
            positiveFunc();
        }
        // The callback runs before the popup closes.
        ClosePopup();
    }

    public void OnClickNegative()
    {
        if (negativeFunc != null)
        {
            negativeFunc();
        }
        ClosePopup();
    }

    #endregion

    #region PopupAction

    public override void ClosePopupForBackButton()
    {
		// Back runs the negative callback if its label is shown, else the positive one, then
		// closes through the base class.
		if( !string.IsNullOrEmpty(m_variable.V_Text_Text_Negative.text) )
		{
			if (negativeFunc != null)
			{
				negativeFunc();
			}
		}
		else if( !string.IsNullOrEmpty(m_variable.V_Text_Text_Positive.text) )
		{
			if (positiveFunc != null)
			{
				positiveFunc();
			}

		}
        
        base.ClosePopupForBackButton();
    }

    #endregion

    void OnDisable()
    {
		m_variable.V_Text_Text_Positive.text = null;
		m_variable.V_Text_Text_Negative.text = null;

		this.positiveFunc = null;
		this.negativeFunc = null;
    }
}
