// Stand-in for the Unity engine's UI components: written from what src/ calls. They hold their
// fields; Button reacts to the host's click as in Unity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    // As in Unity, a canvas and a graphic bring their RectTransform.
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }

    /// <summary>
    /// This derives from Component, so it has no enabled switch; Unity's CanvasGroup is a Behaviour
    /// that stops affecting its children once it is disabled.
    /// </summary>
    public sealed class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public enum CanvasUpdate
    {
        Prelayout,
        Layout,
        PostLayout,
        PreRender,
        LatePreRender
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;

        /// <summary>
        /// The empty body leaves sizeDelta unchanged; Unity resizes the rect to the sprite's pixel
        /// size.
        /// </summary>
        public void SetNativeSize()
        {
        }

        /// <summary>
        /// The empty body does nothing; Unity rebuilds the graphic's geometry and material for the
        /// given update stage.
        /// </summary>
        public void Rebuild(CanvasUpdate update)
        {
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Material material;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment;

        /// Estimated from the length and the font size: half the size a character.
        public float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (string line in (text ?? "").Split('\n'))
                {
                    widest = Math.Max(widest, line.Length * fontSize * 0.5f);
                }
                return widest;
            }
        }

        /// Lines (wrapped at the rect's width) times 1.2 the font size.
        public float preferredHeight
        {
            get
            {
                RectTransform rt = rectTransform;
                float width = rt != null ? rt.sizeDelta.x : 0f;
                int lines = 0;
                foreach (string line in (text ?? "").Split('\n'))
                {
                    float w = line.Length * fontSize * 0.5f;
                    lines += width > 0f ? Math.Max(1, (int)Math.Ceiling(w / width)) : 1;
                }
                return string.IsNullOrEmpty(text) ? 0f : lines * fontSize * 1.2f;
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
    }

    public class GridLayoutGroup : Behaviour
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        internal bool IsInteractable()
        {
            if (!interactable || !isActiveAndEnabled)
            {
                return false;
            }
            foreach (CanvasGroup g in gameObject.GetComponentsInParent<CanvasGroup>())
            {
                if (!g.interactable)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class ToggleGroup : Behaviour
    {
        public bool allowSwitchOff;
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleGroup group;
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// Setting it fires onValueChanged on a change; turning one on turns its group's others off.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                if (value && group != null)
                {
                    foreach (Toggle other in Object.FindObjectsOfType<Toggle>())
                    {
                        if (other != this && other.group == group)
                        {
                            other.isOn = false;
                        }
                    }
                }
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsInteractable() || (m_IsOn && group != null && !group.allowSwitchOff))
            {
                return;
            }
            isOn = !m_IsOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public float minValue;
        public float maxValue = 1f;
        [SerializeField] float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value)
                {
                    return;
                }
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// The rect in pixels: the canvas's own rect is the screen.
        public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas)
        {
            if (canvas != null && rectTransform == canvas.transform)
            {
                return new Rect(0f, 0f, Screen.width, Screen.height);
            }
            return rectTransform.rect;
        }

        /// A screen-space UI: the screen point lies on the rect's plane at the rect's depth.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // cam is ignored and the result is always true; given a camera, Unity casts a ray onto
            // the rect's plane and returns false when the ray misses it.
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world);
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
