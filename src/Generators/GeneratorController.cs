using UnityEngine;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.PremiumResearch;
using Zenject;

namespace Zaltanix.IdleMarket.Generators
{
    /// <summary>
    /// A shop zone: takes one waiting shopper at a time, sends it through the queue point to the
    /// employee, and charges its price once served.
    /// </summary>
    public class GeneratorController : MonoBehaviour
    {
        /// <summary>
        /// One bit, so that a shopper's visited zones can be ORed together.
        /// </summary>
        [SerializeField]
        private int _zoneId = 1;
        [SerializeField]
        private string _shop;
        [SerializeField]
        private double _price = 10;
        [SerializeField]
        private float _baseServiceTime = 2f;
        [SerializeField]
        private Transform _queuePoint;
        [SerializeField]
        private EmployeeController _employee;

        [Inject]
        private MarketSystem _marketSystem;
        [Inject]
        private PeopleSystem _peopleSystem;
        [Inject]
        private PremiumResearchRuntimeModel _research;

        private int _customerId = -1;
        private bool _sentToEmployee;

        public string Shop => _shop;
        public float ServiceTime { get; private set; }

        private void Start()
        {
            RefreshVisuals();
        }

        private void Update()
        {
            PeopleController customer = _peopleSystem.GetControllerFor(_customerId);
            if (customer == null)
            {
                // No customer, or it was deleted: take the next one.
                _customerId = _marketSystem.TakeClientFromWaitingZone(_zoneId);
                _sentToEmployee = false;
                _peopleSystem.GetControllerFor(_customerId)?.ComeToShop(this, _queuePoint.position);
            }
            else if (!_sentToEmployee && customer.IsArrivedToShopQueue())
            {
                _sentToEmployee = true;
                customer.ComeToEmployee(_employee, _employee.transform.position);
            }
        }

        public void CustomerServed()
        {
            PeopleController customer = _peopleSystem.GetControllerFor(_customerId);
            if (customer == null)
                return;
            customer.AddValue(_price);
            customer.MarkHasVisited(_zoneId);
            _peopleSystem.SetInWaitingZone(_customerId);
            _customerId = -1;
        }

        public void RefreshVisuals()
        {
            ServiceTime = _baseServiceTime;
            if (_research.shopSpeedMultiplier.TryGetValue(_shop, out double multiplier))
                ServiceTime = (float)(_baseServiceTime * multiplier);
        }
    }
}
