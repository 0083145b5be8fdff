using UnityEngine;

namespace Zaltanix.IdleMarket.Generators
{
    /// <summary>
    /// Serves the shopper who reaches it for its zone's service time.
    /// </summary>
    public class EmployeeController : MonoBehaviour
    {
        [SerializeField]
        private GeneratorController _zone;

        private bool _serving;
        private float _timeLeft;

        public void CustomerArrived()
        {
            _serving = true;
            _timeLeft = _zone.ServiceTime;
        }

        private void Update()
        {
            if (!_serving)
                return;

            _timeLeft -= Time.deltaTime;
            if (_timeLeft <= 0)
            {
                _serving = false;
                _zone.CustomerServed();
            }
        }
    }
}
