// Stand-in for Unity's UI (namespaces UnityEngine.UI and UnityEngine.EventSystems, plus Canvas and CanvasGroup),
// for running the game's scripts without Unity. Pointer events come from the host through UnityStandIn.UiHost.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityStandIn;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }

    /// <summary>
    /// Holds the selection. current is the last enabled EventSystem; firstSelectedGameObject is selected at its
    /// first Update (after the Starts of that frame) when nothing is selected yet.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        [NonSerialized] GameObject m_CurrentSelected;
        [NonSerialized] bool m_FirstSelectionDone;

        public static EventSystem current
        {
            get { return s_Systems.LastOrDefault(); }
        }

        public GameObject firstSelectedGameObject { get; set; }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        /// <summary>Calls OnDeselect on the old selection's handlers, then OnSelect on the new one's.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == m_CurrentSelected)
            {
                return;
            }
            BaseEventData data = new BaseEventData();
            UiEvents.Execute<IDeselectHandler>(m_CurrentSelected, h => h.OnDeselect(data));
            m_CurrentSelected = selected;
            UiEvents.Execute<ISelectHandler>(selected, h => h.OnSelect(data));
        }

        void OnEnable()
        {
            s_Systems.Add(this);
        }

        void OnDisable()
        {
            s_Systems.Remove(this);
        }

        void Update()
        {
            if (!m_FirstSelectionDone)
            {
                m_FirstSelectionDone = true;
                if (m_CurrentSelected == null && firstSelectedGameObject != null)
                {
                    SetSelectedGameObject(firstSelectedGameObject);
                }
            }
            // Move events: left and right (arrow keys, d-pad) step the selected slider.
            Slider slider = m_CurrentSelected == null ? null : m_CurrentSelected.GetComponent<Slider>();
            if (slider != null)
            {
                bool right = Keyboard.current.rightArrowKey.wasPressedThisFrame || InputRuntime.gamepads.Any(g => g.dpad.right.wasPressedThisFrame);
                bool left = Keyboard.current.leftArrowKey.wasPressedThisFrame || InputRuntime.gamepads.Any(g => g.dpad.left.wasPressedThisFrame);
                slider.Step((right ? 1 : 0) - (left ? 1 : 0));
            }
        }
    }

    public enum EventTriggerType
    {
        PointerEnter
    }

    /// <summary>Calls the callbacks of its entries for the pointer events of its GameObject.</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler
    {
        [Serializable]
        class Entry
        {
            public EventTriggerType eventID;
            public UnityEvent<BaseEventData> callback = new UnityEvent<BaseEventData>();
        }

        List<Entry> m_Delegates = new List<Entry>();

        /// <summary>Stand-in helper: adds an entry for that event calling call.</summary>
        public void Add(EventTriggerType eventID, UnityAction<BaseEventData> call)
        {
            Entry entry = new Entry { eventID = eventID };
            entry.callback.AddListener(call);
            m_Delegates.Add(entry);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            foreach (Entry entry in m_Delegates.Where(e => e.eventID == EventTriggerType.PointerEnter).ToList())
            {
                entry.callback.Invoke(eventData);
            }
        }
    }

    /// <summary>Delivers an event to the handlers of a GameObject's active and enabled components.</summary>
    internal static class UiEvents
    {
        internal static void Execute<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                T handler = c as T;
                if (handler == null || c == null || (c is Behaviour b && !b.isActiveAndEnabled))
                {
                    continue;
                }
                string method = typeof(T).GetMethods()[0].Name;
                ScriptErrors.Run(() => call(handler), c.GetType().GetMethods().FirstOrDefault(m => m.Name == method));
            }
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
        public bool raycastTarget { get; set; } = true;

        /// <summary>The object's RectTransform (a plain Transform is turned into one on first use).</summary>
        public RectTransform rectTransform
        {
            get { return transform as RectTransform ?? gameObject.AddComponent<RectTransform>(); }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>Base of the widgets: a click selects them.</summary>
    public class Selectable : MonoBehaviour
    {
        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick { get; private set; } = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            onClick.Invoke();
        }
    }

    /// <summary>Its value stays in [minValue, maxValue]; setting a different value invokes onValueChanged.</summary>
    public class Slider : Selectable
    {
        float m_MinValue;
        float m_MaxValue = 1f;
        float m_Value;

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        public UnityEvent<float> onValueChanged { get; private set; } = new UnityEvent<float>();

        /// <summary>A move event: one step is a tenth of the range.</summary>
        internal void Step(int direction)
        {
            if (direction != 0)
            {
                Set(m_Value + direction * (m_MaxValue - m_MinValue) * 0.1f);
            }
        }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_Value != v)
            {
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    /// <summary>A click flips it; setting a different value invokes onValueChanged.</summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        bool m_IsOn;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            isOn = !isOn;
        }
    }
}

namespace UnityStandIn
{
    /// <summary>The host's pointer: events go to the IPointer*Handler components of the named object.</summary>
    public static class UiHost
    {
        public static void PointerEnter(GameObject go)
        {
            UiEvents.Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(new PointerEventData()));
        }

        public static void PointerExit(GameObject go)
        {
            UiEvents.Execute<IPointerExitHandler>(go, h => h.OnPointerExit(new PointerEventData()));
        }

        /// <summary>
        /// A left click, as in the engine: the press moves the selection to the object when it is a Selectable
        /// (and clears it when the object cannot be selected), then the click handlers run (a Button invokes its
        /// onClick, a Toggle flips, a TMP_Dropdown opens).
        /// </summary>
        public static void PointerClick(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            EventSystem system = EventSystem.current;
            if (system != null)
            {
                Selectable selectable = go.GetComponents<Selectable>().FirstOrDefault(s => s.isActiveAndEnabled);
                if (system.currentSelectedGameObject != go || (selectable == null && go.GetComponents<ISelectHandler>().Length == 0))
                {
                    system.SetSelectedGameObject(null);
                    if (selectable != null)
                    {
                        system.SetSelectedGameObject(go);
                    }
                }
            }
            UiEvents.Execute<IPointerClickHandler>(go, h => h.OnPointerClick(new PointerEventData()));
        }
    }
}
