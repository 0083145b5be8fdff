/*
 * Holds the changeable data of one shopper that the controller and its state objects read and
 * write: status, earned cash, movement targets, VIP reward settings and visited zones. The
 * car-based properties return fixed defaults when no car is attached.
 */
using UnityEngine;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Checkout;

namespace Zaltanix.IdleMarket.People
{
	public class PeopleModel
	{
		public enum eStatus
		{
			PARKING,
			WAITING,
			WAY_TO_SHOP_QUEUE,
			WAY_TO_EMPLOYEE,
			WAY_TO_CHECKOUT,
			CHECKOUT,
			WAY_TO_PARKING,
			EXIT,
			VIP_PATH,
			NONE,
			LEAVING
		}

		public enum RewardType
		{
			None,
			Money,
			Gems,
			MoneyFromMissingGems
		}

		public int id;
		public eStatus status;
		public double accumulatedCash;

		/// <summary>
		/// -2 marks a shopper without a car, such as one that arrived by bus.
		/// </summary>
		public int parkingSlot
		{
			get
			{
				if (car == null) return -2;
				return car.Model.parkingSlotIndex;
			}
		}

		public bool IsCarParkedUnderground
		{
			get
			{
				if (car == null) return false;
				return car.Model.IsParkingSlotUnderground;
			}
		}

		public bool HasCarParkingSlotAssigned
		{
			get
			{
				if (car == null) return false;
				return car.Model.HasParkingSlot;
			}
		}

		public CarController car;

		internal EmployeeController targetEmployee;
		internal Vector3 targetPosition;
		internal GeneratorController targetZone;
		public float extraTimeForNextWaitInZone;

		public CheckoutController checkoutController;

		public RewardType reward;
		public bool isVIP;
		public int rewardVIPGems;
		public float rewardVIPMoneyMultiplier;

		/// <summary>
		/// Bit mask of visited zone ids combined with OR. totalVisitedZones counts every mark,
		/// repeats included.
		/// </summary>
		public int visitedZonesORed;
		public int totalVisitedZones;
	}
}
