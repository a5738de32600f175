// Stand-in for Unity's rendering types (materials, textures, sprites, renderers, particle systems, immediate-mode
// GUI and gizmos), for running the game's scripts without Unity. Nothing is drawn: these are plain holders of
// the values the scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        private Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(string name)
        {
            this.name = name;
        }

        /// <summary>"_Color" is the same value as color.</summary>
        public void SetColor(string propertyName, Color value)
        {
            if (propertyName == "_Color")
            {
                color = value;
                return;
            }
            _colors[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            if (propertyName == "_Color")
            {
                return color;
            }
            Color value;
            return _colors.TryGetValue(propertyName, out value) ? value : Color.black;
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        /// <summary>Settable here so that a scene builder can make placeholder sprites.</summary>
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
        private Material[] _materials = new Material[0];

        /// <summary>The first material (the same object, not a copy).</summary>
        public Material material
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set
            {
                if (_materials.Length == 0)
                {
                    _materials = new Material[1];
                }
                _materials[0] = value;
            }
        }

        /// <summary>A new array on each read, as in the engine; setting replaces them all.</summary>
        public Material[] materials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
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

    /// <summary>Plays until stopped; nothing is emitted.</summary>
    public class ParticleSystem : Component
    {
        [NonSerialized] private bool _isPlaying;

        public bool isPlaying
        {
            get { return _isPlaying; }
        }

        public void Play()
        {
            _isPlaying = true;
        }

        public void Stop()
        {
            _isPlaying = false;
        }
    }

    /// <summary>Immediate-mode GUI: keeps the color and matrix the scripts set; draws nothing.</summary>
    public static class GUI
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public static class GUIUtility
    {
        /// <summary>Nothing to turn: Matrix4x4 is a plain placeholder here and nothing is drawn.</summary>
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
        }
    }

    /// <summary>Editor gizmos: keeps the color; draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
