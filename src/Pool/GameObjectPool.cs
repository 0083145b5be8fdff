/*
 * Reuses game objects by prefab name. getObject pops a stored instance for that name, or
 * instantiates the matching prefab through the Zenject container; either way it activates the
 * object. unloadObject deactivates an instance and pushes it onto its name's stack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Pool
{
    /// <summary>
    /// Hands out instances of its prefabs by name, reusing the ones given back.
    /// </summary>
    public class GameObjectPool : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _prefabs;

        [Inject]
        private DiContainer _container;

        private Dictionary<string, Stack<GameObject>> _unloaded = new Dictionary<string, Stack<GameObject>>();
        /// <summary>
        /// Records only the instances this pool instantiates, so unloadObject on any other object
        /// throws KeyNotFoundException.
        /// </summary>
        private Dictionary<GameObject, string> _prefabNames = new Dictionary<GameObject, string>();

        public GameObject getObject(string name)
        {
            GameObject instance;
            // A name never unloaded has no stack yet, and an empty stack also falls through to a
            // new instance.
            if (_unloaded.TryGetValue(name, out Stack<GameObject> unloaded) && unloaded.Count > 0)
            {
                instance = unloaded.Pop();
            }
            else
            {
                instance = _container.InstantiatePrefab(Array.Find(_prefabs, prefab => prefab.name == name));
                _prefabNames.Add(instance, name);
            }
            instance.SetActive(true);
            return instance;
        }

        public void unloadObject(GameObject instance)
        {
            instance.SetActive(false);
            string name = _prefabNames[instance];
            if (!_unloaded.ContainsKey(name))
                _unloaded.Add(name, new Stack<GameObject>());
            _unloaded[name].Push(instance);
        }
    }
}
