// Stand-in for the Unity engine's input package (not the package itself): a keyboard whose keys the
// host presses and releases, and actions that fire for the keys their bindings name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public sealed class KeyControl
    {
        internal bool Held;
        internal bool Pressed;

        public bool isPressed { get; private set; }

        /// <summary>True for exactly the frame whose input update first sees a new press, however short.</summary>
        public bool wasPressedThisFrame { get; private set; }

        internal void Update()
        {
            wasPressedThisFrame = Pressed;
            Pressed = false;
            isPressed = Held;
        }
    }

    public sealed class Keyboard
    {
        /// <summary>
        /// Only these twelve keys exist here, and a binding path naming any other key throws when
        /// it is bound, where Unity's keyboard has every key.
        /// </summary>
        private static readonly string[] KeyNames =
        {
            "space", "escape", "e", "r", "w", "a", "s", "d", "upArrow", "downArrow", "leftArrow", "rightArrow",
        };

        private readonly Dictionary<string, KeyControl> _keys =
            KeyNames.ToDictionary(n => n, n => new KeyControl(), StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// This always holds a keyboard, where Unity's Keyboard.current is null when no keyboard is
        /// connected.
        /// </summary>
        public static Keyboard current { get; } = new Keyboard();

        public KeyControl rKey => _keys["r"];

        public KeyControl escapeKey => _keys["escape"];

        /// <summary>The key a binding path such as "&lt;Keyboard&gt;/space" names.</summary>
        internal KeyControl Key(string path) => _keys[path.Substring(path.LastIndexOf('/') + 1)];

        /// <summary>Holds or releases the named key; false when the keyboard has no such key.</summary>
        internal bool Set(string key, bool pressed)
        {
            if (!_keys.TryGetValue(key, out var control))
                return false;
            control.Pressed |= pressed && !control.Held;
            control.Held = pressed;
            return true;
        }

        internal void Update()
        {
            foreach (var key in _keys.Values)
                key.Update();
            foreach (var map in InputActionMap.Enabled.ToList())
                foreach (var action in map.Actions)
                    action.Update();
        }
    }

    public sealed class InputAction
    {
        private readonly List<KeyControl> _buttons = new List<KeyControl>();
        private readonly List<Dictionary<string, KeyControl>> _composites = new List<Dictionary<string, KeyControl>>();
        private Vector2 _value;

        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputAction AddBinding(string path)
        {
            _buttons.Add(Keyboard.current.Key(path));
            return this;
        }

        /// <summary>
        /// The composite name is ignored, so every composite reads as a 2D vector of up, down, left
        /// and right. Unity picks the composite type by this name.
        /// </summary>
        public CompositeSyntax AddCompositeBinding(string composite)
        {
            var parts = new Dictionary<string, KeyControl>(StringComparer.OrdinalIgnoreCase);
            _composites.Add(parts);
            return new CompositeSyntax(parts);
        }

        internal void Reset() => _value = Vector2.zero;

        /// <summary>Buttons fire on a press; a 2D vector fires when its value changes, canceled at zero.</summary>
        internal void Update()
        {
            // A button action never raises canceled on release here, unlike a default button
            // action in Unity.
            if (_buttons.Any(b => b.wasPressedThisFrame))
                performed?.Invoke(new CallbackContext(1f));
            if (_composites.Count == 0)
                return;
            var value = Vector2.zero;
            foreach (var parts in _composites)
                value += new Vector2(Axis(parts, "right") - Axis(parts, "left"), Axis(parts, "up") - Axis(parts, "down"));
            value = new Vector2(Mathf.Clamp(value.x, -1f, 1f), Mathf.Clamp(value.y, -1f, 1f));
            if (value.magnitude > 1f)
                value = value / value.magnitude;
            if (value.x == _value.x && value.y == _value.y)
                return;
            _value = value;
            if (value.magnitude > 0f)
                performed?.Invoke(new CallbackContext(value));
            else
                canceled?.Invoke(new CallbackContext(value));
        }

        private static float Axis(Dictionary<string, KeyControl> parts, string part)
            => parts.TryGetValue(part, out var key) && key.isPressed ? 1f : 0f;

        public readonly struct CallbackContext
        {
            private readonly object _value;

            internal CallbackContext(object value)
            {
                _value = value;
            }

            /// <summary>
            /// Asking for another type gives default here, where Unity throws.
            /// </summary>
            public T ReadValue<T>() where T : struct => _value is T value ? value : default;
        }

        public readonly struct CompositeSyntax
        {
            private readonly Dictionary<string, KeyControl> _parts;

            internal CompositeSyntax(Dictionary<string, KeyControl> parts)
            {
                _parts = parts;
            }

            public CompositeSyntax With(string part, string path)
            {
                _parts[part] = Keyboard.current.Key(path);
                return this;
            }
        }
    }

    public sealed class InputActionMap : IDisposable
    {
        internal static readonly List<InputActionMap> Enabled = new List<InputActionMap>();
        internal readonly List<InputAction> Actions = new List<InputAction>();

        public InputAction AddAction(string name)
        {
            var action = new InputAction();
            Actions.Add(action);
            return action;
        }

        public void Enable()
        {
            if (!Enabled.Contains(this))
                Enabled.Add(this);
        }

        public void Disable()
        {
            Enabled.Remove(this);
            foreach (var action in Actions)
                action.Reset();
        }

        public void Dispose() => Disable();
    }
}
