/*
 * Makes one car's parking decisions and passes them to its CarMovementView, which performs the
 * motion. EnterParking picks a destination by priority, records the chosen slot index in the
 * shared CarModel, and passes completion callbacks down. When parking ends, the car raises
 * OnParkInSlotFinished and schedules SpawnPerson, which subclasses can override. ForcePark brings
 * a car straight to the end state of its current phase, and goingToParking tracks whether a
 * parking attempt is still in progress.
 */
using Zaltanix.IdleMarket;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Parking;
using DG.Tweening;
using Zaltanix.IdleMarket.VIP;
using zaltanix.corebase;
using System;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Cars
{
    public class CarView : MonoBehaviour, IDisposable
    {
        [Inject]
        protected IGameStaticModel StaticModel { get; private set; }

        public int Id => model.id;
        public Vector3 VisualWorldPoint => _car.VisualWorldPoint;
        public GameObject VisualObject => _car.gameObject;

        public bool IsCarParked => model.TravelPhase == CarMovementView.Phase.Parked ||
            model.TravelPhase == CarMovementView.Phase.ParkedUnderground;

        /// <summary>
        /// Cleared when the car starts leaving, and set once it has driven out and been hidden.
        /// </summary>
        public bool hasArrivedToZone;

        [Inject]
        protected MarketSystem _marketSystem;

        [SerializeField]
        protected CarMovementView _car;

        [Header("Parameters")]
        [SerializeField]
        private float _minClientSpawnTime = 0.1f;
        [SerializeField]
        private float _maxClientSpawnTime = 0.1f;

        // Let other objects listen to events from this one
        public Action<CarView> OnClicked;
        public Action OnParkInSlotFinished;
        public Action OnParkOutOfSlotFinised;

        protected CarModel model;
                
        protected bool goingToParking;

        /// <summary>
        /// Hides the car at the spawn point until SpawnCar shows it. The first child is named
        /// "Car_" plus the model id, the same string CarMovementView.Id produces.
        /// </summary>
        public virtual void Initialize(CarModel model)
        {
            goingToParking = false;
            this.model = model;
            _car.gameObject.SetActive(false);
            _car.transform.position = _marketSystem.parkingController.CarSpawnPoint;

            _car.transform.GetChild(0).name = "Car_" + model.id;

            _car.Initialize(this, model);
            _car.OnClicked = OnClickedEvent;
        }

        /// <summary>
        /// Drops all subscribers, then lets the movement view reset its animator and end any
        /// travel.
        /// </summary>
        public void Dispose()
        {
            OnClicked = null;
            OnParkInSlotFinished = null;
            OnParkOutOfSlotFinised = null;
            _car.Dispose();
        }

        public void RandomizeVisuals()
        {
            _car.RandomizeVisuals();
        }

        public void SetVisuals(CarMovementView.VisualSetup carVisuals)
        {
            _car.SetVisuals(carVisuals);
        }

        /// <summary>
        /// True once SpawnPerson or the end of a drive-by has cleared goingToParking.
        /// </summary>
        public bool IsParkingFinished()
        {
            return !goingToParking;
        }

        public virtual bool EnterParking()
        {
            return TryToEnterParking();
        }

        /// <summary>
        /// A car already waiting in the queue takes a surface slot first, then an underground slot,
        /// and otherwise tries to move up. A new car may take a surface or underground slot only
        /// while nobody is queued, so queued cars get free slots first; otherwise it joins the
        /// queue if a spot is free, or drives by. Only the drive-by returns false. Example: with
        /// one surface slot free and one car queued, a newcomer finds canEnterParking false and
        /// joins the queue.
        /// </summary>
        protected virtual bool TryToEnterParking()
        {
            goingToParking = true;

            ParkingSlot randomAvailableSlot = _marketSystem.parkingController.GetRandomAvailableParkingSlot();
            bool hasParkingSlot = randomAvailableSlot != null;
            bool canEnterParking = hasParkingSlot && !_marketSystem.parkingController.HasCarsInQueue;
            bool canEnterFromUnderGround = _marketSystem.parkingController.HasAvailableUndergroundParkingSlot &&
                !_marketSystem.parkingController.HasCarsInQueue;
            bool canEnterFromQueue = _marketSystem.parkingController.HasAvailableQueueSlot;
            bool isAlreadyInQueue = model.TravelPhase == CarMovementView.Phase.WaitingOnParkingQueue;
            bool ownersAreWaiting = isAlreadyInQueue && hasParkingSlot;
            bool ownersAreWaitingUndeground = isAlreadyInQueue && _marketSystem.parkingController.HasAvailableUndergroundParkingSlot;
            //Car is currently in the parking queue
            if (ownersAreWaiting)
            {
                GoToParkingSlotFromQueue(randomAvailableSlot, model.QueueSlotIndex);
                return true;
            }
            else if (ownersAreWaitingUndeground)
            {
                GoToUndergroundParkingFromQueue(model.QueueSlotIndex);
                return true;
            }
            else if (isAlreadyInQueue)
            {
                TryAdvanceInQueue();
                return true;
            }
            //Car entering the cark park
            else if (canEnterParking)
            {
                GoToParkingSlot(randomAvailableSlot);
                return true;
            }
            else if (canEnterFromUnderGround)
            {
                GoToUndergroundParking();
                return true;
            }
            else if (canEnterFromQueue)
            {
                GoToEntryQueue();
                return true;
            }
            else //Car is not eneralbe to park
            {
                DriveBy();
                return false;
            }
        }

        /// <summary>
        /// Only Parked and ParkedUnderground cars leave; in any other phase only hasArrivedToZone
        /// is cleared.
        /// </summary>
        public virtual void ExitParking()
        {
            hasArrivedToZone = false;
            if (model.TravelPhase == CarMovementView.Phase.Parked)
            {
                _car.LeaveParking(OnLeaveParkingFinished);
            }
            else if (model.TravelPhase == CarMovementView.Phase.ParkedUnderground)
            {
                _car.LeaveParkingFromUndergroundParking(OnLeaveParkingFinished);
            }
        }

        public void SpawnCar()
        {
            _car.gameObject.SetActive(true);
            _car.transform.position = _marketSystem.parkingController.CarSpawnPoint;
        }

        /// <summary>
        /// parkingSlotIndex holds a slot's GlobalIndex for surface parking, -1 for underground, and
        /// -2 for the queue or a drive-by. ForcePark reads it back to find the surface slot.
        /// </summary>
        private void GoToParkingSlot(ParkingSlot slot)
        {
            goingToParking = true;
            _car.GoToParkingSlot(slot, OnCarParkInFinished);
            model.parkingSlotIndex = slot.GlobalIndex;
        }

        /// <summary>
        /// The underground slot is chosen and reserved before the move starts, because the arrival
        /// step reads it from the model.
        /// </summary>
        private void GoToUndergroundParking()
        {
            goingToParking = true;
            model.parkingSlotIndex = -1;
            model.undergroundParkingSlotIndex = _marketSystem.parkingController.GetRandomAvailableUndergroundParkingSlot();
            _marketSystem.parkingController.OnCarStartsGoingToUndergroundSlot(model.undergroundParkingSlotIndex);
            _car.GoToUndergroundParking(OnCarParkUndergroundFinished);
        }

        private void GoToParkingSlotFromQueue(ParkingSlot slot, int queueSlotIndex)
        {
            goingToParking = true;
            _car.GoToParkingSlotFromQueue(slot, queueSlotIndex, OnCarParkInFinished);

            model.parkingSlotIndex = slot.GlobalIndex;
        }

        private void GoToUndergroundParkingFromQueue(int queueSlotIndex)
        {
            goingToParking = true;
            _car.GoToUndergroundParkingFromQueue(queueSlotIndex, OnCarParkUndergroundFinished);
            model.parkingSlotIndex = -1;
            // The underground slot is picked after the move starts; the move's arrival callback
            // reads it from the model. It is reserved at once, so another car cannot take it.
            model.undergroundParkingSlotIndex = _marketSystem.parkingController.GetRandomAvailableUndergroundParkingSlot();
            _marketSystem.parkingController.OnCarStartsGoingToUndergroundSlot(model.undergroundParkingSlotIndex);
        }

        /// <summary>
        /// This path is only reached when TryToEnterParking saw HasAvailableQueueSlot as true.
        /// </summary>
        private void GoToEntryQueue()
        {
            goingToParking = true;
            model.parkingSlotIndex = -2;

            int queueSlotAvailable = _marketSystem.parkingController.GetAvailableQueueSlotIndex();
            _car.GoToParkingQueueSlot(queueSlotAvailable, OnGoToQueueSlotFinished);
        }

        public bool TryAdvanceInQueue()
        {
            goingToParking = true;
            if (_car.TryAdvanceInQueue(OnGoToQueueSlotFinished))
                return true;
            else return false;
        }

        /// <summary>
        /// A car already driving by is not sent again. goingToParking is cleared only when the
        /// drive-by ends.
        /// </summary>
        private void DriveBy()
        {
            if (model.TravelPhase == CarMovementView.Phase.DrivingBy)
                return;

            _car.DriveBy(() =>
            {
                goingToParking = false;
            });
            model.parkingSlotIndex = -2;
        }

        /// <summary>
        /// The event fires at once. SpawnPerson runs inside a one-callback sequence rather than
        /// directly, which lets killing that id cancel a spawn still pending.
        /// </summary>
        public void OnCarParkInFinished()
        {
            OnParkInSlotFinished?.Invoke();

            Sequence sq = DOTween.Sequence();
            sq.SetId("Gameplay"); //Do not remove me, this sequence will be killed on ending the gameplay

            sq.AppendCallback(() =>
            {
                SpawnPerson();
            });

            sq.Play();
        }

        /// <summary>
        /// Does the same as OnCarParkInFinished, for underground arrivals.
        /// </summary>
        private void OnCarParkUndergroundFinished()
        {
            OnParkInSlotFinished?.Invoke();

            Sequence sq = DOTween.Sequence();
            sq.SetId("Gameplay"); //Do not remove me, this sequence will be killed on ending the gameplay

            sq.AppendCallback(() =>
            {
                SpawnPerson();
            });

            sq.Play();
        }

        /// <summary>
        /// The base version marks the car as back in the zone and hides the movement object.
        /// </summary>
        protected virtual void OnLeaveParkingFinished()
        {
            hasArrivedToZone = true;
            _car.gameObject.SetActive(false);
        }

        private void OnGoToQueueSlotFinished()
        {

        }

        /// <summary>
        /// Spawn the visitors when the car enters the market
        /// </summary>
        public virtual void SpawnPerson()
        {
            // The base version only ends the parking attempt, which makes IsParkingFinished return
            // true.
            goingToParking = false;
        }

        /// <summary>
        /// Jumps the car to the end of what it is doing. Surface parking reruns GoToParkingSlot
        /// with no callback to set the slot and path, then calls ParkInstantly. Because that clears
        /// the movement view's stored callback, this method raises OnCarParkInFinished itself.
        /// Leaving cars are teleported out and finished through OnLeaveParkingFinished, and queued
        /// cars are placed on their queue slot. Phases not listed are left unchanged.
        /// </summary>
        public virtual void ForcePark()
        {
            int parkingSlotIndex = model.parkingSlotIndex;
            switch (model.TravelPhase)
            {
                case CarMovementView.Phase.TravelingToParking:
                case CarMovementView.Phase.ParkingIn:

                    ParkingSlot slotObj = _marketSystem.parkingController.GetSlot(parkingSlotIndex);
                    _car.FinishCurrentTravelInstantly();
                    _car.GoToParkingSlot(slotObj);
                    _car.ParkInstantly(slotObj);

                    OnCarParkInFinished();
                    break;

                case CarMovementView.Phase.TravelingToUndergroundParking:

                    _car.FinishCurrentTravelInstantly();
                    _car.GoToUndergroundParking();
                    _car.ParkUndergroundInstantly();

                    OnCarParkInFinished();
                    break;

                // An already parked car is snapped back into its slot with the parked pose.
                case CarMovementView.Phase.Parked:

                    ParkingSlot parkedSlot = _marketSystem.parkingController.GetSlot(parkingSlotIndex);
                    _car.PlaceParkedInSlot(parkedSlot);
                    break;

                case CarMovementView.Phase.ParkingOut:

                    _car.PlaceOutsideParking();
                    OnLeaveParkingFinished();
                    break;

                case CarMovementView.Phase.TravelingOutOfParking:

                    _car.FinishCurrentTravelInstantly();
                    _car.PlaceOutsideParking();
                    OnLeaveParkingFinished();
                    break;

                case CarMovementView.Phase.TravelingToParkingQueue:
                case CarMovementView.Phase.WaitingOnParkingQueue:

                    _car.PlaceWaitingInQueue(model.QueueSlotIndex);
                    break;

                case CarMovementView.Phase.DrivingBy:
                    break;
            }
        }

        /// <summary>
        /// Adds the straight distance from this object to the first point, then the length of each
        /// segment. Example: from (0,0,0) through (3,0,0) and (3,4,0) gives 3 + 4 = 7. An empty
        /// path throws at path[0].
        /// </summary>
        private float CalculateTotalDistance(Vector3[] path)
        {
            float dist = Vector3.Distance(base.transform.position, path[0]);
            for (int i = 0; i < path.Length - 1; i++)
            {
                dist += Vector3.Distance(path[i], path[i + 1]);
            }
            return dist;
        }

        protected void OnClickedEvent()
        {
            OnClicked?.Invoke(this);
        }
    }
}
