// Stand-in for the Unity engine (not rebuilt): Instantiate (the hierarchy and serialized fields cloned, references inside the clone remapped) and the scene's filling of empty serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialized
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The fields Unity would serialize: public or [SerializeField], not static, const, readonly or [NonSerialized].</summary>
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsLiteral
                        && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        public static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(t) && !(t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>));
        }
    }

    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent)
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            if (parent != null) clone.transform.SetParent(parent, false);
            if (clone.activeInHierarchy) Engine.ActivationChanged(clone, true);
            return original is Component ? (Object)map[original] : clone;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name) { blank = source.blank, tag = source.tag, layer = source.layer };
            clone.SetActive(false);
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localScale = source.transform.localScale;
            clone.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                if (copy is Behaviour b && c is Behaviour sb && !sb.enabled) b.enabled = false;
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(clone.transform, false);
            Engine.Register(clone);
            if (source.activeSelf) clone.SetActiveSilently();
            return clone;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Serialized.Fields(from.GetType()))
                f.SetValue(to, CloneValue(f.GetValue(from), map));
        }

        private static object CloneValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object obj) return map.TryGetValue(obj, out object mapped) ? mapped : obj;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CloneValue(item, map));
                return copy;
            }
            // A struct is returned as is, so references inside a [Serializable] struct still point
            // at the original hierarchy. Unity remaps them to the clone.
            if (value.GetType().IsValueType) return value;
            if (Serialized.IsSerializableClass(value.GetType()))
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                return copy;
            }
            // A field holding a class Unity does not serialize, such as a Dictionary, is set to
            // null in the clone here. Unity does not copy such fields, so the clone keeps the
            // value its own field initializer gave.
            return null;
        }
    }

    /// <summary>
    /// Scene stand-in: a component placed by the start gets each empty serialized field filled as a scene would hold it.
    /// A Component or GameObject reference gets a blank child named after the field (a type already being filled higher up
    /// the same chain gets that ancestor); a string "", an array or List empty, a [Serializable] class a new instance.
    /// </summary>
    public static class SceneStandIn
    {
        private static readonly List<Component> chain = new List<Component>();

        public static void Fill(Component component)
        {
            chain.Add(component);
            try { Fill(component, component.transform); }
            finally { chain.RemoveAt(chain.Count - 1); }
        }

        /// <summary>Fills the fields of a component or of a [Serializable] class it holds; blank objects go under owner.</summary>
        private static void Fill(object component, Transform owner)
        {
            foreach (FieldInfo f in Serialized.Fields(component.GetType()))
            {
                object value = f.GetValue(component);
                Type t = f.FieldType;
                if (value is Object o && o) continue;
                if (value != null && !(value is Object)) continue;
                if (t == typeof(string)) f.SetValue(component, "");
                else if (t.IsArray) f.SetValue(component, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(component, Activator.CreateInstance(t));
                else if (t == typeof(GameObject)) f.SetValue(component, BlankChild(owner, f.Name));
                else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                {
                    Component ancestor = chain.LastOrDefault(a => t.IsInstanceOfType(a));
                    if (ancestor != null) f.SetValue(component, ancestor);
                    else if (t == typeof(Transform)) f.SetValue(component, BlankChild(owner, f.Name).transform);
                    else f.SetValue(component, Engine.AddComponent(BlankChild(owner, f.Name), t, true));
                }
                else if (Serialized.IsSerializableClass(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object instance = Activator.CreateInstance(t);
                    f.SetValue(component, instance);
                    Fill(instance, BlankChild(owner, f.Name).transform);
                }
            }
        }

        private static GameObject BlankChild(Transform owner, string name)
        {
            GameObject child = new GameObject(name) { blank = true };
            child.transform.SetParent(owner, false);
            return child;
        }
    }
}
