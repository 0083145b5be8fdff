/*
 * State for PARKING whose hooks do nothing, so while parked only the view's own tick runs.
 */
using UnityEngine;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;

namespace Zaltanix.IdleMarket.People
{
	internal class PeopleStateParking : PeopleStateBase
	{
		public PeopleStateParking(PeopleModel model, PeopleView view, MarketSystem marketSystem) : base(model, view, marketSystem)
		{
		}

		public override void Enter()
		{
		}

		public override void Exit()
		{
		}

		public override void Tick(float deltaTime)
		{
		}
	}
}
