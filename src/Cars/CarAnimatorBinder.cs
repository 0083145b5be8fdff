using System;
using UnityEngine;

namespace Zaltanix.IdleMarket.Cars
{
    /// <summary>
    /// Sits on the car's visual beside its Animator and turns the clips' animation events and
    /// clicks into actions.
    /// </summary>
    public class CarAnimatorBinder : MonoBehaviour
    {
        public Animator Animator => GetComponent<Animator>();

        public Action OnClicked;
        public Action OnParkInFinished;
        public Action OnParkOutFinished;

        // Animation event of the park-in clips
        private void ParkInFinished()
        {
            OnParkInFinished?.Invoke();
        }

        // Animation event of the park-out clips
        private void ParkOutFinished()
        {
            OnParkOutFinished?.Invoke();
        }

        private void OnMouseDown()
        {
            OnClicked?.Invoke();
        }
    }
}
