/*
 * Acts as a timed drop target. When enabled, it resets both images to full scale and, one frame
 * later, clears the info text and passes both images to GOTween.ScaleTo with a target scale of
 * 0.1, a time of _judge_time and on_complete as the completion handler. A drop carrying an Image
 * sprite stops the coroutines and tweens and reports completion to QuickTimeEventManager at once.
 * Pointer enter and exit tint the container with _highlight_color while such a sprite is held over
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class DropUIBehaviour : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler    {

    public Image _container_image   = null;
    public Image _receiving_image   = null;
    public Text _info_text          = null;
    public Color _highlight_color   = Color.yellow;
    /// <summary>
    /// Captured from the container in OnEnable, so the highlight tint can be undone.
    /// </summary>
    private Color _normal_color     = new Color();
    public float _judge_time        = 5f;
    #region Unity Functions
    public void OnEnable()
    {
        if (_container_image != null)
        {
            // scale
            _container_image.gameObject.transform.localScale = Vector3.one;
            _receiving_image.gameObject.transform.localScale = Vector3.one;
            
            // original
            _normal_color = _container_image.color;
            
            StartCoroutine("scale_to_fail");
        }
    }
    #endregion
    #region Coroutines
    IEnumerator scale_to_fail()
    {
        // Waits one frame before clearing the text and starting the tweens.
        yield return null;
        _info_text.text = string.Empty;
        
        Hashtable hash = new Hashtable();
        hash.Add("time", _judge_time);
        hash.Add("scale", Vector3.one * 0.1f);
        hash.Add("oncomplete", "on_complete");
        GOTween.ScaleTo(_container_image.gameObject, hash);
        GOTween.ScaleTo(_receiving_image.gameObject, hash);
    }
    #endregion
    /// <summary>
    /// Reached when the shrink runs its full _judge_time with no drop. It reports completion
    /// through the same call as a successful drop.
    /// </summary>
    private void on_complete()
    {
        Singleton<QuickTimeEventManager>.Instance.complete_drag_event();
    }
    #region Event Handlers
    public void OnDrop(PointerEventData data)
    {
        // The highlight is cleared first, even when there is no receiving image.
        _container_image.color = _normal_color;
        if (_receiving_image == null)
            return;
        Sprite dropSprite = get_drop_sprite(data);
        if (dropSprite != null)
        {
            // Stopping the coroutine and the tweens here is meant to keep on_complete from also
            // firing after the drop.
            StopAllCoroutines();
            GOTween.Stop();
            Singleton<QuickTimeEventManager>.Instance.complete_drag_event();
        }
    }
    public void OnPointerEnter(PointerEventData data)
    {
        if (_container_image == null)
            return;
        
        Sprite dropSprite = get_drop_sprite(data);
        // The container is tinted only while a dragged object with an Image is over it, so a plain
        // hover leaves its color unchanged.
        if (dropSprite != null)
        {
            _container_image.color = _highlight_color;
        }
    }
    public void OnPointerExit(PointerEventData data)
    {
        if (_container_image == null)
            return;
        
        _container_image.color = _normal_color;
    }
    #endregion
    #region Utils
    /// <summary>
    /// Returns the sprite of the object that receives the drag events, which for DragUIBehaviour is
    /// the original element and not its icon. Returns null when nothing is being dragged or that
    /// object has no Image.
    /// </summary>
    private Sprite get_drop_sprite(PointerEventData data)
    {
        var originalObj = data.pointerDrag;
        if (originalObj == null)
            return null;
        
        var srcImage = originalObj.GetComponent<Image>();
        if (srcImage == null)
            return null;
        
        return srcImage.sprite;
    }
    #endregion
}
