/*
 * Tints a Text label on pointer events to copy button colour states. Pointer down sets the pressed
 * colour, and pointer up or exit restores the normal colour, only while the label is unselected
 * and interactable. SetSelect switches between the highlighted and normal colours. The Set...Color
 * methods return this so calls can be chained.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UISelectableTextColor : MonoBehaviour, IEventSystemHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {

    public Text uiText;
    public bool isSelected;

    public Color normal = Color.gray;
    public Color highLighted = Color.white;
    public Color pressed = Color.white;
    public Color disabled = Color.gray;
    public bool interactable = true;

    void Awake() {
        // Falls back to the first Text on this object or its children; if there is none, uiText
        // stays null and the handlers throw.
        if (uiText == null) {
            uiText = GetComponentInChildren<Text>();
        }
    }

    void Start() {
    }

    public UISelectableTextColor SetNormalColor(Color normal) {
        this.normal = normal;
        return this;
    }

    public UISelectableTextColor SetHighLightedColor(Color highLighted) {
        this.highLighted = highLighted;
        return this;
    }

    public UISelectableTextColor SetPressedlColor(Color pressed) {
        this.pressed = pressed;
        return this;
    }

    public UISelectableTextColor SetDisabledColor(Color disabled) {
        this.disabled = disabled;
        return this;
    }

    public void OnPointerDown(PointerEventData eventData) {
        // Selected labels keep the highlighted colour through presses.
        if (isSelected == false && interactable) {
            uiText.color = pressed;
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        if (isSelected == false && interactable) {
            uiText.color = normal;
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        if (isSelected == false && interactable) {
            uiText.color = normal;
        }
    }

    public void SetSelect(bool state) {
        isSelected = state;

        // When not interactable, isSelected still changes but the colour stays as it is.
        if (interactable) {
            if (isSelected) {
                uiText.color = highLighted;
            } else {
                uiText.color = normal;
            }
        }
    }
}
