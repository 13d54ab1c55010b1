/*
 * Handles presses the move pointer rejects: outside the fixed pad circle, or right of the touch
 * strip. Screen movement is accumulated into delta until Use or pointer-up resets it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerSightBehaviour : PointerBaseBehaviour
{
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (isExistInput) return;

        if (virtualPad.fixedMovePad)
        {
            // 패드 사이즈 외부에서만 이벤트 처리
            if ((eventData.position - (Vector2)virtualPad.padPivots[(int)virtualPad.handType].position).sqrMagnitude > GameHelper.Pow2(virtualPad.padRadius * virtualPad.rectTransform.lossyScale.y))
            {
                isExistInput = true;
                downPosition = virtualPad.padPivots[(int)virtualPad.handType].position;
            }
        }
        else
        {
            // 터치 영역 외부에서만 이벤트 처리
            float xThreshold = virtualPad.rectTransform.rect.width * virtualPad.rectTransform.lossyScale.y * touchArea;
            // The >= mirrors the < in PointerMovingBehaviour, so a press on the threshold goes
            // here and never to both.
            if (eventData.position.x >= xThreshold)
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

    public override void OnDrag(PointerEventData eventData)
    {
        if (!isExistInput || eventData.pointerId != pointerID) return;

        isDragged = true;
        currPosition = eventData.position;
        // Scales the screen delta into canvas units. Example: lossyScale.y 2 and delta (10, 0) add
        // (5, 0). The sum grows across frames until Use clears it.
        delta += eventData.delta * (1.0F / virtualPad.rectTransform.lossyScale.y);
    }
}
