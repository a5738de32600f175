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
using UnityStandIn;

namespace UnityEngine.InputSystem
{
    public class InputControl
    {
        internal readonly List<InputControl> m_Children = new List<InputControl>();

        public string name { get; internal set; }

        internal virtual object Value()
        {
            return null;
        }

        internal T Add<T>(T child, string childName) where T : InputControl
        {
            child.name = childName;
            m_Children.Add(child);
            return child;
        }

        internal void AddButtons(params string[] names)
        {
            foreach (string button in names)
            {
                Add(new ButtonControl(), button);
            }
        }

        internal ButtonControl Button(string path)
        {
            return (ButtonControl)Find(path);
        }

        /// <summary>The control at a path such as "dpad/up" (any case), or null.</summary>
        internal InputControl Find(string path)
        {
            InputControl current = this;
            foreach (string part in path.Split('/'))
            {
                current = current?.m_Children.FirstOrDefault(c => string.Equals(c.name, part, StringComparison.OrdinalIgnoreCase));
            }
            return current;
        }
    }

    public class InputDevice : InputControl
    {
        public InputDevice()
        {
            name = GetType().Name;
        }
    }

    public class Keyboard : InputDevice
    {
        public Keyboard()
        {
            // Only the letters, digits and the seven keys below are created here; Unity's Keyboard
            // also has keys such as Tab, the Shift keys and the function keys, and looking those
            // up by name gives null here.
            AddButtons(Enumerable.Range('a', 26).Select(c => ((char)c).ToString()).ToArray());
            AddButtons(Enumerable.Range(0, 10).Select(i => "digit" + i).ToArray());
            AddButtons("space", "enter", "escape", "upArrow", "downArrow", "leftArrow", "rightArrow");
        }

        /// <summary>
        /// Never null here; in Unity, Keyboard.current is null when no keyboard is connected.
        /// </summary>
        public static Keyboard current { get { return InputRuntime.keyboard; } }

        public ButtonControl digit1Key { get { return Button("digit1"); } }
        public ButtonControl digit2Key { get { return Button("digit2"); } }
        public ButtonControl digit3Key { get { return Button("digit3"); } }
        public ButtonControl digit4Key { get { return Button("digit4"); } }
        public ButtonControl digit5Key { get { return Button("digit5"); } }
        public ButtonControl digit6Key { get { return Button("digit6"); } }
        public ButtonControl uKey { get { return Button("u"); } }
        public ButtonControl iKey { get { return Button("i"); } }
        public ButtonControl escapeKey { get { return Button("escape"); } }
        public ButtonControl leftArrowKey { get { return Button("leftArrow"); } }
        public ButtonControl rightArrowKey { get { return Button("rightArrow"); } }
    }

    public class Mouse : InputDevice
    {
        public Mouse()
        {
            // Only the left and right buttons exist here; Unity's Mouse also has a position, a
            // scroll wheel and a middle button.
            AddButtons("leftButton", "rightButton");
        }

        public static Mouse current { get { return InputRuntime.mouse; } }
    }

    public class Gamepad : InputDevice
    {
        public Gamepad()
        {
            AddButtons("buttonSouth", "buttonEast", "buttonWest", "buttonNorth", "start", "select", "leftShoulder", "rightShoulder",
                "leftTrigger", "rightTrigger");
            dpad = Add(new DpadControl(), "dpad");
            // The sticks here are plain Vector2Controls that report raw values; Unity's gamepad
            // sticks are StickControls that apply a deadzone.
            Add(new Vector2Control(), "leftStick");
            Add(new Vector2Control(), "rightStick");
        }

        public ButtonControl buttonEast { get { return Button("buttonEast"); } }

        public DpadControl dpad { get; }
    }

    public enum InputActionType
    {
        Value,
        Button
    }

    /// <summary>A control path, or a composite ("2DVector", "1DAxis") followed by its named parts.</summary>
    [Serializable]
    struct InputBinding
    {
        public string name;
        public string path;
    }

    /// <summary>
    /// A Button action is started and performed when pressed, canceled when released; a Value action is performed at
    /// each change to a non-zero value (started before the first), canceled back at zero.
    /// </summary>
    [Serializable]
    public class InputAction
    {
        static readonly Dictionary<string, Vector2> PartDirections = new Dictionary<string, Vector2>(StringComparer.OrdinalIgnoreCase)
        {
            { "Up", new Vector2(0f, 1f) }, { "Down", new Vector2(0f, -1f) }, { "Left", new Vector2(-1f, 0f) },
            { "Right", new Vector2(1f, 0f) }, { "Negative", new Vector2(-1f, 0f) }, { "Positive", new Vector2(1f, 0f) }
        };

        string m_Name;
        InputActionType m_Type;
        List<InputBinding> m_Bindings = new List<InputBinding>();

        [NonSerialized] internal PlayerInput m_Owner;
        [NonSerialized] bool m_Enabled, m_InProgress, m_WaitForRelease;
        [NonSerialized] object m_Value;

        [field: NonSerialized] public event Action<CallbackContext> started, performed, canceled;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            m_Name = name;
            m_Type = type;
            if (binding != null)
            {
                AddBinding(binding);
            }
        }

        /// <summary>
        /// Unknown paths throw an ArgumentException here; Unity accepts any path and leaves a
        /// binding that matches no control unresolved.
        /// </summary>
        public InputAction AddBinding(string path)
        {
            m_Bindings.Add(new InputBinding { path = InputRuntime.Checked(path) });
            return this;
        }

        public CompositeSyntax AddCompositeBinding(string composite)
        {
            m_Bindings.Add(new InputBinding { path = composite });
            return new CompositeSyntax { m_Action = this };
        }

        public struct CompositeSyntax
        {
            internal InputAction m_Action;

            public CompositeSyntax With(string name, string binding)
            {
                m_Action.m_Bindings.Add(new InputBinding { name = name, path = InputRuntime.Checked(binding) });
                return this;
            }
        }

        public void Enable()
        {
            if (!m_Enabled)
            {
                m_Enabled = true;
                ResetState();
                InputRuntime.enabledActions.Add(this);
            }
        }

        /// <summary>An action in progress is reset without a canceled callback.</summary>
        public void Disable()
        {
            // In Unity, disabling an action that is in progress does invoke canceled.
            m_Enabled = false;
            InputRuntime.enabledActions.Remove(this);
            ResetState();
        }

        /// <summary>A Button action then ignores the controls held now until released (a join press is not heard).</summary>
        internal void ResetState()
        {
            m_InProgress = false;
            m_Value = ComputeValue(m_Enabled && m_Type == InputActionType.Button);
            m_WaitForRelease = Magnitude(m_Value) > 0f;
        }

        internal void Evaluate()
        {
            object value = ComputeValue();
            float magnitude = Magnitude(value);
            if (!m_Enabled || (m_Type == InputActionType.Value && value.Equals(m_Value)))
            {
                return;
            }
            m_Value = value;
            if (m_WaitForRelease)
            {
                m_WaitForRelease = magnitude > 0f;
                return;
            }
            bool down = m_Type == InputActionType.Button ? magnitude >= InputRuntime.PressPoint : magnitude > 0f;
            if (down && (m_Type == InputActionType.Value || !m_InProgress))
            {
                if (!m_InProgress)
                {
                    Fire(started, true, false, false);
                }
                Fire(performed, false, true, false);
            }
            else if (!down && m_InProgress)
            {
                Fire(canceled, false, false, true);
                m_InProgress = false;
            }
        }

        void Fire(Action<CallbackContext> callbacks, bool isStarted, bool isPerformed, bool isCanceled)
        {
            if (!m_Enabled)
            {
                return;
            }
            m_InProgress = true;
            CallbackContext context = new CallbackContext { value = m_Value, started = isStarted, performed = isPerformed, canceled = isCanceled };
            foreach (Action<CallbackContext> call in callbacks == null ? new Delegate[0] : callbacks.GetInvocationList())
            {
                ScriptErrors.Run(() => call(context), call.Method);
            }
            if (m_Owner != null)
            {
                m_Owner.OnActionTriggered(m_Name, context);
            }
        }

        /// <summary>The binding value of largest magnitude on the devices heard.</summary>
        object ComputeValue(bool hear = true)
        {
            bool vector = m_Bindings.Count > 0 && (m_Bindings[0].path == "2DVector" || InputRuntime.Template(m_Bindings[0].path) is Vector2Control);
            object best = vector ? (object)Vector2.zero : 0f;
            foreach (InputDevice device in InputRuntime.AllDevices().Where(d => hear && (m_Owner == null || m_Owner.Hears(d))))
            {
                for (int i = 0; i < m_Bindings.Count; i++)
                {
                    object value = null;
                    if (!m_Bindings[i].path.StartsWith("<"))
                    {
                        int first = i + 1;
                        while (i + 1 < m_Bindings.Count && m_Bindings[i + 1].name != null)
                        {
                            i++;
                        }
                        value = Composite(m_Bindings[first - 1].path, device, first, i + 1);
                    }
                    else if (m_Bindings[i].name == null)
                    {
                        value = InputRuntime.Resolve(m_Bindings[i].path, device)?.Value();
                    }
                    if (value != null && (value is Vector2) == vector && Magnitude(value) > Magnitude(best))
                    {
                        best = value;
                    }
                }
            }
            return best;
        }

        /// <summary>2DVector parts count as pressed or not, 1DAxis parts by magnitude; null if none applies.</summary>
        object Composite(string kind, InputDevice device, int from, int to)
        {
            Vector2 sum = Vector2.zero;
            bool any = false;
            for (int i = from; i < to; i++)
            {
                InputControl part = InputRuntime.Resolve(m_Bindings[i].path, device);
                if (part != null)
                {
                    any = true;
                    float m = Magnitude(part.Value());
                    sum += PartDirections[m_Bindings[i].name] * (kind == "1DAxis" ? m : m >= InputRuntime.PressPoint ? 1f : 0f);
                }
            }
            return !any ? null : kind == "1DAxis" ? sum.x : (object)sum.normalized;
        }

        static float Magnitude(object value)
        {
            return value is Vector2 v ? v.magnitude : value is float f ? Math.Abs(f) : 0f;
        }

        public struct CallbackContext
        {
            internal object value;

            public bool started { get; internal set; }
            public bool performed { get; internal set; }
            public bool canceled { get; internal set; }

            public TValue ReadValue<TValue>() where TValue : struct
            {
                return (TValue)value;
            }
        }
    }

    /// <summary>Serializable, so that each clone of a PlayerInput gets its own actions.</summary>
    [Serializable]
    public class InputActionAsset : IEnumerable<InputAction>
    {
        List<InputAction> m_Actions = new List<InputAction>();

        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null)
        {
            m_Actions.Add(new InputAction(name, type, binding));
            return m_Actions.Last();
        }

        public IEnumerator<InputAction> GetEnumerator()
        {
            return m_Actions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>Paired, its actions hear only those devices; else those that no other PlayerInput holds.</summary>
    public class PlayerInput : MonoBehaviour
    {
        [Serializable]
        class ActionEvent : UnityEvent<InputAction.CallbackContext>
        {
            public string actionName;
        }

        List<ActionEvent> m_ActionEvents = new List<ActionEvent>();
        [NonSerialized] internal List<InputDevice> m_PairedDevices = new List<InputDevice>();
        [NonSerialized] internal int m_PlayerIndex = -1;

        public InputActionAsset actions { get; set; }

        public int playerIndex { get { return m_PlayerIndex; } }

        public InputDevice[] devices { get { return m_PairedDevices.ToArray(); } }

        /// <summary>
        /// Stand-in helper (the inspector's events): calls handler on each started, performed and canceled of that
        /// action. Wired on a prefab, each clone calls its own component.
        /// </summary>
        public void AddHandler(string actionName, UnityAction<InputAction.CallbackContext> handler)
        {
            m_ActionEvents.Add(new ActionEvent { actionName = actionName });
            m_ActionEvents.Last().AddListener(handler);
        }

        /// <summary>
        /// The scheme name is ignored here: every binding stays in use and only the device pairing
        /// changes; in Unity, the scheme also limits the action's bindings to those of that scheme.
        /// </summary>
        public void SwitchCurrentControlScheme(string controlScheme, params InputDevice[] devices)
        {
            m_PairedDevices = devices.ToList();
            foreach (InputAction a in actions)
            {
                a.ResetState();
            }
        }

        internal bool Hears(InputDevice device)
        {
            return m_PairedDevices.Count > 0 ? m_PairedDevices.Contains(device) : !InputRuntime.IsHeld(device);
        }

        internal void OnActionTriggered(string actionName, InputAction.CallbackContext context)
        {
            foreach (ActionEvent e in m_ActionEvents.Where(x => x.actionName == actionName).ToList())
            {
                foreach (UnityAction<InputAction.CallbackContext> call in e.Listeners())
                {
                    ScriptErrors.Run(() => call(context), call.Method);
                }
            }
        }

        void OnEnable()
        {
            if (m_PlayerIndex < 0)
            {
                m_PlayerIndex = InputRuntime.FreePlayerIndex();
            }
            InputRuntime.players.Add(this);
            foreach (InputAction a in actions)
            {
                a.m_Owner = this;
                a.Enable();
            }
        }

        void OnDisable()
        {
            foreach (InputAction a in actions)
            {
                a.Disable();
            }
            InputRuntime.players.Remove(this);
        }
    }

    /// <summary>A button pressed on a device no PlayerInput holds joins a playerPrefab clone paired with it.</summary>
    public class PlayerInputManager : MonoBehaviour
    {
        public GameObject playerPrefab;
        public int maxPlayerCount = -1;

        internal bool JoinFrom(InputDevice device)
        {
            if (playerPrefab == null || (maxPlayerCount >= 0 && InputRuntime.players.Count >= maxPlayerCount))
            {
                return false;
            }
            InputDevice[] devices = device is Gamepad ? new[] { device } : new InputDevice[] { Keyboard.current, Mouse.current };
            Instantiate(playerPrefab).GetComponent<PlayerInput>().SwitchCurrentControlScheme(device is Gamepad ? "Gamepad" : "KeyboardMouse", devices);
            return true;
        }

        void OnEnable()
        {
            InputRuntime.managers.Add(this);
        }

        void OnDisable()
        {
            InputRuntime.managers.Remove(this);
        }
    }

    internal static class InputRuntime
    {
        internal const float PressPoint = 0.5f;

        internal static int frame;
        internal static Keyboard keyboard = new Keyboard();
        internal static Mouse mouse = new Mouse();
        internal static readonly List<Gamepad> gamepads = new List<Gamepad>();
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();
        internal static readonly List<PlayerInput> players = new List<PlayerInput>();
        internal static readonly List<PlayerInputManager> managers = new List<PlayerInputManager>();
        internal static readonly List<(InputDevice device, InputControl control, Vector2 value)> queue = new List<(InputDevice, InputControl, Vector2)>();

        static readonly InputDevice[] Templates = { new Keyboard(), new Mouse(), new Gamepad() };

        /// <summary>Called by the core each frame, after time advances: applies the queued changes in order.</summary>
        internal static void Frame()
        {
            frame++;
            List<(InputDevice, InputControl, Vector2)> changes = queue.ToList();
            queue.Clear();
            foreach ((InputDevice device, InputControl control, Vector2 value) in changes)
            {
                bool pressed = Apply(control, value);
                foreach (InputAction action in enabledActions.Where(a => a.m_Owner == null || a.m_Owner.Hears(device)).ToList())
                {
                    action.Evaluate();
                }
                if (pressed && !IsHeld(device))
                {
                    managers.ToList().Any(m => m.JoinFrom(device));
                }
            }
        }

        internal static void Reset()
        {
            queue.Clear();
            enabledActions.ToList().ForEach(a => a.Disable());
            players.Clear();
            managers.Clear();
            gamepads.Clear();
            keyboard = new Keyboard();
            mouse = new Mouse();
        }

        /// <summary>True when a button went down.</summary>
        static bool Apply(InputControl control, Vector2 value)
        {
            if (control is Vector2Control stick)
            {
                stick.SetValue(value);
                return false;
            }
            ButtonControl button = (ButtonControl)control;
            bool was = button.isPressed;
            button.SetValue(value.x);
            return !was && button.isPressed;
        }

        internal static IEnumerable<InputDevice> AllDevices()
        {
            return new InputDevice[] { keyboard, mouse }.Concat(gamepads);
        }

        internal static InputDevice Device(string deviceName)
        {
            InputDevice found = AllDevices().FirstOrDefault(d => string.Equals(d.name, deviceName, StringComparison.OrdinalIgnoreCase));
            if (found == null && deviceName.StartsWith("Gamepad", StringComparison.OrdinalIgnoreCase)
                && int.TryParse(deviceName.Substring(7), out int number) && number > 0)
            {
                gamepads.Add(new Gamepad { name = "Gamepad" + number });
                found = gamepads.Last();
            }
            return found ?? throw new ArgumentException("Unknown device " + deviceName);
        }

        internal static bool IsHeld(InputDevice device)
        {
            return players.Any(p => p.m_PairedDevices.Contains(device));
        }

        internal static int FreePlayerIndex()
        {
            return Enumerable.Range(0, players.Count + 1).First(i => players.All(p => p.m_PlayerIndex != i));
        }

        internal static InputControl Resolve(string path, InputDevice device)
        {
            string layout = "<" + device.GetType().Name + ">/";
            // Only the "<Layout>/control" form that names this device's own class is matched here;
            // Unity's paths also match derived layouts, usages, wildcards and device names, all of
            // which give null here.
            return path.StartsWith(layout, StringComparison.OrdinalIgnoreCase) ? device.Find(path.Substring(layout.Length)) : null;
        }

        internal static InputControl Template(string path)
        {
            return Templates.Select(t => Resolve(path, t)).FirstOrDefault(c => c != null);
        }

        internal static string Checked(string path)
        {
            return Template(path) == null ? throw new ArgumentException("Unknown binding path " + path) : path;
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class AxisControl : InputControl
    {
        internal float m_Value;

        internal override object Value()
        {
            return m_Value;
        }
    }

    public class ButtonControl : AxisControl
    {
        int m_PressFrame = -1;
        int m_ReleaseFrame = -1;

        internal bool isPressed { get { return m_Value >= InputRuntime.PressPoint; } }

        public bool wasPressedThisFrame { get { return m_PressFrame == InputRuntime.frame; } }

        internal bool wasReleasedThisFrame { get { return m_ReleaseFrame == InputRuntime.frame; } }

        internal void SetValue(float value)
        {
            bool was = isPressed;
            m_Value = value;
            if (isPressed && !was)
            {
                m_PressFrame = InputRuntime.frame;
            }
            if (was && !isPressed)
            {
                m_ReleaseFrame = InputRuntime.frame;
            }
        }
    }

    public class Vector2Control : InputControl
    {
        readonly AxisControl x;
        readonly AxisControl y;

        public Vector2Control()
        {
            x = Add(new AxisControl(), "x");
            y = Add(new AxisControl(), "y");
        }

        internal override object Value()
        {
            return new Vector2(x.m_Value, y.m_Value);
        }

        internal void SetValue(Vector2 value)
        {
            x.m_Value = value.x;
            y.m_Value = value.y;
        }
    }

    public class DpadControl : InputControl
    {
        public DpadControl()
        {
            AddButtons("up", "down", "left", "right");
        }

        public ButtonControl left { get { return Button("left"); } }

        public ButtonControl right { get { return Button("right"); } }
    }
}

namespace UnityEngine
{
    /// <summary>The old input manager: its virtual button "Cancel" is Escape or a gamepad's east button.</summary>
    public static class Input
    {
        /// <summary>
        /// The buttonName argument is ignored here, so any name gives the Cancel answer; Unity
        /// looks the name up among the virtual axes of its Input Manager.
        /// </summary>
        public static bool GetButtonUp(string buttonName)
        {
            return Keyboard.current.escapeKey.wasReleasedThisFrame || InputRuntime.gamepads.Any(g => g.buttonEast.wasReleasedThisFrame);
        }
    }
}

namespace UnityStandIn
{
    /// <summary>
    /// The host's hands on "Keyboard", "Mouse", "Gamepad1", ... (made on first use). Changes are applied at the next
    /// frame's input phase, so wasPressedThisFrame is true for exactly that frame.
    /// </summary>
    public static class InputHost
    {
        public static void Press(string device, string control)
        {
            Queue<ButtonControl>(device, control, new Vector2(1f, 0f));
        }

        public static void Release(string device, string control)
        {
            Queue<ButtonControl>(device, control, Vector2.zero);
        }

        public static void SetStick(string device, string control, float x, float y)
        {
            Queue<Vector2Control>(device, control, new Vector2(x, y));
        }

        static void Queue<T>(string device, string control, Vector2 value) where T : InputControl
        {
            InputDevice d = InputRuntime.Device(device);
            T c = d.Find(control) as T ?? throw new ArgumentException(device + " has no " + typeof(T).Name + " " + control);
            InputRuntime.queue.Add((d, c, value));
        }
    }

    /// <summary>As in the engine, an exception in a script's callback is logged and the frame goes on.</summary>
    internal static class ScriptErrors
    {
        internal static void Run(Action call, MethodInfo method)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Exception inner = (e as TargetInvocationException)?.InnerException ?? e;
                string trace = inner.StackTrace ?? "";
                string first = trace.Split('\n').FirstOrDefault(l => l.Contains(" in ")) ?? trace.Split('\n').FirstOrDefault() ?? "";
                string where = method == null ? "" : " in " + method.DeclaringType.Name + "." + method.Name;
                Engine.WriteDebug("Exception: " + inner.GetType().Name + ": " + inner.Message + where + " (" + first.Trim() + ")");
            }
        }
    }
}
