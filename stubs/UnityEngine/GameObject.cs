// Stand-in for UnityEngine (scene objects): a named, activatable holder of components in the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        private bool _activeSelf = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.SceneObjects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal List<Component> Components => _components;

        public void SetActive(bool value)
        {
            // Unlike Unity, this sends no OnEnable or OnDisable message.
            _activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            _components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in _components)
            {
                if (component is T match)
                {
                    return match;
                }
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null)
        {
            // A message that no component handles is dropped silently here; Unity's default
            // RequireReceiver option logs an error instead.
            foreach (Component component in _components.ToArray())
            {
                Engine.SendTo(component, methodName, value);
            }
        }
    }
}
