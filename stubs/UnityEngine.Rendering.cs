// Stand-in for Unity's render pipeline volumes (UnityEngine.Rendering) and the Universal Render Pipeline's
// post-processing overrides (UnityEngine.Rendering.Universal), for running the game's scripts without Unity.
// Nothing is rendered: the overrides only hold the values and active flags the settings scripts read and write.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
        public VolumeProfile profile;
    }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public T Add<T>() where T : VolumeComponent
        {
            T component = ScriptableObject.CreateInstance<T>();
            components.Add(component);
            return component;
        }

        /// <summary>False, with component left null, when the profile lacks an override of type T.</summary>
        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }

    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    public class VolumeParameter<T>
    {
        public T value;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Bloom : VolumeComponent
    {
    }

    public class DepthOfField : VolumeComponent
    {
    }

    public class FilmGrain : VolumeComponent
    {
    }

    public class ColorAdjustments : VolumeComponent
    {
        public VolumeParameter<float> contrast = new VolumeParameter<float>();
        public VolumeParameter<float> saturation = new VolumeParameter<float>();
    }

    public class MotionBlur : VolumeComponent
    {
        public VolumeParameter<MotionBlurQuality> quality = new VolumeParameter<MotionBlurQuality> { value = MotionBlurQuality.Low };
    }

    /// <summary>Low first: the game's motion blur dropdown, whose index 0 is High, runs against it.</summary>
    public enum MotionBlurQuality
    {
        Low,
        Medium,
        High
    }
}
