// Stand-in for Unity's rendering types (materials, textures, sprites, renderers, particle systems, immediate-mode
// GUI and gizmos), for running the game's scripts without Unity. Nothing is drawn: these are plain holders of
// the values the scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public void SetColor(string propertyName, Color value)
        {
            // Colors are only stored under the property name here; in Unity, SetColor sets the
            // named shader property, which changes how the material renders.
            _colors[propertyName] = value;
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public Sprite()
        {
        }

        public Sprite(string name, Texture2D texture)
        {
            this.name = name;
            this.texture = texture;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Does nothing here; in Unity, Play starts the particle system emitting.
        /// </summary>
        public void Play()
        {
        }
    }

    public static class GUI
    {
        public static Color color = Color.white;

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
