// Stand-in for the Unity engine, which can't be had here: objects, components, transforms and the
// messages Unity sends to scripts. Only the members that the game's scripts and the host call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool Alive => !destroyed;

        /// <summary>
        /// As in Unity, a destroyed object equals null.
        /// </summary>
        public static bool operator ==(Object a, Object b) =>
            a is null || !a.Alive ? b is null || !b.Alive : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>
        /// Copies the original's object, its components with their field values and its children.
        /// The copy is live: it wakes at once, and Start comes before its first Update.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copy = source.Copy(parent);
            copy.name = source.name + "(Clone)";
            copy.Wake();

            if (original is GameObject) return (T)(Object)copy;
            return (T)(Object)copy.components[source.components.IndexOf((Component)(Object)original)];
        }

        /// <summary>
        /// Destroys a GameObject and its children at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject) GameLoop.destroyed.Add(gameObject);
        }

        public static T[] FindObjectsOfType<T>() => GameLoop.Components<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private readonly bool _asset;

        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        /// <summary>
        /// Stand-in only: an asset (a prefab) stays out of the scene, gets no messages and no
        /// contacts; Instantiate makes live copies of it.
        /// </summary>
        public GameObject(string name, bool asset = false)
        {
            this.name = name;
            _asset = asset;
            transform = AddComponent<Transform>();
            if (!asset) GameLoop.objects.Add(this);
        }

        public bool activeInHierarchy =>
            activeSelf && !_asset && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;

            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (value) Wake();
            else if (wasActive) Sleep();
        }

        /// <summary>
        /// Awake the first time, then OnEnable, for this object and its children once they are
        /// active; a scene's objects only after the whole scene is laid out.
        /// </summary>
        internal void Wake()
        {
            if (!activeInHierarchy || SceneManager.loading) return;

            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    behaviour.Send("Awake");
                }
                if (behaviour.enabled) behaviour.Send("OnEnable");
            }
            foreach (var child in transform.children.ToList()) child.gameObject.Wake();
        }

        private void Sleep()
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                if (behaviour.awoken && behaviour.enabled) behaviour.Send("OnDisable");
            Physics2D.EndContacts(this);
            foreach (var child in transform.children.ToList())
                if (child.gameObject.activeSelf) child.gameObject.Sleep();
        }

        internal void Kill()
        {
            if (destroyed) return;

            if (activeInHierarchy) Sleep();
            transform.parent?.children.Remove(transform);
            Remove();
        }

        internal void Remove()
        {
            destroyed = true;
            GameLoop.objects.Remove(this);
            foreach (var child in transform.children) child.gameObject.Remove();
        }

        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject(name) { layer = layer, activeSelf = activeSelf };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.eulerAngles = transform.eulerAngles;
            copy.transform.localScale = transform.localScale;
            copy.transform.SetParent(parent, false);

            foreach (var component in components.Skip(1)) copy.components.Add(component.CopyTo(copy));
            foreach (var child in transform.children) child.gameObject.Copy(copy.transform);
            return copy;
        }

        internal void Send(string message, object argument)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) behaviour.Send(message, argument);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        internal override bool Alive => !gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            if (copy is MonoBehaviour behaviour) behaviour.awoken = behaviour.started = false;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(System.Type, string), MethodInfo> _messages =
            new Dictionary<(System.Type, string), MethodInfo>();

        internal bool awoken;
        internal bool started;

        public static void print(object message) => Debug.Log(message);

        /// <summary>
        /// Calls the message by name, as Unity does: the first class up from the script's own
        /// that declares it, private or not, wins.
        /// </summary>
        internal void Send(string message, params object[] arguments)
        {
            var key = (GetType(), message);
            if (!_messages.TryGetValue(key, out var method))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (var type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(message, flags);
                _messages[key] = method;
            }
            if (method == null) return;

            var parameters = method.GetParameters().Length == 0 ? null : arguments;
            method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, parameters, null);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition;
        public Vector3 eulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent is null ? value : value - _parent.position;
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        /// <summary>
        /// A child's position follows its parent's; rotation and scale are not passed on.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var world = position;
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
