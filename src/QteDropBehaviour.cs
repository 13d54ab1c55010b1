/*
 * Acts as a drop target for QteDragBehaviour items. A drop reports success to QteManager when the
 * dragged item's itemID equals correctID, and failure otherwise. Hovering tints receivingImage
 * with the success or fail colour, and leaving resets it to white.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class QteDropBehaviour : MonoBehaviour, IEventSystemHandler, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Image receivingImage;    

    public Color successColor = Color.green;
    public Color failColor = Color.red;

    public int correctID = 2;

    public void OnDrop(PointerEventData data)
    {
        if(this.correctID == this.get_item_id(data))
        {
            Singleton<QteManager>.Instance.complete_qte(true, QteManager.qte_swipe.swipe_none);
        }
        else
        {
            Singleton<QteManager>.Instance.complete_qte(false, QteManager.qte_swipe.swipe_none);
        }
    }

    public void OnPointerEnter(PointerEventData data)
    {
        if (receivingImage == null)
            return;

        // During a drag, pointerDrag is the dragged object, so the tint previews the drop result.
        // Hovering without a drag gives -1 and shows failColor unless correctID is -1.
        if (this.correctID == this.get_item_id(data))
        {
            receivingImage.color = successColor;            
        }else
        {
            receivingImage.color = failColor;
        }
    }

    public void OnPointerExit(PointerEventData data)
    {
        if (receivingImage == null)
            return;

        receivingImage.color = Color.white;
    }    

    private Sprite GetDropSprite(PointerEventData data)
    {
        var originalObj = data.pointerDrag;
        if (originalObj == null)
            return null;

        var srcImage = originalObj.GetComponent<Image>();
        if (srcImage == null)
            return null;

        return srcImage.sprite;
    }

    /// <summary>
    /// Returns -1 when nothing is being dragged or the dragged object has no QteDragBehaviour; -1
    /// is also the value an unset itemID holds.
    /// </summary>
    private int get_item_id(PointerEventData data)
    {
        var originalObj = data.pointerDrag;
        if(originalObj == null)
        {
            return -1;
        }

        var srcDrag = originalObj.GetComponent<QteDragBehaviour>();
        if(srcDrag == null)
        {
            return -1;
        }

        return srcDrag.itemID;
    }

    /// <summary>
    /// Replaces correctID, so both later drops and hover tints are checked against the new id.
    /// </summary>
    public void set_correct_id(int id)
    {
        this.correctID = id;
    }
}
