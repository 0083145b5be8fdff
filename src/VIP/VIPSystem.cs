/*
 * Builds VIP cars and VIP visitors from the gameplay pool and records their ids in two sets.
 * IsVIPCar and IsVIPPerson report an id until RemoveCar or RemovePerson clears it. CreateCar gives
 * a pooled CarVIPView and a new CarModel to the injected factory. CreatePerson builds a
 * PeopleModel flagged as VIP with a money reward and connects it to the market and people systems.
 */
using System.Collections.Generic;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.Pool;
using Zenject;

namespace Zaltanix.IdleMarket.VIP
{
    /// <summary>
    /// Makes VIP cars and visitors, and keeps which ids are VIP.
    /// </summary>
    public class VIPSystem
    {
        /// <summary>
        /// Every visitor made by CreatePerson starts with this amount as accumulatedCash.
        /// </summary>
        public readonly double VIP_MONEY_REWARD = 500;

        [Inject(Id = "gameplay")]
        private GameObjectPool _gameplayPool;
        [Inject]
        private CarVIPController.Factory _carFactory;
        [Inject]
        private MarketSystem _marketSystem;
        [Inject]
        private PeopleSystem _peopleSystem;

        private HashSet<int> _cars = new HashSet<int>();
        private HashSet<int> _people = new HashSet<int>();

        /// <summary>
        /// True only while no VIP car id is recorded, from any CreateCar until the matching
        /// RemoveCar.
        /// </summary>
        public bool CanSpawnVIPCar => _cars.Count == 0;

        public CarVIPController CreateCar(int id)
        {
            CarVIPView view = _gameplayPool.getObject("CarVIPView").GetComponent<CarVIPView>();
            _cars.Add(id);
            return _carFactory.Create(new CarModel(id), view);
        }

        public bool IsVIPCar(int id)
        {
            return _cars.Contains(id);
        }

        public void RemoveCar(int id)
        {
            _cars.Remove(id);
        }

        public PeopleController CreatePerson(int id)
        {
            PeopleVIPView view = _gameplayPool.getObject("PeopleVIPView").GetComponent<PeopleVIPView>();
            PeopleModel model = new PeopleModel
            {
                id = id,
                isVIP = true,
                reward = PeopleModel.RewardType.Money,
                accumulatedCash = VIP_MONEY_REWARD
            };
            // The controller is initialized before its id is recorded as a VIP person.
            PeopleController controller = new PeopleController(_marketSystem, model, view, _peopleSystem, this);
            controller.Initialize();
            _people.Add(id);
            return controller;
        }

        public bool IsVIPPerson(int id)
        {
            return _people.Contains(id);
        }

        public void RemovePerson(int id)
        {
            _people.Remove(id);
        }

        public void ExitMarket(int id)
        {
            _peopleSystem.GoToExit(id);
        }
    }
}
