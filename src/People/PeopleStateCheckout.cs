/*
 * On entry, asks the assigned checkout for this shopper's queue position and walks there.
 * EnterCheckout must set checkoutController first.
 */
using UnityEngine;

using Zaltanix.IdleMarket.Market;

namespace Zaltanix.IdleMarket.People
{
	internal class PeopleStateCheckout : PeopleStateBase
	{

		public PeopleStateCheckout(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view, market)
		{
		}

		public override void Enter()
		{
			_model.targetPosition = _model.checkoutController.GetPositionInQueue(_model.id);
			_view.MoveToTargetPosition();
		}

		public override void Exit()
		{
			base.Exit();
		}
	}
}
