// Stand-in for the Unity player loop: the host-facing API (namespace UnityStandIn) that the example program and
// the tests use to register scene builders, load a scene, step frames and read the log. Not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Component> _pendingActivation = new List<Component>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<AsyncOperation> _loads = new List<AsyncOperation>();
        static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();
        static int _buildDepth;
        static string _lastDebug;

        public static readonly List<string> Log = new List<string>();
        public static Action<string> Echo;
        public static string PrefsPath = "playerprefs.txt";
        public static bool Quit;
        public static string ActiveScene = "";

        /// <summary>Live scene objects (not prefabs, not destroyed), in creation order.</summary>
        public static IEnumerable<GameObject> Objects
        {
            get { return _objects.Where(o => !o.isAsset && !o.destroyed).ToList(); }
        }

        public static IEnumerable<T> Components<T>()
        {
            return Objects.SelectMany(o => o.components.OfType<T>()).ToList();
        }

        public static void RegisterScene(string name, Action build)
        {
            _scenes[name] = build;
        }

        public static void Write(string text)
        {
            string line = "[" + Time.unscaledTime.ToString("0.00", CultureInfo.InvariantCulture) + "] " + text;
            Log.Add(line);
            Echo?.Invoke(line);
        }

        /// <summary>Debug.Log: a line equal to the one before it is not repeated.</summary>
        internal static void WriteDebug(string text)
        {
            // Unity's Debug.Log writes every call, but this stub drops a text equal to the last
            // one, so a message logged every frame appears once until a different message comes
            // between.
            if (text == _lastDebug)
            {
                return;
            }
            _lastDebug = text;
            Write(text);
        }

        public static void Build(Action build)
        {
            BeginBuild();
            try
            {
                build();
            }
            finally
            {
                EndBuild();
            }
        }

        public static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (Transform child in go.transform)
            {
                MakeAsset(child.gameObject);
            }
        }

        /// <summary>Loads a scene at once: every object not kept by DontDestroyOnLoad goes, then the builder runs.</summary>
        public static void LoadScene(string name)
        {
            if (!_scenes.TryGetValue(name, out Action build))
            {
                throw new ArgumentException("No scene named " + name);
            }
            // Here the old scene goes at once and the builder runs before LoadScene returns,
            // whereas Unity's SceneManager.LoadScene finishes the load in the next frame.
            foreach (GameObject go in Objects.Where(o => o.transform.parent == null && !o.persistent))
            {
                DestroyNow(go);
            }
            ActiveScene = name;
            Write("Scene loaded: " + name);
            Build(build);
        }

        /// <summary>One frame of dt seconds of unscaled time.</summary>
        public static void Step(float dt)
        {
            Time.Advance(dt);
            InputRuntime.Frame();
            foreach (Behaviour b in Behaviours())
            {
                if (b is MonoBehaviour mb && !mb.started && b.awoken && b.isActiveAndEnabled && !b.destroyed)
                {
                    mb.started = true;
                    if (Lifecycle.Call(b, "Start") is IEnumerator routine)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
            }
            PhysicsRuntime.Frame(Time.deltaTime);
            Run("Update");
            RunCoroutines();
            AnimatorRuntime.Frame(Time.deltaTime);
            Run("LateUpdate");
            Run("OnGUI");
            RunDestroys();
            RunLoads();
            RunDestroys();
        }

        public static void Reset()
        {
            foreach (GameObject go in _objects.Where(o => o.transform.parent == null && !o.destroyed).ToList())
            {
                DestroyNow(go);
            }
            _objects.Clear();
            _pendingActivation.Clear();
            _coroutines.Clear();
            _loads.Clear();
            _destroys.Clear();
            _buildDepth = 0;
            _lastDebug = null;
            Log.Clear();
            Quit = false;
            ActiveScene = "";
            Time.Reset();
            PlayerPrefs.Forget();
            InputRuntime.Reset();
        }

        static List<Behaviour> Behaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in _objects.ToList())
            {
                if (go.isAsset || go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                list.AddRange(go.components.OfType<Behaviour>());
            }
            return list;
        }

        static void Run(string message)
        {
            foreach (Behaviour b in Behaviours())
            {
                MonoBehaviour mb = b as MonoBehaviour;
                if (b.destroyed || !b.isActiveAndEnabled || (mb != null && !mb.started))
                {
                    continue;
                }
                Lifecycle.Call(b, message);
            }
        }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        internal static void BeginBuild()
        {
            _buildDepth++;
        }

        internal static void EndBuild()
        {
            _buildDepth--;
            if (_buildDepth > 0)
            {
                return;
            }
            while (_pendingActivation.Count > 0)
            {
                Component c = _pendingActivation[0];
                _pendingActivation.RemoveAt(0);
                Awaken(c);
            }
        }

        internal static void Activate(Component c)
        {
            if (_buildDepth > 0)
            {
                _pendingActivation.Add(c);
                return;
            }
            Awaken(c);
        }

        static void Awaken(Component c)
        {
            GameObject go = c.gameObject;
            if (c.destroyed || go.isAsset || !go.activeInHierarchy)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Lifecycle.Call(c, "Awake");
            }
            bool enabled = !(c is Behaviour b) || b.enabled;
            if (!c.destroyed && enabled && !c.enableCalled && go.activeInHierarchy)
            {
                c.enableCalled = true;
                Lifecycle.Call(c, "OnEnable");
            }
        }

        internal static void Deactivate(Component c)
        {
            if (c.enableCalled)
            {
                c.enableCalled = false;
                Lifecycle.Call(c, "OnDisable");
            }
            if (c is MonoBehaviour mb && !c.gameObject.activeInHierarchy)
            {
                StopCoroutines(co => co.owner == mb);
            }
        }

        internal static void QueueDestroy(Object obj, float at)
        {
            _destroys.Add(new KeyValuePair<Object, float>(obj, at));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> kv in _destroys.ToList())
            {
                if (kv.Value <= Time.time)
                {
                    _destroys.Remove(kv);
                    DestroyNow(kv.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform._children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToList())
                {
                    Deactivate(c);
                    if (c.awoken)
                    {
                        Lifecycle.Call(c, "OnDestroy");
                    }
                    c.destroyed = true;
                    if (c is MonoBehaviour mb)
                    {
                        StopCoroutines(co => co.owner == mb);
                    }
                }
                Transform parent = go.transform._parent;
                if (parent != null)
                {
                    parent._children.Remove(go.transform);
                }
                go.destroyed = true;
                _objects.Remove(go);
            }
            else if (obj is Component comp && !(comp is Transform))
            {
                Deactivate(comp);
                if (comp.awoken)
                {
                    Lifecycle.Call(comp, "OnDestroy");
                }
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                if (comp is MonoBehaviour mb)
                {
                    StopCoroutines(co => co.owner == mb);
                }
            }
            else
            {
                obj.destroyed = true;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.root = routine;
            co.stack.Push(routine);
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in _coroutines.Where(match).ToList())
            {
                co.done = true;
                _coroutines.Remove(co);
            }
        }

        /// <summary>Runs a coroutine up to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    WriteDebug("Exception: " + e.GetType().Name + ": " + e.Message + " in coroutine of " + co.owner.GetType().Name);
                    more = false;
                    co.stack.Clear();
                    co.stack.Push(top);
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        _coroutines.Remove(co);
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingFor = y;
                co.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds ws)
                {
                    co.resumeAt = Time.time + ws.seconds;
                }
                else if (y is WaitForSecondsRealtime wr)
                {
                    co.resumeAt = Time.unscaledTime + wr.seconds;
                }
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            object w = co.waitingFor;
            if (w is WaitForSeconds)
            {
                return Time.time >= co.resumeAt;
            }
            if (w is WaitForSecondsRealtime)
            {
                return Time.unscaledTime >= co.resumeAt;
            }
            if (w is WaitUntil wu)
            {
                return wu.predicate();
            }
            if (w is Coroutine other)
            {
                return other.done;
            }
            if (w is AsyncOperation op)
            {
                return op.isDone;
            }
            // Any other yielded value, null included, resumes on a later frame in the pass after
            // Update. In Unity, WaitForEndOfFrame would instead resume at the end of the same
            // frame.
            return Time.frameCount > co.yieldFrame;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in _coroutines.ToList())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    _coroutines.Remove(co);
                    continue;
                }
                if (Ready(co))
                {
                    Advance(co);
                }
            }
        }

        internal static void QueueLoad(AsyncOperation op)
        {
            _loads.Add(op);
        }

        /// <summary>
        /// A load reaches 0.9 one frame after it is asked for, then waits for allowSceneActivation; loads
        /// activate in the order they were asked for, one a frame.
        /// </summary>
        static void RunLoads()
        {
            if (_loads.Count == 0)
            {
                return;
            }
            AsyncOperation first = _loads[0];
            bool ready = first.progress >= 0.9f;
            foreach (AsyncOperation op in _loads)
            {
                op.progress = Mathf.Max(op.progress, 0.9f);
            }
            if (!ready || !first.allowSceneActivation)
            {
                return;
            }
            _loads.RemoveAt(0);
            LoadScene(first.sceneName);
            first.progress = 1f;
            first.isDone = true;
        }
    }
}
