/*
 * Drives one shopper by keeping a table of state objects keyed by PeopleModel status, and passes
 * each frame's tick to the last state entered and to the view. Outside callers move the shopper
 * between phases through the Go, Enter and Come methods. Most of these first write targets or
 * references into the shared model and then call EnterStatus, whose Enter hook reads them.
 * Initialize must run before any status change, because EnterStatus looks states up in the table
 * that Initialize builds. The model and view are passed by reference to every state, so the states
 * and this controller share the same target position, cash and visit bits.
 */
using System.Collections.Generic;
using Zenject;
using Zaltanix.IdleMarket.Market;
using UnityEngine;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Checkout;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Model;
using System;
using Zaltanix.IdleMarket.VIP;

namespace Zaltanix.IdleMarket.People
{
	public class PeopleController
	{
		/// <summary>
		/// Zenject factory that builds a controller from a model and a view; the market, people and
		/// VIP systems come from injection.
		/// </summary>
		public class Factory : Factory<PeopleModel, PeopleView, PeopleController>
		{
		}

		public Vector3 WorldPosition { get { return _view.VisualWorldPosition; } }
		public GameObject VisualObject { get { return _view.VisualObject; } }
		/// <summary>
		/// Tells whether the shopper is inside the shopping flow. Parking, walking out, VIP paths
		/// and the idle NONE state count as outside.
		/// </summary>
		public bool IsPurchasingInMarket
		{
			get
			{
				switch (_model.status)
				{
					case PeopleModel.eStatus.PARKING:
					case PeopleModel.eStatus.WAY_TO_PARKING:
					case PeopleModel.eStatus.EXIT:
					case PeopleModel.eStatus.VIP_PATH:
					case PeopleModel.eStatus.NONE:
						return false;

					case PeopleModel.eStatus.WAITING:
					case PeopleModel.eStatus.WAY_TO_CHECKOUT:
					case PeopleModel.eStatus.WAY_TO_EMPLOYEE:
					case PeopleModel.eStatus.CHECKOUT:
					case PeopleModel.eStatus.WAY_TO_SHOP_QUEUE:
						return true;

					// Any status not listed above, such as LEAVING, logs an error and counts as
					// not purchasing.
					default:
						Debug.LogError("IsPurchasingInMarket not defined for the status " + _model.status);
						return false;
				}
			}
		}

		private MarketSystem _marketSystem;
		private PeopleModel _model;
		private PeopleView _view;
		private PeopleSystem _peopleSystem;
		private VIPSystem _vipSystem;

		/// <summary>
		/// One state object per status, built once in Initialize and reused each time that status
		/// is entered again.
		/// </summary>
		private Dictionary<PeopleModel.eStatus, PeopleStateBase> _states;
		/// <summary>
		/// Null until the first EnterStatus, so before then Tick only advances the view.
		/// </summary>
		private PeopleStateBase _lastStatus;

		public PeopleController(MarketSystem marketSystem, PeopleModel model, PeopleView view, PeopleSystem peopleSystem, VIPSystem vipSystem)
		{
			_marketSystem = marketSystem;
			_model = model;
			_view = view;
			_peopleSystem = peopleSystem;
			_vipSystem = vipSystem;
		}

		public void Initialize()
		{
			_states = new Dictionary<PeopleModel.eStatus, PeopleStateBase>()
			{
				{ PeopleModel.eStatus.PARKING, new PeopleStateParking(_model, _view, _marketSystem) },
				{ PeopleModel.eStatus.WAITING, new PeopleStateWaiting(_model, _view, _marketSystem) },
				{ PeopleModel.eStatus.WAY_TO_SHOP_QUEUE, new PeopleStateWayToShop(_model, _view, _marketSystem) },
				{ PeopleModel.eStatus.WAY_TO_EMPLOYEE, new PeopleStateWayToEmployee(_model, _view, _marketSystem) },
				{ PeopleModel.eStatus.WAY_TO_CHECKOUT, new PeopleStateWayToCheckout(_model, _view, _marketSystem) },
				{ PeopleModel.eStatus.CHECKOUT, new PeopleStateCheckout(_model, _view, _marketSystem) },
				{ PeopleModel.eStatus.WAY_TO_PARKING, new PeopleStateWayToParking(_model, _view, _marketSystem) },
				{ PeopleModel.eStatus.EXIT, new PeopleStateExit(_model, _view, _marketSystem, _peopleSystem) },
				{ PeopleModel.eStatus.NONE, new PeopleStateBase(_model, _view, _marketSystem) },
				{ PeopleModel.eStatus.VIP_PATH, new PeopleStateMoveVIP(_model, _view, _marketSystem, _vipSystem) },
			};
			_view.Initialize(_model);
		}

		public void SetExtraTimeInWaitingZone(float extraTimeInWaitingZone)
		{
			_model.extraTimeForNextWaitInZone = extraTimeInWaitingZone;
		}

		/// <summary>
		/// Links the shopper to its car and that car's parking slot before the view spawns the
		/// person.
		/// </summary>
		public void EnablePerson(int parkingSlotIndex, CarController car)
		{
			this._model.car = car;
			car.AssociateWithParkingSlot(parkingSlotIndex);
			_view.SpawnPerson();
		}
		/// <summary>
		/// After the walk to the sidewalk ends, the callback registers the shopper's id with the
		/// market. Entering the market therefore waits on the view's movement.
		/// </summary>
		public void StartFromCar(int parkingSlotIndex, CarController car)
		{
			EnablePerson(parkingSlotIndex, car);

			_view.GoToMarketSidewalk(() =>
			{
				_marketSystem.EnterToMarket(_model.id);
			});
		}

		/// <summary>
		/// Bus arrivals have no car, so the model's car-based properties fall back to their
		/// defaults, for example parkingSlot returns -2.
		/// </summary>
		public void StartFromBus(Vector3 point)
		{
			this._model.car = null;
			_view.SpawnAt(point);
			_view.GoFromBusToMarket(() =>
			{
				_marketSystem.EnterToMarket(_model.id);
			});
		}

		/// <summary>
		/// Shows the angry feedback and then sends the shopper on the way-to-parking path, the same
		/// path GoToExit uses.
		/// </summary>
		public void ExitMarketAngry()
		{
			_view.Angry();
			GoToExit();
		}

		public int GetId()
		{
			return _model.id;
		}

		public bool InCheckoutPosition()
		{
			return _view.TargetReached;
		}

		/// <summary>
		/// zoneId is treated as a bit mask. Example: with visitedZonesORed 5 (bits 1 and 4), zoneId
		/// 4 gives 4 &amp; 5 = 4, so true, and zoneId 2 gives 0, so false.
		/// </summary>
		public bool HasVisited(int zoneId)
		{
			return ((_model.visitedZonesORed & zoneId) > 0);
		}

		public void MarkHasVisited(int zoneId)
		{
			// OR sets the bit, so marking a zone twice keeps it visited; the counter grows on every
			// call.
			_model.visitedZonesORed |= zoneId;
			_model.totalVisitedZones++;
		}


		/// <summary>
		/// Disposes the view, then hands its GameObject back to the caller.
		/// </summary>
		public GameObject Dispose()
		{
			_view.Dispose();
			return _view.gameObject;
		}

		public void Tick(float deltaTime)
		{
			if (_lastStatus != null)
			{
				_lastStatus.Tick(deltaTime);
			}
			if (_view != null)
			{
				_view.Tick(deltaTime);
			}
		}

		public int GetZonesVisited()
		{
			return _model.totalVisitedZones;
		}

		internal void ExitMarket()
		{
			EnterStatus(PeopleModel.eStatus.EXIT);
		}

		internal void GoToExit()
		{
			EnterStatus(PeopleModel.eStatus.WAY_TO_PARKING);
		}

		internal void GoToCheckout()
		{
			EnterStatus(PeopleModel.eStatus.WAY_TO_CHECKOUT);
		}

		public void GoToWaitingZone()
		{
			EnterStatus(PeopleModel.eStatus.WAITING);
		}

		public void EnterParking()
		{
			EnterStatus(PeopleModel.eStatus.PARKING);
		}

		public void EnterNoneState()
		{
			EnterStatus(PeopleModel.eStatus.NONE);
		}

		public void EnterVIPPath()
		{
			EnterStatus(PeopleModel.eStatus.VIP_PATH);
		}

		public double GetValue()
		{
			return _model.accumulatedCash;
		}

		public void EnterCheckout(CheckoutController checkoutController)
		{
			_model.checkoutController = checkoutController;

			EnterStatus(PeopleModel.eStatus.CHECKOUT);
		}

		public void SetPositionTarget(Vector3 targetPosition)
		{
			_model.targetPosition = targetPosition;
			_view.MoveToTargetPosition();
		}

		public PeopleModel GetModel()
		{
			return _model;
		}

		/// <summary>
		/// The employee and target must be in the model before EnterStatus, because the
		/// WAY_TO_EMPLOYEE state reads them in Enter.
		/// </summary>
		public void ComeToEmployee(EmployeeController employeeController, Vector3 generatorPosition)
		{
			_model.targetEmployee = employeeController;
			_model.targetPosition = generatorPosition;

			EnterStatus(PeopleModel.eStatus.WAY_TO_EMPLOYEE);
		}

		/// <summary>
		/// Places the shopper at the generator at once instead of walking there. The state entered
		/// afterwards finds the view already in place and reports arrival right away.
		/// </summary>
		public void SetOnEmployee(EmployeeController employeeController, Vector3 generatorPosition)
		{
			_model.targetEmployee = employeeController;
			_model.targetPosition = generatorPosition;

			// Flattening y before normalizing keeps the facing horizontal when the generator sits
			// higher or lower than the shopper.
			var dir = generatorPosition - _view.transform.position;
			dir.y = 0;
			dir.Normalize();

			_view.transform.forward = dir;
			_view.TeleportToPosition(generatorPosition);
			EnterStatus(PeopleModel.eStatus.WAY_TO_EMPLOYEE);
		}

		/// <summary>
		/// Teleports and then starts movement toward the same point, so the view's target logic
		/// runs for the new position.
		/// </summary>
		public void SetOnCheckout(Vector3 generatorPosition)
		{
			_model.targetPosition = generatorPosition;
			_view.TeleportToPosition(generatorPosition);
			_view.MoveToTargetPosition();
		}

		public void ComeToShop(GeneratorController generator, Vector3 queuePosition)
		{
			_model.targetPosition = queuePosition;
			_model.targetZone = generator;

			EnterStatus(PeopleModel.eStatus.WAY_TO_SHOP_QUEUE);
		}

		/// <summary>
		/// True only while walking to a shop queue and after the WayToShop state has seen the
		/// shopper reach its target. The flag is reset on each entry to that state.
		/// </summary>
		public bool IsArrivedToShopQueue()
		{
			return  _model.status == PeopleModel.eStatus.WAY_TO_SHOP_QUEUE && ((PeopleStateWayToShop)_states[PeopleModel.eStatus.WAY_TO_SHOP_QUEUE]).informedZone;
		}

		public void AddValue(double v)
		{
			_model.accumulatedCash += v;
		}

		/// <summary>
		/// Always calls Exit on the old state before Enter on the new one, even when re-entering
		/// the same status, which restarts that state. The dictionary indexer throws for any status
		/// that Initialize did not register.
		/// </summary>
		protected void EnterStatus(PeopleModel.eStatus newStatus)
		{
			if (_lastStatus != null)
			{
				_lastStatus.Exit();
			}
			_model.status = newStatus;
			_lastStatus = _states[_model.status];
			_lastStatus.Enter();
		}

		public void ExitFromZone()
		{
			EnterStatus(PeopleModel.eStatus.WAITING);
		}

		public void PayInCheckout(double money)
		{
			_view.ShowPayInCheckoutFeedback(money);
		}

		public void GoToCheckoutAngry()
		{
			_view.ShowGoToCheckoutAngry();
		}

		/// <summary>
		/// Moves the view straight to the stored target position, then restarts movement there.
		/// </summary>
		public void TeleportToWaitZone()
		{
			_view.TeleportToPosition(_model.targetPosition);
			_view.MoveToTargetPosition();
		}
	}
}
