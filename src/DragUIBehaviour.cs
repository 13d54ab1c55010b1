/*
 * Lets a UI element be dragged by creating a temporary copy of its sprite under the nearest parent
 * Canvas and moving that copy with the pointer. OnBeginDrag builds the icon, picks the plane to
 * project onto and hides the original image unless _drag_visible_image is set. OnDrag moves the
 * icon through set_dragged_position. OnEndDrag, or OnDisable during a drag, destroys the icon and
 * shows the original image again. The icon's CanvasGroup stops it from blocking raycasts, so drop
 * targets beneath it still receive pointer events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragUIBehaviour : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool _drag_on_surfaces = false;
    public bool _drag_visible_image = false;
    private GameObject _dragging_icon = null;
    private RectTransform _dragging_plane = null;
    private Image _original_image = null;
    #region Event Handlers
    // Begin drag
    public void OnBeginDrag(PointerEventData eventData)
    {
        var canvas = GameObjectExtensions.FindInParents<Canvas>(base.gameObject);
        _original_image = GetComponent<Image>();
        // Without a Canvas no icon is created, so the later drag callbacks find no icon and do
        // nothing.
        if (canvas == null) { return; }
        
        // Create the icon instance shown while dragging
        _dragging_icon = new GameObject("UI_Icon");
        
        // The icon instance is attached to canvas and set displayed in the front
        _dragging_icon.transform.SetParent(canvas.transform, false);
        // As the last sibling, the icon is drawn after the canvas's other children, which puts it
        // on top.
        _dragging_icon.transform.SetAsLastSibling();
        
        // Add image and set "ignore mouse event" then don't drawing to this instance icon
        var image = _dragging_icon.AddComponent<Image>();
        var group = _dragging_icon.AddComponent<CanvasGroup>();
        // With raycasts passing through the icon, pointerEnter and OnDrop reach the element under
        // the pointer rather than the icon itself.
        group.blocksRaycasts = false;
        image.sprite = _original_image.sprite;
        // SetNativeSize sizes the icon to the sprite's own pixel size, not to the original
        // element's rect.
        image.SetNativeSize();

        // With _drag_on_surfaces, the plane starts as this element and then follows whichever
        // RectTransform the pointer is over; otherwise the canvas plane is used for the whole
        // drag.
        if (_drag_on_surfaces)
            _dragging_plane = transform as RectTransform;
        else
            _dragging_plane = canvas.transform as RectTransform;
        
        if (!_drag_visible_image)
            set_visible_original_image(false);
        
        // Positioning at once makes the icon start under the pointer rather than at its default
        // spot.
        set_dragged_position(eventData);
    }
    
    // Dragging
    public void OnDrag(PointerEventData data)
    {
        if (_dragging_icon != null)
            set_dragged_position(data);
    }
    
    // End drag
    public void OnEndDrag(PointerEventData data)
    {
        if (_dragging_icon != null)
        {
            Destroy(_dragging_icon);
            if (!_drag_visible_image)
                set_visible_original_image(true);
        }
    }
    #endregion
    #region Unity Functions
    /// <summary>
    /// If the object is disabled mid-drag, the icon is destroyed and the original image restored,
    /// so neither is left in the dragging state.
    /// </summary>
    private void OnDisable()
    {
        if (_dragging_icon != null)
        {
            if (!_drag_visible_image)
                set_visible_original_image(true);
            Destroy(_dragging_icon); 
        }
    }
    #endregion
    #region Utils
    public void set_visible_original_image(bool flag)
    {
        _original_image.enabled = flag;
    }
    private void set_dragged_position(PointerEventData data)
    {
        // pointerEnter is the object under the pointer, and it is used only when it has a
        // RectTransform.
        if (_drag_on_surfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
            _dragging_plane = data.pointerEnter.transform as RectTransform;
        
        var rt = _dragging_icon.GetComponent<RectTransform>();
        Vector3 globalMousePos;
        // The screen point is projected onto the plane; if the projection fails, the icon keeps
        // its last position. Copying the plane's rotation keeps the icon aligned with tilted
        // surfaces.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(_dragging_plane, data.position, data.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
            rt.rotation = _dragging_plane.rotation;
        }
    }
    #endregion
}
