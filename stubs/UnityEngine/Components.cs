// A stand-in for the Unity engine: components that only hold values. There is no renderer and no sound.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Any name gives a shader here, made once and then kept. Unity's Shader.Find gives null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader shader))
            {
                shaders[name] = shader = new Shader { name = name };
            }
            return shader;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = new Color(1, 1, 1);

        /// <summary>
        /// This stub keeps only "_Color"; Unity's SetColor sets any named property.
        /// </summary>
        public void SetColor(string name, Color value)
        {
            if (name == "_Color")
            {
                color = value;
            }
        }
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[0];
        public Material[] sharedMaterials => materials;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;

        public void Play()
        {
        }
    }

    public class Camera : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(1, 1, 1);
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    public class Button : Behaviour
    {
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class ScrollRect : Behaviour
    {
        public float horizontalNormalizedPosition;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
