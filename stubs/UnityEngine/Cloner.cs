// Stands in for Unity: Instantiate's copy of serialized fields, and blank objects for the references a scene leaves empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Assembly engine = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        public static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is not GameObject && original is not Component)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var source = original is Component comp ? comp.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            EngineLoop.loading++;
            GameObject result;
            try
            {
                result = CopyTree(source, map);
                result.name = source.name + "(Clone)";
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component from && from is not Transform) CopyFields(from, pair.Value, map);
                }
                if (parent != null) result.transform.SetParent(parent, worldStays && pos == null);
                if (pos.HasValue)
                {
                    result.transform.position = pos.Value;
                    result.transform.rotation = rot.Value;
                }
            }
            finally
            {
                EngineLoop.loading--;
            }
            EngineLoop.RefreshTree(result);
            return original is Component ? (Object)map[original] : result;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.active = source.active;
            map[source] = go;
            var from = source.transform;
            Transform to = go.transform;
            if (from is RectTransform rect)
            {
                go.components.Remove(to);
                var rt = new RectTransform { gameObject = go, anchorMin = rect.anchorMin, anchorMax = rect.anchorMax, pivot = rect.pivot, sizeDelta = rect.sizeDelta };
                go.components.Insert(0, rt);
                SetTransform(go, rt);
                to = rt;
            }
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[from] = to;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in from.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(to, false);
            }
            return go;
        }

        private static void SetTransform(GameObject go, Transform t) =>
            typeof(GameObject).GetProperty(nameof(GameObject.transform)).SetValue(go, t);

        private static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized) continue;
                    bool ownCode = f.DeclaringType.Assembly != engine;
                    // Backing fields of auto-properties are skipped even when marked [field:
                    // SerializeField], which Unity does serialize.
                    if (ownCode && ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.IsInitOnly)) continue;
                    if (ownCode && f.GetCustomAttribute<CompilerGeneratedAttribute>() != null) continue;
                    list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in Fields(from.GetType()))
            {
                var value = Copy(f.GetValue(from), map, 0, out bool keep);
                if (keep) f.SetValue(to, value);
            }
        }

        private static object Copy(object value, Dictionary<object, object> map, int depth, out bool keep)
        {
            keep = true;
            switch (value)
            {
                case null:
                case string _:
                    return value;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                // Delegates, dictionaries and hash sets are carried into the clone here, with
                // delegate targets inside the copied tree rebound to their copies. Unity does not
                // serialize these types, so its Instantiate does not carry them over.
                case Delegate d:
                    return Delegate.Combine(d.GetInvocationList().Select(x =>
                        x.Target is Object t && map.TryGetValue(t, out var m) ? Delegate.CreateDelegate(x.GetType(), m, x.Method) : x).ToArray());
            }
            var type = value.GetType();
            // Past ten levels the original value is shared rather than copied, whereas Unity's
            // serializer stops at a depth of ten.
            if (type.IsPrimitive || type.IsEnum || depth > 10) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map, depth + 1, out _), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(Copy(item, map, depth + 1, out _));
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(HashSet<>)) return Activator.CreateInstance(type, value);
            if (value is IDictionary dict && type.IsGenericType)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dict) copy[e.Key] = Copy(e.Value, map, depth + 1, out _);
                return copy;
            }
            if (type.IsValueType || type.IsSerializable || type.Assembly == engine)
            {
                if (type.IsValueType && type.Assembly == engine) return value;
                object copy = type.IsValueType ? value : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map);
                return copy;
            }
            keep = false;
            return value;
        }

        /// <summary>
        /// Like Unity, this fills null strings, arrays, Lists and serializable classes in
        /// serialized fields. Unity leaves empty object references null, but here a GameObject or
        /// Component field gets a new child GameObject named after the field, and other engine
        /// object types get a new instance.
        /// </summary>
        public static void FillBlanks(Component owner)
        {
            if (owner.GetType().Assembly == engine) return;
            foreach (var f in Fields(owner.GetType()))
            {
                if (f.DeclaringType.Assembly == engine || f.GetValue(owner) != null) continue;
                if (typeof(Object).IsAssignableFrom(f.FieldType) && f.IsDefined(typeof(Mirror.ReadOnlyAttribute))) continue; // only the code sets it
                var blank = Blank(f.FieldType, f.Name, owner, 0);
                if (blank != null) f.SetValue(owner, blank);
            }
        }

        private static object Blank(Type type, string fieldName, Component owner, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type.IsAbstract || type.IsInterface) return null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (type.Assembly != engine) return null;
                if (type == typeof(GameObject)) return Child(owner, fieldName, null).gameObject;
                if (typeof(Component).IsAssignableFrom(type)) return Child(owner, fieldName, type);
                try
                {
                    return Activator.CreateInstance(type, true);
                }
                catch (MissingMethodException)
                {
                    return null;
                }
            }
            if (type.IsSerializable && !type.IsValueType && depth < 5 && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var instance = Activator.CreateInstance(type);
                foreach (var f in Fields(type))
                {
                    if (f.GetValue(instance) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        var inner = Blank(f.FieldType, f.Name, owner, depth + 1);
                        if (inner != null) f.SetValue(instance, inner);
                    }
                }
                return instance;
            }
            return null;
        }

        private static Component Child(Component owner, string name, Type type)
        {
            var rect = owner.transform is RectTransform || typeof(RectTransform).IsAssignableFrom(type ?? typeof(Transform));
            var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            if (type == null || typeof(Transform).IsAssignableFrom(type)) return go.transform;
            return go.GetComponent(type) ?? go.AddComponent(type);
        }
    }
}
