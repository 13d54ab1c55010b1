/*
 * After one frame, scales this object by the lobby canvas width divided by 1280, capped at 1 so it
 * only shrinks; a 960-wide canvas gives 0.75.
 */
using UnityEngine;
using System.Collections;
public class UIResize : MonoBehaviour {
    IEnumerator Start() {
        yield return null;
        var resizeX = 1280f;

        var rect = RectTransformUtility.PixelAdjustRect(
            Singleton<UIManager>.Instance.UILobby.canvas.GetComponent<RectTransform>(),
            Singleton<UIManager>.Instance.UILobby.canvas);

        var ratio = rect.width / resizeX;
        
        if (ratio > 1.0f) ratio = 1.0f;

        transform.localScale = new Vector3(ratio, ratio, 1f);
    }
}
