/*
 * Moves the shopper to the target position set by the controller, and tells the target employee
 * once per entry that the customer has arrived.
 */
using UnityEngine;

using Zaltanix.IdleMarket.Market;

namespace Zaltanix.IdleMarket.People
{
	internal class PeopleStateWayToEmployee : PeopleStateBase
	{
		private bool _informedZone;

		public PeopleStateWayToEmployee(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view, market)
		{
		}

		public override void Enter()
		{
			_informedZone = false;

			// A shopper already standing at the target is reported at once, rather than waiting
			// for a movement to finish.
			if (this._view.IsInTargetPosition())
			{
				Debug.Log(_view.VisualObject + " already arrived!");
				InformArrived();
			}
			else
			{
				_view.MoveToTargetPosition();
			}
		}

		public override void Exit()
		{
			base.Exit();
		}

		public override void Tick(float deltaTime)
		{
			if (_view.TargetReached)
			{
				if (!_informedZone)
				{
					InformArrived();
				}
			}
		}

		private void InformArrived()
		{
			_model.targetEmployee.CustomerArrived();
			_informedZone = true;
		}
	}
}
