// Stand-in for Unity's UI (namespaces UnityEngine.UI and UnityEngine.EventSystems, plus Canvas and CanvasGroup),
// for running the game's scripts without Unity. Pointer events come from the host through UnityStandIn.UiHost.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityStandIn;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public abstract class AbstractEventData
    {
        protected bool m_Used;

        public virtual bool used
        {
            get { return m_Used; }
        }

        public virtual void Use()
        {
            m_Used = true;
        }

        public virtual void Reset()
        {
            m_Used = false;
        }
    }

    public class BaseEventData : AbstractEventData
    {
        readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public GameObject selectedObject
        {
            get { return m_EventSystem == null ? null : m_EventSystem.currentSelectedGameObject; }
            set
            {
                if (m_EventSystem != null)
                {
                    m_EventSystem.SetSelectedGameObject(value, this);
                }
            }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerClick { get; set; }
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>
    /// Holds the selection. current is the last enabled EventSystem; firstSelectedGameObject is selected at its
    /// first Update (after the Starts of that frame) when nothing is selected yet.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        [SerializeField] GameObject m_FirstSelected;
        [NonSerialized] GameObject m_CurrentSelected;
        [NonSerialized] bool m_SelectionGuard;
        [NonSerialized] bool m_FirstSelectionDone;

        public static EventSystem current
        {
            get { return s_Systems.Count > 0 ? s_Systems[s_Systems.Count - 1] : null; }
            set
            {
                if (value != null && s_Systems.Remove(value))
                {
                    s_Systems.Add(value);
                }
            }
        }

        public GameObject firstSelectedGameObject
        {
            get { return m_FirstSelected; }
            set { m_FirstSelected = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public bool alreadySelecting
        {
            get { return m_SelectionGuard; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        /// <summary>Calls OnDeselect on the old selection's handlers, then OnSelect on the new one's.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + (selected == null ? "null" : selected.name) + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected)
                {
                    return;
                }
                GameObject old = m_CurrentSelected;
                UiEvents.Execute<IDeselectHandler>(old, h => h.OnDeselect(pointer));
                m_CurrentSelected = selected;
                UiEvents.Execute<ISelectHandler>(selected, h => h.OnSelect(pointer));
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        void OnEnable()
        {
            s_Systems.Remove(this);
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
                if (m_CurrentSelected == null && m_FirstSelected != null)
                {
                    SetSelectedGameObject(m_FirstSelected);
                }
            }
            // Move events: left and right (arrow keys, d-pad) step the selected slider.
            Slider slider = m_CurrentSelected == null ? null : m_CurrentSelected.GetComponent<Slider>();
            if (slider != null && slider.IsInteractable())
            {
                int move = (Pressed(k => k.rightArrowKey, g => g.dpad.right) ? 1 : 0) - (Pressed(k => k.leftArrowKey, g => g.dpad.left) ? 1 : 0);
                slider.Step(move);
            }
        }

        static bool Pressed(Func<UnityEngine.InputSystem.Keyboard, UnityEngine.InputSystem.Controls.ButtonControl> key, Func<UnityEngine.InputSystem.Gamepad, UnityEngine.InputSystem.Controls.ButtonControl> button)
        {
            return key(UnityEngine.InputSystem.Keyboard.current).wasPressedThisFrame || UnityEngine.InputSystem.Gamepad.all.Any(g => button(g).wasPressedThisFrame);
        }
    }

    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit,
        PointerClick,
        Select,
        Deselect
    }

    /// <summary>Calls the callbacks of its entries for the pointer and selection events of its GameObject.</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, ISelectHandler, IDeselectHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get { return m_Delegates; }
            set { m_Delegates = value; }
        }

        /// <summary>Stand-in helper: adds an entry for that event calling call.</summary>
        public void Add(EventTriggerType eventID, UnityAction<BaseEventData> call)
        {
            Entry entry = new Entry();
            entry.eventID = eventID;
            entry.callback.AddListener(call);
            m_Delegates.Add(entry);
        }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in m_Delegates.ToArray())
            {
                if (entry.eventID == id && entry.callback != null)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerEnter, eventData);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerExit, eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerClick, eventData);
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            Execute(EventTriggerType.Select, eventData);
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            Execute(EventTriggerType.Deselect, eventData);
        }
    }

    /// <summary>Delivers an event to the handlers of a GameObject's active and enabled components.</summary>
    internal static class UiEvents
    {
        internal static bool Execute<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            bool handled = false;
            foreach (Component c in go.GetComponents<Component>())
            {
                T handler = c as T;
                if (handler == null || c == null || (c is Behaviour b && !b.isActiveAndEnabled))
                {
                    continue;
                }
                handled = true;
                string method = typeof(T).GetMethods()[0].Name;
                ScriptErrors.Run(() => call(handler), c.GetType().GetMethods().FirstOrDefault(m => m.Name == method));
            }
            return handled;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        /// <summary>The object's RectTransform (a plain Transform is turned into one on first use).</summary>
        public RectTransform rectTransform
        {
            get
            {
                RectTransform rt = transform as RectTransform;
                return rt != null ? rt : gameObject.AddComponent<RectTransform>();
            }
        }

        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    /// <summary>Base of the interactive widgets: interactable (also through parent CanvasGroups), targetGraphic.</summary>
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>The graphic set, or else the Graphic on the same object.</summary>
        public Graphic targetGraphic
        {
            get { return m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>(); }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { m_TargetGraphic = value; }
        }

        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                    if (group.enabled && group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }
            return true;
        }

        public virtual void Select()
        {
            EventSystem system = EventSystem.current;
            if (system != null && !system.alreadySelecting)
            {
                system.SetSelectedGameObject(gameObject);
            }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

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

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set
            {
                m_WholeNumbers = value;
                Set(m_Value);
            }
        }

        /// <summary>Clamped to [minValue, maxValue]; setting a different value invokes onValueChanged.</summary>
        public virtual float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>A move event: one step is a tenth of the range, or 1 with whole numbers.</summary>
        internal void Step(int direction)
        {
            if (direction != 0)
            {
                Set(value + direction * (m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f));
            }
        }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers)
            {
                v = Mathf.Round(v);
            }
            if (m_Value == v)
            {
                return;
            }
            m_Value = v;
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(v);
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>Setting a different value invokes onValueChanged.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        /// <summary>A click flips it.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }

        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            if (sendCallback)
            {
                onValueChanged.Invoke(value);
            }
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
            PointerEventData data = NewData(go);
            data.pointerEnter = go;
            UiEvents.Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
        }

        public static void PointerExit(GameObject go)
        {
            PointerEventData data = NewData(go);
            UiEvents.Execute<IPointerExitHandler>(go, h => h.OnPointerExit(data));
        }

        /// <summary>
        /// A left click, as in the engine: the press moves the selection to the object when it is an interactable
        /// Selectable (and clears it when the object cannot be selected), then the click handlers run (a Button
        /// invokes its onClick, a Toggle flips).
        /// </summary>
        public static void PointerClick(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            PointerEventData data = NewData(go);
            data.pointerEnter = go;
            data.pointerPress = go;
            data.pointerClick = go;
            EventSystem system = EventSystem.current;
            if (system != null)
            {
                Selectable selectable = go.GetComponents<Selectable>().FirstOrDefault(s => s.IsActive());
                bool canSelect = go.GetComponents<ISelectHandler>().Length > 0 || selectable != null;
                if ((canSelect ? go : null) != system.currentSelectedGameObject)
                {
                    system.SetSelectedGameObject(null, data);
                }
                if (selectable != null && selectable.IsInteractable())
                {
                    system.SetSelectedGameObject(go, data);
                }
            }
            UiEvents.Execute<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        }

        /// <summary>
        /// Stand-in helper: sets the value of the Slider, Toggle (non-zero is on) or TMP_Dropdown (an option index)
        /// on that object as a person would, invoking onValueChanged when it changes.
        /// </summary>
        public static void SetValue(GameObject go, float value)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            Slider slider = go.GetComponent<Slider>();
            Toggle toggle = go.GetComponent<Toggle>();
            TMP_Dropdown dropdown = go.GetComponent<TMP_Dropdown>();
            Selectable widget = (Selectable)slider ?? (Selectable)toggle ?? dropdown;
            if (widget == null)
            {
                throw new ArgumentException(go.name + " holds no Slider, Toggle or TMP_Dropdown");
            }
            if (!widget.IsActive() || !widget.IsInteractable())
            {
                return;
            }
            ScriptErrors.Run(() =>
            {
                if (slider != null)
                {
                    slider.value = value;
                }
                else if (toggle != null)
                {
                    toggle.isOn = value != 0f;
                }
                else
                {
                    dropdown.value = (int)Math.Round(value);
                }
            }, null);
        }

        static PointerEventData NewData(GameObject go)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.button = PointerEventData.InputButton.Left;
            data.clickCount = 1;
            return data;
        }
    }
}
