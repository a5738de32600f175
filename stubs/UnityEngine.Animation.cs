// Stand-in for Unity's animation system (Animator, its controller, AnimationClip, AnimationEvent), for running the
// game's scripts without Unity. There are no poses: an Animator keeps its parameters and plays one clip at a time on each layer
// (SetTrigger(x) plays the clip named x on its layer, a clip named "Entry" plays when the animator is enabled), and fires the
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
        /// <summary>The controller layer whose state plays this clip; each layer plays one clip at a time.</summary>
        public int layer;
        public AnimationEvent[] events;

        public AnimationClip(string name, float length, params AnimationEvent[] events)
        {
            this.name = name;
            this.length = length;
            this.events = events;
        }
    }

    /// <summary>The controller an Animator plays: here only the clips it holds.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips;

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

        /// <summary>True for the name of the clip playing now on that layer.</summary>
        public bool IsName(string name)
        {
            return _name != null && _name == name;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        [NonSerialized] private Dictionary<string, object> _parameters = new Dictionary<string, object>();
        [NonSerialized] private Dictionary<int, float> _layerWeights = new Dictionary<int, float>();
        /// <summary>Per layer: the clip playing and the time reached in it.</summary>
        [NonSerialized] private Dictionary<int, KeyValuePair<AnimationClip, float>> _playing = new Dictionary<int, KeyValuePair<AnimationClip, float>>();

        public void SetFloat(string name, float value)
        {
            _parameters[name] = value;
        }

        public void SetBool(string name, bool value)
        {
            _parameters[name] = value;
        }

        /// <summary>Plays the clip of that name from its start on its layer, when the controller has one.</summary>
        public void SetTrigger(string name)
        {
            AnimationClip clip = FindClip(name);
            if (clip != null)
            {
                _playing[clip.layer] = new KeyValuePair<AnimationClip, float>(clip, 0f);
            }
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            _layerWeights[layerIndex] = weight;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_playing.TryGetValue(layerIndex, out KeyValuePair<AnimationClip, float> p) ? p.Key.name : null);
        }

        private void OnEnable()
        {
            SetTrigger("Entry");
        }

        private void OnDisable()
        {
            _playing.Clear();
        }

        private AnimationClip FindClip(string name)
        {
            if (runtimeAnimatorController == null)
            {
                return null;
            }
            foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
            {
                if (clip.name == name)
                {
                    return clip;
                }
            }
            return null;
        }

        /// <summary>
        /// Advances each layer's clip by dt * speed, firing once each event whose time it passes, in time order.
        /// A handler that starts another clip on that layer ends the old one's events. A clip stops at its end.
        /// </summary>
        internal void Advance(float dt)
        {
            foreach (int layer in new List<int>(_playing.Keys))
            {
                KeyValuePair<AnimationClip, float> p = _playing[layer];
                AnimationClip clip = p.Key;
                float from = p.Value;
                float to = from + dt * speed;
                _playing[layer] = new KeyValuePair<AnimationClip, float>(clip, to);
                List<AnimationEvent> due = new List<AnimationEvent>();
                foreach (AnimationEvent e in clip.events)
                {
                    if ((e.time > from || from == 0f && e.time == 0f) && e.time <= Mathf.Min(to, clip.length))
                    {
                        due.Add(e);
                    }
                }
                due.Sort((a, b) => a.time.CompareTo(b.time));
                foreach (AnimationEvent e in due)
                {
                    gameObject.SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
                    if (this == null || !isActiveAndEnabled || !_playing.TryGetValue(layer, out KeyValuePair<AnimationClip, float> now) || now.Key != clip || now.Value != to)
                    {
                        break;
                    }
                }
                if (this == null || !_playing.TryGetValue(layer, out KeyValuePair<AnimationClip, float> after) || after.Key == clip && after.Value == to && to >= clip.length)
                {
                    _playing.Remove(layer);
                }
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
