// Stand-in for Unity's render pipeline volumes (UnityEngine.Rendering) and the Universal Render Pipeline's
// post-processing overrides (UnityEngine.Rendering.Universal), for running the game's scripts without Unity.
// Nothing is rendered: the overrides only hold the values and active flags the settings scripts read and write.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Rendering
{
    /// <summary>
    /// A post-processing volume: a component holding a profile.
    /// </summary>
    public class Volume : MonoBehaviour
    {
        public VolumeProfile profile;
    }

    /// <summary>
    /// An asset holding volume overrides; TryGet finds one by type.
    /// </summary>
    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        /// <summary>
        /// Adds a new override of type T to the profile and returns it.
        /// </summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            T component = ScriptableObject.CreateInstance<T>();
            component.name = typeof(T).Name;
            if (overrides)
            {
                component.SetAllOverridesTo(true);
            }
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Finds the override of type T; false, with component left null, when the profile lacks it.
        /// </summary>
        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (VolumeComponent c in components)
            {
                T found = c as T;
                if (found != null)
                {
                    component = found;
                    return true;
                }
            }
            component = null;
            return false;
        }
    }

    /// <summary>
    /// Base of every override: an active flag and parameters.
    /// </summary>
    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;

        public void SetAllOverridesTo(bool state)
        {
            foreach (System.Reflection.FieldInfo field in GetType().GetFields())
            {
                VolumeParameter parameter = field.GetValue(this) as VolumeParameter;
                if (parameter != null)
                {
                    parameter.overrideState = state;
                }
            }
        }
    }

    [Serializable]
    public abstract class VolumeParameter
    {
        public bool overrideState;
    }

    [Serializable]
    public class VolumeParameter<T> : VolumeParameter
    {
        [SerializeField] protected T m_Value;

        public VolumeParameter(T value, bool overrideState = false)
        {
            m_Value = value;
            this.overrideState = overrideState;
        }

        public virtual T value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }

    [Serializable]
    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    [Serializable]
    public class MinFloatParameter : FloatParameter
    {
        public float min;

        public MinFloatParameter(float value, float min, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
        }

        public override float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Max(value, min); }
        }
    }

    /// <summary>
    /// A float kept between min and max.
    /// </summary>
    [Serializable]
    public class ClampedFloatParameter : FloatParameter
    {
        public float min;
        public float max;

        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
            this.max = max;
        }

        public override float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, min, max); }
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Bloom : VolumeComponent
    {
        public MinFloatParameter intensity = new MinFloatParameter(0f, 0f);
    }

    public class DepthOfField : VolumeComponent
    {
        public MinFloatParameter focusDistance = new MinFloatParameter(10f, 0.1f);
    }

    public class FilmGrain : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }

    /// <summary>
    /// Contrast and saturation, each from -100 to 100.
    /// </summary>
    public class ColorAdjustments : VolumeComponent
    {
        public ClampedFloatParameter contrast = new ClampedFloatParameter(0f, -100f, 100f);
        public ClampedFloatParameter saturation = new ClampedFloatParameter(0f, -100f, 100f);
    }

    public class MotionBlur : VolumeComponent
    {
        public MotionBlurQualityParameter quality = new MotionBlurQualityParameter(MotionBlurQuality.Low);
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }

    /// <summary>
    /// In the order the game's settings use it: the motion blur dropdown's index 0 is High, 2 is Low.
    /// </summary>
    public enum MotionBlurQuality
    {
        High,
        Medium,
        Low
    }

    [Serializable]
    public class MotionBlurQualityParameter : VolumeParameter<MotionBlurQuality>
    {
        public MotionBlurQualityParameter(MotionBlurQuality value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }
}
