/*
 * Owns every live car, keyed by id, and handles their ids, per-frame ticks and teardown. Normal
 * cars are built here from a pooled CarView and a new CarModel through the factory. VIP cars come
 * from VIPSystem but join the same dictionary and id sequence. Deletion takes two steps: DeleteCar
 * only queues an id, and ProcessDeletedCars later disposes and removes the car, so deleting never
 * changes the dictionary while it is being iterated.
 */
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Pool;
using Zaltanix.IdleMarket.VIP;
using Zaltanix.IdleMarket.Market;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Cars
{
    public class CarSystem : MonoBehaviour
    {
        [Serializable]
        public struct Visuals
        {
            public CarMovementView.VisualSetup[] Cars;
        }

        [Inject(Id = "gameplay")] 
        private GameObjectPool _gameplayPool;

        [Inject]
        private CarController.Factory _carFactory;

        [Inject]
        private CarVIPController.Factory _carVIPFactory;

        [Inject]
        protected VIPSystem VIPSystem { get; private set; }

        [Inject]
        protected MarketSystem MarketSystem { get; private set; }

        /// <summary>
        /// Ids rise and are not reused. Calling Init while cars are still active lets new ids
        /// collide, and Dictionary.Add throws on a duplicate key.
        /// </summary>
        protected int IdCounter { get; private set; }

        // properties

        public int CarsParkedCount
        {
            // Counts cars whose phase is Parked or ParkedUnderground; VIP-parked cars are not
            // included.
            get
            {
                int count = 0;
                foreach (CarController car in _activeCars.Values)
                    if (car.IsCarParked)
                        count++;
                return count;
            }
        }

        public bool CanSpawnVIPCar => VIPSystem.CanSpawnVIPCar;

        public void Init()
        {
            //Init id counter
            IdCounter = 0;
        }

        public CarController CreateNormalCar()
        {
            int id = IdCounter;
            IdCounter++;

            CarModel model = new CarModel(id);
            CarView view = CreateNormalCarView();
            CarController car = _carFactory.Create(model, view);
            _activeCars.Add(model.id, car);

            return car;
        }

        public CarVIPController CreateVipCar()
        {
            int id = IdCounter;
            IdCounter++;

            CarVIPController car = VIPSystem.CreateCar(id);
            _activeCars.Add(car.Model.id, car);

            return car;
        }

        /// <summary>
        /// Holds the ids queued by DeleteCar, and the Contains check keeps each id at most once.
        /// </summary>
        Dictionary<int, CarController> _activeCars = new Dictionary<int, CarController>();
        List<int> _carsToDelete = new List<int>();

        /// <summary>
        /// Forget about this car, and remove event subscriptions
        /// </summary>
        public void DeleteCar(int carId)
        {
            //Car could have been previously marked as deleted
            if (_activeCars.ContainsKey(carId) && !_carsToDelete.Contains(carId))
                _carsToDelete.Add(carId);
        }

        /// <summary>
        /// Delete all active cars
        /// </summary>
        public void DeleteAll()
        {
            //Delete entered cars
            foreach (int carId in _activeCars.Keys)
                DeleteCar(carId);

            // DeleteCar never touches _activeCars, so queueing every key while enumerating Keys is
            // allowed. The actual removal happens here, after the loop.
            ProcessDeletedCars();
        }

        /// <summary>
        /// Actually forget about cars and clen memory
        /// </summary>
        public void ProcessDeletedCars()
        {
            // Drained from the front. The VIP check runs for each id, even one that is already
            // gone from _activeCars.
            while (_carsToDelete.Count > 0)
            {
                int id = _carsToDelete[0];
                if (_activeCars.ContainsKey(id))
                {
                    _activeCars[id].Dispose();
                    _activeCars.Remove(id);
                }
                _carsToDelete.RemoveAt(0);

                if (VIPSystem.IsVIPCar(id))
                    VIPSystem.RemoveCar(id);
            }
        }

        
        public void ParkAllCars()
        {
            foreach (CarController car in _activeCars.Values)
                car.ForcePark();
        }

        /// <summary>
        /// A car deleted during its own tick is only queued, so the dictionary stays unchanged
        /// during this loop.
        /// </summary>
        public void Tick(float deltaTime)
        {
            foreach (CarController car in _activeCars.Values)
                car.Tick(deltaTime);

        }
        
        private CarView CreateNormalCarView()
        {
            CarView carView = _gameplayPool.getObject("CarView").GetComponent<CarView>();
            RandomizeVisuals(carView);
            return carView;
        }

        private CarVIPView CreateVIPCarView()
        {
            CarVIPView carView = _gameplayPool.getObject("CarVIPView").GetComponent<CarVIPView>();
            return carView;
        }

        /// <summary>
        /// The market's visual list takes priority when it has entries; otherwise the car falls
        /// back to its own list. Example: with 4 market entries, Random.Range(0, 4) gives an index
        /// from 0 to 3.
        /// </summary>
        public void RandomizeVisuals(CarView carView)
        {
            Visuals carVisuals = MarketSystem.View.CarVisuals;

            if (carVisuals.Cars != null && carVisuals.Cars.Length > 0)
            {
                int visualIndex = UnityEngine.Random.Range(0, carVisuals.Cars.Length);
                CarMovementView.VisualSetup visSetup = carVisuals.Cars[visualIndex];
                carView.SetVisuals(visSetup);
            }
            else
            {
                carView.RandomizeVisuals();
            }
        }
    }
}
