// Stand-in for Unity's animation system (Animator, its controller, AnimationClip, AnimationEvent), for running the
// game's scripts without Unity. There are no poses: an Animator keeps its parameters and plays one clip at a time
// (SetTrigger(x) plays the clip named x, a clip named "Entry" plays when the animator is enabled), and fires the
// clip's events as SendMessage(functionName) on its GameObject. AnimatorRuntime.Frame advances the clips each frame.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    [Serializable]
    public class AnimationEvent
    {
        /// <summary>Seconds from the start of the clip.</summary>
        public float time;
        public string functionName;

        public AnimationEvent()
        {
        }

        public AnimationEvent(float time, string functionName)
        {
            this.time = time;
            this.functionName = functionName;
        }
    }

    public class AnimationClip : Object
    {
        /// <summary>Seconds; settable here so that a scene builder can make clips.</summary>
        public float length;
        private List<AnimationEvent> _events = new List<AnimationEvent>();

        public AnimationClip()
        {
        }

        public AnimationClip(string name, float length, params AnimationEvent[] events)
        {
            this.name = name;
            this.length = length;
            _events.AddRange(events);
        }

        public AnimationEvent[] events
        {
            get { return _events.ToArray(); }
            set { _events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            _events.Add(evt);
        }

        /// <summary>The events sorted by time (stable for equal times).</summary>
        internal List<AnimationEvent> SortedEvents()
        {
            List<AnimationEvent> sorted = new List<AnimationEvent>();
            foreach (AnimationEvent e in _events)
            {
                if (e != null)
                {
                    sorted.Add(e);
                }
            }
            for (int i = 1; i < sorted.Count; i++)
            {
                AnimationEvent e = sorted[i];
                int j = i - 1;
                while (j >= 0 && sorted[j].time > e.time)
                {
                    sorted[j + 1] = sorted[j];
                    j--;
                }
                sorted[j + 1] = e;
            }
            return sorted;
        }
    }

    /// <summary>The controller an Animator plays: here only the clips it holds.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];

        public RuntimeAnimatorController()
        {
        }

        public RuntimeAnimatorController(params AnimationClip[] clips)
        {
            animationClips = clips;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;

        internal AnimatorStateInfo(string name)
        {
            _name = name;
        }

        /// <summary>True for the name of the clip playing now.</summary>
        public bool IsName(string name)
        {
            return _name != null && _name == name;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        [NonSerialized] private Dictionary<string, float> _floats = new Dictionary<string, float>();
        [NonSerialized] private Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        [NonSerialized] private HashSet<string> _triggers = new HashSet<string>();
        [NonSerialized] private Dictionary<int, float> _layerWeights = new Dictionary<int, float>();

        [NonSerialized] private AnimationClip _clip;
        [NonSerialized] private float _time;
        [NonSerialized] private List<AnimationEvent> _pending;
        [NonSerialized] private int _nextEvent;
        [NonSerialized] private int _playCount;

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return _floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return _bools.TryGetValue(name, out value) && value;
        }

        /// <summary>Plays the clip of that name from its start when the controller has one; the trigger stays set until ResetTrigger.</summary>
        public void SetTrigger(string name)
        {
            _triggers.Add(name);
            AnimationClip clip = FindClip(name);
            if (clip != null)
            {
                Play(clip);
            }
        }

        public void ResetTrigger(string name)
        {
            _triggers.Remove(name);
        }

        /// <summary>Base layer 1, other layers 0 until set.</summary>
        public float GetLayerWeight(int layerIndex)
        {
            float weight;
            if (_layerWeights.TryGetValue(layerIndex, out weight))
            {
                return weight;
            }
            return layerIndex == 0 ? 1f : 0f;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            _layerWeights[layerIndex] = weight;
        }

        /// <summary>The clip playing now, whatever the layer asked for (one clip plays at a time).</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_clip == null ? null : _clip.name);
        }

        private void OnEnable()
        {
            AnimationClip entry = FindClip("Entry");
            if (entry != null)
            {
                Play(entry);
            }
        }

        private void OnDisable()
        {
            _clip = null;
            _pending = null;
        }

        private AnimationClip FindClip(string name)
        {
            if (runtimeAnimatorController == null || runtimeAnimatorController.animationClips == null)
            {
                return null;
            }
            foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
            {
                if (clip != null && clip.name == name)
                {
                    return clip;
                }
            }
            return null;
        }

        private void Play(AnimationClip clip)
        {
            _clip = clip;
            _time = 0f;
            _pending = clip.SortedEvents();
            _nextEvent = 0;
            _playCount++;
        }

        /// <summary>
        /// Advances the playing clip by dt * speed, firing each event whose time is reached, once. A handler that
        /// starts another clip ends the old one's events. The clip stops at its end (no looping).
        /// </summary>
        internal void Advance(float dt)
        {
            if (_clip == null || speed <= 0f || dt < 0f)
            {
                return;
            }
            AnimationClip clip = _clip;
            int playCount = _playCount;
            _time += dt * speed;
            float reached = Mathf.Min(_time, clip.length);
            while (_pending != null && _nextEvent < _pending.Count && _pending[_nextEvent].time <= reached)
            {
                AnimationEvent e = _pending[_nextEvent];
                _nextEvent++;
                if (!string.IsNullOrEmpty(e.functionName))
                {
                    gameObject.SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
                }
                if (this == null || _playCount != playCount || _clip == null || !isActiveAndEnabled)
                {
                    return;
                }
            }
            if (_time >= clip.length)
            {
                _clip = null;
                _pending = null;
            }
        }
    }

    /// <summary>Called by the core once per frame, after Update and coroutines.</summary>
    internal static class AnimatorRuntime
    {
        internal static void Frame(float dt)
        {
            dt = Time.deltaTime;
            List<Animator> animators = new List<Animator>(Engine.Components<Animator>());
            foreach (Animator animator in animators)
            {
                if (animator != null && animator.isActiveAndEnabled)
                {
                    animator.Advance(dt);
                }
            }
        }
    }
}
