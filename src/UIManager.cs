/*
 * Keeps a stack of shown screens and a cache of created screens keyed by path. OnUI hides the
 * current top, reuses or instantiates the screen for a path, pushes it and shows it. OnPrevUI pops
 * and hides the top, then shows the screen beneath. The fade variants run these steps in a
 * coroutine that disables input, fades out, waits half a second, swaps screens and fades back in,
 * while mFading blocks a second fade and Escape handling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A value type, so the dictionary and the stack hold separate copies that share the same
/// GameObject reference.
/// </summary>
[System.Serializable]
public struct UIInfo
{
    public string path;
    public bool escapeAble;
    public bool fade;
    public GameObject gameObject;

    public UIInfo(string path, GameObject gameObject, bool escapeAble = true, bool fade = false )
    {        
        this.path = path;
        this.escapeAble = escapeAble;
        this.fade = fade;
        this.gameObject = gameObject;
    }
}

public class UIManager : Singleton<UIManager>
{
    private ScreenFaderBehaviour mFadeBehaviour;
    private bool mFading;
    private UILobby mUILobby;
	private EventSystem mEventSystem;

    public UILobby UILobby
    {
        get
        {
            // Found lazily with FindObjectOfType and cached; the lookup repeats while nothing is
            // found, so the property can return null.
            if (mUILobby == null)
                mUILobby = FindObjectOfType<UILobby>();
            return mUILobby;
        }
    }

    public ScreenFaderBehaviour FadeBehaviour
    {
        get
        {
            if (mFadeBehaviour == null)
                mFadeBehaviour = FindObjectOfType<ScreenFaderBehaviour>();
            return mFadeBehaviour;
        }
    }

	public EventSystem EventSystem
	{
		get
		{
			if (mEventSystem == null)
				mEventSystem = FindObjectOfType<EventSystem>();
			return mEventSystem;
		}
	}

    /// <summary>
    /// Each path is instantiated once, and later OnUI calls reuse the cached entry with its first
    /// escapeAble and fade values.
    /// </summary>
    private Dictionary<string, UIInfo> mUIDic = new Dictionary<string, UIInfo>();

    [SerializeField]
    private Stack<UIInfo> mUIStack = new Stack<UIInfo>();

    public void OnFadeUI(string path, bool escapeAble, GameObject parent = null, bool fade = false, System.Action<UIInfo> callback = null)
    {
        // A request made during a fade is dropped, not queued.
        if (mFading) return;

        StartCoroutine(Fade(path, escapeAble, parent, fade, callback));
    }

    IEnumerator Fade(string path, bool escapeAble, GameObject parent = null, bool fade = false, System.Action<UIInfo> callback = null)
    {
        mFading = true;
		EventSystem.enabled = false;
        FadeBehaviour.duration = 0.5f;
        FadeBehaviour.FadeOut();

        yield return new WaitForSeconds(FadeBehaviour.duration);

        var uiInfo = OnUI(path, escapeAble, parent, fade);
        if (callback != null)
        {
            callback(uiInfo);
        }

        FadeBehaviour.FadeIn();
		EventSystem.enabled = true;

        mFading = false;
    }

    public UIInfo OnUI(string path, bool isClear, GameObject parent = null, bool fade = false)
    {
        if (mUIStack.Count > 0)
        {
            mUIStack.Peek().gameObject.SetActive(false);
        }

        UIInfo uiInfo;
        // isClear is stored as the entry's escapeAble. Example: calling OnUI("A", false) and then
        // OnUI("A", true) keeps escapeAble false, because the second call finds the cached entry.
        if (mUIDic.ContainsKey(path))
        {
            uiInfo = mUIDic[path];
        }
        else
        {            
            uiInfo = new UIInfo(path, CommonUtil.LoadInstantiateUI(path, parent), isClear, fade);
            mUIDic[uiInfo.path] = uiInfo;
        }

        mUIStack.Push(uiInfo);

        if (uiInfo.gameObject != null)
        {
            uiInfo.gameObject.SetActive(true);
        }        

        return uiInfo;
    }

    public void RemovePrevUIInfo()
    {
        // Needs more than two entries, so the bottom screen is never dropped; the removed entry
        // was already hidden when the top was pushed.
        if (mUIStack.Count > 2)
        {
            var curr = mUIStack.Pop();
            var prev = mUIStack.Pop();
            mUIStack.Push(curr);
        }
    }

    public UIInfo GetPrevUIInfo()
    {
        // Needs at least two entries; with fewer, Pop or Peek throws InvalidOperationException.
        UIInfo curr = mUIStack.Pop();
        UIInfo prev = mUIStack.Peek();
        mUIStack.Push(curr);
        return prev;
    }

    /// <summary>
    /// Pushes and shows an entry without hiding the top or touching the cache; OnPrevUI and
    /// OnFirstUI use it to re-show an entry they just popped.
    /// </summary>
    public void OnUI(UIInfo uiInfo)
    {
        mUIStack.Push(uiInfo);
        uiInfo.gameObject.SetActive(true);
    }

    IEnumerator FadePrev()
    {
        mFading = true;

        EventSystem eventSystem = FindObjectOfType<EventSystem>();
        eventSystem.enabled = false;
        FadeBehaviour.duration = 0.5f;
        FadeBehaviour.FadeOut();

        yield return new WaitForSeconds(FadeBehaviour.duration);
        OnPrevUI();
        FadeBehaviour.FadeIn();
        eventSystem.enabled = true;

        mFading = false;
    }

    public void OnFadePrevUI()
    {
        if (mFading) return;
        StartCoroutine(FadePrev());
    }

    public void OnPrevUI()
    {
        // Throws on an empty stack. The previous entry is popped and pushed back through
        // OnUI(UIInfo) only to activate it.
        UIInfo currUIInfo = mUIStack.Pop();
        currUIInfo.gameObject.SetActive(false);

        if (mUIStack.Count > 0)
        {
            UIInfo prevUIInfo = mUIStack.Pop();           
            OnUI(prevUIInfo);
        }
    }

    public void OnFirstUI()
    {
        // Counts down from the starting size, so re-pushing the bottom entry does not extend the
        // loop. Example with [A, B, C] and C on top: C and B are hidden, then A is popped onto an
        // empty stack, pushed back and shown.
        for (int i = mUIStack.Count; i > 0; --i)
        {
            UIInfo uiInfo = mUIStack.Pop();

            if (mUIStack.Count == 0)
            {                
                OnUI(uiInfo);
            }
            else
            {
                uiInfo.gameObject.SetActive(false);
            }
        }
    }

    public void ClearUI()
    {
        // Leaves the stack empty with every screen hidden, while the cached entries stay in
        // mUIDic.
        for (int i = mUIStack.Count; i > 0; --i)
        {
            mUIStack.Pop().gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnEscape();
        }
    }

    void OnEnable()
    {
        PopupManager.isEscapeLock = true;
    }

    void OnDisable()
    {
        PopupManager.isEscapeLock = false;
    }

    void OnEscape()
    {
        // Escape waits out a fade, as the fading screen calls do.
        if (mFading) return;

        // Popups get Escape first, and the stack reacts only when PopupManager.OnEscape returns
        // false.
        if (!Singleton<PopupManager>.Instance.OnEscape())
        {
            // On the bottom screen Escape offers to quit instead of popping; with no screen it does
            // nothing.
            if (mUIStack.Count == 1)
            {
                CommonUtil.ShowQuitPopup();
            }
            else if (mUIStack.Count > 1)
            {
                var ui = mUIStack.Peek();
                // Screens with escapeAble false ignore Escape, and fade decides whether stepping
                // back fades.
                if (ui.escapeAble)
                {
                    if (ui.fade)
                    {
                        OnFadePrevUI();
                    }
                    else
                    {
                        OnPrevUI();
                    }
                }
            }
        }
        else
        {
            Singleton<PopupManager>.Instance.CloseFrontPopup();
        }
    }

    public void OnFadeUI(UILobby.eUIList ui)
    {
        if (UILobby != null)
        {
            GameObject parent = UILobby.canvas.gameObject;
            // Opened under the lobby canvas with escapeAble and fade both true, so Escape later
            // steps back from it with a fade.
            OnFadeUI(UILobby.GetUIPath(ui), true, parent, true);
        }
    }
}
