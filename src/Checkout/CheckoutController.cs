using System.Collections.Generic;
using UnityEngine;
using Zaltanix.IdleMarket.People;
using Zenject;

namespace Zaltanix.IdleMarket.Checkout
{
    /// <summary>
    /// The checkout queue: the first shopper pays its value once in place, the rest move up.
    /// </summary>
    public class CheckoutController : MonoBehaviour
    {
        [SerializeField]
        private Transform _queueStart;
        [SerializeField]
        private Vector3 _queueStep = new Vector3(0f, 0f, -1f);
        [SerializeField]
        private float _payTime = 1f;

        [Inject]
        private MarketSystem _marketSystem;
        [Inject]
        private PeopleSystem _peopleSystem;

        private List<int> _queue = new List<int>();
        private float _payTimer;

        public void AddToQueue(int id)
        {
            _queue.Add(id);
            _peopleSystem.GetControllerFor(id).EnterCheckout(this);
        }

        public Vector3 GetPositionInQueue(int id)
        {
            return _queueStart.position + _queueStep * _queue.IndexOf(id);
        }

        private void Update()
        {
            // Shoppers deleted while queuing leave the queue.
            _queue.RemoveAll(id => _peopleSystem.GetControllerFor(id) == null);
            if (_queue.Count == 0)
                return;

            PeopleController first = _peopleSystem.GetControllerFor(_queue[0]);
            if (!first.InCheckoutPosition())
                return;

            _payTimer += Time.deltaTime;
            if (_payTimer < _payTime)
                return;

            _payTimer = 0f;
            _queue.RemoveAt(0);
            _marketSystem.AddMoneyAmount(first.GetValue());
            _peopleSystem.PayInCheckout(first.GetId());
            first.GoToExit();

            foreach (int id in _queue)
                _peopleSystem.GetControllerFor(id).SetPositionTarget(GetPositionInQueue(id));
        }
    }
}
