// Stand-in for the Unity engine (not the engine itself): rendering, UI, text and sound components
// as plain data; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get; set; } = 16f / 9f;
    }

    public class Renderer : Component
    {
        /// <summary>A unit square at the object's position, scaled by its localScale.</summary>
        public Bounds bounds => new Bounds(transform.position, transform.localScale);
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    /// <summary>A named blank placeholder: the stand-in holds no art.</summary>
    public sealed class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasRenderer : Component
    {
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }

    /// <summary>A named blank placeholder: the stand-in holds no sound.</summary>
    public sealed class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>The stand-in has no speaker: it prints the clip's name.</summary>
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("[sound] " + clip?.name);
    }
}

namespace UnityEngine.UI
{
    public sealed class Button : Behaviour
    {
        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();

        /// <summary>A copy gets a fresh onClick, without the listeners added at run time.</summary>
        internal override Component Copy()
        {
            var copy = (Button)base.Copy();
            copy.onClick = new ButtonClickedEvent();
            return copy;
        }

        public sealed class ButtonClickedEvent
        {
            private readonly List<Action> _listeners = new List<Action>();

            public void AddListener(Action call) => _listeners.Add(call);

            public void Invoke()
            {
                foreach (var listener in _listeners.ToArray())
                    listener();
            }
        }
    }

    public sealed class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.Tilemaps
{
    public sealed class TilemapRenderer : Renderer
    {
    }
}

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Center,
    }

    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text { get; set; } = "";
    }

    public sealed class TextMeshProUGUI : TMP_Text
    {
        public TextAlignmentOptions alignment { get; set; }
        public float fontSize { get; set; }
        public UnityEngine.Color color { get; set; } = UnityEngine.Color.white;
    }
}
