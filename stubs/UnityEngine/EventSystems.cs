// Stand-in for the engine's UI event system: the selected object, the handler interfaces and
// ExecuteEvents, which calls a handler on every active component of the target that has it.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface ISelectHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler { void OnSubmit(BaseEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        GameObject m_Selected;
        bool m_Selecting;

        static EventSystem() { Engine.Resetting += () => current = null; }

        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get { return m_Selected; } }
        internal bool alreadySelecting { get { return m_Selecting; } }

        // No pointer hovers over anything: there is no screen.
        public bool IsPointerOverGameObject(int pointerId) { return false; }

        // The old selection gets OnDeselect and the new one OnSelect; a selection made from inside
        // those handlers is refused.
        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_Selecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
            if (selected == m_Selected) return;
            m_Selecting = true;
            BaseEventData data = new BaseEventData(this);
            GameObject old = m_Selected;
            m_Selected = selected;
            ExecuteEvents.Execute(old, data, ExecuteEvents.deselectHandler);
            ExecuteEvents.Execute(selected, data, ExecuteEvents.selectHandler);
            m_Selecting = false;
        }

        void OnEnable() { if (current == null) current = this; }

        void OnDisable()
        {
            if (current != this) return;
            current = null;
            foreach (EventSystem e in Engine.All<EventSystem>()) if (e != this) { current = e; break; }
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);
        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(d as PointerEventData);

        // Behaviours that are disabled or on an inactive object are skipped; true if any handled it.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
        {
            if (target == null) return false;
            List<T> handlers = new List<T>();
            foreach (Component c in target.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) handlers.Add(h);
            foreach (T h in handlers) functor(h, eventData);
            return handlers.Count > 0;
        }
    }
}
