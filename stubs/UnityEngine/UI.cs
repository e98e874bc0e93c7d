// Stand-in for the engine's UI components: graphics keep what is set on them, and buttons, toggles,
// sliders and dropdowns raise their events when the host clicks, submits or changes them.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }

    public class Selectable : MonoBehaviour, ISelectHandler
    {
        public bool interactable = true;

        public virtual void OnSelect(BaseEventData eventData) { }

        public virtual void Select()
        {
            EventSystem es = EventSystem.current;
            if (es != null && !es.alreadySelecting) es.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable, ISubmitHandler
    {
        public UnityEvent onClick = new UnityEvent();

        // A click by the host: onClick runs if the button is active, enabled and interactable.
        public void Click() { if (isActiveAndEnabled && interactable) onClick.Invoke(); }

        public virtual void OnSubmit(BaseEventData eventData) { Click(); }
    }

    public class Toggle : Selectable, ISubmitHandler
    {
        [SerializeField] bool m_IsOn;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        public virtual void OnSubmit(BaseEventData eventData) { if (isActiveAndEnabled && interactable) isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;

        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        // Kept within 0..1, the range of the game's sliders.
        public float value
        {
            get { return m_Value; }
            set { float v = Mathf.Clamp01(value); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); }
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler
    {
        const float ItemHeight = 20f;

        [SerializeField] int m_Value;
        [SerializeField] List<string> m_Options = new List<string>();
        GameObject m_List;

        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        // Kept within the options; a change raises onValueChanged.
        public int value
        {
            get { return m_Value; }
            set
            {
                if (m_Options.Count == 0) return;
                int v = Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        public void AddOptions(List<string> options) { m_Options.AddRange(options); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; }

        // The caption is not drawn.
        public void RefreshShownValue() { }

        // Opens the list as the engine lays it out: Dropdown List (ScrollRect) / Viewport / Content,
        // whose first child is the inactive item template and then one item (a Toggle with a Text) per
        // option; the current option's item is selected. Picking an item sets the value and closes.
        public void Show()
        {
            if (!isActiveAndEnabled || !interactable || m_List != null) return;
            m_List = new GameObject("Dropdown List", typeof(RectTransform));
            m_List.transform.SetParent(transform, false);
            ScrollRect scroll = m_List.AddComponent<ScrollRect>();
            GameObject viewport = new GameObject("Viewport", typeof(RectTransform));
            viewport.transform.SetParent(m_List.transform, false);
            GameObject content = new GameObject("Content", typeof(RectTransform));
            content.transform.SetParent(viewport.transform, false);
            scroll.content = (RectTransform)content.transform;
            scroll.content.sizeDelta = new Vector2(0f, ItemHeight * m_Options.Count);
            GameObject template = new GameObject("Item", typeof(RectTransform));
            template.transform.SetParent(content.transform, false);
            template.SetActive(false);

            Toggle current = null;
            for (int i = 0; i < m_Options.Count; i++)
            {
                GameObject item = new GameObject("Item " + i + ": " + m_Options[i], typeof(RectTransform));
                item.transform.SetParent(content.transform, false);
                item.AddComponent<Text>().text = m_Options[i];
                Toggle toggle = item.AddComponent<Toggle>();
                toggle.isOn = i == m_Value;
                int index = i;
                toggle.onValueChanged.AddListener(on => { value = index; Hide(); });
                if (i == m_Value) current = toggle;
            }
            if (current != null) current.Select();
        }

        // Closes the list and gives the selection back to the dropdown.
        public void Hide()
        {
            if (m_List == null) return;
            Destroy(m_List);
            m_List = null;
            Select();
        }

        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
        public virtual void OnSubmit(BaseEventData eventData) { Show(); }
    }
}
