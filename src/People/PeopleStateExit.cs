/*
 * Sends the shopper out of the market. Once the view reports arrival, it returns the person to its
 * car, if there is one, and asks the people system to delete it.
 */
using UnityEngine;

using Zaltanix.IdleMarket.Market;

namespace Zaltanix.IdleMarket.People
{
	internal class PeopleStateExit : PeopleStateBase
	{
		private PeopleSystem _peopleSystem;
		/// <summary>
		/// Makes the return to the car and the delete happen once, even if Tick runs again after
		/// arrival.
		/// </summary>
		private bool readyToDelete;

		public PeopleStateExit(PeopleModel model, PeopleView view, MarketSystem market, PeopleSystem peopleSystem) : base(model, view, market)
		{
			_peopleSystem = peopleSystem;
		}

		public override void Enter()
		{
			readyToDelete = false;

			_view.ExitMarket();
		}

		public override void Tick(float deltaTime)
		{
			if (_view.hasArrivedToZone)
			{
				if (!readyToDelete)
				{
					if (_model.car != null)
					{
						_model.car.OnePeopleReturned();
					}
					readyToDelete = true;
					_peopleSystem.DeletePeople(_model.id);
				}
			}
		}
	}
}
