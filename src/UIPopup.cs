using UnityEngine;

/// <summary>
/// Base of the popups that PopupManager generates. A popup stays hidden until Show, which brings it
/// to the front; the front popup takes the back key.
/// </summary>
public abstract class UIPopup : MonoBehaviour
{
    public UIVariable Variable
    {
        get { return GetComponent<UIVariable>(); }
    }

    /// <summary>
    /// Called once, right after the popup is created.
    /// </summary>
    public virtual void Init()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        Singleton<PopupManager>.Instance.BringToFront(this);
    }

    public void ClosePopup()
    {
        Singleton<PopupManager>.Instance.Remove(this);
        gameObject.SetActive(false);
    }

    public virtual void ClosePopupForBackButton()
    {
        ClosePopup();
    }
}
