using System;
using System.Collections.Generic;
using UnityEngine;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Checkout;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Parking;
using Zaltanix.IdleMarket.PathFinding;
using Zaltanix.IdleMarket.People;
using Zenject;

namespace Zaltanix.IdleMarket
{
    /// <summary>
    /// Runs the market: spawns cars, bus shoppers and VIP cars, ticks the systems, and keeps the
    /// shoppers inside, the waiting-zone queue and the money.
    /// </summary>
    public class MarketSystem : MonoBehaviour
    {
        public ParkingController parkingController;
        public MarketView View;

        [SerializeField]
        private GeneratorController[] _generators;
        [SerializeField]
        private CheckoutController _checkout;

        [Header("Spawn intervals")]
        [SerializeField]
        private float _carSpawnInterval = 3f;
        [SerializeField]
        private float _busSpawnInterval = 7f;
        [SerializeField]
        private float _vipSpawnInterval = 30f;

        [Inject]
        private CarSystem _carSystem;
        [Inject]
        private PeopleSystem _peopleSystem;

        private PathFindingSystem _pathFindingSystem = new PathFindingSystem();
        private List<PeopleModel> _people = new List<PeopleModel>();
        private List<int> _waitingZoneQueue = new List<int>();
        private float _carTimer;
        private float _busTimer;
        private float _vipTimer;

        public double Money { get; private set; }

        private void Start()
        {
            _pathFindingSystem.Init();
            _carSystem.Init();
            _peopleSystem.Init();
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;

            if (Elapsed(ref _carTimer, _carSpawnInterval, deltaTime))
                _carSystem.CreateNormalCar().EnterParking();

            if (Elapsed(ref _busTimer, _busSpawnInterval, deltaTime))
                _peopleSystem.CreateNormalClient()?.StartFromBus(parkingController.BusStopPoint);

            if (_carSystem.CanSpawnVIPCar && Elapsed(ref _vipTimer, _vipSpawnInterval, deltaTime))
                _carSystem.CreateVipCar().EnterParking();

            _pathFindingSystem.Manage();
            _carSystem.Tick(deltaTime);
            _peopleSystem.Tick(deltaTime);
            _carSystem.ProcessDeletedCars();
            _peopleSystem.ProcessDeletedPeople();
        }

        private void OnDestroy()
        {
            _pathFindingSystem.Dispose();
        }

        private bool Elapsed(ref float timer, float interval, float deltaTime)
        {
            timer += deltaTime;
            if (timer < interval)
                return false;
            timer -= interval;
            return true;
        }

        public List<PeopleModel> GetPeopleList()
        {
            return _people;
        }

        public void EnterToMarket(int id)
        {
            PeopleController people = _peopleSystem.GetControllerFor(id);
            _people.Add(people.GetModel());

            if (people.GetModel().isVIP)
                people.EnterVIPPath();
            else
                _peopleSystem.SetInWaitingZone(id);
        }

        public void RemovePeople(int id)
        {
            _people.RemoveAll(model => model.id == id);
            _waitingZoneQueue.Remove(id);
        }

        public int GetAvaiableZones()
        {
            return _generators.Length;
        }

        public void AddToWaitingZoneQueue(int id)
        {
            if (!_waitingZoneQueue.Contains(id))
                _waitingZoneQueue.Add(id);
        }

        public void RemoveFromWaitingZone(int id)
        {
            _waitingZoneQueue.Remove(id);
        }

        /// <summary>
        /// Takes the first waiting shopper who has not visited the zone yet, or returns -1.
        /// </summary>
        public int TakeClientFromWaitingZone(int zoneId)
        {
            int index = _waitingZoneQueue.FindIndex(waiting => !_peopleSystem.GetControllerFor(waiting).HasVisited(zoneId));
            if (index < 0)
                return -1;
            int id = _waitingZoneQueue[index];
            _waitingZoneQueue.RemoveAt(index);
            return id;
        }

        public void ForceExitWaitingZone(int id)
        {
            _peopleSystem.ForceExitWaiting(id);
        }

        public void ExitMarket(int id)
        {
            _peopleSystem.ExitMarket(id);
        }

        public void AddToCheckoutQueue(int id)
        {
            _checkout.AddToQueue(id);
        }

        public void AddMoneyAmount(double amount)
        {
            Money += amount;
        }

        public Vector3 GetRandomWaitingPosition()
        {
            return View.WaitingPositions[UnityEngine.Random.Range(0, View.WaitingPositions.Length)].position;
        }

        public Vector3 GetRandomCheckoutWaitingPosition()
        {
            return View.CheckoutWaitingPositions[UnityEngine.Random.Range(0, View.CheckoutWaitingPositions.Length)].position;
        }

        public Transform GetExitTransform()
        {
            return View.Exit;
        }

        public Transform[] GetVIPGemsPathPoints()
        {
            return View.VIPGemsPath;
        }

        public Transform[] GetVIPMoneyPathPoints()
        {
            return View.VIPMoneyPath;
        }

        public void RefreshZoneVisuals(string shop)
        {
            foreach (GeneratorController generator in _generators)
                if (generator.Shop == shop)
                    generator.RefreshVisuals();
        }
    }
}
