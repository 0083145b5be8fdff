/*
 * Walks the shopper to the market's exit transform, then asks the market to remove it once. This
 * happens on the first tick after arrival that falls at least one second after entry.
 */
using UnityEngine;

using Zaltanix.IdleMarket.Market;

namespace Zaltanix.IdleMarket.People
{
	internal class PeopleStateWayToParking : PeopleStateBase
	{
		private bool informed;
		private float timeToWait;

		public PeopleStateWayToParking(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view, market)
		{
		}

		public override void Enter()
		{
			timeToWait = 1f;
			informed = false;

			_model.targetPosition = _marketSystem.GetExitTransform().position;
			_view.MoveToTargetPosition();
		}

		public override void Exit()
		{
			base.Exit();
		}

		public override void Tick(float deltaTime)
		{
			if (timeToWait <= 0 && _view.TargetReached && !informed)
			{
				// Keeps ExitMarket from being called again on later ticks.
				informed = true;
				_marketSystem.ExitMarket(_model.id);
			}
			timeToWait -= deltaTime;
		}
	}
}
