/*
 * Keeps the shopper wandering between random waiting positions, and asks the market to force it
 * out once it has waited too long.
 */
using UnityEngine;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;

namespace Zaltanix.IdleMarket.People
{
	internal class PeopleStateWaiting : PeopleStateBase
	{
		private float waitingTime;

		public PeopleStateWaiting(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view, market)
		{
		}

		public override void Enter()
		{
			_model.targetPosition = _marketSystem.GetRandomWaitingPosition();
			_view.MoveToTargetPosition();
			waitingTime = 0;
		}

		public override void Exit()
		{
			// The extra time applies to one stay only, so leaving the zone clears it.
			_model.extraTimeForNextWaitInZone = 0f;
			_view.CancelPersonAnimation();
		}

		public override void Tick(float deltaTime)
		{
			waitingTime += deltaTime;
			// Example: a limit of 10 with an extra time of 5 forces the exit on the first tick
			// past 15 seconds.
			if (waitingTime > MarketConfigurationStaticModel.maxTimeInWaitingZone + _model.extraTimeForNextWaitInZone)
			{
				_marketSystem.ForceExitWaitingZone(_model.id);
			}
			if (_view.TargetReached)
			{
				// Choosing a new spot at each arrival keeps the shopper moving while it waits.
				_model.targetPosition = _marketSystem.GetRandomWaitingPosition();
				_view.MoveToTargetPosition();
			}
		}
	}
}
