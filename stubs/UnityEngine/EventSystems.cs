// Stand-in for the Unity engine (UnityEngine.EventSystems): the event system, the input modules'
// pointer data, the pointer and drag handlers and the event trigger that a scene wires to them. A
// host click puts the clicked object and its parents in the pointer's hovered list for that frame.
// Not Unity's code.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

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

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public enum EventTriggerType { PointerEnter, PointerExit, BeginDrag, EndDrag }

    /// <summary>Calls, as a scene wires them, for the pointer entering or leaving its rect and for drags on it.</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IEndDragHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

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
                if (entry.eventID == id) entry.callback.Invoke(eventData);
            }
        }

        public void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
        public void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
        public void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
        public void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public int pointerId;
        public Vector2 position;
        public Vector2 delta;
        public List<GameObject> hovered = new List<GameObject>();

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : UIBehaviour
    {
        public int pixelDragThreshold = 10;

        public static EventSystem current
        {
            get { return Object.FindObjectOfType<EventSystem>(); }
        }

        /// <summary>Whether the mouse or touch pointer is over a UI object this frame.</summary>
        public bool IsPointerOverGameObject()
        {
            return PointerInputModule.pointers.TryGetValue(PointerInputModule.kMouseLeftId, out PointerEventData data) && data.hovered.Count > 0;
        }
    }

    public abstract class BaseInputModule : UIBehaviour { }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;

        internal static readonly Dictionary<int, PointerEventData> pointers = new Dictionary<int, PointerEventData>();

        internal static PointerEventData Pointer(int id)
        {
            if (!pointers.TryGetValue(id, out PointerEventData data))
            {
                data = new PointerEventData(null) { pointerId = id };
                pointers[id] = data;
            }
            return data;
        }

        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            if (pointers.TryGetValue(id, out data)) return false;
            if (!create) return false;
            data = Pointer(id);
            return true;
        }
    }

    public class StandaloneInputModule : PointerInputModule { }
}
