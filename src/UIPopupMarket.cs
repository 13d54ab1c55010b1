/*
 * Market popup using the alert's chained setters and callbacks, but with no layout pass. Init
 * picks a logo by language. A positive click with a callback also records an "openStore" retention
 * event.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


using IgaworksUnityAOS;
using Info = PopupInformationAttribute;

[Info(description=
"메시지, 버튼 1~2개 인 마켓 이동 팝업" + "\n" +
"PopupManager.Instance.Generate<UIPopupAlert>()" + "\n" +
".SetPositiveListener(버튼명, () =>{할일})" + "\n" +
".SetNegativeListener(버튼명, () =>{할일})" + "\n" +
".SetMessage(메시지)")]
public class UIPopupMarket : UIPopup 
{
	/// <summary>
	/// 마켓 이동 팝업은 noads 글로벌과 리스타트용 한국어 2종 
	/// glsbal -> noads 이 런칭됨에 따라 한국어가 아닌 모든 언어로 쓰임.
	/// </summary>
	public new UIPopupMarketVariable Variable
	{
		// Stays null until Init runs.
		get { return m_variable; }
	}

    
	private UIPopupMarketVariable m_variable;


	// 팝업의 기본 높이
	private float mMinHeight = 380.0f;
	// 라벨의 기본 높이
	private float mDefaultTextHeight = 130.0f;
	// 팝업의 최대 높이
	private float mMaxHeight = 600f;
	
	// 라벨의 높이와 팝업의 높이가 다를 경우, 적당한 쿠션용 여백
	private float mMargin = 250;

	public Image logoImage;
	public Sprite logoKorean;
	public Sprite logoChinese;
	public Sprite logoGlobal;

	#region Init
	
	public override void Init()
	{
		m_variable = GetComponent<UIPopupMarketVariable>();
		
		m_variable.V_Text_Text_Positive.text = null;
		m_variable.V_Text_Text_Negative.text = null;  
		
		// Both Chinese variants share one logo. Any language other than Korean or Chinese gets the
		// global logo.
		switch((Language)Global.config.language)
		{
			case Language.Korean:
				logoImage.sprite = logoKorean;
			break;
		case Language.ChineseSimplified:
		case Language.ChineseTraditional:
			logoImage.sprite = logoChinese;
			break;
			default:
				logoImage.sprite = logoGlobal;
			break;
		}
	}
	
	#endregion
	
	#region Set Listener
	
	public UIPopupMarket SetPositiveListener(string text)
	{
		m_variable.V_Text_Text_Positive.text = text;
		this.positiveFunc = null;
		return this;
	}
	
	public UIPopupMarket SetNegativeListener(string text)
	{
		m_variable.V_Text_Text_Negative.text = text;
		
		this.negativeFunc = null;
		
		return this;
		
	}
	
	public UIPopupMarket SetPositiveListener(string text, Positive callback)
	{
		m_variable.V_Text_Text_Positive.text = text;
		this.positiveFunc = callback;
		
		return this;
	}
	
	public UIPopupMarket SetNegativeListener(string text, Negative callback)
	{
		m_variable.V_Text_Text_Negative.text = text;
		this.negativeFunc = callback;
		
		return this;
	}
	
	public UIPopupMarket SetTitle(string text)
	{
		if(m_variable.V_Text_Text_title == null)
		{
			return this;
		}
		// Converts "<br>" to newlines, as the alert does for its message.
		m_variable.V_Text_Text_title.text = text.Replace("<br>", "\n");
		
		return this;
	}
	
	#endregion

	#region OnClick
	
	public delegate void Positive();
	public delegate void Negative();
	
	private Positive positiveFunc;
	private Negative negativeFunc;
	
	public void OnClickPositive()
	{
        if (positiveFunc != null)
        { 
        	// Recorded only when a positive callback is set.
        	IgaworksUnityPluginAOS.Adbrix.retention("openStore");
        	positiveFunc();
        }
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
	
	/// <summary>
	/// Prefers the negative callback when its label is shown.
	/// </summary>
	public override void ClosePopupForBackButton()
	{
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
	
	/// <summary>
	/// Clears labels and callbacks so reuse starts fresh.
	/// </summary>
	void OnDisable()
	{
		m_variable.V_Text_Text_Positive.text = null;
		m_variable.V_Text_Text_Negative.text = null;
		
		this.positiveFunc = null;
		this.negativeFunc = null;
	}
}
