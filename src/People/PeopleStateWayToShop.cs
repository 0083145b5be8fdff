/*
 * Moves the shopper to the queue position set by ComeToShop and sets informedZone on arrival. The
 * controller's IsArrivedToShopQueue polls this flag, which each Enter resets.
 */
using UnityEngine;

using Zaltanix.IdleMarket.Market;

namespace Zaltanix.IdleMarket.People
{
	internal class PeopleStateWayToShop : PeopleStateBase
	{
		public bool informedZone;

		public PeopleStateWayToShop(PeopleModel model, PeopleView view, MarketSystem market) : base(model, view, market)
		{
		}

		public override void Enter()
		{
			informedZone = false;
			_view.MoveToTargetPosition();
		}

		public override void Exit()
		{
			base.Exit();
		}

		public override void Tick(float deltaTime)
		{
			if (_view.TargetReached)
			{
				if (!informedZone)
				{
					informedZone = true;
				}
			}
		}
	}
}
