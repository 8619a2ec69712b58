// Stand-in for the Unity engine (UnityEngine.EventSystems): EventSystem, event data, the pointer handler interfaces and EventTrigger
// (the host sends the events itself). Not the real engine.

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        /// <summary>The last EventSystem enabled.</summary>
        public static EventSystem current { get; set; }
        void OnEnable() => current = this;
        /// <summary>
        /// Disabling the current system leaves current null even when another EventSystem is still
        /// enabled, whereas Unity keeps a list of enabled systems and falls back to another one.
        /// </summary>
        void OnDisable() { if (current == this) current = null; }
    }

    public class BaseEventData
    {
        protected EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position, delta;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    /// <summary>
    /// Only PointerDown and PointerUp exist here, with Unity's values 2 and 3. Unity's enum also
    /// has the enter, exit, click, drag, scroll and other event types.
    /// </summary>
    public enum EventTriggerType { PointerDown = 2, PointerUp = 3 }

    /// <summary>Calls the callbacks of its entries whose eventID matches the pointer event received.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [System.Serializable] public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        [System.Serializable] public class Entry { public EventTriggerType eventID; public TriggerEvent callback = new TriggerEvent(); }
        public System.Collections.Generic.List<Entry> triggers = new System.Collections.Generic.List<Entry>();
        void Execute(EventTriggerType id, BaseEventData data) { foreach (Entry e in triggers) if (e.eventID == id) e.callback.Invoke(data); }
        /// <summary>
        /// Entries fire only for pointer down and up in this stub. Unity's EventTrigger also
        /// receives click, drag, enter, exit and the other events and routes them to entries.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
}
