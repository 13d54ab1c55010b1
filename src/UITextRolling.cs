/*
 * Scrolls a Text leftward like a ticker when it is wider than this object's mask width. Awake
 * records the text's original anchors, position and alignment. OnEnable, or setting text, starts a
 * coroutine that measures widths one frame later. If the text overflows, the coroutine pins it to
 * the left and turns on Update. Reset restores the recorded layout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UITextRolling : MonoBehaviour {

    private float m_MaskWidth;

    [SerializeField]
    private Text uiText;

    private float startDelay = 3.0f;
    private float rollingDuration = 1.0f;
    private float speed = 70.0f;

    private float mDelayTime;
    private bool isUpdate;

    private RectTransform mTextRectTransform;

    private Vector2 mTextOriginPos;
    private TextAnchor mTextOriginTextAnchor;
    private Vector2 mTextOriginAnchorMin;
    private Vector2 mTextOriginAnchorMax;

    public bool isStretch;

    void Awake()
    {
        if (uiText == null) return;

        mTextRectTransform = uiText.rectTransform;

        mTextOriginPos = mTextRectTransform.anchoredPosition;
        mTextOriginAnchorMin = mTextRectTransform.anchorMin;
        mTextOriginAnchorMax = mTextRectTransform.anchorMax;
        mTextOriginTextAnchor = uiText.alignment;
    }

    private IEnumerator StartRolling()
    {
        yield return null;

        if (isStretch)
        {
            // With stretched anchors, sizeDelta is relative to the parent rather than the real
            // width, so the pixel-adjusted rect supplies the width.
            m_MaskWidth
            = RectTransformUtility.PixelAdjustRect(
                GetComponent<RectTransform>(),
                Singleton<UIManager>.Instance.UILobby.canvas.GetComponent<Canvas>()).width;
        }
        else
        {
            m_MaskWidth = GetComponent<RectTransform>().sizeDelta.x;
        }

        if (m_MaskWidth < uiText.preferredWidth)
        {
            mDelayTime = 0;
            isUpdate = true;

            // Zero x anchors and left alignment make anchoredPosition.x the text's offset from the
            // mask's left edge, so 0 starts it flush left.
            mTextRectTransform.anchorMin = new Vector2(0, mTextOriginAnchorMin.y);
            mTextRectTransform.anchorMax = new Vector2(0, mTextOriginAnchorMax.y);
            uiText.alignment = TextAnchor.MiddleLeft;
            mTextRectTransform.anchoredPosition = new Vector2(0f, mTextRectTransform.anchoredPosition.y);
        }
    }

    void Update()
    {
        if (isUpdate == false) return;

        if (mDelayTime > startDelay)
        {
            Vector2 pos = mTextRectTransform.anchoredPosition;
            Vector2 size = mTextRectTransform.sizeDelta;
            size.x = uiText.preferredWidth;

            // Wraps once the text's right end passes the mask's left edge. With preferredWidth 300
            // this happens below x = -300, and the text then re-enters at x = m_MaskWidth.
            if (pos.x < -size.x)
            {
                pos.x = m_MaskWidth;
            }
            else
            {
                // Speed is units per rollingDuration: 70 / 1.0 moves 70 units a second. Unscaled
                // time keeps it moving when Time.timeScale is 0.
                pos.x -= speed * (Time.unscaledDeltaTime / rollingDuration);
            }

            mTextRectTransform.anchoredPosition = pos;
        }
        else
        {
            mDelayTime += Time.unscaledDeltaTime;
        }
    }

    public string text
    {
        get { return uiText.text; }
        set
        {
            uiText.text = value;
            // Resetting first means a new text that fits stops scrolling and goes back to its
            // original layout.
            Reset();
            if (gameObject.activeInHierarchy) StartCoroutine("StartRolling");
        }
    }

    void OnEnable()
    {
        if (uiText == null) return;

        StartCoroutine("StartRolling");
    }

    void OnDisable()
    {
        Reset();
    }

    void Reset()
    {
        StopCoroutine("StartRolling");
        isUpdate = false;

        if (uiText == null || mTextRectTransform == null) return;
        
        mTextRectTransform.anchoredPosition = mTextOriginPos;
        mTextRectTransform.anchorMin = mTextOriginAnchorMin;
        mTextRectTransform.anchorMax = mTextOriginAnchorMax;
        uiText.alignment = mTextOriginTextAnchor;
    }
}
