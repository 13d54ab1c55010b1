/*
 * Scales rectTransform between 0.4 and 1 with a two-finger pinch, changing by 0.07 on each frame
 * in which both touches move. When a pinch starts, the pivot is moved to the touch midpoint and
 * horizontal scrolling is turned off. Scrolling is turned back on once the touch count is no
 * longer two.
 */
using UnityEngine;
using UnityEngine.UI;

public class PinchZoom : MonoBehaviour
{
	public RectTransform rectTransform = null;
	public ScrollRect scrollRect;
	/// <summary>
	/// True during a pinch, so the pivot is set up only once per gesture.
	/// </summary>
	public bool anchorCheck;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{

		if (Input.touchCount == 2)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				if (Input.GetTouch(1).phase == TouchPhase.Moved)
				{
					Touch tZero = Input.GetTouch(0);
					Touch tOne = Input.GetTouch(1);

					Vector2 tZeroPrevious = tZero.position - tZero.deltaPosition;
					Vector2 tOnePrevious = tOne.position - tOne.deltaPosition;

					float oldTouchDistance = (tZeroPrevious - tOnePrevious).magnitude;
					float currentTouchDistance = (tZero.position - tOne.position).magnitude;

					// Only the sign is used: a growing distance zooms in, a shrinking one zooms
					// out, and zero leaves the scale unchanged.
					float deltaDistance = currentTouchDistance - oldTouchDistance;

					Vector2 touchCenterPos = (tZero.position + tOne.position) / 2f;

					//앵커처리
					if(!anchorCheck)
					{
						scrollRect.horizontal = false;

						//touchCenterPos 계산 
						float nowPosX = touchCenterPos.x / Screen.width;
						float nowPosY = touchCenterPos.y / Screen.height;
						Vector2 old_anchoredPosition = rectTransform.anchoredPosition;
						// Pivot x that keeps the content in place once it is anchored at the touch
						// x, with the screen taken as 1280 units wide; e.g. pivot 0, width 2000,
						// touch at mid-screen and anchoredPosition 0 gives 640 / 2000 = 0.32.
						float new_pivotX = (rectTransform.pivot.x * rectTransform.sizeDelta.x + 1280f * nowPosX - old_anchoredPosition.x) / rectTransform.sizeDelta.x;


						// Pivot x is capped at 1 and pivot y is fixed at 1.
						rectTransform.pivot = new Vector2(Mathf.Min(new_pivotX,1f), 1f);
						rectTransform.anchoredPosition = new Vector2(1280f * nowPosX, 0f);

						anchorCheck = true;

					}


					Vector3 scaleT = rectTransform.localScale;


					if (deltaDistance > 0)
					{
						scaleT.x = Mathf.Min(scaleT.x+0.07f, 1f);
						scaleT.y = Mathf.Min(scaleT.y+0.07f, 1f);
					}
					else if (deltaDistance < 0)
					{
						scaleT.x = Mathf.Max(scaleT.x-0.07f, 0.4f);
						scaleT.y = Mathf.Max(scaleT.y-0.07f, 0.4f);
					}

					rectTransform.localScale = scaleT;
				}
			}
		}
		else
		{
			if (anchorCheck)
			{
				anchorCheck = false;
				scrollRect.horizontal = true;
			}
		}

	}
}
