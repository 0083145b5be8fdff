/*
 * Walks the shopper to a random checkout waiting spot and adds it to the checkout queue once, no
 * sooner than about one second after entry.
 */
using UnityEngine;

using Zaltanix.IdleMarket.Market;

namespace Zaltanix.IdleMarket.People
{
	internal class PeopleStateWayToCheckout : PeopleStateBase
	{
		private bool informed;
		private float timeToWait;

		public PeopleStateWayToCheckout(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view, market)
		{
		}

		public override void Enter()
		{
			timeToWait = 1f;
			informed = false;

			_model.targetPosition = _marketSystem.GetRandomCheckoutWaitingPosition();
			_view.MoveToTargetPosition();
		}

		public override void Exit()
		{
			base.Exit();
		}

		public override void Tick(float deltaTime)
		{
			// The shopper must have both reached the spot and passed the one-second delay. The
			// informed flag stops it from being queued twice.
			if(timeToWait <= 0 && _view.TargetReached && !informed)
			{
				informed = true;
				_marketSystem.AddToCheckoutQueue(_model.id);
			}
			timeToWait -= deltaTime;
		}
	}
}
