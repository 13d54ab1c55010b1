/*
 * Lets a UI image be dragged. When a drag starts, a copy of its sprite is created as the top-most
 * child of the nearest parent Canvas and follows the pointer, while the original image is hidden.
 * When the drag ends, the copy is destroyed and the original shown again. itemID identifies the
 * dragged item; set_item_info fills it from the item manager, and QteDropBehaviour reads it
 * through PointerEventData.pointerDrag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class QteDragBehaviour : MonoBehaviour, IBeginDragHandler, IEventSystemHandler, IDragHandler, IEndDragHandler
{
    private GameObject m_DraggingIcon;
    private RectTransform m_DraggingPlane;

    public bool dragOnSurfaces = true;

    public int itemID = -1;

    public void OnBeginDrag(PointerEventData eventData)
    {
        var canvas = FindInParents<Canvas>(gameObject);
        // With no Canvas on this object or above it, no icon is created and the original image
        // stays visible.
        if (canvas == null)
            return;

        // We have clicked something that can be dragged.
        // What we want to do is create an icon for this.
        m_DraggingIcon = new GameObject("icon");

        m_DraggingIcon.transform.SetParent(canvas.transform, false);
        // Placed last among the canvas children so it draws over them.
        m_DraggingIcon.transform.SetAsLastSibling();

        var image = m_DraggingIcon.AddComponent<Image>();
        var group = m_DraggingIcon.AddComponent<CanvasGroup>();

        // The icon will be under the cursor.
        // We want it to be ignored by the event system.
        group.blocksRaycasts = false;
        
        image.sprite = GetComponent<Image>().sprite;
        image.SetNativeSize();
        
        // With dragOnSurfaces, the plane starts as this object and is switched in
        // SetDraggedPosition to whatever RectTransform the pointer is over, so the icon takes on
        // that surface's rotation; otherwise the canvas plane is used.
        if (dragOnSurfaces)
            m_DraggingPlane = transform as RectTransform;
        else
            m_DraggingPlane = canvas.transform as RectTransform;

        this.GetComponent<Image>().enabled = false;
        SetDraggedPosition(eventData);
    }

    public void OnDrag(PointerEventData data)
    {
        if (m_DraggingIcon != null)
        {
            SetDraggedPosition(data);
        }
    }

    private void SetDraggedPosition(PointerEventData data)
    {
        if (dragOnSurfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
            m_DraggingPlane = data.pointerEnter.transform as RectTransform;

        var rt = m_DraggingIcon.GetComponent<RectTransform>();
        Vector3 globalMousePos;
        // If the screen point cannot be projected onto the plane, the icon keeps its previous
        // position.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
            rt.rotation = m_DraggingPlane.rotation;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (m_DraggingIcon != null)
        {
            this.GetComponent<Image>().enabled = true;
            Destroy(m_DraggingIcon);
        }
    }

    public void DestroyIcon()
    {
        if (m_DraggingIcon != null)
        {
            Destroy(m_DraggingIcon);
        }
    }

    /// <summary>
    /// Checks the object itself first, then walks up through its parents, returning the nearest
    /// match or null.
    /// </summary>
    static public T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        var comp = go.GetComponent<T>();

        if (comp != null)
            return comp;

        Transform t = go.transform.parent;
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }

    public void set_item_info(int id)
    {
        ItemInfo info = Global.itemManager.GetItemInfo(id);

        // Matches the item's icon name against sprite names; if several match, the last one wins,
        // and if none match, itemID and the sprite are left unchanged.
        for (int i = 0; i < GameManager.instance.UI.itemIcons.Length; i++)
        {
            if (GameManager.instance.UI.itemIcons[i].name == info.icon)
            {
                this.itemID = id;
                this.GetComponent<Image>().sprite = GameManager.instance.UI.itemIcons[i];
                this.GetComponent<Image>().SetNativeSize();
            }
        }
    }
}
