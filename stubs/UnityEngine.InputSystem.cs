// Stand-in for Unity's Input System package (UnityEngine.InputSystem: devices, controls, InputAction, PlayerInput,
// PlayerInputManager) and for the old UnityEngine.Input class, for running the game's scripts without Unity.
// The host feeds the devices through UnityStandIn.InputHost; the changes are applied once a frame by
// InputRuntime.Frame, which the core calls at the start of each frame, after time advances.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;
using UnityStandIn;

namespace UnityEngine.InputSystem.Utilities
{
    /// <summary>A read-only view of an array (PlayerInput.devices, Gamepad.all).</summary>
    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        readonly TValue[] m_Array;

        public ReadOnlyArray(TValue[] array)
        {
            m_Array = array;
        }

        public int Count
        {
            get { return m_Array == null ? 0 : m_Array.Length; }
        }

        public TValue this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(index));
                }
                return m_Array[index];
            }
        }

        public TValue[] ToArray()
        {
            return m_Array == null ? new TValue[0] : (TValue[])m_Array.Clone();
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            return ((IEnumerable<TValue>)(m_Array ?? new TValue[0])).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace UnityEngine.InputSystem
{
    /// <summary>A control of a device (a key, a button, a stick, an axis), found by its path name.</summary>
    public abstract class InputControl
    {
        internal string m_Name;
        internal string[] m_Aliases = new string[0];
        internal InputControl m_Parent;
        internal InputDevice m_Device;
        internal readonly List<InputControl> m_Children = new List<InputControl>();

        public string name
        {
            get { return m_Name; }
        }

        public string path
        {
            get { return m_Parent == null ? "/" + m_Name : m_Parent.path + "/" + m_Name; }
        }

        public InputDevice device
        {
            get { return m_Device; }
        }

        public InputControl parent
        {
            get { return m_Parent; }
        }

        public IReadOnlyList<InputControl> children
        {
            get { return m_Children; }
        }

        public abstract object ReadValueAsObject();

        public abstract float EvaluateMagnitude();

        public InputControl this[string path]
        {
            get
            {
                InputControl c = TryGetChildControl(path);
                if (c == null)
                {
                    throw new KeyNotFoundException("No control '" + path + "' under " + this.path);
                }
                return c;
            }
        }

        /// <summary>Finds a control below this one by a path such as "dpad/up" (names and aliases, any case).</summary>
        public InputControl TryGetChildControl(string path)
        {
            InputControl current = this;
            foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                current = current.m_Children.FirstOrDefault(c => c.Matches(part));
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        internal bool Matches(string part)
        {
            return string.Equals(m_Name, part, StringComparison.OrdinalIgnoreCase)
                || m_Aliases.Any(a => string.Equals(a, part, StringComparison.OrdinalIgnoreCase));
        }

        internal T Add<T>(T child, string childName, params string[] aliases) where T : InputControl
        {
            child.m_Name = childName;
            child.m_Aliases = aliases;
            child.m_Parent = this;
            child.m_Device = m_Device;
            m_Children.Add(child);
            child.Setup();
            return child;
        }

        /// <summary>Creates the sub-controls, once the control has its device.</summary>
        internal virtual void Setup()
        {
        }

        internal IEnumerable<InputControl> Descendants()
        {
            foreach (InputControl c in m_Children)
            {
                yield return c;
                foreach (InputControl d in c.Descendants())
                {
                    yield return d;
                }
            }
        }

        public override string ToString()
        {
            return path;
        }
    }

    public abstract class InputControl<TValue> : InputControl where TValue : struct
    {
        public abstract TValue ReadValue();

        public override object ReadValueAsObject()
        {
            return ReadValue();
        }
    }

    public class InputDevice : InputControl
    {
        static int s_NextId;

        internal readonly int m_DeviceId = ++s_NextId;

        public InputDevice()
        {
            m_Device = this;
        }

        public int deviceId
        {
            get { return m_DeviceId; }
        }

        public override object ReadValueAsObject()
        {
            return null;
        }

        public override float EvaluateMagnitude()
        {
            return 0f;
        }

        /// <summary>"Keyboard" matches a Keyboard, "Gamepad" every gamepad, "InputDevice" or "*" any device.</summary>
        internal bool MatchesLayout(string layout)
        {
            if (layout == "*")
            {
                return true;
            }
            for (Type t = GetType(); t != null && t != typeof(InputControl); t = t.BaseType)
            {
                if (string.Equals(t.Name, layout, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        public override string ToString()
        {
            return m_Name;
        }
    }

    public class Keyboard : InputDevice
    {
        static readonly string[] KeyNames =
        {
            "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u",
            "v", "w", "x", "y", "z", "digit0", "digit1", "digit2", "digit3", "digit4", "digit5", "digit6", "digit7",
            "digit8", "digit9", "space", "enter", "escape", "tab", "backspace", "upArrow", "downArrow", "leftArrow",
            "rightArrow", "leftShift", "rightShift", "leftCtrl", "rightCtrl", "leftAlt", "rightAlt", "f1", "f2", "f3",
            "f4", "f5", "f6", "f7", "f8", "f9", "f10", "f11", "f12"
        };

        public Keyboard()
        {
            foreach (string key in KeyNames)
            {
                Add(new KeyControl(), key);
            }
        }

        public static Keyboard current
        {
            get { return InputRuntime.keyboard; }
        }

        KeyControl Key(string keyName)
        {
            return (KeyControl)TryGetChildControl(keyName);
        }

        public KeyControl digit1Key { get { return Key("digit1"); } }
        public KeyControl digit2Key { get { return Key("digit2"); } }
        public KeyControl digit3Key { get { return Key("digit3"); } }
        public KeyControl digit4Key { get { return Key("digit4"); } }
        public KeyControl digit5Key { get { return Key("digit5"); } }
        public KeyControl digit6Key { get { return Key("digit6"); } }
        public KeyControl uKey { get { return Key("u"); } }
        public KeyControl iKey { get { return Key("i"); } }
        public KeyControl spaceKey { get { return Key("space"); } }
        public KeyControl enterKey { get { return Key("enter"); } }
        public KeyControl escapeKey { get { return Key("escape"); } }
        public KeyControl upArrowKey { get { return Key("upArrow"); } }
        public KeyControl downArrowKey { get { return Key("downArrow"); } }
        public KeyControl leftArrowKey { get { return Key("leftArrow"); } }
        public KeyControl rightArrowKey { get { return Key("rightArrow"); } }
    }

    public class Mouse : InputDevice
    {
        public Mouse()
        {
            leftButton = Add(new ButtonControl(), "leftButton");
            rightButton = Add(new ButtonControl(), "rightButton");
            middleButton = Add(new ButtonControl(), "middleButton");
            position = Add(new Vector2Control(), "position");
        }

        public static Mouse current
        {
            get { return InputRuntime.mouse; }
        }

        public ButtonControl leftButton { get; }
        public ButtonControl rightButton { get; }
        public ButtonControl middleButton { get; }
        public Vector2Control position { get; }
    }

    public class Gamepad : InputDevice
    {
        public Gamepad()
        {
            buttonSouth = Add(new ButtonControl(), "buttonSouth", "a", "cross");
            buttonEast = Add(new ButtonControl(), "buttonEast", "b", "circle");
            buttonWest = Add(new ButtonControl(), "buttonWest", "x", "square");
            buttonNorth = Add(new ButtonControl(), "buttonNorth", "y", "triangle");
            startButton = Add(new ButtonControl(), "start");
            selectButton = Add(new ButtonControl(), "select");
            leftShoulder = Add(new ButtonControl(), "leftShoulder");
            rightShoulder = Add(new ButtonControl(), "rightShoulder");
            leftTrigger = Add(new ButtonControl(), "leftTrigger");
            rightTrigger = Add(new ButtonControl(), "rightTrigger");
            leftStickButton = Add(new ButtonControl(), "leftStickPress");
            rightStickButton = Add(new ButtonControl(), "rightStickPress");
            dpad = Add(new DpadControl(), "dpad");
            leftStick = Add(new StickControl(), "leftStick");
            rightStick = Add(new StickControl(), "rightStick");
        }

        /// <summary>The gamepad added or used last.</summary>
        public static Gamepad current
        {
            get { return InputRuntime.currentGamepad; }
        }

        public static ReadOnlyArray<Gamepad> all
        {
            get { return new ReadOnlyArray<Gamepad>(InputRuntime.gamepads.ToArray()); }
        }

        public ButtonControl buttonSouth { get; }
        public ButtonControl buttonEast { get; }
        public ButtonControl buttonWest { get; }
        public ButtonControl buttonNorth { get; }
        public ButtonControl startButton { get; }
        public ButtonControl selectButton { get; }
        public ButtonControl leftShoulder { get; }
        public ButtonControl rightShoulder { get; }
        public ButtonControl leftTrigger { get; }
        public ButtonControl rightTrigger { get; }
        public ButtonControl leftStickButton { get; }
        public ButtonControl rightStickButton { get; }
        public DpadControl dpad { get; }
        public StickControl leftStick { get; }
        public StickControl rightStick { get; }
    }

    public enum InputActionType
    {
        Value,
        Button,
        PassThrough
    }

    public enum InputActionPhase
    {
        Disabled,
        Waiting,
        Started,
        Performed,
        Canceled
    }

    /// <summary>One entry of an action's bindings: a control path, or a composite followed by its parts.</summary>
    [Serializable]
    public struct InputBinding
    {
        public string name;
        public string path;
        public bool isComposite;
        public bool isPartOfComposite;

        public override string ToString()
        {
            return isPartOfComposite ? name + ":" + path : path;
        }
    }

    /// <summary>
    /// An action bound to control paths such as "&lt;Keyboard&gt;/space", "&lt;Gamepad&gt;/dpad/up",
    /// "&lt;Gamepad&gt;/leftStick" or "&lt;Gamepad&gt;/leftStick/x", or to the composites "2DVector" (parts Up, Down,
    /// Left, Right) and "1DAxis" (parts Negative, Positive). A Button action is started and performed when pressed,
    /// canceled when released; a Value action is performed whenever its value changes to a non-zero value
    /// (started before the first one) and canceled when it returns to zero; a PassThrough action is performed on
    /// every change. It hears every device of its bindings' layouts, unless it belongs to a PlayerInput paired
    /// with devices.
    /// </summary>
    [Serializable]
    public class InputAction
    {
        [SerializeField] string m_Name;
        [SerializeField] InputActionType m_Type;
        [SerializeField] List<InputBinding> m_Bindings = new List<InputBinding>();

        [NonSerialized] internal PlayerInput m_Owner;
        [NonSerialized] bool m_Enabled;
        [NonSerialized] InputActionPhase m_Phase = InputActionPhase.Disabled;
        [NonSerialized] object m_Value;
        [NonSerialized] InputControl m_ActiveControl;
        [NonSerialized] int m_PerformedFrame = -1;
        [NonSerialized] bool m_WaitForRelease;
        [NonSerialized] internal PlayerInput m_HookedBy;

        [field: NonSerialized] public event Action<CallbackContext> started;
        [field: NonSerialized] public event Action<CallbackContext> performed;
        [field: NonSerialized] public event Action<CallbackContext> canceled;

        public InputAction() : this(null)
        {
        }

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null,
            string interactions = null, string processors = null, string expectedControlType = null)
        {
            m_Name = name ?? "";
            m_Type = type;
            if (binding != null)
            {
                AddBinding(binding);
            }
        }

        public string name
        {
            get { return m_Name; }
        }

        public InputActionType type
        {
            get { return m_Type; }
        }

        public bool enabled
        {
            get { return m_Enabled; }
        }

        public InputActionPhase phase
        {
            get { return m_Phase; }
        }

        public InputControl activeControl
        {
            get { return m_ActiveControl; }
        }

        public ReadOnlyArray<InputBinding> bindings
        {
            get { return new ReadOnlyArray<InputBinding>(m_Bindings.ToArray()); }
        }

        /// <summary>Performed during the current frame.</summary>
        public bool triggered
        {
            get { return m_PerformedFrame == InputRuntime.frame; }
        }

        /// <summary>Adds a binding to a control path (checked at once). Returns the action, so bindings chain.</summary>
        public InputAction AddBinding(string path, string interactions = null, string processors = null, string groups = null)
        {
            InputRuntime.CheckPath(path);
            m_Bindings.Add(new InputBinding { path = path });
            return this;
        }

        /// <summary>Adds a composite ("2DVector" or "1DAxis"); its parts follow with .With(part, path).</summary>
        public CompositeSyntax AddCompositeBinding(string composite, string interactions = null, string processors = null)
        {
            string kind = InputRuntime.CompositeKind(composite);
            if (kind == null)
            {
                throw new ArgumentException("Unknown composite '" + composite + "' (the stand-in knows 2DVector and 1DAxis)");
            }
            m_Bindings.Add(new InputBinding { name = kind, path = kind, isComposite = true });
            return new CompositeSyntax(this);
        }

        public struct CompositeSyntax
        {
            readonly InputAction m_Action;

            internal CompositeSyntax(InputAction action)
            {
                m_Action = action;
            }

            public InputAction action
            {
                get { return m_Action; }
            }

            public CompositeSyntax With(string name, string binding, string groups = null, string processors = null)
            {
                InputRuntime.CheckPath(binding);
                m_Action.m_Bindings.Add(new InputBinding { name = name, path = binding, isPartOfComposite = true });
                return this;
            }
        }

        public void Enable()
        {
            if (m_Enabled)
            {
                return;
            }
            m_Enabled = true;
            ResetState();
            InputRuntime.enabledActions.Add(this);
        }

        /// <summary>Stops hearing input; an action in progress is reset without a canceled callback.</summary>
        public void Disable()
        {
            if (!m_Enabled)
            {
                return;
            }
            m_Enabled = false;
            InputRuntime.enabledActions.Remove(this);
            m_Phase = InputActionPhase.Disabled;
            m_Value = null;
            m_ActiveControl = null;
        }

        public TValue ReadValue<TValue>() where TValue : struct
        {
            return Convert<TValue>(m_Value ?? DefaultValue());
        }

        public bool IsPressed()
        {
            return Magnitude(m_Value) >= InputRuntime.PressPoint;
        }

        public override string ToString()
        {
            return m_Name + " (" + string.Join(", ", m_Bindings.Select(b => b.ToString())) + ")";
        }

        /// <summary>
        /// Forgets the current value and phase without callbacks. A Button or PassThrough action then ignores the
        /// controls held now until they are released (the press that joined a player is not heard); a Value action
        /// takes the current value at the next change of a device it hears.
        /// </summary>
        internal void ResetState()
        {
            m_Phase = m_Enabled ? InputActionPhase.Waiting : InputActionPhase.Disabled;
            m_Value = null;
            m_ActiveControl = null;
            m_WaitForRelease = false;
            if (m_Enabled && m_Type != InputActionType.Value)
            {
                InputControl control;
                object value = ComputeValue(out control);
                m_Value = value;
                m_WaitForRelease = Magnitude(value) > 0f;
            }
        }

        internal InputAction Clone()
        {
            InputAction copy = new InputAction(m_Name, m_Type);
            copy.m_Bindings.AddRange(m_Bindings);
            return copy;
        }

        internal bool Hears(InputDevice device)
        {
            return m_Owner == null || m_Owner.Hears(device);
        }

        bool IsVectorAction()
        {
            if (m_Bindings.Count == 0)
            {
                return false;
            }
            InputBinding first = m_Bindings[0];
            if (first.isComposite)
            {
                return first.path == "2DVector";
            }
            return InputRuntime.TemplateControl(first.path) is Vector2Control;
        }

        object DefaultValue()
        {
            return IsVectorAction() ? (object)Vector2.zero : 0f;
        }

        /// <summary>Recomputes the value from the devices it hears and runs the callbacks the change calls for.</summary>
        internal void Evaluate()
        {
            if (!m_Enabled)
            {
                return;
            }
            InputControl control;
            object value = ComputeValue(out control);
            float magnitude = Magnitude(value);
            object old = m_Value ?? DefaultValue();
            bool changed = !value.Equals(old);
            if (control != null)
            {
                m_ActiveControl = control;
            }
            if (m_WaitForRelease)
            {
                m_Value = value;
                m_WaitForRelease = magnitude > 0f;
                return;
            }
            if (m_Type == InputActionType.Button)
            {
                m_Value = value;
                bool down = magnitude >= InputRuntime.PressPoint;
                if (down && m_Phase == InputActionPhase.Waiting)
                {
                    Fire(InputActionPhase.Started, started);
                    Fire(InputActionPhase.Performed, performed);
                }
                else if (!down && (m_Phase == InputActionPhase.Started || m_Phase == InputActionPhase.Performed))
                {
                    Fire(InputActionPhase.Canceled, canceled);
                    if (m_Enabled)
                    {
                        m_Phase = InputActionPhase.Waiting;
                    }
                }
                return;
            }
            if (!changed)
            {
                return;
            }
            m_Value = value;
            if (m_Type == InputActionType.PassThrough)
            {
                Fire(InputActionPhase.Performed, performed);
                return;
            }
            if (magnitude > 0f)
            {
                if (m_Phase == InputActionPhase.Waiting)
                {
                    Fire(InputActionPhase.Started, started);
                }
                Fire(InputActionPhase.Performed, performed);
            }
            else if (m_Phase == InputActionPhase.Started || m_Phase == InputActionPhase.Performed)
            {
                Fire(InputActionPhase.Canceled, canceled);
                if (m_Enabled)
                {
                    m_Phase = InputActionPhase.Waiting;
                }
            }
        }

        void Fire(InputActionPhase phase, Action<CallbackContext> callbacks)
        {
            if (!m_Enabled)
            {
                return;
            }
            m_Phase = phase;
            if (phase == InputActionPhase.Performed)
            {
                m_PerformedFrame = InputRuntime.frame;
            }
            if (callbacks == null)
            {
                return;
            }
            CallbackContext context = new CallbackContext(this, phase, m_Value ?? DefaultValue(), m_ActiveControl);
            foreach (Action<CallbackContext> call in callbacks.GetInvocationList())
            {
                ScriptErrors.Run(call, context);
            }
        }

        /// <summary>The value of largest magnitude among the bindings on the devices the action hears.</summary>
        object ComputeValue(out InputControl control)
        {
            bool vector = IsVectorAction();
            object best = vector ? (object)Vector2.zero : 0f;
            float bestMagnitude = 0f;
            control = null;
            foreach (InputDevice device in InputRuntime.AllDevices())
            {
                if (!Hears(device))
                {
                    continue;
                }
                for (int i = 0; i < m_Bindings.Count; i++)
                {
                    InputBinding b = m_Bindings[i];
                    object value = null;
                    InputControl source = null;
                    if (b.isComposite)
                    {
                        int end = i + 1;
                        while (end < m_Bindings.Count && m_Bindings[end].isPartOfComposite)
                        {
                            end++;
                        }
                        value = Composite(b.path, device, i + 1, end, out source);
                        i = end - 1;
                    }
                    else if (!b.isPartOfComposite)
                    {
                        source = InputRuntime.Resolve(b.path, device);
                        if (source is Vector2Control v2)
                        {
                            value = v2.ReadValue();
                        }
                        else if (source is AxisControl axis)
                        {
                            value = axis.ReadValue();
                        }
                    }
                    if (value == null || (value is Vector2) != vector)
                    {
                        continue;
                    }
                    float magnitude = Magnitude(value);
                    if (magnitude > bestMagnitude)
                    {
                        best = value;
                        bestMagnitude = magnitude;
                        control = source;
                    }
                }
            }
            return best;
        }

        object Composite(string kind, InputDevice device, int from, int to, out InputControl source)
        {
            source = null;
            float up = 0f, down = 0f, left = 0f, right = 0f, negative = 0f, positive = 0f;
            bool any = false;
            for (int i = from; i < to; i++)
            {
                InputControl part = InputRuntime.Resolve(m_Bindings[i].path, device);
                if (part == null)
                {
                    continue;
                }
                any = true;
                float m = part.EvaluateMagnitude();
                if (m > 0f && (source == null || m > source.EvaluateMagnitude()))
                {
                    source = part;
                }
                float digital = m >= InputRuntime.PressPoint ? 1f : 0f;
                switch (m_Bindings[i].name.ToLowerInvariant())
                {
                    case "up": up = Math.Max(up, digital); break;
                    case "down": down = Math.Max(down, digital); break;
                    case "left": left = Math.Max(left, digital); break;
                    case "right": right = Math.Max(right, digital); break;
                    case "negative": negative = Math.Max(negative, m); break;
                    case "positive": positive = Math.Max(positive, m); break;
                }
            }
            if (!any)
            {
                return null;
            }
            if (kind == "1DAxis")
            {
                return positive - negative;
            }
            Vector2 v = new Vector2(right - left, up - down);
            return v.sqrMagnitude > 0f ? v.normalized : Vector2.zero;
        }

        internal static float Magnitude(object value)
        {
            if (value is Vector2 v)
            {
                return v.magnitude;
            }
            if (value is float f)
            {
                return Math.Abs(f);
            }
            return 0f;
        }

        internal TValue Convert<TValue>(object value) where TValue : struct
        {
            if (value is TValue direct)
            {
                return direct;
            }
            if (typeof(TValue) == typeof(bool))
            {
                return (TValue)(object)(Magnitude(value) >= InputRuntime.PressPoint);
            }
            throw new InvalidOperationException("Cannot read a " + typeof(TValue).Name + " from action '" + m_Name
                + "', whose value is a " + (value == null ? "null" : value.GetType().Name));
        }

        public struct CallbackContext
        {
            readonly InputAction m_Action;
            readonly InputActionPhase m_Phase;
            readonly object m_Value;
            readonly InputControl m_Control;

            internal CallbackContext(InputAction action, InputActionPhase phase, object value, InputControl control)
            {
                m_Action = action;
                m_Phase = phase;
                m_Value = value;
                m_Control = control;
            }

            public InputAction action
            {
                get { return m_Action; }
            }

            public InputActionPhase phase
            {
                get { return m_Phase; }
            }

            public bool started
            {
                get { return m_Phase == InputActionPhase.Started; }
            }

            public bool performed
            {
                get { return m_Phase == InputActionPhase.Performed; }
            }

            public bool canceled
            {
                get { return m_Phase == InputActionPhase.Canceled; }
            }

            public InputControl control
            {
                get { return m_Control; }
            }

            public TValue ReadValue<TValue>() where TValue : struct
            {
                if (m_Action == null)
                {
                    return default(TValue);
                }
                return m_Action.Convert<TValue>(m_Value);
            }

            public bool ReadValueAsButton()
            {
                return Magnitude(m_Value) >= InputRuntime.PressPoint;
            }

            public object ReadValueAsObject()
            {
                return m_Value;
            }

            public override string ToString()
            {
                return (m_Action == null ? "" : m_Action.name) + " " + m_Phase + " " + m_Value;
            }
        }
    }

    /// <summary>
    /// The actions of a PlayerInput (a plain serializable collection here, so that each clone of a prefab gets
    /// its own actions).
    /// </summary>
    [Serializable]
    public class InputActionAsset : IEnumerable<InputAction>
    {
        [SerializeField] List<InputAction> m_Actions = new List<InputAction>();

        public InputActionAsset()
        {
        }

        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null)
        {
            if (FindAction(name) != null)
            {
                throw new ArgumentException("An action named '" + name + "' already exists");
            }
            InputAction action = new InputAction(name, type, binding);
            m_Actions.Add(action);
            return action;
        }

        /// <summary>By name, any case ("Map/Name" finds the action Name).</summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            string shortName = ShortName(actionNameOrId);
            InputAction found = m_Actions.FirstOrDefault(a => string.Equals(a.name, shortName, StringComparison.OrdinalIgnoreCase));
            if (found == null && throwIfNotFound)
            {
                throw new ArgumentException("No action '" + actionNameOrId + "'");
            }
            return found;
        }

        public InputAction this[string actionNameOrId]
        {
            get
            {
                InputAction action = FindAction(actionNameOrId);
                if (action == null)
                {
                    throw new KeyNotFoundException("No action '" + actionNameOrId + "'");
                }
                return action;
            }
        }

        public void Enable()
        {
            foreach (InputAction a in m_Actions)
            {
                a.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputAction a in m_Actions)
            {
                a.Disable();
            }
        }

        public IEnumerator<InputAction> GetEnumerator()
        {
            return m_Actions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal InputActionAsset Clone()
        {
            InputActionAsset copy = new InputActionAsset();
            copy.m_Actions.AddRange(m_Actions.Select(a => a.Clone()));
            return copy;
        }

        internal static string ShortName(string actionName)
        {
            int slash = actionName == null ? -1 : actionName.LastIndexOf('/');
            return slash < 0 ? actionName : actionName.Substring(slash + 1);
        }
    }

    /// <summary>
    /// A player's input: its actions, the handlers wired to each action name (the prefab's events, called for
    /// started, performed and canceled), its playerIndex and the devices paired with it. Paired with devices, its
    /// actions hear only those; with none, they hear the devices that no other PlayerInput holds.
    /// </summary>
    public class PlayerInput : MonoBehaviour
    {
        [Serializable]
        public class ActionEvent : UnityEvent<InputAction.CallbackContext>
        {
            [SerializeField] string m_ActionName;

            public ActionEvent()
            {
            }

            public ActionEvent(string actionName)
            {
                m_ActionName = actionName;
            }

            public string actionName
            {
                get { return m_ActionName; }
            }
        }

        [SerializeField] InputActionAsset m_Actions;
        [SerializeField] List<ActionEvent> m_ActionEvents = new List<ActionEvent>();
        [SerializeField] string m_DefaultControlScheme;

        [NonSerialized] List<InputDevice> m_PairedDevices = new List<InputDevice>();
        [NonSerialized] internal int m_PlayerIndex = -1;
        [NonSerialized] string m_CurrentControlScheme;
        [NonSerialized] bool m_Active;

        public InputActionAsset actions
        {
            get { return m_Actions; }
            set
            {
                bool active = m_Active;
                if (active)
                {
                    DeactivateInput();
                }
                m_Actions = value;
                if (active)
                {
                    ActivateInput();
                }
            }
        }

        /// <summary>The handlers by action name; AddHandler fills it.</summary>
        public List<ActionEvent> actionEvents
        {
            get { return m_ActionEvents; }
        }

        public string defaultControlScheme
        {
            get { return m_DefaultControlScheme; }
            set { m_DefaultControlScheme = value; }
        }

        public int playerIndex
        {
            get { return m_PlayerIndex; }
        }

        public ReadOnlyArray<InputDevice> devices
        {
            get { return new ReadOnlyArray<InputDevice>(m_PairedDevices.ToArray()); }
        }

        public string currentControlScheme
        {
            get { return m_CurrentControlScheme; }
        }

        public bool inputIsActive
        {
            get { return m_Active; }
        }

        /// <summary>The enabled PlayerInputs.</summary>
        public static ReadOnlyArray<PlayerInput> all
        {
            get { return new ReadOnlyArray<PlayerInput>(InputRuntime.players.ToArray()); }
        }

        /// <summary>
        /// Stand-in helper (the inspector's events): calls handler on every started, performed and canceled of the
        /// action of that name. Wire it on the prefab with a method of one of its components (e.g. human.OnAction)
        /// and each clone calls its own component.
        /// </summary>
        public void AddHandler(string actionName, UnityAction<InputAction.CallbackContext> handler)
        {
            if (m_Actions != null && m_Actions.FindAction(actionName) == null)
            {
                throw new ArgumentException("PlayerInput on " + name + " has no action '" + actionName + "'");
            }
            ActionEvent e = m_ActionEvents.FirstOrDefault(x => SameName(x.actionName, actionName));
            if (e == null)
            {
                e = new ActionEvent(actionName);
                m_ActionEvents.Add(e);
            }
            e.AddListener(handler);
        }

        public TDevice GetDevice<TDevice>() where TDevice : InputDevice
        {
            return m_PairedDevices.OfType<TDevice>().FirstOrDefault();
        }

        /// <summary>Pairs exactly these devices (the actions then hear only them) and resets the actions' state.</summary>
        public void SwitchCurrentControlScheme(string controlScheme, params InputDevice[] devices)
        {
            m_CurrentControlScheme = controlScheme;
            m_PairedDevices = (devices ?? new InputDevice[0]).Where(d => d != null).Distinct().ToList();
            if (m_Actions != null)
            {
                foreach (InputAction a in m_Actions)
                {
                    a.ResetState();
                }
            }
        }

        public void ActivateInput()
        {
            if (m_Actions == null || m_Active)
            {
                return;
            }
            m_Active = true;
            foreach (InputAction a in m_Actions)
            {
                a.m_Owner = this;
                if (!ReferenceEquals(a.m_HookedBy, this))
                {
                    PlayerInput old = a.m_HookedBy;
                    if (!ReferenceEquals(old, null))
                    {
                        a.started -= old.OnActionTriggered;
                        a.performed -= old.OnActionTriggered;
                        a.canceled -= old.OnActionTriggered;
                    }
                    a.m_HookedBy = this;
                    a.started += OnActionTriggered;
                    a.performed += OnActionTriggered;
                    a.canceled += OnActionTriggered;
                }
                a.Enable();
            }
        }

        public void DeactivateInput()
        {
            if (!m_Active)
            {
                return;
            }
            m_Active = false;
            if (m_Actions != null)
            {
                m_Actions.Disable();
            }
        }

        /// <summary>
        /// Instantiates a player prefab holding a PlayerInput, with that playerIndex (-1: the lowest free one),
        /// paired with those devices.
        /// </summary>
        public static PlayerInput Instantiate(GameObject prefab, int playerIndex = -1, string controlScheme = null,
            int splitScreenIndex = -1, params InputDevice[] pairWithDevices)
        {
            int index = playerIndex >= 0 ? playerIndex : InputRuntime.FreePlayerIndex();
            GameObject go = Object.Instantiate(prefab);
            PlayerInput player = go.GetComponentInChildren<PlayerInput>(true);
            if (player == null)
            {
                throw new ArgumentException("The prefab " + prefab.name + " holds no PlayerInput");
            }
            player.m_PlayerIndex = index;
            player.SwitchCurrentControlScheme(controlScheme, pairWithDevices);
            return player;
        }

        internal bool Hears(InputDevice device)
        {
            if (m_PairedDevices.Count > 0)
            {
                return m_PairedDevices.Contains(device);
            }
            return !InputRuntime.IsHeld(device);
        }

        internal bool Holds(InputDevice device)
        {
            return m_PairedDevices.Contains(device);
        }

        void OnEnable()
        {
            if (m_PlayerIndex < 0)
            {
                m_PlayerIndex = InputRuntime.FreePlayerIndex();
            }
            if (!InputRuntime.players.Contains(this))
            {
                InputRuntime.players.Add(this);
            }
            if (m_Actions != null && m_Actions.Any(a => a.m_Owner != null && a.m_Owner != this && InputRuntime.players.Contains(a.m_Owner)))
            {
                // Another player uses this very collection: this one gets its own copy, as in the engine.
                m_Actions = m_Actions.Clone();
            }
            ActivateInput();
        }

        void OnDisable()
        {
            DeactivateInput();
            InputRuntime.players.Remove(this);
        }

        void OnActionTriggered(InputAction.CallbackContext context)
        {
            foreach (ActionEvent e in m_ActionEvents.ToArray())
            {
                if (!SameName(e.actionName, context.action.name))
                {
                    continue;
                }
                foreach (UnityAction<InputAction.CallbackContext> call in e.Listeners())
                {
                    ScriptErrors.Run(call, context);
                }
            }
        }

        static bool SameName(string a, string b)
        {
            return string.Equals(InputActionAsset.ShortName(a), InputActionAsset.ShortName(b), StringComparison.OrdinalIgnoreCase);
        }
    }

    public enum PlayerJoinBehavior
    {
        JoinPlayersWhenButtonIsPressed,
        JoinPlayersWhenJoinActionIsTriggered,
        JoinPlayersManually
    }

    /// <summary>
    /// Joins players: a button pressed on a device that no PlayerInput holds instantiates playerPrefab paired with
    /// that device (the keyboard comes with the mouse), playerIndex counting from 0.
    /// </summary>
    public class PlayerInputManager : MonoBehaviour
    {
        [SerializeField] GameObject m_PlayerPrefab;
        [SerializeField] PlayerJoinBehavior m_JoinBehavior;
        [SerializeField] int m_MaxPlayerCount = -1;
        [NonSerialized] bool m_AllowJoining = true;

        [field: NonSerialized] public event Action<PlayerInput> onPlayerJoined;

        public static PlayerInputManager instance { get; private set; }

        public GameObject playerPrefab
        {
            get { return m_PlayerPrefab; }
            set { m_PlayerPrefab = value; }
        }

        public PlayerJoinBehavior joinBehavior
        {
            get { return m_JoinBehavior; }
            set { m_JoinBehavior = value; }
        }

        public int maxPlayerCount
        {
            get { return m_MaxPlayerCount; }
            set { m_MaxPlayerCount = value; }
        }

        public bool joiningEnabled
        {
            get { return m_AllowJoining && isActiveAndEnabled; }
        }

        public int playerCount
        {
            get { return InputRuntime.players.Count; }
        }

        public void EnableJoining()
        {
            m_AllowJoining = true;
        }

        public void DisableJoining()
        {
            m_AllowJoining = false;
        }

        public PlayerInput JoinPlayer(int playerIndex = -1, int splitScreenIndex = -1, string controlScheme = null,
            params InputDevice[] pairWithDevices)
        {
            if (m_PlayerPrefab == null || (m_MaxPlayerCount >= 0 && playerCount >= m_MaxPlayerCount))
            {
                return null;
            }
            PlayerInput player = PlayerInput.Instantiate(m_PlayerPrefab, playerIndex, controlScheme, splitScreenIndex, pairWithDevices);
            Action<PlayerInput> joined = onPlayerJoined;
            if (joined != null)
            {
                foreach (Action<PlayerInput> call in joined.GetInvocationList())
                {
                    ScriptErrors.Run(call, player);
                }
            }
            return player;
        }

        internal bool JoinFrom(InputDevice device)
        {
            if (!joiningEnabled || m_JoinBehavior != PlayerJoinBehavior.JoinPlayersWhenButtonIsPressed)
            {
                return false;
            }
            PlayerInput player;
            if (device is Keyboard || device is Mouse)
            {
                player = JoinPlayer(-1, -1, "KeyboardMouse", Keyboard.current, Mouse.current);
            }
            else
            {
                player = JoinPlayer(-1, -1, device is Gamepad ? "Gamepad" : device.name, device);
            }
            return player != null;
        }

        void OnEnable()
        {
            instance = this;
            if (!InputRuntime.managers.Contains(this))
            {
                InputRuntime.managers.Add(this);
            }
        }

        void OnDisable()
        {
            InputRuntime.managers.Remove(this);
            if (instance == this)
            {
                instance = InputRuntime.managers.LastOrDefault();
            }
        }
    }

    /// <summary>The input phase of each frame, and the devices and registries behind the public types.</summary>
    internal static class InputRuntime
    {
        internal const float PressPoint = 0.5f;

        internal static int frame;
        internal static Keyboard keyboard = NewDevice(new Keyboard(), "Keyboard");
        internal static Mouse mouse = NewDevice(new Mouse(), "Mouse");
        internal static readonly List<Gamepad> gamepads = new List<Gamepad>();
        internal static Gamepad currentGamepad;
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();
        internal static readonly List<PlayerInput> players = new List<PlayerInput>();
        internal static readonly List<PlayerInputManager> managers = new List<PlayerInputManager>();
        internal static readonly List<Change> queue = new List<Change>();

        static readonly Dictionary<string, InputDevice> Templates = new Dictionary<string, InputDevice>(StringComparer.OrdinalIgnoreCase)
        {
            { "Keyboard", new Keyboard() },
            { "Mouse", new Mouse() },
            { "Gamepad", new Gamepad() },
        };

        internal sealed class Change
        {
            internal InputDevice device;
            internal InputControl control;
            internal float value;
            internal Vector2 vector;
        }

        static T NewDevice<T>(T device, string deviceName) where T : InputDevice
        {
            device.m_Name = deviceName;
            return device;
        }

        /// <summary>Called by the core once a frame, after time advances: applies the queued device changes in order.</summary>
        internal static void Frame()
        {
            frame++;
            List<Change> changes = queue.ToList();
            queue.Clear();
            foreach (Change change in changes)
            {
                bool pressed = Apply(change);
                if (change.device is Gamepad gamepad)
                {
                    currentGamepad = gamepad;
                }
                foreach (InputAction action in enabledActions.ToList())
                {
                    if (action.Hears(change.device))
                    {
                        action.Evaluate();
                    }
                }
                if (pressed && !IsHeld(change.device))
                {
                    foreach (PlayerInputManager manager in managers.ToList())
                    {
                        if (manager.JoinFrom(change.device))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>Forgets devices, queued changes and enabled actions (Engine.Reset should call it).</summary>
        internal static void Reset()
        {
            queue.Clear();
            foreach (InputAction action in enabledActions.ToList())
            {
                action.Disable();
            }
            enabledActions.Clear();
            players.Clear();
            managers.Clear();
            gamepads.Clear();
            currentGamepad = null;
            keyboard = NewDevice(new Keyboard(), "Keyboard");
            mouse = NewDevice(new Mouse(), "Mouse");
        }

        /// <summary>Returns true when a button went down.</summary>
        static bool Apply(Change change)
        {
            if (change.control is Vector2Control v2)
            {
                List<ButtonControl> buttons = v2.Descendants().OfType<ButtonControl>().ToList();
                List<bool> before = buttons.Select(b => b.isPressed).ToList();
                v2.SetValue(change.vector);
                if (v2 is StickControl)
                {
                    return false;
                }
                return buttons.Where((b, i) => b.isPressed && !before[i]).Any();
            }
            ButtonControl button = (ButtonControl)change.control;
            bool was = button.isPressed;
            button.SetValue(change.value);
            if (button.m_Parent is DpadControl dpad)
            {
                dpad.SyncAxes();
            }
            return !was && button.isPressed;
        }

        internal static IEnumerable<InputDevice> AllDevices()
        {
            yield return keyboard;
            yield return mouse;
            foreach (Gamepad g in gamepads)
            {
                yield return g;
            }
        }

        internal static InputDevice Device(string deviceName)
        {
            if (string.Equals(deviceName, "Keyboard", StringComparison.OrdinalIgnoreCase))
            {
                return keyboard;
            }
            if (string.Equals(deviceName, "Mouse", StringComparison.OrdinalIgnoreCase))
            {
                return mouse;
            }
            Gamepad found = gamepads.FirstOrDefault(g => string.Equals(g.name, deviceName, StringComparison.OrdinalIgnoreCase));
            if (found != null)
            {
                return found;
            }
            if (deviceName != null && deviceName.StartsWith("Gamepad", StringComparison.OrdinalIgnoreCase)
                && int.TryParse(deviceName.Substring(7), out int number) && number > 0)
            {
                Gamepad gamepad = NewDevice(new Gamepad(), "Gamepad" + number);
                gamepads.Add(gamepad);
                currentGamepad = gamepad;
                return gamepad;
            }
            throw new ArgumentException("Unknown device '" + deviceName + "' (Keyboard, Mouse, Gamepad1, Gamepad2, ...)");
        }

        internal static bool IsHeld(InputDevice device)
        {
            return players.Any(p => p.Holds(device));
        }

        internal static int FreePlayerIndex()
        {
            int index = 0;
            while (players.Any(p => p.m_PlayerIndex == index))
            {
                index++;
            }
            return index;
        }

        internal static string CompositeKind(string composite)
        {
            switch ((composite ?? "").ToLowerInvariant())
            {
                case "2dvector":
                case "dpad":
                    return "2DVector";
                case "1daxis":
                case "axis":
                    return "1DAxis";
                default:
                    return null;
            }
        }

        static bool SplitPath(string path, out string layout, out string controlPath)
        {
            layout = null;
            controlPath = null;
            if (path == null || !path.StartsWith("<"))
            {
                return false;
            }
            int close = path.IndexOf('>');
            if (close < 0)
            {
                return false;
            }
            layout = path.Substring(1, close - 1);
            controlPath = path.Substring(close + 1).TrimStart('/');
            return true;
        }

        /// <summary>The control a binding path names on that device, or null if it does not apply to it.</summary>
        internal static InputControl Resolve(string path, InputDevice device)
        {
            if (!SplitPath(path, out string layout, out string controlPath) || !device.MatchesLayout(layout))
            {
                return null;
            }
            return device.TryGetChildControl(controlPath);
        }

        internal static InputControl TemplateControl(string path)
        {
            if (!SplitPath(path, out string layout, out string controlPath) || !Templates.TryGetValue(layout, out InputDevice template))
            {
                return null;
            }
            return template.TryGetChildControl(controlPath);
        }

        internal static void CheckPath(string path)
        {
            InputControl control = TemplateControl(path);
            if (control == null || control is InputDevice)
            {
                throw new ArgumentException("Unknown binding path '" + path + "' (the stand-in knows <Keyboard>, <Mouse> and <Gamepad> controls)");
            }
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class AxisControl : InputControl<float>
    {
        internal float m_Value;

        public override float ReadValue()
        {
            return m_Value;
        }

        public override float EvaluateMagnitude()
        {
            return Math.Abs(m_Value);
        }

        internal virtual void SetValue(float value)
        {
            m_Value = value;
        }
    }

    public class ButtonControl : AxisControl
    {
        internal int m_PressFrame = -1;
        internal int m_ReleaseFrame = -1;

        public bool isPressed
        {
            get { return m_Value >= InputRuntime.PressPoint; }
        }

        public bool wasPressedThisFrame
        {
            get { return m_PressFrame == InputRuntime.frame; }
        }

        public bool wasReleasedThisFrame
        {
            get { return m_ReleaseFrame == InputRuntime.frame; }
        }

        internal override void SetValue(float value)
        {
            bool was = isPressed;
            m_Value = value;
            if (!was && isPressed)
            {
                m_PressFrame = InputRuntime.frame;
            }
            else if (was && !isPressed)
            {
                m_ReleaseFrame = InputRuntime.frame;
            }
        }
    }

    public class KeyControl : ButtonControl
    {
    }

    public class Vector2Control : InputControl<Vector2>
    {
        public AxisControl x { get; private set; }
        public AxisControl y { get; private set; }

        internal override void Setup()
        {
            x = Add(new AxisControl(), "x");
            y = Add(new AxisControl(), "y");
        }

        public override Vector2 ReadValue()
        {
            return new Vector2(x.m_Value, y.m_Value);
        }

        public override float EvaluateMagnitude()
        {
            return ReadValue().magnitude;
        }

        internal virtual void SetValue(Vector2 value)
        {
            x.SetValue(value.x);
            y.SetValue(value.y);
        }
    }

    /// <summary>A stick: x and y, and up/down/left/right buttons that follow them.</summary>
    public class StickControl : Vector2Control
    {
        public ButtonControl up { get; private set; }
        public ButtonControl down { get; private set; }
        public ButtonControl left { get; private set; }
        public ButtonControl right { get; private set; }

        internal override void Setup()
        {
            base.Setup();
            up = Add(new ButtonControl(), "up");
            down = Add(new ButtonControl(), "down");
            left = Add(new ButtonControl(), "left");
            right = Add(new ButtonControl(), "right");
        }

        internal override void SetValue(Vector2 value)
        {
            base.SetValue(value);
            up.SetValue(Math.Max(value.y, 0f));
            down.SetValue(Math.Max(-value.y, 0f));
            left.SetValue(Math.Max(-value.x, 0f));
            right.SetValue(Math.Max(value.x, 0f));
        }
    }

    /// <summary>A d-pad: up/down/left/right buttons, and x and y that follow them.</summary>
    public class DpadControl : Vector2Control
    {
        public ButtonControl up { get; private set; }
        public ButtonControl down { get; private set; }
        public ButtonControl left { get; private set; }
        public ButtonControl right { get; private set; }

        internal override void Setup()
        {
            base.Setup();
            up = Add(new ButtonControl(), "up");
            down = Add(new ButtonControl(), "down");
            left = Add(new ButtonControl(), "left");
            right = Add(new ButtonControl(), "right");
        }

        internal override void SetValue(Vector2 value)
        {
            up.SetValue(value.y >= InputRuntime.PressPoint ? 1f : 0f);
            down.SetValue(-value.y >= InputRuntime.PressPoint ? 1f : 0f);
            left.SetValue(-value.x >= InputRuntime.PressPoint ? 1f : 0f);
            right.SetValue(value.x >= InputRuntime.PressPoint ? 1f : 0f);
            SyncAxes();
        }

        internal void SyncAxes()
        {
            x.SetValue(right.m_Value - left.m_Value);
            y.SetValue(up.m_Value - down.m_Value);
        }
    }
}

namespace UnityEngine
{
    /// <summary>The old input manager: only the virtual buttons "Cancel" and "Submit" exist.</summary>
    public static class Input
    {
        public static bool GetButton(string buttonName)
        {
            return Buttons(buttonName).Any(b => b.isPressed);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return Buttons(buttonName).Any(b => b.wasPressedThisFrame);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return Buttons(buttonName).Any(b => b.wasReleasedThisFrame);
        }

        static IEnumerable<ButtonControl> Buttons(string buttonName)
        {
            switch (buttonName)
            {
                case "Cancel":
                    yield return Keyboard.current.escapeKey;
                    foreach (Gamepad g in InputRuntime.gamepads)
                    {
                        yield return g.buttonEast;
                    }
                    break;
                case "Submit":
                    yield return Keyboard.current.enterKey;
                    yield return Keyboard.current.spaceKey;
                    foreach (Gamepad g in InputRuntime.gamepads)
                    {
                        yield return g.buttonSouth;
                    }
                    break;
                default:
                    throw new ArgumentException("Input Button " + buttonName + " is not setup.");
            }
        }
    }
}

namespace UnityStandIn
{
    /// <summary>
    /// The host's hands on the devices. Changes are queued and applied, in order, at the next frame's input phase,
    /// so wasPressedThisFrame is true for exactly that frame. Devices: "Keyboard", "Mouse", "Gamepad1",
    /// "Gamepad2", ... (a gamepad is created on first use); controls by their Input System path names.
    /// </summary>
    public static class InputHost
    {
        public static void Press(string device, string control)
        {
            QueueButton(device, control, 1f);
        }

        public static void Release(string device, string control)
        {
            QueueButton(device, control, 0f);
        }

        public static void SetStick(string device, string control, float x, float y)
        {
            InputDevice d = InputRuntime.Device(device);
            Vector2Control c = d.TryGetChildControl(control) as Vector2Control;
            if (c == null)
            {
                throw new ArgumentException(device + " has no stick or vector control '" + control + "'");
            }
            InputRuntime.queue.Add(new InputRuntime.Change { device = d, control = c, vector = new Vector2(x, y) });
        }

        /// <summary>The device of that name (a gamepad is created on first use).</summary>
        public static InputDevice Device(string device)
        {
            return InputRuntime.Device(device);
        }

        /// <summary>Forgets devices, queued changes and enabled actions.</summary>
        public static void Reset()
        {
            InputRuntime.Reset();
        }

        static void QueueButton(string device, string control, float value)
        {
            InputDevice d = InputRuntime.Device(device);
            ButtonControl c = d.TryGetChildControl(control) as ButtonControl;
            if (c == null || c.parent is StickControl)
            {
                throw new ArgumentException(device + " has no button '" + control + "'" + (c == null ? "" : " (use SetStick for sticks)"));
            }
            InputRuntime.queue.Add(new InputRuntime.Change { device = d, control = c, value = value });
        }
    }

    /// <summary>As in the engine, an exception in a script's callback is logged and the frame goes on.</summary>
    internal static class ScriptErrors
    {
        internal static void Run<T>(Action<T> call, T arg)
        {
            try
            {
                call(arg);
            }
            catch (Exception e)
            {
                Report(e, call.Method);
            }
        }

        internal static void Run<T>(UnityEngine.Events.UnityAction<T> call, T arg)
        {
            try
            {
                call(arg);
            }
            catch (Exception e)
            {
                Report(e, call.Method);
            }
        }

        internal static void Run(Action call, MethodInfo method)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Report(e, method);
            }
        }

        internal static void Report(Exception e, MethodInfo method)
        {
            Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            string trace = inner.StackTrace ?? "";
            string first = trace.Split('\n').FirstOrDefault(l => l.Contains(" in ")) ?? trace.Split('\n').FirstOrDefault() ?? "";
            string where = method == null ? "" : " in " + method.DeclaringType.Name + "." + method.Name;
            Engine.WriteDebug("Exception: " + inner.GetType().Name + ": " + inner.Message + where + " (" + first.Trim() + ")");
        }
    }
}
