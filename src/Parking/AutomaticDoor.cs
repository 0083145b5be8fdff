/*
 * Opens the door whenever any collider enters its trigger, and Update closes it once _openDuration
 * seconds have passed since the latest opening.
 */
using UnityEngine;

namespace Zaltanix.IdleMarket.Parking
{
    public class AutomaticDoor : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private float _openDuration = 2f;

        private float _lastOpenTime;

        public bool IsOpen { get; private set; }

        public void Open()
        {
            IsOpen = true;
            _lastOpenTime = Time.time;
            _animator.SetBool("IsOpen", true);
        }

        public void Close()
        {
            IsOpen = false;
            _animator.SetBool("IsOpen", false);
        }

        void Update()
        {
            if (!IsOpen)
            {
                return;
            }

            // Each entry restarts the timer: opened at 10 s with the default 2 s, it closes on the
            // first frame at or after 12 s.
            if (Time.time >= _lastOpenTime + _openDuration)
            {
                Close();
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            Open();
        }
    }
}
