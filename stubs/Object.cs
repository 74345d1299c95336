// Stand-in for the Unity engine (not the engine itself): objects, components and transforms,
// with just the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FindObjectsSortMode
    {
        None,
    }

    public class Object
    {
        internal bool Destroyed;

        public virtual string name { get; set; }

        /// <summary>A destroyed object compares equal to null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Destroyed;
            bool bNull = b is null || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Destroys a GameObject (or a component's GameObject) at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // A component passed here takes its whole GameObject with it, where Unity destroys
            // only that component.
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null)
                EngineHost.PendingDestroys.Add(go);
        }

        /// <summary>Copies the original's GameObject and its children under the parent.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copy = GameObject.Clone(source, parent, "(Clone)");
            if (original is GameObject)
                return (T)(Object)copy;
            return (T)(Object)copy.Components[source.Components.IndexOf((Component)(Object)original)];
        }

        public static T FindFirstObjectByType<T>() where T : Object => FindObjectsByType<T>(FindObjectsSortMode.None).FirstOrDefault();

        /// <summary>Components of type T on active objects, in creation order.</summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object
        {
            return GameObject.All.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.Components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> Components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            activeSelf = true;
            Attach(new Transform());
            All.Add(this);
            foreach (var type in components)
                AddComponent(type);
        }

        public Transform transform => (Transform)Components[0];

        public bool activeSelf { get; private set; }

        internal bool activeInHierarchy => activeSelf && !Destroyed
            && (transform.Parent == null || transform.Parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            activeSelf = value;
            foreach (var component in Subtree().SelectMany(go => go.Components).ToList())
                component.Refresh();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds a component; a Transform type replaces the object's transform.</summary>
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            // The new transform starts without parent or children, whereas a RectTransform added
            // in Unity keeps the object's place in the hierarchy.
            if (component is Transform transform)
            {
                Components.RemoveAt(0);
                Components.Insert(0, transform);
                transform.gameObject = this;
                return transform;
            }
            Attach(component);
            component.Refresh();
            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            Components.Add(component);
        }

        /// <summary>This object and all its descendants, parents first.</summary>
        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in transform.Children.ToList())
                foreach (var go in child.gameObject.Subtree())
                    yield return go;
        }

        /// <summary>Copies the object and its children; the suffix goes on the top object's name only.</summary>
        internal static GameObject Clone(GameObject source, Transform parent, string suffix)
        {
            var copy = new GameObject(source.name + suffix) { activeSelf = source.activeSelf };
            copy.Components.Clear();
            foreach (var component in source.Components)
                copy.Attach(component.Copy());
            copy.transform.SetParent(parent, false);
            foreach (var child in source.transform.Children)
                Clone(child.gameObject, copy.transform, "");
            foreach (var component in copy.Components)
                component.Refresh();
            return copy;
        }
    }

    public class Component : Object
    {
        private bool _awoken;
        private bool _live;

        internal bool Started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        internal virtual bool IsEnabled => true;

        internal bool IsLive => _live && !Destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.Parent)
                if (t.gameObject.TryGetComponent<T>(out var found))
                    return found;
            return default;
        }

        public T GetComponentInChildren<T>() => gameObject.Subtree().SelectMany(go => go.Components).OfType<T>().FirstOrDefault();

        internal virtual Component Copy()
        {
            // Fields are copied as they are, so a copy's references still point at the source's
            // objects. Unity's Instantiate remaps references inside the copied hierarchy to the
            // copies.
            var copy = (Component)MemberwiseClone();
            copy._awoken = copy._live = copy.Started = false;
            return copy;
        }

        /// <summary>Awake once the object is first active, then OnEnable/OnDisable as it goes live or not.</summary>
        internal void Refresh()
        {
            if (Destroyed || EngineHost.Building)
                return;
            if (!_awoken && gameObject.activeInHierarchy)
            {
                _awoken = true;
                EngineHost.Send(this, "Awake");
            }
            bool live = _awoken && IsEnabled && gameObject.activeInHierarchy;
            if (live == _live)
                return;
            _live = live;
            EngineHost.Send(this, live ? "OnEnable" : "OnDisable");
        }

        internal void Destroy()
        {
            if (_live)
                EngineHost.Send(this, "OnDisable");
            if (_awoken)
                EngineHost.Send(this, "OnDestroy");
            _live = false;
            Destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                Refresh();
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;

        internal override bool IsEnabled => _enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs to the first yield now, then one step a frame after Update.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // This starts even on an inactive object, where Unity refuses and logs an error.
            if (routine.MoveNext())
                EngineHost.Coroutines.Add((this, routine));
        }
    }

    public class Transform : Component
    {
        internal Transform Parent;
        internal List<Transform> Children = new List<Transform>();

        /// <summary>
        /// Position is stored exactly as given, so moving or scaling a parent does not carry its
        /// children along as it does in Unity.
        /// </summary>
        public Vector3 position { get; set; }

        public Quaternion rotation { get; set; }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 localScale { get; set; } = Vector3.one;

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Parent?.Children.Remove(this);
            Parent = parent;
            parent?.Children.Add(this);
        }

        /// <summary>
        /// This matches only a direct child's exact name, while Unity's Find also takes paths such
        /// as "a/b".
        /// </summary>
        public Transform Find(string name) => Children.FirstOrDefault(c => c.name == name);

        internal override Component Copy()
        {
            var copy = (Transform)base.Copy();
            copy.Parent = null;
            copy.Children = new List<Transform>();
            return copy;
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// These are plain stored values that do not update one another, unlike Unity, where
        /// offsets, anchored position and size delta are derived from each other.
        /// </summary>
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; }
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so adding a component does not also add the one it requires, as
        /// Unity's AddComponent does.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }
}
