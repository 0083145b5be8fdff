// Stand-in for UnityEngine (behaviours): a component that can be enabled and receives the engine's messages.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        public bool enabled = true;

        // Engine bookkeeping: Awake and Start have been sent.
        internal bool _awoken;
        internal bool _started;

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }
}
