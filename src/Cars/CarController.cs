using System;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.Pool;
using Zenject;

namespace Zaltanix.IdleMarket.Cars
{
    /// <summary>
    /// Drives one car: sends it into the parking, lets its shopper out, sends it off when the
    /// shopper is back and hands it to CarSystem for deletion once it has gone.
    /// </summary>
    public class CarController : IDisposable
    {
        public class Factory : Factory<CarModel, CarView, CarController>
        {
        }

        [Inject]
        private CarSystem _carSystem;

        [Inject]
        protected PeopleSystem _peopleSystem;

        [Inject(Id = "gameplay")]
        private GameObjectPool _gameplayPool;

        protected CarView _view;

        private int _peopleOutside;
        private bool _exitingParking;

        public CarModel Model { get; private set; }

        public bool IsCarParked => _view.IsCarParked;

        public CarController(CarModel model, CarView view)
        {
            Model = model;
            _view = view;
            _view.Initialize(model);
            _view.OnParkInSlotFinished += OnParkInSlotFinished;
        }

        public void EnterParking()
        {
            _view.SpawnCar();
            _view.EnterParking();
        }

        public void Tick(float deltaTime)
        {
            bool drivenBy = Model.parkingSlotIndex == -2 && Model.TravelPhase == CarMovementView.Phase.None &&
                _view.IsParkingFinished();

            if (Model.TravelPhase == CarMovementView.Phase.WaitingOnParkingQueue)
                _view.EnterParking();
            else if ((_exitingParking && _view.hasArrivedToZone) || drivenBy)
                _carSystem.DeleteCar(Model.id);
        }

        public void ForcePark()
        {
            _view.ForcePark();
        }

        public void Dispose()
        {
            _view.Dispose();
            _gameplayPool.unloadObject(_view.gameObject);
        }

        public void AssociateWithParkingSlot(int parkingSlotIndex)
        {
            Model.parkingSlotIndex = parkingSlotIndex;
        }

        public void OnePeopleReturned()
        {
            _peopleOutside--;
            if (_peopleOutside <= 0)
                ExitParking();
        }

        protected virtual PeopleController CreatePerson()
        {
            return _peopleSystem.CreateNormalClient();
        }

        private void OnParkInSlotFinished()
        {
            PeopleController person = CreatePerson();
            if (person == null)
            {
                ExitParking();
                return;
            }
            _peopleOutside++;
            person.StartFromCar(Model.parkingSlotIndex, this);
        }

        private void ExitParking()
        {
            _exitingParking = true;
            _view.ExitParking();
        }
    }
}
