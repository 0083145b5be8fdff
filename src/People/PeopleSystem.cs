/*
 * Holds the shopper controllers by id in _activePeople and routes lifecycle commands to them, some
 * of which also update MarketSystem queues. Init rebuilds controllers from the market's saved
 * people list, and new normal and VIP clients take the next id. Removal has two phases.
 * DeletePeople only queues an id, and ProcessDeletedPeople later releases it from the market,
 * returns its object to the gameplay pool and drops the entry. Because of this split, the
 * dictionary is not changed while Tick or DeleteAll enumerate it.
 */
using zaltanix.corebase;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.Pool;
using Zaltanix.IdleMarket.VIP;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.People
{
    public class PeopleSystem
    {
        public readonly int MAX_SIMULATENOUS_PEOPLE = 1500;

        [Inject(Id = "gameplay")]
        private GameObjectPool _gameplayPool;
        [Inject]
        protected VIPSystem VIPSystem { get; private set; }

        [Inject]
        private MarketSystem _marketSystem;

        /// <summary>
        /// Dictionary.Add throws on a duplicate id, so ids must stay unique; IdCounter only grows
        /// past every loaded and created id.
        /// </summary>
        private Dictionary<int, PeopleController> _activePeople;

        /// <summary>
        /// Ids queued by DeletePeople, which stay in _activePeople until ProcessDeletedPeople
        /// clears this list.
        /// </summary>
        private List<int> _peopleToDelete;
        protected int IdCounter { get; private set; }

        public int PeoplePurchasingCount
        {
            get
            {
                int tCount = 0;
                foreach (PeopleController item in this._activePeople.Values)
                {
                    if (item.IsPurchasingInMarket)
                    {
                        tCount++;
                    }
                }

                return tCount;
            }
        }

        public void Init()
        {
            IdCounter = 0;
            _activePeople = new Dictionary<int, PeopleController>();
            _peopleToDelete = new List<int>();

            // create the new ones
            List<PeopleModel> tListPeopleModel = this._marketSystem.GetPeopleList();
            for (int i = 0; i < tListPeopleModel.Count; i++)
            {
                PeopleController tController = new PeopleController(this._marketSystem, tListPeopleModel[i], this.GenerateNewPeopleView(), this, this.VIPSystem);
                tController.Initialize();
                _activePeople.Add(tListPeopleModel[i].id, tController);
                // New clients take ids after the loaded ones.
                IdCounter = System.Math.Max(IdCounter, tListPeopleModel[i].id + 1);
            }
        }

        /// <summary>
        /// Returns null for an unknown id, while the methods that index _activePeople directly
        /// throw KeyNotFoundException instead.
        /// </summary>
        public PeopleController GetControllerFor(int id)
        {
            if (_activePeople.ContainsKey(id)) return _activePeople[id];

            return null;
        }

        public PeopleController CreateNormalClient()
        {
            // Counts active plus pending-deletion entries: 1450 active and 50 pending gives 1500,
            // so null is returned.
            if (this._activePeople.Count + this._peopleToDelete.Count >= this.MAX_SIMULATENOUS_PEOPLE)
            {
                Debug.LogWarning("Ignoring create people. Limit reached. Active: " + this._activePeople.Count + " To delete: " + this._peopleToDelete.Count + " Limit: " + this.MAX_SIMULATENOUS_PEOPLE);
                return null;
            }

            int tId = this.IdCounter;
            this.IdCounter++;
            PeopleModel tPeopleModel = new PeopleModel { id = tId };
            PeopleController tController = new PeopleController(this._marketSystem, tPeopleModel, this.GenerateNewPeopleView(), this, this.VIPSystem);
            tController.Initialize();
            this._activePeople.Add(tId, tController);
            return tController;
        }

        public PeopleController CreateVIPClient()
        {
            int tId = this.IdCounter;
            this.IdCounter++;
            // VIPSystem builds the controller for the reserved id, which is then registered like a
            // normal client.
            PeopleController tController = this.VIPSystem.CreatePerson(tId);
            this._activePeople.Add(tId, tController);
            return tController;
        }

        /// <summary>
        /// With 3 zones available, a shopper with 2 visited goes to the waiting zone and one with 3
        /// goes to checkout. An unknown id yields -1 and is ignored.
        /// </summary>
        public void SetInWaitingZone(int id)
        {
            var count = GetVisitedZonesCount(id);
            if (count < 0)
            {
                return;
            }

            if (count < this._marketSystem.GetAvaiableZones())
            {
                this.GoToWaitingZone(id);
                return;
            }

            this.GoToCheckout(id);
        }

        private void GoToWaitingZone(int id)
        {
            PeopleController tController = this.GetControllerFor(id);
            if (tController == null) return;

            this._marketSystem.AddToWaitingZoneQueue(id);
            tController.GoToWaitingZone();
        }

        public int GetVisitedZonesCount(int clientId)
        {
            PeopleController tController = this.GetControllerFor(clientId);
            // -1 marks an unknown id, and SetInWaitingZone stops on it.
            if (tController == null) return -1;
            return tController.GetZonesVisited();
        }

        public void ExitMarket(int peopleId)
        {
            this._activePeople[peopleId].ExitMarket();
        }

        public void GoToExit(int peopleId)
        {
            this._activePeople[peopleId].GoToExit();
        }

        public void GoToCheckout(int peopleId)
        {
            this._activePeople[peopleId].GoToCheckout();
        }

        /// <summary>
        /// The shopper leaves the waiting queue first. One that visited no zone leaves angry, and
        /// anyone else still goes to checkout.
        /// </summary>
        public void ForceExitWaiting(int peopleId)
        {
            this._marketSystem.RemoveFromWaitingZone(peopleId);
            if (this._activePeople[peopleId].GetZonesVisited() == 0)
            {
                this._activePeople[peopleId].ExitMarketAngry();
            }
            else
            {
                this.GoToCheckout(peopleId);
            }

        }

        /// <summary>
        /// For each queued id still active, it removes the id from MarketSystem, pools the object
        /// returned by the controller's Dispose and drops the entry, then clears the queue. An id
        /// queued twice is skipped the second time because it is no longer active.
        /// </summary>
        public void ProcessDeletedPeople()
        {
            foreach (int id in this._peopleToDelete)
            {
                if (this._activePeople.ContainsKey(id))
                {
                    this._marketSystem.RemovePeople(id);
                    this._gameplayPool.unloadObject(this._activePeople[id].Dispose());
                    this._activePeople.Remove(id);
                }

                if (this.VIPSystem.IsVIPPerson(id))
                {
                    this.VIPSystem.RemovePerson(id);
                }
            }

            this._peopleToDelete.Clear();
        }

        public double GetValueFor(int peopleId)
        {
            return this._activePeople[peopleId].GetValue();
        }

        public Vector3 GetWorldPosition(int peopleId)
        {
            return this._activePeople[peopleId].WorldPosition;
        }

        /// <summary>
        /// Only shoppers currently purchasing contribute, and an empty market gives 0.
        /// </summary>
        public double GetTotalAccumulatedValue()
        {
            double tTotalValue = 0;
            foreach (KeyValuePair<int, PeopleController> item in this._activePeople)
            {
                PeopleController tController = item.Value;
                if (tController.IsPurchasingInMarket)
                {
                    tTotalValue += tController.GetValue();
                }
            }

            return tTotalValue;
        }

        public void DeleteAll()
        {
            // DeletePeople only appends to _peopleToDelete, so enumerating Keys here stays valid;
            // the actual removals happen in ProcessDeletedPeople afterwards.
            foreach (int id in this._activePeople.Keys)
            {
                this.DeletePeople(id);
            }

            this.ProcessDeletedPeople();
        }

        public void DeletePeople(int id)
        {
            if (this._activePeople.ContainsKey(id))
            {
                // Switches the controller to its none state now, while removal of the entry waits
                // for ProcessDeletedPeople.
                this._activePeople[id].EnterNoneState();
                this._peopleToDelete.Add(id);

                if (this.VIPSystem.IsVIPPerson(id))
                {
                    this.VIPSystem.RemovePerson(id);
                }
            }
        }

        public void Tick(float deltaTime)
        {
            foreach (PeopleController tController in this._activePeople.Values)
            {
                tController.Tick(deltaTime);
            }
        }

        public void AddValueTo(int id, double v)
        {
            _activePeople[id].AddValue(v);
        }

        private PeopleView GenerateNewPeopleView()
        {
            // Views come from the gameplay pool under the PeopleView key.
            return this._gameplayPool.getObject("PeopleView").GetComponent<PeopleView>();
        }

        public void PayInCheckout(int clientId)
        {
            PeopleController tController;
            // TryGetValue makes an unknown id a no-op, and the amount paid is the shopper's
            // accumulated value.
            if (this._activePeople.TryGetValue(clientId, out tController))
            {
                double value = this.GetValueFor(clientId);
                tController.PayInCheckout(value);
            }
        }
    }
}
