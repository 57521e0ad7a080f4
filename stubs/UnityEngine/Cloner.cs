// Instantiate's deep copy, as Unity's serializer copies an object: serialized fields only, references into the copy remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation, bool worldSpace = false)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject root = CloneTree(source, map, false);
            root.name = source.name + "(Clone)";
            if (parent != null)
                root.transform.SetParent(parent, worldSpace);
            if (setPose)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            Engine.Activate(root);
            return (Object)map[original];
        }

        // A copy that stays an asset (a prefab nested in another prefab's data).
        internal static GameObject CloneAsset(GameObject source)
        {
            return CloneTree(source, new Dictionary<object, object>(), true);
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, bool asset)
        {
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CreateTree(source, map, asset, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs)
                CopyFields(p.Key, p.Value, map);
            return root;
        }

        static GameObject CreateTree(GameObject source, Dictionary<object, object> map, bool asset, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name, asset, source.transform is RectTransform);
            copy.activeSelfValue = source.activeSelfValue;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                if (c.destroyed)
                    continue;
                Component nc = c is Transform ? copy.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform))
                    copy.Attach(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CreateTree(child.gameObject, map, asset, pairs);
                cc.transform.parentValue = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] found;
            if (fields.TryGetValue(type, out found))
                return found;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral)
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        continue;
                    if (Serializable(f.FieldType))
                        list.Add(f);
                }
            }
            found = list.ToArray();
            fields[type] = found;
            return found;
        }

        static bool Serializable(Type t)
        {
            // Any struct counts as serializable here, while Unity's serializer takes only structs
            // marked [Serializable] besides its own types.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType)
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object))
                return false;
            if (t.IsArray)
                return Serializable(t.GetElementType());
            // Dictionary fields count as serializable here and are copied, though Unity's
            // serializer skips dictionaries, so Unity's Instantiate leaves them at their initial
            // value.
            if (t.IsGenericType)
                return t.GetGenericArguments().All(Serializable) && (typeof(IList).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t) || t.IsSerializable);
            return t.IsSerializable;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
                f.SetValue(target, CloneValue(f.GetValue(source), map));
        }

        static object CloneValue(object value, Dictionary<object, object> map)
        {
            // A null value stays null here, while Unity's serializer turns a null array, list or
            // serializable class field into an empty array, empty list or new instance; only null
            // Object references stay null there.
            if (value == null)
                return null;
            if (value is Object o)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            // A struct holding references (a [Serializable] struct with a list or an Object) is copied
            // field by field, so its references into the copied hierarchy point at the copies.
            if (value is string || (t.IsValueType && SerializedFields(t).All(f => f.FieldType.IsValueType)))
                return value;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(CloneValue(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IDictionary d)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d)
                    copy[CloneValue(e.Key, map)] = CloneValue(e.Value, map);
                return copy;
            }
            if (value is IList l)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in l)
                    copy.Add(CloneValue(e, map));
                return copy;
            }
            if (!Serializable(t))
                return null;
            // The copy takes the value's runtime type, while Unity's serializer, without
            // [SerializeReference], stores a field by its declared type, so a derived instance
            // comes back as the base type.
            object instance = New(t);
            CopyFields(value, instance, map);
            return instance;
        }

        // A new instance as the serializer makes one: the parameterless constructor where there is one.
        internal static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
