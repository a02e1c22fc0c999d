// Stand-in for Unity (UnityEngine): Object, Component, Behaviour, MonoBehaviour, ScriptableObject, GameObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns. A destroyed object compares equal to null, as in Unity.</summary>
    public class Object
    {
        string _name = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public HideFlags hideFlags { get; set; }

        static bool IsDead(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object x, Object y) => IsDead(x) || IsDead(y) ? IsDead(x) && IsDead(y) : ReferenceEquals(x, y);

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object o) => !IsDead(o);

        public override bool Equals(object other) => other is null ? destroyed : other is Object o && this == o;

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        /// <summary>Copies a GameObject tree (or a component's object and returns the copy's component).</summary>
        public static Object Instantiate(Object original, Transform parent = null) => Cloner.Instantiate(original, parent);

        public static T Instantiate<T>(T original, Transform parent = null) where T : Object => (T)Cloner.Instantiate(original, parent);

        /// <summary>Takes effect at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!(obj is null))
                Host.PendingDestroy.Add(obj);
        }

        /// <summary>Keeps the (root) object of a GameObject or component across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!(go is null))
                go.Root.dontDestroy = true;
        }

        /// <summary>Active scene objects (or their components) of type T.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.AllObjects.Where(g => g.IsLive && g.activeInHierarchy)
                .SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject _go;
        // Life-cycle state (never copied by Instantiate).
        internal bool awoken, started, enabledCalled;

        public GameObject gameObject => _go;

        public Transform transform => _go?.transform;

        public override string name
        {
            get { return _go is null ? base.name : _go.name; }
            set
            {
                if (_go is null)
                    base.name = value;
                else
                    _go.name = value;
            }
        }

        public T GetComponent<T>() => _go is null ? default(T) : _go.GetComponent<T>();

        public Component GetComponent(Type type) => _go?.GetComponent(type);

        public T[] GetComponents<T>() => _go is null ? new T[0] : _go.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => _go is null ? default(T) : _go.GetComponentInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                Life.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine at once up to its first yield; the host resumes it on later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => CoroutineRunner.Start(this, routine);

        public void StopCoroutine(Coroutine routine) => CoroutineRunner.StopWhere(co => ReferenceEquals(co, routine));

        public void StopCoroutine(IEnumerator routine) => CoroutineRunner.StopWhere(co => ReferenceEquals(co.owner, this) && ReferenceEquals(co.routine, routine));

    }

    public class ScriptableObject : Object
    {
        /// <summary>Awake (and OnEnable) run at once.</summary>
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T so = (T)Activator.CreateInstance(typeof(T), true);
            Life.Call(so, "Awake");
            Life.Call(so, "OnEnable");
            return so;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true, isAsset, dontDestroy;
        Transform _transform;

        /// <summary>Listing typeof(RectTransform) gives the object a RectTransform.</summary>
        public GameObject(string name, params Type[] components)
            : this(name, Host.InPrefabScope, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            if (!isAsset)
                Host.AllObjects.Add(this);
            foreach (Type t in components)
                AddComponent(t);
        }

        // A bare object (for Instantiate): not registered, only its transform.
        GameObject(string name, bool asset, bool rect)
        {
            this.name = name;
            isAsset = asset;
            SetTransform(rect ? new RectTransform() : new Transform());
        }

        internal static GameObject CreateBare(string name, bool asset, bool rect) => new GameObject(name, asset, rect);

        void SetTransform(Transform t)
        {
            t._go = this;
            _transform = t;
            if (components.Count == 0)
                components.Add(t);
            else
                components[0] = t;
        }

        public Transform transform => _transform;

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy => activeSelfFlag && (_transform._parent is null || _transform._parent._go.activeInHierarchy);

        internal GameObject Root => _transform._parent is null ? this : _transform._parent._go.Root;

        /// <summary>In the scene (not a prefab asset) and not destroyed.</summary>
        internal bool IsLive => !destroyed && !Root.isAsset;

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
                return;
            bool before = activeInHierarchy;
            activeSelfFlag = value;
            if (before != activeInHierarchy)
                Life.ActivityChanged(this, !before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Awake (and OnEnable) run at once on an active scene object, except while a scene is built.</summary>
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(_transform is RectTransform))
                {
                    RectTransform rt = new RectTransform();
                    rt.TakeOver(_transform);
                    SetTransform(rt);
                }
                return _transform;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c._go = this;
            components.Add(c);
            Life.Awaken(c);
            return c;
        }

        /// <summary>The first component assignable to T (the transform included).</summary>
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>Depth first, self included; inactive objects only when asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
                return default(T);
            foreach (T own in components.OfType<T>())
                return own;
            foreach (Transform child in _transform._children)
            {
                T found = child._go.GetComponentInChildren<T>(includeInactive);
                if (!(found is null))
                    return found;
            }
            return default(T);
        }

        /// <summary>An active scene object by name.</summary>
        public static GameObject Find(string name) => Host.AllObjects.Find(g => g.IsLive && g.activeInHierarchy && g.name == name);
    }
}
