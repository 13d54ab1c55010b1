/*
 * Turns a pointer on the movement side of the virtual pad into a velocity. OnPointerDown accepts
 * the press only inside the pad circle or the left strip of the screen, then Update turns the
 * pointer's offset from downPosition into velocity every frame. Base OnPointerUp ends the press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerMovingBehaviour : PointerBaseBehaviour
{
    public override void OnPointerDown(PointerEventData eventData)
    {
        // 이미 터치한 경우 처리하지 않는다.
        if (isExistInput) return;

        // With a fixed pad, the distance from the pad pivot is compared against the pad radius
        // scaled by lossyScale.y. Comparing squared values avoids a square root. downPosition is
        // the pivot, so velocity is measured from the pad centre rather than from the touch point.
        if (virtualPad.fixedMovePad)
        {
            // 패드 사이즈 내에서만 이벤트 처리
            if ((eventData.position - (Vector2)virtualPad.padPivots[(int)virtualPad.handType].position).sqrMagnitude <= GameHelper.Pow2(virtualPad.padRadius * virtualPad.rectTransform.lossyScale.y))
            {
                isExistInput = true;
                downPosition = virtualPad.padPivots[(int)virtualPad.handType].position;
            }
        }
        else
        {
            // 터치 영역 내에서만 이벤트 처리
            float xThreshold = virtualPad.rectTransform.rect.width * virtualPad.rectTransform.lossyScale.y * touchArea;
            // Example: width 1280, scale 1 and touchArea 0.33 give 422.4, so a press at x 400 is
            // accepted and one at x 500 is left to PointerSightBehaviour.
            if (eventData.position.x < xThreshold)
            {
                isExistInput = true;
                downPosition = eventData.position;
            }
        }

        if (isExistInput)
        {
            pointerID = eventData.pointerId;
            isDragged = false;
            velocity = Vector2.zero;
            delta = Vector2.zero;
            currPosition = eventData.position;
            downTime = Time.time;
        }
    }

    /// <summary>
    /// Under TypeB, leaving the pad circle clears isDragged but keeps the press. A release within
    /// touchTime can then count as a tap in base OnPointerUp.
    /// </summary>
    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);

        // 일반 모드인 경우에는 터치 범위를 벗어난 경우 드래그 해제한다.
        if (GameManager.instance.player.controlType == PlayerBehaviour.ControlType.TypeB)
        {
            if ((eventData.position - (Vector2)virtualPad.padPivots[(int)virtualPad.handType].position).sqrMagnitude > GameHelper.Pow2(virtualPad.padRadius * virtualPad.rectTransform.lossyScale.y))
            {
                isDragged = false;
            }
        }
    }

    private void Update()
    {
        // Example: radius 100, scale 1 and offset (50, 0) give (0.5, 0). The value isn't clamped,
        // so pointers past the radius exceed 1.
        velocity = isExistInput ? (currPosition - downPosition) / (virtualPad.padRadius * virtualPad.rectTransform.lossyScale.y) : Vector2.zero;
    }
}
