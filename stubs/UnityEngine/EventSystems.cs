// Stand-in for the Unity engine's event system: written from what src/ calls. The host's click
// or drag on an object (Host.Click, Host.Drag) sends these pointer interfaces to the first object
// up the hierarchy that handles them; nothing happens while the EventSystem is disabled.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    /// <summary>
    /// This is made with no arguments, while Unity's constructor takes the EventSystem the event
    /// belongs to.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public int pointerId;
        public Vector2 position;
        public Vector2 delta;
        public GameObject pointerEnter;
        public GameObject pointerDrag;
        public Camera pressEventCamera;
    }

    public class EventSystem : Behaviour
    {
        /// The control the last pointer press landed on.
        public GameObject currentSelectedGameObject { get; internal set; }

        public static EventSystem current
        {
            // This searches for the object on every read, so a disabled EventSystem can be
            // returned, and Pointer then sends nothing. Unity's current only holds one that is
            // enabled.
            get { return Object.FindObjectOfType<EventSystem>(); }
        }
    }

    /// <summary>
    /// There are only five event types here, and EventTrigger handles only these; Unity's set also
    /// includes enter, exit, drop, scroll, select and others.
    /// </summary>
    public enum EventTriggerType
    {
        PointerDown,
        PointerUp,
        PointerClick,
        BeginDrag,
        Drag
    }

    /// Passes the pointer events it gets to its entries; scripts derive from it and override them.
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == id)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerDown, eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerUp, eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerClick, eventData);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.BeginDrag, eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.Drag, eventData);
        }
    }

    internal static class Pointer
    {
        static bool Enabled()
        {
            EventSystem es = EventSystem.current;
            return es != null && es.enabled;
        }

        /// Sends the event to the first object from go upwards that has a handler of T.
        internal static GameObject Execute<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call) where T : IEventSystemHandler
        {
            if (!Enabled())
            {
                return null;
            }
            for (Transform t = go.transform; t != null; t = t.parentTransform)
            {
                T[] handlers = t.gameObject.GetComponents<T>();
                bool any = false;
                foreach (T h in handlers)
                {
                    Behaviour b = h as Behaviour;
                    if (b != null && !b.isActiveAndEnabled)
                    {
                        continue;
                    }
                    any = true;
                    try
                    {
                        call(h, data);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                if (any)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
