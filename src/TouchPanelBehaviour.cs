/*
 * Full-screen touch surface. A press that raycasts onto a "DragObject"-tagged collider grabs that
 * object, and the following drags push it along the active camera's right and up axes. Other drags
 * pass their screen delta to dragCallback. Taps with no drag raycast for "EventTrigger" colliders
 * and send them "Trigger". Under TypeD control, a coroutine also feeds joystick axes to
 * dragCallback every frame. All gesture state is reset on enable and on every pointer down.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchPanelBehaviour : UnityEngine.EventSystems.EventTrigger
{
    public delegate void DragCallback(Vector2 delta);

    public bool enableDragObject;
    public DragCallback dragCallback;

    private LayerMask layerMask = -1;
    private Ray ray;
    private RaycastHit raycastHit;
    
    private bool isDragged;  // 드래그 상태 여부
    private bool isDragObject;  // 잡은 오브젝트가 있는지 여부
    private bool isDragObjectTouched;  // 잡은 오브젝트를 터치 중인지 여부
    private DragObjectBehaviour dragObject;  // 잡은 오브젝트
    private Vector3 dragObjectPoint = Vector3.zero;  // 잡은 오브젝트를 터치 중인 포인트
    private Vector3 dragObjectVelocity = Vector3.zero;  // 잡은 오브젝트에 힘을 가하기 위한 속도
    
    private void OnEnable()
    {
        isDragged = false;
        isDragObject = false;
        isDragObjectTouched = false;
        dragObject = null;
        dragObjectPoint = Vector3.zero;
        dragObjectVelocity = Vector3.zero;

        // The joystick coroutine is started only if the control type is TypeD at the moment of
        // enabling.
        if (GameManager.instance.player.controlType == PlayerBehaviour.ControlType.TypeD)
        {
            StartCoroutine("CoroutineUpdateJoystick");
        }
    }

    private void Start()
    {
        // -1 has every bit set, so subtracting the named layers' bits clears just those layers.
        // Example: a mask of 4 gives ...11111011. Raycasts then skip those layers.
        layerMask = -1 - LayerMask.GetMask(new[] { "Ignore Raycast", "Player", "MoveCollision" });
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        // Clears the previous gesture so a stale grabbed object can't receive this gesture's
        // drags.
        isDragged = false;
        isDragObject = false;
        isDragObjectTouched = false;
        dragObject = null;
        dragObjectPoint = Vector3.zero;
        dragObjectVelocity = Vector3.zero;

        // 드래그 오브젝트를 활성화되어 있을 때만 처리한다.
        if (enableDragObject == false) return;

        // 메인 또는 포인트 카메라가 아직 활성화 되지 않은 상태면 처리하지 않는다.
        if (!GameManager.instance.mainCamera.camera && !GameManager.instance.pointCamera.camera) return;

        // 잡은 드래그 오브젝트 체크
        ray = (GameManager.instance.mainCamera.camera && GameManager.instance.mainCamera.camera.enabled ? GameManager.instance.mainCamera.camera : GameManager.instance.pointCamera.camera).ScreenPointToRay(eventData.position);
        // Uses the main camera when it exists and is enabled, otherwise the point camera.
        // isDragObject is set only on a tagged hit, so any other press routes its drags to
        // dragCallback.
        if (Physics.Raycast(ray, out raycastHit, Constants.touchDistance, layerMask) && raycastHit.collider.CompareTag("DragObject"))
        {
            isDragObject = true;
            isDragObjectTouched = true;
            dragObject = raycastHit.collider.GetComponent<DragObjectBehaviour>();
            dragObjectPoint = raycastHit.point;
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
    }

    /// <summary>
    /// isDragged lets OnPointerClick ignore the release of a drag.
    /// </summary>
    public override void OnBeginDrag(PointerEventData eventData)
    {
        isDragged = true;
    }

    public override void OnDrag(PointerEventData eventData)
    {
        // isDragObject is fixed at pointer down, so one gesture either moves an object or scrolls,
        // never both.
        if (isDragObject)
        {
            // 드래그 오브젝트 처리
            if (dragObject != null)
            {
                // 현재 카메라 시점에 따른 속도, 카메라 레이 설정
                if (GameManager.instance.mainCamera.camera.enabled)
                {
                    // Screen delta mapped onto the camera's right and up axes. Example: delta (10,
                    // 0) gives right * 10, which becomes right * 0.01 after the scale below.
                    dragObjectVelocity = GameManager.instance.mainCamera.camera.transform.right * eventData.delta.x + GameManager.instance.mainCamera.camera.transform.up * eventData.delta.y;
                    ray = GameManager.instance.mainCamera.camera.ScreenPointToRay(eventData.position);
                }
                else if (GameManager.instance.pointCamera.camera.enabled)
                {
                    dragObjectVelocity = GameManager.instance.pointCamera.camera.transform.right * eventData.delta.x + GameManager.instance.pointCamera.camera.transform.up * eventData.delta.y;
                    ray = GameManager.instance.pointCamera.camera.ScreenPointToRay(eventData.position);
                }
                else
                {
                    // With neither camera enabled, the grab is dropped. isDragObject stays true,
                    // so the rest of the gesture does nothing, not even the callback.
                    dragObject = null;
                    return;
                }
                dragObjectVelocity *= 0.001f;

                // 드래그 오브젝트 갱신
                dragObject.DragObject(isDragObjectTouched, dragObjectVelocity, dragObjectPoint);

                // 드래그 오브젝트 터치 상태 갱신
                if (Physics.Raycast(ray, out raycastHit, 3F, layerMask) && raycastHit.collider.gameObject == dragObject.gameObject)
                {
                    dragObjectPoint = raycastHit.point;
                    isDragObjectTouched = true;
                }
                else
                {
                    isDragObjectTouched = false;
                }
            }
        }
        else
        {
            // 드래그 콜백 호출
            if (dragCallback != null)
            {
                dragCallback(eventData.delta);
            }
        }
    }

    /// <summary>
    /// Presses that grabbed a drag object never trigger a click, even without movement.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        // 드래그 상태면 처리하지 않는다.
        if (isDragged || isDragObject) return;

        // 메인 또는 포인트 카메라가 아직 활성화 되지 않은 상태면 처리하지 않는다.
        if (!GameManager.instance.mainCamera.camera && !GameManager.instance.pointCamera.camera) return;

        // 클릭된 오브젝트 체크
        ray = (GameManager.instance.mainCamera.camera && GameManager.instance.mainCamera.camera.enabled ? GameManager.instance.mainCamera.camera : GameManager.instance.pointCamera.camera).ScreenPointToRay(eventData.position);
        if (Physics.Raycast(ray, out raycastHit, Constants.touchDistance, layerMask))
        {
            // 이벤트 트리거가 설치된 오브젝트
            if (raycastHit.collider.CompareTag("EventTrigger"))
            {
                raycastHit.collider.SendMessage("Trigger");
            }
        }
    }

    /// <summary>
    /// Waits one frame, then polls every frame until stopped.
    /// </summary>
    private System.Collections.IEnumerator CoroutineUpdateJoystick()
    {
        yield return null;

        Vector2 vel = Vector2.zero;

        while (true)
        {
            // Axis names are built as "JoystickAxis" plus the configured index. Indices of 2 or
            // below give 0. Horizontal is negated, and both are scaled by 20.
            vel.x = Global.config.joypadHor2 > 2 ? -Input.GetAxis("JoystickAxis" + Global.config.joypadHor2) * 20F : 0F;
            vel.y = Global.config.joypadVer2 > 2 ? +Input.GetAxis("JoystickAxis" + Global.config.joypadVer2) * 20F : 0F;

            // 드래그 콜백 호출
            if (dragCallback != null)
            {
                dragCallback(vel);
            }

            yield return null;
        }
    }
}
