// Stand-in for Zenject (scene context): runs the installers and injects the scene, as Zenject does when a scene loads.
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        public void Run()
        {
            Container = new DiContainer();
            foreach (MonoInstaller installer in Installers)
            {
                installer.Container = Container;
                installer.InstallBindings();
            }
            foreach (GameObject gameObject in Engine.SceneObjects.ToArray())
            {
                if (!gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in gameObject.Components.ToArray())
                {
                    Container.Inject(component);
                }
            }
        }
    }
}
