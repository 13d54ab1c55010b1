using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Base for virtual-pad pointers: tracks one pointer ID at a time and reports a short tap without
/// drag to the pad.
/// </summary>
public class PointerBaseBehaviour : UnityEngine.EventSystems.EventTrigger
{
    // 포인터 ID가 없을 때 사용
    public const int NonePointerID = 65535;

    // 속도
    public Vector2 velocity { get; protected set; }
    // 이동 값
    public Vector2 delta { get; protected set; }
    // 포인터 ID
    public int pointerID { get; protected set; }
    // 터치 여부
    public bool isExistInput { get; protected set; }
    // 드래그 여부
    public bool isDragged { get; protected set; }
    // 처음 터치한 위치
    public Vector2 downPosition { get; protected set; }
    // 현재 터치 중인 위치
    public Vector2 currPosition { get; protected set; }

    public VirtualPadBehaviour virtualPad;  // 가상 패드
    /// <summary>
    /// Share of the pad width, from the left edge, that separates move touches from sight touches
    /// when the pad is not fixed.
    /// </summary>
    public float touchArea = 0.33f;  // 터치 영역(0.0F~1.0F, 좌표 기준 영역 밖에서 터치한 경우에만 유효함)
    protected float downTime;  // 터치 시작 시간(Time.time)

    private void OnEnable()
    {
        // 변수 초기화
        pointerID = NonePointerID;
        isExistInput = false;
        isDragged = false;
        velocity = Vector2.zero;
        delta = Vector2.zero;
        downPosition = Vector2.zero;
        currPosition = Vector2.zero;

        OnEnabled();
    }

    private void OnDisable()
    {
        OnDisabled();
    }

    // 포인터 사용시 호출
    public void Use()
    {
        // Clears per-frame velocity and delta once consumed so the same motion is not applied
        // twice.
        velocity = Vector2.zero;
        delta = Vector2.zero;

        OnUsed();
    }

    // 터치 시작
    public override void OnPointerDown(PointerEventData eventData)
    {
        // 이미 터치한 경우 처리하지 않는다.
        if (isExistInput) return;

        isExistInput = true;
        pointerID = eventData.pointerId;
        isDragged = false;
        velocity = Vector2.zero;
        delta = Vector2.zero;
        downPosition = eventData.position;
        currPosition = eventData.position;
        downTime = Time.time;
    }

    // 터치 종료
    public override void OnPointerUp(PointerEventData eventData)
    {
        // 터치 중이 아니거나 포인터가 다르면 처리하지 않는다.
        if (!isExistInput || eventData.pointerId != pointerID) return;

        // 터치한 시간이 일정시간보다 약소하고, 드래그 한 상태가 아니며, 메인 카메라가 활성화된 상태면... 터치 처리 이벤트
        if (Time.time - downTime < virtualPad.touchTime && !isDragged && GameManager.instance.mainCamera != null && GameManager.instance.mainCamera.camera.enabled)
        {
            virtualPad.OnTouch(eventData);
        }

        // Releasing frees the pointer slot so the next press may claim it.
        pointerID = NonePointerID;
        isExistInput = false;
        isDragged = false;
        velocity = Vector2.zero;
        delta = Vector2.zero;
        currPosition = eventData.position;
    }

    // 드래그 처리
    public override void OnDrag(PointerEventData eventData)
    {
        // Events from other fingers are ignored so two-finger input does not mix.
        if (!isExistInput || eventData.pointerId != pointerID) return;
        isDragged = true;
        currPosition = eventData.position;
    }

    // 상속 클래스에서 필요 시 다시 구현
    public virtual void OnEnabled()
    {
    }
    
    // 상속 클래스에서 필요 시 다시 구현
    public virtual void OnDisabled()
    {
    }

    // 상속 클래스에서 필요 시 다시 구현
    public virtual void OnUsed()
    {
    }
}
