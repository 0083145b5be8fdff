/*
 * Walks a VIP shopper along a path of market points, pausing half a second at each one. Shoppers
 * with gem rewards use the gems path. Others use the money path and are paid an equal share of
 * their cash at each arrival, so the full amount is paid by the last point. When the path ends, or
 * when it is empty, the VIP system is told that the shopper leaves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.VIP;

namespace Zaltanix.IdleMarket.People
{
	internal class PeopleStateMoveVIP : PeopleStateBase
	{
		private VIPSystem _vipSystem;
		private float waitingTime;
		private int actualPoint;
		private Transform[] points;
		private bool fxShow;

		private PeopleVIPView _vipView
		{
			get { return _view as PeopleVIPView; }
		}

		private double _totalMoneyPerPoint;

		public PeopleStateMoveVIP(PeopleModel model, PeopleView view, MarketSystem market, VIPSystem vipSystem) : base(model, view, market)
		{
			_vipSystem = vipSystem;
		}

		public override void Enter()
		{
			actualPoint = 0;
			if (_model.rewardVIPGems > 0)
			{
				points = _marketSystem.GetVIPGemsPathPoints();
			}
			else
			{
				points = _marketSystem.GetVIPMoneyPathPoints();
				// Example: 100 cash over 4 points pays 25 per point. With no points this quotient
				// is never used, because the branch below pays the whole cash at once.
				_totalMoneyPerPoint = _model.accumulatedCash / points.Length;
			}
			fxShow = false;
			if (!GoToNextPoint())
			{
				Debug.LogError("No points defined in market for VIP path!");
				_marketSystem.AddMoneyAmount(_model.accumulatedCash);
				_vipSystem.ExitMarket(_model.id);
			}
			waitingTime = 0;
		}

		public override void Exit()
		{
			_view.CancelPersonAnimation();
		}

		public override void Tick(float deltaTime)
		{
			// fxShow guards the arrival at each point, so the wait starts and the money is paid once.
			if (!fxShow && _view.TargetReached)
			{
				fxShow = true;
				if (_model.rewardVIPGems <= 0)
				{
					_marketSystem.AddMoneyAmount(_totalMoneyPerPoint);
				}
				_view.StartCoroutine(WaitAndGoNextPoint());
			}
		}

		/// <summary>
		/// Runs on the view's coroutine runner. Clearing fxShow afterwards lets Tick detect arrival
		/// at the next point.
		/// </summary>
		private IEnumerator WaitAndGoNextPoint()
		{
			yield return new WaitForSeconds(.5f);
			if (!GoToNextPoint())
			{
				_vipSystem.ExitMarket(_model.id);
			}
			fxShow = false;
		}

		/// <summary>
		/// actualPoint is the index of the next point to visit. The method returns false once every
		/// point has been used.
		/// </summary>
		protected bool GoToNextPoint()
		{
			if (actualPoint < points.Length)
			{
				_model.targetPosition = points[actualPoint].position;
				_view.MoveToTargetPosition();
				actualPoint++;
				return true;
			}
			return false;
		}
	}
}
