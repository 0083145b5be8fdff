/*
 * Tracks which surface slots, underground places and queue places are taken, and turns the scene's
 * transforms into point arrays for cars and walking people to follow. Occupancy lives in two sets,
 * one of surface slots and one of underground indices, and in the Car reference each queue slot
 * holds. Picking a free place with a GetRandom… or GetAvailable… method marks nothing, so callers
 * must then report it through the matching On… method or UseQueueSlot. Awake gives every slot a
 * global index that GetSlot resolves, and cars move through the queue from higher indices down to
 * index 0 and then to the entrance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zaltanix.IdleMarket.Cars;

namespace Zaltanix.IdleMarket.Parking
{
    /// <summary>
    /// Keeps which surface, underground and queue places are taken, and builds the paths of cars
    /// and shoppers between the scene's points.
    /// </summary>
    public class ParkingController : MonoBehaviour
    {
        [Header("Road")]
        [SerializeField]
        private Transform _carSpawnPoint;
        [SerializeField]
        private Transform _parkingEntrance;
        [SerializeField]
        private Transform _parkingExit;
        [SerializeField]
        private Transform _parkingExitFinalPoint;

        [Header("Places")]
        [SerializeField]
        private ParkingSlot[] _slots;
        [SerializeField]
        private ParkingSlot _vipSlot;
        [SerializeField]
        private ParkingQueueSlot[] _queueSlots;
        [SerializeField]
        private Transform _undergroundEntrance;
        [SerializeField]
        private Transform _undergroundManPoint;
        /// <summary>
        /// Underground places have no transforms; they exist only as the indices 0 to
        /// _undergroundSlots - 1.
        /// </summary>
        [SerializeField]
        private int _undergroundSlots;

        [Header("Walking")]
        [SerializeField]
        private Transform _marketSidewalk;
        [SerializeField]
        private Transform _busStopPoint;
        [SerializeField]
        private Transform _outOfMapPoint;

        /// <summary>
        /// Holds whatever UsedSlot cars report, and GetRandomAvailableParkingSlot skips only the
        /// slots held here.
        /// </summary>
        private HashSet<ParkingSlot> _usedSlots = new HashSet<ParkingSlot>();
        private HashSet<int> _usedUndergroundSlots = new HashSet<int>();

        public Vector3 CarSpawnPoint => _carSpawnPoint.position;
        public Vector3 ParkingExitFinalPoint => _parkingExitFinalPoint.position;
        public Vector3 BusStopPoint => _busStopPoint.position;
        /// <summary>
        /// One past the last surface slot, so with six surface slots (0–5) the VIP slot is 6.
        /// </summary>
        public int VipSlotIndex => _slots.Length;

        public bool HasCarsInQueue => Array.Exists(_queueSlots, slot => slot.Car != null);
        public bool HasAvailableQueueSlot => GetAvailableQueueSlotIndex() >= 0;
        /// <summary>
        /// A set cannot hold an index twice, so the count is the number of distinct taken places.
        /// </summary>
        public bool HasAvailableUndergroundParkingSlot => _usedUndergroundSlots.Count < _undergroundSlots;

        /// <summary>
        /// GetSlot uses array position, so a slot's GlobalIndex matches what GetSlot returns only
        /// because this loop runs first.
        /// </summary>
        private void Awake()
        {
            for (int i = 0; i < _slots.Length; i++)
                _slots[i].GlobalIndex = i;
            _vipSlot.GlobalIndex = VipSlotIndex;
        }

        public ParkingSlot GetSlot(int globalIndex)
        {
            // Any other index goes straight into _slots, so a negative value or one above
            // VipSlotIndex throws IndexOutOfRangeException.
            return globalIndex == VipSlotIndex ? _vipSlot : _slots[globalIndex];
        }

        /// <summary>
        /// A free surface slot, or null when all are taken. The VIP slot is never offered.
        /// </summary>
        public ParkingSlot GetRandomAvailableParkingSlot()
        {
            // Random.Range with int arguments excludes its maximum, so each free slot is equally
            // likely: with slots 0–3 and 1 and 3 taken, 0 and 2 each come up half the time.
            List<ParkingSlot> available = _slots.Where(slot => !_usedSlots.Contains(slot)).ToList();
            return available.Count == 0 ? null : available[UnityEngine.Random.Range(0, available.Count)];
        }

        public void OnCarStarstGoingToSurfaceSlot(CarModel car)
        {
            _usedSlots.Add(car.UsedSlot);
        }

        /// <summary>
        /// The slot is freed as soon as the car starts pulling out, so it can be offered to another
        /// car at once.
        /// </summary>
        public void OnCarStartsParkingOutOfSurfaceSlot(CarModel car)
        {
            _usedSlots.Remove(car.UsedSlot);
        }

        /// <summary>
        /// A free underground place, or -1 when all are taken.
        /// </summary>
        public int GetRandomAvailableUndergroundParkingSlot()
        {
            // With _undergroundSlots at 0, or every index taken, the list is empty and the result
            // is -1.
            List<int> available = Enumerable.Range(0, _undergroundSlots).Where(i => !_usedUndergroundSlots.Contains(i)).ToList();
            return available.Count == 0 ? -1 : available[UnityEngine.Random.Range(0, available.Count)];
        }

        /// <summary>
        /// Reserving the place when the car sets off stops GetRandomAvailableUndergroundParkingSlot
        /// offering it to another car while the first is still driving.
        /// </summary>
        public void OnCarStartsGoingToUndergroundSlot(int index)
        {
            _usedUndergroundSlots.Add(index);
        }

        /// <summary>
        /// If the index was already added when the car set off, this call changes nothing.
        /// </summary>
        public void OnCarEntersUndergroundParking(int index)
        {
            _usedUndergroundSlots.Add(index);
        }

        public void OnCarLeavesUndergroundParking(int index)
        {
            _usedUndergroundSlots.Remove(index);
        }

        public ParkingQueueSlot GetQueueSlot(int index)
        {
            return _queueSlots[index];
        }

        public bool IsQueueSlotAvailable(int index)
        {
            // Out-of-range indices, -1 included, count as unavailable instead of throwing.
            return index >= 0 && index < _queueSlots.Length && _queueSlots[index].Car == null;
        }

        /// <summary>
        /// The lowest free queue place, or -1 when the queue is full.
        /// </summary>
        public int GetAvailableQueueSlotIndex()
        {
            // Searching below Length covers the whole queue: with four places and 0 and 1 taken,
            // it returns 2.
            return GetNextAvailableQueueSlotIndex(_queueSlots.Length);
        }

        /// <summary>
        /// The lowest free queue place before the given one, or -1.
        /// </summary>
        public int GetNextAvailableQueueSlotIndex(int currentIndex)
        {
            // Looks only at places ahead of currentIndex, so a car can move forward: from place 3,
            // with 0 taken and 1 free, it gets 1.
            for (int i = 0; i < currentIndex; i++)
                if (IsQueueSlotAvailable(i))
                    return i;
            return -1;
        }

        public void UseQueueSlot(int index, CarMovementView car)
        {
            // Replaces any car already recorded there, and an index outside the queue throws
            // IndexOutOfRangeException.
            _queueSlots[index].Car = car;
        }

        public void FreeQueueSlot(int index)
        {
            // An index outside the queue, such as -1, is ignored.
            if (index >= 0 && index < _queueSlots.Length)
                _queueSlots[index].Car = null;
        }

        // Car paths

        public Vector3[] CreatePathToEnterParkingSlot(ParkingSlot slot)
        {
            // The car's current position is not included; the movement starts from wherever the
            // car stands.
            return new[] { _parkingEntrance.position, slot.RoadPoint.position };
        }

        public Vector3[] CreatePathToEnterParkingSlotFromQueue(ParkingSlot slot, int queueIndex)
        {
            // Adds the places ahead of the car down to the front before the entrance: from place 2
            // the path is place 1, place 0, entrance, road point. From place 0 the queue part is
            // empty.
            return QueuePath(queueIndex - 1, 0).Concat(CreatePathToEnterParkingSlot(slot)).ToArray();
        }

        public Vector3[] CreatePathToExitParkingFromSlot(ParkingSlot slot)
        {
            return new[] { _parkingExit.position, _parkingExitFinalPoint.position };
        }

        public Vector3[] CreatePathToEnterUndergroundParking()
        {
            return new[] { _parkingEntrance.position, _undergroundEntrance.position };
        }

        public Vector3[] CreatePathToEnterUndergroundParkingFromQueue(int queueIndex)
        {
            return QueuePath(queueIndex - 1, 0).Concat(CreatePathToEnterUndergroundParking()).ToArray();
        }

        public Vector3[] CreatePathToExitUndergroundParking()
        {
            return new[] { _parkingExit.position, _parkingExitFinalPoint.position };
        }

        public Vector3[] CreatePathToQueueSlot(int queueIndex)
        {
            // Runs from the back place down to the target: with four places and target 1, it
            // visits places 3, 2, 1.
            return QueuePath(_queueSlots.Length - 1, queueIndex);
        }

        public Vector3[] CreatePathToMoveInQueue(int fromIndex, int toIndex)
        {
            // Starts one place ahead, because the car already stands at fromIndex: moving from 3
            // to 1 gives places 2 and 1.
            return QueuePath(fromIndex - 1, toIndex);
        }

        public Vector3[] CreatePathToDriveBy()
        {
            // Goes from the entrance straight to the exit's final point, past the lot without
            // stopping.
            return new[] { _parkingEntrance.position, _parkingExitFinalPoint.position };
        }

        public Vector3[] CreatePathToVipParkingSlot()
        {
            return CreatePathToEnterParkingSlot(_vipSlot);
        }

        public Vector3[] CreatePathToLeaveVipParkingSlot()
        {
            return CreatePathToExitParkingFromSlot(_vipSlot);
        }

        // Shopper paths

        public Vector3 GetSlotStartManPosition(int globalIndex)
        {
            // A person starts at the spot where the car is parked; VipSlotIndex is also accepted
            // here.
            return GetSlot(globalIndex).ParkedPoint.position;
        }

        public Vector3 GetUndergroundStartManPosition()
        {
            return _undergroundManPoint.position;
        }

        public Vector3[] CreatePathFromSlotToMarket(int globalIndex)
        {
            // The person's starting point is not in the path, so the first leg runs from wherever
            // they stand to the slot's road point.
            return new[] { GetSlot(globalIndex).RoadPoint.position, _marketSidewalk.position };
        }

        public Vector3[] CreatePathFromMarketToSlot(int globalIndex)
        {
            ParkingSlot slot = GetSlot(globalIndex);
            // Ends on ParkedPoint so the person finishes at the car, not on the road beside it.
            return new[] { _marketSidewalk.position, slot.RoadPoint.position, slot.ParkedPoint.position };
        }

        public Vector3[] CreatePathFromMarketToVIPCar()
        {
            return CreatePathFromMarketToSlot(VipSlotIndex);
        }

        public Vector3[] CreatePathToMoveFromUndergroundToMarket()
        {
            // A single point: the person walks straight from where they stand, such as the
            // underground man point, to the sidewalk.
            return new[] { _marketSidewalk.position };
        }

        public Vector3[] CreatePathToMoveFromMarketToUndergroundParking()
        {
            return new[] { _marketSidewalk.position, _undergroundManPoint.position };
        }

        public Vector3[] CreatePathFromBusToMarket()
        {
            return new[] { _marketSidewalk.position };
        }

        public Vector3[] CreatePathFromMarketToOutOfMap()
        {
            // Leaves by way of the bus stop to a point off the map.
            return new[] { _marketSidewalk.position, _busStopPoint.position, _outOfMapPoint.position };
        }

        /// <summary>
        /// The queue places from one index down to another, the way a queued car drives.
        /// </summary>
        private Vector3[] QueuePath(int fromIndex, int toIndex)
        {
            List<Vector3> path = new List<Vector3>();
            // Counts down, so a fromIndex below toIndex gives an empty array, and any index
            // outside _queueSlots throws.
            for (int i = fromIndex; i >= toIndex; i--)
                path.Add(_queueSlots[i].Position);
            return path.ToArray();
        }
    }
}
