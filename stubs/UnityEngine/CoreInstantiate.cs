// Stand-in for the Unity engine (UnityEngine): Instantiate's deep copy of an object hierarchy with its components' fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Copies the fields Unity would keep, of every class level, private ones included: values, strings, Object
    // references (remapped to the copies when they point inside the copied hierarchy), arrays and List<T> of
    // those, and [Serializable] classes of the game or stubs (deep). Other fields ([NonSerialized], dictionaries,
    // delegates, other classes) keep the values the copy's own constructor gave them, as in Unity.
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        internal static object Create(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        internal static Object Clone(Object src, bool asset = false)
        {
            if (!src) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = src as GameObject ?? (src as Component)?.go;
            if (root == null)
            {
                var o = (Object)Create(src.GetType());
                CopyFields(src, o, map);
                o.nm = src.nm + "(Clone)";
                return o;
            }
            var objs = new List<GameObject>();
            Make(root.tr, map, objs, asset);
            foreach (KeyValuePair<object, object> pair in map.ToArray()) CopyFields(pair.Key, pair.Value, map);
            GameObject copy = objs[0];
            copy.tr.par = null;
            copy.nm = root.nm + "(Clone)";
            if (!asset) foreach (GameObject g in objs) PlayerLoop.Added(g);
            return (Object)map[src];
        }

        static void Make(Transform t, Dictionary<object, object> map, List<GameObject> objs, bool asset)
        {
            var g = new GameObject(t.go.nm, asset);
            objs.Add(g);
            map[t.go] = g;
            map[t] = g.tr;
            foreach (Component c in t.go.comps)
                if (!(c is Transform))
                {
                    var k = (Component)Create(c.GetType());
                    k.go = g;
                    map[c] = k;
                }
            foreach (Transform k in t.kids) Make(k, map, objs, asset);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map));
        }

        static FieldInfo[] Fields(Type type)
        {
            if (fields.TryGetValue(type, out FieldInfo[] fs)) return fs;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && Copied(f.FieldType)) list.Add(f);
            return fields[type] = list.ToArray();
        }

        /// <summary>
        /// Any value type is copied, even a struct without [Serializable], which Unity's serializer
        /// would not copy.
        /// </summary>
        static bool Copied(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
            (t.IsArray && t.GetArrayRank() == 1 && Copied(t.GetElementType())) ||
            (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copied(t.GetGenericArguments()[0])) ||
            (t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System"));

        static object Copy(object v, Dictionary<object, object> map)
        {
            // Null is kept as null, also for a [Serializable] class field, where Unity's
            // serializer would give the copy a new default instance.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out object m)) return m;
            if (v is Object) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList l)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                map[v] = n;
                foreach (object x in l) n.Add(Copy(x, map));
                return n;
            }
            object o = Create(v.GetType());
            // Registering the copy before its fields keeps two fields that share one object
            // sharing one copy; Unity's serializer gives each field its own.
            map[v] = o;
            CopyFields(v, o, map);
            return o;
        }
    }
}
