// Stand-in for the Unity engine's Instantiate: clones a hierarchy with its components, tags,
// layers and serialized field values (public or [SerializeField] fields of scripts; every field of
// the stand-in engine and NGUI components). References to objects inside the original point at
// the clone's own objects; other references are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            GameObject root = CloneTree(sourceRoot, null, map);
            root.name = sourceRoot.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            }
            if (position.HasValue)
                root.transform.position = position.Value;
            if (rotation.HasValue)
                root.transform.rotation = rotation.Value;
            Engine.WakeHierarchy(root);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelfState = source.activeSelfState;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            foreach (Component c in source.components)
            {
                if (c.destroyed)
                    continue;
                map[c] = copy.AddComponentSilently(c.GetType());
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral)
                        continue;
                    if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        continue;
                    object value;
                    if (TryClone(f.FieldType, f.GetValue(source), map, 0, out value))
                        f.SetValue(target, value);
                }
            }
        }

        private static bool TryClone(Type type, object value, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (value == null)
                return true;
            if (value is Object obj)
            {
                Object mapped;
                if (map.TryGetValue(obj, out mapped))
                    result = mapped;
                return true;
            }
            Type valueType = value.GetType();
            // A struct is kept as it is, so a reference to an object held inside a struct field
            // still points at the original's object; Unity instead maps such references to the
            // clone's own objects, as it does for any other serialized field.
            if (valueType.IsPrimitive || valueType.IsEnum || value is string || valueType.IsValueType)
                return true;
            if (depth > 8 || value is Delegate)
                return false;
            if (value is Array array)
            {
                Type element = valueType.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    if (TryClone(element, array.GetValue(i), map, depth + 1, out item))
                        copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            if (valueType.IsGenericType && valueType.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = valueType.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(valueType);
                // An entry that cannot be copied goes into the new list as the original's own
                // reference, so both lists share it. Unity does not serialize a List of a type it
                // cannot serialize, and leaves that field as the new component initializes it.
                foreach (object entry in (IList)value)
                {
                    object item;
                    TryClone(element, entry, map, depth + 1, out item);
                    copy.Add(item);
                }
                result = copy;
                return true;
            }
            if (valueType.IsDefined(typeof(SerializableAttribute), false) && valueType.Namespace != "System")
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(valueType);
                ConstructorInfo ctor = valueType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor != null)
                    copy = ctor.Invoke(null);
                for (Type t = valueType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsNotSerialized || f.IsLiteral || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)))
                            continue;
                        object item;
                        if (TryClone(f.FieldType, f.GetValue(value), map, depth + 1, out item))
                            f.SetValue(copy, item);
                    }
                }
                result = copy;
                return true;
            }
            return false;
        }

        private sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }
}
