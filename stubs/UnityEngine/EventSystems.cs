// Stand-in for the Unity engine (UnityEngine.EventSystems): the event system, the input modules'
// pointer data and the drag handlers. A host click puts the clicked object and its parents in the
// pointer's hovered list for that frame. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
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
