// Stand-in for Zenject (installers): a scene script that adds bindings to the scene's container.
using UnityEngine;

namespace Zenject
{
    public abstract class MonoInstaller : MonoBehaviour
    {
        public DiContainer Container;

        public abstract void InstallBindings();
    }
}
