/*
 * A popup that only shows a message, which Init clears and the chainable SetMessage sets.
 */
using UnityEngine;
using UnityEngine.UI;
using Info = PopupInformationAttribute;

/// <summary>
/// 서버 통신알림 팝업
/// PopupManager.Instance.Generate<UIPopupServerConnectNotice>()
///     .SetMessage(알림글)
///     .Show()
/// </summary>
[Info(description = "서버 통신알림 팝업\n" +
                    "PopupManager.Instance.Generate<UIPopupServerConnectNotice>()\n" +
                    ".SetMessage(알림글)\n" +
                    ".Show()")]
public class UIPopupServerConnectNotice : UIPopup
{
    public Text uiTextNotice;
    
    public override void Init()
    {
        uiTextNotice.text = string.Empty;
    }

    public UIPopupServerConnectNotice SetMessage(string text)
    {
        uiTextNotice.text = text;

        return this;
    }
    
    /// <summary>
    /// Overridden empty and without calling the base, so the back button leaves this popup open.
    /// </summary>
    public override void ClosePopupForBackButton()
    {
    }
}
