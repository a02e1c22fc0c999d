// Stand-in for Unity (UnityEngine): Object.Instantiate — copies a GameObject tree with its components and field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Each component is made with its constructor (so fields Unity would not serialize keep their
    /// initial values), then its fields are copied from the original: values as they are; arrays,
    /// lists and [Serializable] structs/classes copied; references to objects inside the copied tree
    /// pointed at the copies. Delegates and plain (non-serializable) objects of game scripts are
    /// not copied; the engine's own components keep every other field.
    /// </summary>
    internal static class Cloner
    {
        const int MaxDepth = 10;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original is null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
                return original.ShallowCopy();

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, map, Host.InPrefabScope);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map);
            }
            // Without a parent the copy stands where the original stands; under one it keeps the local values.
            if (parent is null)
                root.transform.localPosition = source.transform.position;
            else
                root.transform.Link(parent);

            if (root.IsLive)
            {
                foreach (object o in map.Values)
                {
                    if (o is GameObject g)
                        Host.AllObjects.Add(g);
                }
                if (root.activeInHierarchy)
                    Life.ActivityChanged(root, true);
            }
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, bool asset)
        {
            GameObject g = GameObject.CreateBare(src.name, asset, src.transform is RectTransform);
            g.activeSelfFlag = src.activeSelfFlag;
            g.transform.CopyLocal(src.transform);
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform)
                    continue;
                Component copy = (Component)Create(c.GetType());
                copy._go = g;
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform._children)
                CopyTree(child.gameObject, map, asset).transform.Link(g.transform);
            return g;
        }

        static object Create(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        static bool InNamespace(Type t, string ns) => t.Namespace != null && t.Namespace.StartsWith(ns, StringComparison.Ordinal);

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engine = InNamespace(t, "UnityEngine");
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    object value;
                    // Every instance field not marked [NonSerialized] is copied, private and
                    // readonly ones included; Unity copies a script's fields only when they are
                    // public or marked [SerializeField], so such a private field would keep the
                    // copy's constructor value there.
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && Copy(f.GetValue(src), map, engine, 0, out value))
                        f.SetValue(dst, value);
                }
            }
        }

        // False: leave the copy's own (constructor) value. "share" keeps what cannot be copied as it is.
        static bool Copy(object v, Dictionary<object, object> map, bool share, int depth, out object result)
        {
            result = v;
            if (v is null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
                return true;
            if (v is Delegate)
                return false;
            if (v is Object o)
            {
                object mapped;
                if (map.TryGetValue(o, out mapped))
                    result = mapped;
                return true;
            }
            Type t = v.GetType();
            if (depth >= MaxDepth)
                return share;
            // Arrays of any rank and nesting are copied here; Unity's serializer skips
            // multidimensional and jagged arrays, so such fields keep the copy's own value there.
            if (v is Array a)
            {
                result = CopyArray(a, map, depth);
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                {
                    object ne;
                    list.Add(Copy(e, map, true, depth + 1, out ne) ? ne : e);
                }
                result = list;
                return true;
            }
            // Any struct is copied field by field, marked [Serializable] or not; Unity copies a
            // script's own struct types only when they are marked [Serializable], and otherwise
            // leaves the copy's own value.
            if (t.IsValueType)
            {
                CopyMembers(v, v, map, depth);
                return true;
            }
            if (share || InNamespace(t, "UnityEngine"))
                return true;
            if (!t.IsDefined(typeof(SerializableAttribute), false) || InNamespace(t, "System"))
                return false;
            result = Create(t);
            CopyMembers(v, result, map, depth);
            return true;
        }

        // The fields of a struct (boxed, copied in place) or of a [Serializable] class.
        static void CopyMembers(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (Type t = src.GetType(); t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    object fv = f.GetValue(src), nv;
                    if (Copy(fv, map, false, depth + 1, out nv))
                        f.SetValue(dst, nv);
                    else if (!ReferenceEquals(src, dst) && !(fv is Delegate))
                        f.SetValue(dst, fv);
                }
            }
        }

        static Array CopyArray(Array a, Dictionary<object, object> map, int depth)
        {
            Array copy = (Array)a.Clone();
            Type et = a.GetType().GetElementType();
            if (et.IsPrimitive || et.IsEnum || et == typeof(string))
                return copy;
            int[] idx = new int[a.Rank];
            for (int n = 0; n < a.Length; n++)
            {
                for (int d = a.Rank - 1, rest = n; d >= 0; rest /= a.GetLength(d), d--)
                    idx[d] = rest % a.GetLength(d);
                object ne;
                if (Copy(a.GetValue(idx), map, true, depth + 1, out ne))
                    copy.SetValue(ne, idx);
            }
            return copy;
        }
    }
}
