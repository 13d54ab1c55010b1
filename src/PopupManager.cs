using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates each popup once from its view ("Prefabs/UI/Popup/" + type name) under a canvas of its own
/// above the screens, and keeps the open popups in order, the front one last. While no UIManager
/// holds the back key (isEscapeLock), Escape closes the front popup here.
/// </summary>
public class PopupManager : Singleton<PopupManager>
{
    private const string POPUP_PATH = "Prefabs/UI/Popup/";

    public static bool isEscapeLock = false;

    private Dictionary<Type, UIPopup> mPopups = new Dictionary<Type, UIPopup>();
    private List<UIPopup> mOpenPopups = new List<UIPopup>();
    private GameObject mCanvas;

    public T Generate<T>() where T : UIPopup
    {
        UIPopup popup;
        if (!mPopups.TryGetValue(typeof(T), out popup) || popup == null)
        {
            if (mCanvas == null)
            {
                mCanvas = new GameObject("PopupCanvas");
                mCanvas.transform.SetParent(transform, false);
                mCanvas.AddComponent<Canvas>();
            }
            // The views are saved inactive, so a popup wakes only when it is shown.
            GameObject go = CommonUtil.LoadInstantiateUI(POPUP_PATH + typeof(T).Name, mCanvas);
            popup = go.GetComponent<T>();
            popup.Init();
            mPopups[typeof(T)] = popup;
        }
        return (T)popup;
    }

    public void BringToFront(UIPopup popup)
    {
        mOpenPopups.Remove(popup);
        mOpenPopups.Add(popup);
    }

    public void Remove(UIPopup popup)
    {
        mOpenPopups.Remove(popup);
    }

    /// <summary>
    /// True while a popup is open; it stays open.
    /// </summary>
    public bool OnEscape()
    {
        mOpenPopups.RemoveAll(p => p == null);
        return mOpenPopups.Count > 0;
    }

    public void CloseFrontPopup()
    {
        if (OnEscape())
        {
            mOpenPopups[mOpenPopups.Count - 1].ClosePopupForBackButton();
        }
    }

    void Update()
    {
        if (!isEscapeLock && Input.GetKeyUp(KeyCode.Escape))
        {
            CloseFrontPopup();
        }
    }
}
