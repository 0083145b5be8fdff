// Stand-in for UnityEngine (objects): named base of scene objects, with Instantiate cloning and scene queries.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T[] FindObjectsOfType<T>()
        {
            var found = new List<T>();
            foreach (GameObject gameObject in Engine.SceneObjects)
            {
                if (!gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in gameObject.Components)
                {
                    if (component is T match)
                    {
                        found.Add(match);
                    }
                }
            }
            return found.ToArray();
        }

        public static GameObject Instantiate(GameObject original)
        {
            var clones = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var components = new List<Component>();
            GameObject clone = CloneHierarchy(original, null, clones, components);
            clone.name = original.name + "(Clone)";
            foreach (Component component in components)
            {
                CopyFields(component, clones[component], clones);
            }
            return clone;
        }

        private static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<object, object> clones, List<Component> components)
        {
            var clone = new GameObject(source.name);
            clone.SetActive(source.activeSelf);
            if (parent != null)
            {
                clone.transform.SetParent(parent);
            }
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.forward = source.transform.forward;
            clones[source] = clone;
            clones[source.transform] = clone.transform;

            foreach (Component component in source.Components)
            {
                if (component is Transform)
                {
                    continue;
                }
                clones[component] = clone.AddComponent(component.GetType());
                components.Add(component);
            }

            for (int i = 0; i < source.transform.childCount; i++)
            {
                CloneHierarchy(source.transform.GetChild(i).gameObject, clone.transform, clones, components);
            }
            return clone;
        }

        // Copies what Unity serializes: public fields and [SerializeField] ones, declared anywhere up the hierarchy.
        private static void CopyFields(object source, object clone, Dictionary<object, object> clones)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type type = source.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    if (field.IsInitOnly || field.IsLiteral)
                    {
                        continue;
                    }
                    // Public fields of any type are copied, including [NonSerialized] ones and
                    // types Unity cannot serialize, such as delegates and dictionaries; in Unity
                    // the clone keeps its own initial values for these.
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeFieldAttribute), false))
                    {
                        continue;
                    }
                    field.SetValue(clone, Remap(field.GetValue(source), clones));
                }
            }
        }

        private static object Remap(object value, Dictionary<object, object> clones)
        {
            // Only arrays of GameObject or Component elements get a new array here; other arrays,
            // lists and serializable class instances stay shared with the source, whereas Unity
            // gives the clone its own copies.
            if (value is Array array && IsSceneReferenceType(array.GetType().GetElementType()))
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), clones), i);
                }
                return copy;
            }
            if (value != null && clones.TryGetValue(value, out object clone))
            {
                return clone;
            }
            return value;
        }

        private static bool IsSceneReferenceType(Type type)
        {
            return typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type);
        }
    }
}
