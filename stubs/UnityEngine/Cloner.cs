// Stand-in for Unity's Instantiate: copies a whole hierarchy with its components' field values,
// pointing every reference into the original at its copy, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            GameObject sourceRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(sourceRoot, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component source && !(source is Transform))
                    CopyFields(source, (Component)pair.Value, map);
            copy.name = sourceRoot.name + "(Clone)";
            if (copy.activeInHierarchy)
                Lifecycle.HierarchyActiveChanged(copy, true);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            if (!source.activeSelf)
                copy.SetActive(false);
            map[source] = copy;
            if (source.transform is RectTransform)
                copy.AddComponent<RectTransform>();
            Transform t = copy.transform;
            map[source.transform] = t;
            if (parent != null)
                t.SetParent(parent, false);
            // Position and scale are copied as local values and rotation as a world value. The
            // root copy has no parent, so a source with a parent lands at its local position in
            // world space, whereas Unity's Instantiate keeps the original's world position.
            t.localPosition = source.transform.localPosition;
            t.localScale = source.transform.localScale;
            t.rotation = source.transform.rotation;
            foreach (Component component in source.components)
            {
                if (component is Transform)
                    continue;
                var clone = (Component)Activator.CreateInstance(component.GetType());
                copy.AttachComponent(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, t, map);
            return copy;
        }

        /// <summary>
        /// Copies what Unity serializes: the public fields of scripts, and every
        /// field of the engine's own components.
        /// </summary>
        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            bool engineType = source.GetType().Assembly == typeof(Object).Assembly;
            for (Type type = source.GetType(); type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private script fields are not copied here, even with SerializeField, which
                    // Unity copies. Public fields marked NonSerialized are copied here, which
                    // Unity skips.
                    if (engineType || field.IsPublic)
                        field.SetValue(target, CopyValue(field.GetValue(source), map));
                }
            }
            if (source is Behaviour b)
                ((Behaviour)target).SetEnabledSilently(b.enabled);
        }

        /// <summary>
        /// As the inspector does for a script: empty strings, arrays and lists, and a new
        /// instance of each serializable class, where its fields hold none.
        /// </summary>
        internal static void FillSerializedDefaults(Component component)
        {
            if (!(component is MonoBehaviour))
                return;
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = field.FieldType;
                if (field.GetValue(component) != null || typeof(Object).IsAssignableFrom(type) || field.IsDefined(typeof(NonSerializedAttribute)))
                    continue;
                if (type == typeof(string))
                    field.SetValue(component, "");
                else if (type.IsArray)
                    field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                else if ((type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) || (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false)))
                    field.SetValue(component, Activator.CreateInstance(type));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            if (value is Object obj)
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            if (value.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(value.GetType());
                foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    field.SetValue(copy, CopyValue(field.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }
}
