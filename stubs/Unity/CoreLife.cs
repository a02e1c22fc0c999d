// Stand-in for Unity (UnityEngine): life-cycle calls (Awake, OnEnable, Start, Update), activation and Destroy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Life-cycle methods are found by name on the whole type chain (private ones too) and cached
    /// per type. Exceptions thrown by them are logged and the host goes on.
    /// </summary>
    internal static class Life
    {
        static Dictionary<(Type, string, bool), MethodInfo> _cache;

        /// <summary>An instance method without parameters (or, if asked, with one int parameter).</summary>
        internal static MethodInfo Find(Type type, string name, bool intArgument = false)
        {
            _cache ??= new Dictionary<(Type, string, bool), MethodInfo>();
            MethodInfo m;
            if (_cache.TryGetValue((type, name, intArgument), out m))
                return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] ps = mi.GetParameters();
                    if (mi.Name == name && !mi.ContainsGenericParameters
                        && (ps.Length == 0 || (intArgument && ps.Length == 1 && ps[0].ParameterType == typeof(int))))
                        m = m == null || ps.Length == 1 ? mi : m;
                }
            }
            return _cache[(type, name, intArgument)] = m;
        }

        internal static object Call(object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            return m == null ? null : Invoke(m, target, null);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (Exception e)
            {
                LogException(e);
                return null;
            }
        }

        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Debug.LogException(e);
        }

        /// <summary>Awake (once) and OnEnable of a component whose object is active in the scene.</summary>
        internal static void Awaken(Component c)
        {
            GameObject go = c._go;
            if (Host.Building || c.destroyed || go is null || !go.IsLive || !go.activeInHierarchy)
                return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (!c.enabledCalled && !c.destroyed && go.activeInHierarchy && !(c is Behaviour b && !b.enabled))
            {
                c.enabledCalled = true;
                Call(c, "OnEnable");
            }
        }

        // OnDisable is not called (nothing here declares it); an Animator starts over.
        static void Disable(Component c)
        {
            c.enabledCalled = false;
            (c as Animator)?.ResetState();
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.enabled)
                Awaken(b);
            else
                Disable(b);
        }

        /// <summary>go's subtree became active (Awake, OnEnable) or inactive (its coroutines end).</summary>
        internal static void ActivityChanged(GameObject go, bool active)
        {
            if (!go.IsLive)
                return;
            foreach (GameObject g in Tree(go, true))
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (active)
                        Awaken(c);
                    else
                        Disable(c);
                }
            }
            if (!active)
                CoroutineRunner.StopDead();
        }

        static List<GameObject> Tree(GameObject go, bool activeOnly, List<GameObject> list = null)
        {
            list ??= new List<GameObject>();
            list.Add(go);
            foreach (Transform child in go.transform._children)
            {
                if (!activeOnly || child._go.activeSelfFlag)
                    Tree(child._go, activeOnly, list);
            }
            return list;
        }

        /// <summary>Destroys now: the object and its children (or the component); their coroutines end.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in Tree(go, false))
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                        c.destroyed = true;
                    RemoveRef(Host.AllObjects, g);
                }
                go.transform.Link(null);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            else
            {
                obj.destroyed = true;
                if (obj is Component c && !(c._go is null))
                    RemoveRef(c._go.components, c);
            }
            CoroutineRunner.StopDead();
        }

        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0)
                list.RemoveAt(i);
        }
    }
}
