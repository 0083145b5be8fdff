/*
 * Base state with empty Enter, Exit and Tick hooks. The controller uses it unchanged for NONE, and
 * subclasses override only the hooks they need.
 */
using UnityEngine;
using Zaltanix.IdleMarket.Market;

namespace Zaltanix.IdleMarket.People
{
	internal class PeopleStateBase 
	{
		protected PeopleModel _model;
		protected PeopleView _view;
		protected MarketSystem _marketSystem;

		public PeopleStateBase(PeopleModel model, PeopleView view, MarketSystem marketSystem)
		{
			_marketSystem = marketSystem;
			_model = model;
			_view = view;
		}

		public virtual void Exit()
		{
		}

		public virtual void Enter()
		{

		}
		public virtual void Tick(float deltaTime)
		{

		}
	}
}
