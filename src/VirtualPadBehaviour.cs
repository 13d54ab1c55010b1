/*
 * Drives an on-screen virtual pad and its drag pointer, and forwards screen taps to scene objects.
 * Awake stores each pivot's start position and hides both images. Start adds a moving pointer and
 * a sight pointer to this GameObject and links them back to this pad. Every frame, Update places
 * the pivots, then shows, moves or fades the pad and pointer images from fixedMovePad, the moving
 * pointer's input state and the player's control type. OnTouch raycasts from the main camera and
 * sends messages to the collider it hits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VirtualPadBehaviour : MonoBehaviour
{
    /// <summary>
    /// Cast to int to index padPivots, so the list must have an entry for the chosen hand.
    /// </summary>
    public enum HandType
    {
        Right = 0, // 右手
        Left,      // 左手
        Max,
    }

    /// <summary>
    /// Indexes the pointers array; Max gives its length.
    /// </summary>
    public enum PointerType
    {
        Moving = 0, // 移動
        Sight,      // 視点
        Max,
    }

    public Image padImage;

    public Image fixedpadImageUp;
    public Image fixedpadImageDown;

    public Image pointerImage;

    public Transform[] padPivots; // 各左右手パッドのピボット

    public HandType handType;

    public Sprite defaultPadImage;
    public Sprite typeAPadImage;

    /// <summary>
    /// When set, Update keeps the pad opaque at its pivot whatever the input.
    /// </summary>
    [HideInInspector]
    public bool fixedMovePad;
    /// <summary>
    /// When set, Update puts every pivot at a fixed world offset instead of its stored anchored
    /// position.
    /// </summary>
    [HideInInspector]
    public bool attachMovePadToCorner;

    public bool showSidePad = false;

    public float padRadius = 100f;
    public float touchTime = 0.5f;

    private Ray ray = default;
    private RaycastHit raycastHit = default;
    /// <summary>
    /// Hits every layer until Start removes three layers from it.
    /// </summary>
    private LayerMask layerMask = ~0;

    private Transform padTransform = null;
    private Transform pointerTransform = null;

    /// <summary>
    /// Scratch value reused for alpha edits: Color is a struct, so each change is read, edited and
    /// assigned back.
    /// </summary>
    private Color color = Color.white;

    private Vector3 vec  = Vector3.zero;

    /// <summary>
    /// Filled in Awake from anchoredPosition and written back in Update as anchoredPosition outside
    /// corner mode.
    /// </summary>
    private Vector3[] padPivotPositions = null; // 各左右手パッドの初期ピボット位置

    [HideInInspector]
    public RectTransform rectTransform { get; private set; }
    [HideInInspector]
    public PointerBaseBehaviour[] pointers { get; private set; }

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        pointers = null;

        if (padImage != null)
        {
            padImage.enabled = false;
        }

        if (pointerImage != null)
        {
            pointerImage.enabled = false;
        }

        // 各左右手パッドの初期ピボット位置を保存
        if (padPivots != null)
        {
            padPivotPositions = new Vector3[padPivots.Length];
            for (int i = 0; i < padPivots.Length; ++i)
            {
                // Each pivot must be a RectTransform, or this cast throws.
                padPivotPositions[i] = ((RectTransform) padPivots[i]).anchoredPosition;
            }
        }
    }

    // Use this for initialization
    private void Start ()
    {
        layerMask = ~LayerMask.GetMask("Ignore Raycast", "Player", "MoveCollision");

        pointers = new PointerBaseBehaviour[(int) PointerType.Max];
        // Both pointers are added at runtime, so they need not exist on the prefab.
        pointers[(int) PointerType.Moving] = gameObject.AddComponent<PointerMovingBehaviour>();
        pointers[(int) PointerType.Sight] = gameObject.AddComponent<PointerSightBehaviour>();

        for (int i = 0; i < (int) PointerType.Max; ++i)
        {
            pointers[i].virtualPad = this;
        }

        padTransform = padImage != null ? padImage.transform : null;
        pointerTransform = pointerImage != null ? pointerImage.transform : null;
    }

    /// <summary>
    /// Both images start hidden and fully transparent; Update raises alpha again when it shows
    /// them.
    /// </summary>
    private void OnEnable()
    {
        if (padImage != null)
        {
            padImage.enabled = false;

            color = padImage.color;
            color.a = 0;
            padImage.color = color;
        }

        if (pointerImage != null)
        {
            pointerImage.enabled = false;

            color = pointerImage.color;
            color.a = 0;
            pointerImage.color = color;
        }
    }

    private void OnDisable()
    {
        if (padImage != null)
        {
            padImage.enabled = false;
        }

        if (pointerImage != null)
        {
            pointerImage.enabled = false;
        }
    }

    /// <summary>
    /// Only the first collider on the filtered ray within Constants.touchDistance is used; an
    /// EventTrigger tag is checked before NonPlayer.
    /// </summary>
    public void OnTouch(PointerEventData eventData)
    {
        // ゲーム開始時のメッセージウィンドウを閉じている状態で、
        // かつプレイヤーが生存していなければMessageトリガー判定しない
        if (!GameManager.isLoadingComplete ||
            !GameManager.instance.mainCamera.camera.enabled ||
            GameManager.instance.player.isDead)
        {
            return;
        }

        ray = GameManager.instance.mainCamera.camera.ScreenPointToRay(eventData.position);
        if (Physics.Raycast(ray, out raycastHit, Constants.touchDistance, layerMask))
        {
            // 接触対象のタグがイベントトリガーだった場合
            if (raycastHit.collider.CompareTag("EventTrigger") == true)
            {
                // イベントトリガースクリプト内に定義した接触時処理を実行
                raycastHit.collider.SendMessage("Trigger");
            }
            // 表示物タッチイベント実行
            else if (raycastHit.collider.CompareTag("NonPlayer") == true)
            {
                // Unity's SendMessage passes the world hit point as the single argument of
                // OnTouched.
                raycastHit.collider.SendMessage("OnTouched", raycastHit.point);
            }
        }
    }

    /// <summary>
    /// Control types other than these two leave the sprite as it is.
    /// </summary>
    public void ChangeVirtualPadUI(PlayerBehaviour.ControlType controlType)
    {
        switch (controlType)
        {
            case PlayerBehaviour.ControlType.TypeA:
                padImage.sprite = defaultPadImage;
                break;

            case PlayerBehaviour.ControlType.TypeB:
                padImage.sprite = typeAPadImage;
                break;
        }
    }

    private void Update ()
    {
        if (padPivots != null)
        {
            for (int i = 0; i < padPivots.Length; ++i)
            {
                // Both axes use lossyScale.y, so the corner is square: with padRadius 100 and a
                // scale of 0.5 the pivot lands at (70, 70).
                vec.x = attachMovePadToCorner ? (padRadius + 40) * transform.lossyScale.y : padPivotPositions[i].x;
                vec.y = attachMovePadToCorner ? (padRadius + 40) * transform.lossyScale.y : padPivotPositions[i].y;

                if (attachMovePadToCorner)
                {
                    // Corner mode writes a world position, while the other mode restores the
                    // anchored position saved in Awake.
                    padPivots[i].position = vec;
                }
                else
                {
                    ((RectTransform) padPivots[i]).anchoredPosition = vec;
                }
            }
        }

        if (padImage != null)
        {
            // Alpha is forced back to 1 here because the drag branch below may have faded it.
            if (fixedMovePad)
            {
                color = padImage.color;
                color.a = 1;
                padImage.color = color;

                padImage.enabled = true;

                padTransform.position = padPivots[(int) handType].position;
            }
            else
            {
                // While a touch is held under TypeA, the pad stays where the touch began.
                if (pointers[(int) PointerType.Moving].isExistInput)
                {
                    if (GameManager.instance.player.controlType == PlayerBehaviour.ControlType.TypeA)
                    {
                        padTransform.position = pointers[(int) PointerType.Moving].downPosition;
                    }
                }
                else
                {
                    if (GameManager.instance.player.controlType == PlayerBehaviour.ControlType.TypeA)
                    {
                        if (!padImage.enabled)
                        {
                            padImage.enabled = true;
                        }

                        padTransform.position = padPivots[(int) handType].position;
                        // White resets alpha to 1, undoing any fade from a drag.
                        padImage.color = Color.white;
                    }
                    else
                    {
                        if (padImage.enabled)
                        {
                            padImage.enabled = false;
                        }
                    }
                }
            }
        }

        if (pointerImage != null)
        {
            // With a fixed pad under TypeB, the pointer stays hidden while input exists.
            if (fixedMovePad && pointers[(int)PointerType.Moving].isExistInput)
            {
                if (GameManager.instance.player.controlType == PlayerBehaviour.ControlType.TypeB &&
                    pointerImage.enabled)
                {
                    pointerImage.enabled = false;
                }
            }
            else if (!fixedMovePad && pointers[(int) PointerType.Moving].isExistInput &&
                pointers[(int) PointerType.Moving].isDragged)
            {
                // The pointer follows the finger only under TypeA, and only once the moving
                // pointer reports a drag.
                if (GameManager.instance.player.controlType == PlayerBehaviour.ControlType.TypeA)
                {
                    pointerTransform.position = pointers[(int) PointerType.Moving].currPosition;

                    color = pointerImage.color;
                    color.a = 1;
                    pointerImage.color = color;

                    pointerImage.enabled = true;


                    color = padImage.color;
                    // Fades at 1 alpha per second: at a deltaTime of 0.02 it drops 0.02 a frame,
                    // so a full pad vanishes in about one second.
                    color.a = Mathf.Max(color.a - Time.deltaTime * 1, 0);
                    padImage.color = color;

                    // Mathf.Max clamps at 0, so this exact comparison is reached and the image is
                    // then turned off.
                    if (color.a == 0)
                    {
                        padImage.enabled = false;
                    }
                }
            }
            else
            {
                if (GameManager.instance.player.controlType == PlayerBehaviour.ControlType.TypeA)
                {
                    if (pointerImage.enabled)
                    {
                        color = pointerImage.color;
                        // The pointer fades twice as fast as the pad, in about half a second from
                        // full alpha.
                        color.a = Mathf.Max(color.a - Time.deltaTime * 2, 0);
                        pointerImage.color = color;

                        if (color.a == 0)
                        {
                            pointerImage.enabled = false;
                        }
                    }
                }
                else
                {
                    if (GameManager.instance.player.controlType == PlayerBehaviour.ControlType.TypeB &&
                        pointerImage.enabled)
                    {
                        pointerImage.enabled = false;
                    }
                }

                // Side pads are hidden whenever neither branch above applies, so a released touch
                // also clears them.
                if (showSidePad)
                {
                    HideSidePad();
                }
            }
        }
    }

    /// <summary>
    /// Sets showSidePad so the next Update with no active drag hides this image again.
    /// </summary>
    public void ShowSideUpPad()
    {
        showSidePad = true;
        fixedpadImageUp.enabled = true;
    }
     public void ShowSideDownPad()
    {
        showSidePad = true;
        fixedpadImageDown.enabled = true;
    }
    public void HideSidePad()
    {
        showSidePad = false;
        fixedpadImageUp.enabled = false;
        fixedpadImageDown.enabled = false;
    }

    /// <summary>
    /// Passes Use on to the moving pointer first, then to the sight pointer.
    /// </summary>
    public void Use()
    {
        pointers[(int)PointerType.Moving].Use();
        pointers[(int)PointerType.Sight].Use();
    }
}
