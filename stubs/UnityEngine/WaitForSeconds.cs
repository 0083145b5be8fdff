// Stand-in for UnityEngine (coroutines): a yield instruction that waits the given seconds of game time.
namespace UnityEngine
{
    public class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }
}
