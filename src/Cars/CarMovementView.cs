/*
 * Moves one car along paths built by the parking controller and drives its animator through
 * parking, keeping the car's phase in the shared CarModel. Each public Go or Leave method sets the
 * phase, reserves or frees slots on the ParkingController, then starts a move. The move's arrival
 * callback either ends the trip or starts an animation, and the animator binder's end callbacks
 * carry on from there: park-in leads to parked, and park-out leads to the drive to the exit.
 * Callers' completion actions are kept in fields or captured by the move and run at the end of
 * that chain. The Instantly and Place methods jump straight to an end state, and Initialize must
 * run before anything that reads _model.
 */
using Zaltanix.IdleMarket.Behaviours;
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Parking;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Cars
{
    public class CarMovementView : MonoBehaviour, IDisposable
    {
        /// <summary>
        /// The travel state machine stored in CarModel.TravelPhase. IsParked, IsUnderGround and
        /// IsWaitingToEnterParking are read from it, and ParkedInVipSlot is not counted by
        /// IsParked.
        /// </summary>
        public enum Phase
        {
            None,
            TravelingToParking,
            ParkingIn,
            Parked,
            ParkingOut,
            TravelingOutOfParking,
            DrivingBy,
            TravelingToParkingQueue,
            WaitingOnParkingQueue,
            TravelingToUndergroundParking,
            ParkedUnderground,
            TravelingToVipSlot,
            ParkedInVipSlot
        }

        /// <summary>
        /// Animator state names. ParkInstantly plays the park-in pair at their last frame, and
        /// ParkInVipSlotInstantly does the same with the VIP one.
        /// </summary>
        private readonly string PARK_IN_RIGHT_ANIMATION_STATE = "A_Car@ParkInRight";
        private readonly string PARK_IN_LEFT_ANIMATION_STATE = "A_Car@ParkInLeft";
        private readonly string PARKED_IN_RIGHT_ANIMATION_STATE = "A_Car@ParkedRight";
        private readonly string PARKED_IN_LEFT_ANIMATION_STATE = "A_Car@ParkedLeft";
        private readonly string PARKED_IN_VIP_ANIATION_STATE = "A_Car@ParkedVIP";

        /// <summary>
        /// Both markers are -1; the queue one is written to the model whenever the car holds no
        /// queue slot.
        /// </summary>
        public readonly int NO_PARKING_SLOT_INDEX = -1;
        public readonly int NO_QUEUE_SLOT_INDEX = -1;

        /// <summary>
        /// Built from the owning CarView's id, so it only works after Initialize has set the owner.
        /// </summary>
        public string Id => "Car_" + _model.Owner.Id;
        public bool IsParked => _model.TravelPhase == Phase.Parked ||
            _model.TravelPhase == Phase.ParkedUnderground;
        public CarView Owner => _model.Owner;
        public Phase TravelPhase => _model.TravelPhase;
        public Vector3 VisualWorldPoint => _animatorBinder.Animator.transform.position;

        [HeaderAttribute("References")]
        [SerializeField]
        private SplineMovable _movable;
        [SerializeField]
        private CarAnimatorBinder _animatorBinder;
        [SerializeField]
        private MeshFilter _bodyMeshFilter;
        [SerializeField]
        private MeshFilter _wheelsMeshFilter;

        public Action OnClicked;
        [HeaderAttribute("Resources")]
        [SerializeField]
        private VisualSetup[] _visuals;

        [Inject]
        protected MarketSystem _marketSystem;
        protected ParkingController ParkingController => _marketSystem.parkingController;

        public bool IsWaitingToEnterParking =>
            _model.TravelPhase == Phase.WaitingOnParkingQueue || _model.TravelPhase == Phase.TravelingToParkingQueue;
        public bool IsUnderGround => _model.TravelPhase == Phase.ParkedUnderground;

        private Action OnGoToParkingFinished;
        private Action OnDriveByFinished;
        private Action OnLeaveParkingFinished;
        private Action OnGoToUndergroundParkingFinished;
        private CarModel _model;
        /// <summary>
        /// Binds the shared model to its owner, clears any slot and queue index left from earlier
        /// use, and routes animator clicks to OnClicked. TravelPhase is not reset here.
        /// </summary>
        public void Initialize(CarView owner, CarModel model)
        {
            _model = model;
            _model.Owner = owner;
            _model.UsedSlot = null;
            _model.QueueSlotIndex = NO_QUEUE_SLOT_INDEX;

            _animatorBinder.OnClicked = OnClickedEvent;
        }

        /// <summary>
        /// Picks from this component's own _visuals list. Random.Range with ints excludes the upper
        /// bound, so with 3 entries the index is 0, 1 or 2. With an empty list the index is 0 and
        /// the array read throws.
        /// </summary>
        public void RandomizeVisuals()
        {
            int visualIndex = UnityEngine.Random.Range(0, _visuals.Length);
            _bodyMeshFilter.mesh = _visuals[visualIndex].Body;
            _wheelsMeshFilter.mesh = _visuals[visualIndex].Wheels;
        }

        public void SetVisuals(VisualSetup visualSetup)
        {
            _bodyMeshFilter.mesh = visualSetup.Body;
            _wheelsMeshFilter.mesh = visualSetup.Wheels;
        }

        /// <summary>
        /// Puts the car in its surface slot with no travel. It records the slot, notifies the
        /// controller and snaps to the end of the current path. It then plays the park-in clip for
        /// the slot's side at normalized time 1, its final frame, and sets ParkDirection to match
        /// (+1 right, -1 left). OnParkInFinished then sets Parked and fires the stored parking
        /// callback.
        /// </summary>
        public void ParkInstantly(ParkingSlot slot)
        {
            _model.UsedSlot = slot;
            _model.QueueSlotIndex = NO_QUEUE_SLOT_INDEX;
            ParkingController.OnCarStarstGoingToSurfaceSlot(_model);
            _movable.TeleportToLastPathNode();

            string animationState = string.Empty;
            float animationDirection = 0f;

            if (IsPointToRight(slot.ParkedPoint.position))
            {
                //Example: slot is on the right park car to the right
                _model.IsParkedFacingLeft = false;
                _model.IsParkedFacingRight = true;

                animationState = PARK_IN_RIGHT_ANIMATION_STATE;
                animationDirection = 1f;
            }
            else if (IsPointToLeft(slot.ParkedPoint.position))
            {
                //Example: slot is on the left park car to the left
                _model.IsParkedFacingLeft = true;
                _model.IsParkedFacingRight = false;

                animationState = PARK_IN_LEFT_ANIMATION_STATE;
                animationDirection = -1f;
            }

            _animatorBinder.Animator.Play(animationState, 0, 1f);
            _animatorBinder.Animator.SetFloat("ParkDirection", animationDirection);

            OnParkInFinished();
        }

        /// <summary>
        /// Clears the surface slot and queue index, cuts the current move short, then runs the same
        /// arrival step as a normal underground trip. That step reads the underground slot index
        /// from the model, so the index must already be set.
        /// </summary>
        public void ParkUndergroundInstantly()
        {
            _model.UsedSlot = null;
            _model.QueueSlotIndex = NO_QUEUE_SLOT_INDEX;
            FinishCurrentTravelInstantly();
            OnUndergroundSlotReached();
        }

        /// <summary>
        /// Reserves the surface slot with the controller before moving. On arrival ParkIn starts
        /// the animation, and OnGoToParkingFinished fires only once the animator reports park-in
        /// finished.
        /// </summary>
        public void GoToParkingSlot(ParkingSlot slot, Action onFinished = null)
        {
            _model.TravelPhase = Phase.TravelingToParking;
            _model.UsedSlot = slot;
            _model.QueueSlotIndex = NO_QUEUE_SLOT_INDEX;
            OnGoToParkingFinished = onFinished;

            Vector3[] path = _marketSystem.parkingController.CreatePathToEnterParkingSlot(slot);

            ParkingController.OnCarStarstGoingToSurfaceSlot(_model);
            _movable.Move(path, () => { ParkIn(); });
        }

        /// <summary>
        /// The current queue slot is freed before QueueSlotIndex is reset; in the other order, the
        /// -1 marker would be freed instead. The path starts at queueIndex, which CarView passes as
        /// the car's current queue index.
        /// </summary>
        public void GoToParkingSlotFromQueue(ParkingSlot slot, int queueIndex, Action onFinished = null)
        {
            ParkingController.FreeQueueSlot(_model.QueueSlotIndex);
            _model.TravelPhase = Phase.TravelingToParking;
            _model.UsedSlot = slot;
            _model.QueueSlotIndex = NO_QUEUE_SLOT_INDEX;
            OnGoToParkingFinished = onFinished;

            Vector3[] path = ParkingController.CreatePathToEnterParkingSlotFromQueue(slot, queueIndex);

            ParkingController.OnCarStarstGoingToSurfaceSlot(_model);
            _movable.Move(path, () => { ParkIn(); });
        }

        /// <summary>
        /// The queue slot is marked used at once, so other cars see it as taken while this one is
        /// still driving to it. The phase becomes WaitingOnParkingQueue only on arrival.
        /// </summary>
        public void GoToParkingQueueSlot(int queueSlotIndex, Action onFinished = null)
        {
            _model.TravelPhase = Phase.TravelingToParkingQueue;
            _model.QueueSlotIndex = queueSlotIndex;

            Vector3[] path = ParkingController.CreatePathToQueueSlot(queueSlotIndex);

            ParkingController.UseQueueSlot(queueSlotIndex, this);
            _movable.Move(path, () =>
            {
                _model.TravelPhase = CarMovementView.Phase.WaitingOnParkingQueue;
                onFinished?.Invoke();
            });
        }

        /// <summary>
        /// The car only moves forward, to a lower index that the controller reports free. Example:
        /// at slot 3 with slot 1 free, hasToMove is true, the car drives from 3 to 1 and the result
        /// is true. If the next index is negative, not lower, or unavailable, nothing moves,
        /// onFinished runs at once and the result is false.
        /// </summary>
        public bool TryAdvanceInQueue(Action onFinished = null)
        {
            int currentQueueIndex = _model.QueueSlotIndex;
            int nextIndex = ParkingController.GetNextAvailableQueueSlotIndex(currentQueueIndex);
            bool hasToMove = nextIndex >= 0 && (nextIndex < currentQueueIndex);
            bool nextIsAvailable = ParkingController.IsQueueSlotAvailable(nextIndex);

            if (hasToMove && nextIsAvailable)
            {
                _model.TravelPhase = CarMovementView.Phase.TravelingToParkingQueue;
                _model.QueueSlotIndex = nextIndex;

                // The new slot is claimed before the old one is released, so the car holds a queue
                // slot throughout the switch.
                ParkingController.UseQueueSlot(nextIndex, this);
                ParkingController.FreeQueueSlot(currentQueueIndex);

                Vector3[] path = ParkingController.CreatePathToMoveInQueue(currentQueueIndex, nextIndex);
                _movable.Move(path, () =>
                {
                    _model.TravelPhase = CarMovementView.Phase.WaitingOnParkingQueue;
                    onFinished?.Invoke();
                });
                return true;
            }
            else
            {
                onFinished?.Invoke();
                return false;
            }
        }

        /// <summary>
        /// The callback is stored in a field because arrival goes through OnUndergroundSlotReached,
        /// which ParkUndergroundInstantly shares.
        /// </summary>
        public void GoToUndergroundParking(Action onFinished = null)
        {
            OnGoToUndergroundParkingFinished = onFinished;

            _model.TravelPhase = Phase.TravelingToUndergroundParking;
            Vector3[] path = ParkingController.CreatePathToEnterUndergroundParking();
            _movable.Move(path, OnUndergroundSlotReached);
        }

        /// <summary>
        /// Unlike GoToUndergroundParking, the callback is captured by the move rather than stored,
        /// so ParkUndergroundInstantly would not invoke it. The arrival step reads
        /// undergroundParkingSlotIndex from the model when the move ends, not when it starts.
        /// </summary>
        public void GoToUndergroundParkingFromQueue(int queueSlotIndex, Action onFinished = null)
        {
            _model.TravelPhase = Phase.TravelingToUndergroundParking;
            ParkingController.FreeQueueSlot(_model.QueueSlotIndex);
            _model.QueueSlotIndex = NO_QUEUE_SLOT_INDEX;

            Vector3[] path = ParkingController.CreatePathToEnterUndergroundParkingFromQueue(queueSlotIndex);
            _movable.Move(path, () =>
            {
                _model.TravelPhase = CarMovementView.Phase.ParkedUnderground;
                ParkingController.OnCarEntersUndergroundParking(_model.undergroundParkingSlotIndex);
                onFinished?.Invoke();
            });
        }

        private Action OnGoToVipSlotFinishedAction;
        private Action OnLeaveParkingFromVipSlotAction;

        /// <summary>
        /// VIP parking uses no ParkingSlot. On arrival the ParkedInVIP animator bool is set, and
        /// OnParkInVipFinished completes the phase change.
        /// </summary>
        public void GoToVipParkingSlot(Action onFinished = null)
        {
            OnGoToVipSlotFinishedAction = onFinished;

            _model.TravelPhase = Phase.TravelingToVipSlot;
            Vector3[] path = ParkingController.CreatePathToVipParkingSlot();

            _movable.Move(path, () =>
            {
                ParkInVipSlot();
            });
        }

        /// <summary>
        /// Clears slot and queue data, then drives past, and the phase returns to None on arrival.
        /// The move invokes the captured parameter, not the OnDriveByFinished field.
        /// </summary>
        public void DriveBy(Action onFinished = null)
        {
            _model.TravelPhase = Phase.DrivingBy;
            _model.UsedSlot = null;
            _model.QueueSlotIndex = NO_QUEUE_SLOT_INDEX;

            OnDriveByFinished = onFinished;
            Vector3[] path = _marketSystem.parkingController.CreatePathToDriveBy();

            _movable.Move(path, () =>
            {
                _model.TravelPhase = Phase.None;
                onFinished?.Invoke();
            });
        }

        /// <summary>
        /// Only starts the park-out animation. The drive to the exit begins in OnParkOutFinished
        /// when the animator reports the animation done, and the stored callback runs after that
        /// drive.
        /// </summary>
        public void LeaveParking(Action onFinished = null)
        {
            OnLeaveParkingFinished = onFinished;
            ParkOut();
        }

        /// <summary>
        /// Underground cars have no exit animation: the underground slot is released with the
        /// controller first, then the car drives straight out.
        /// </summary>
        public void LeaveParkingFromUndergroundParking(Action onFinished = null)
        {
            _model.TravelPhase = Phase.TravelingOutOfParking;
            ParkingController.OnCarLeavesUndergroundParking(_model.undergroundParkingSlotIndex);
            Vector3[] path = _marketSystem.parkingController.CreatePathToExitUndergroundParking();

            _movable.Move(path, () =>
            {
                _model.TravelPhase = Phase.None;
                onFinished?.Invoke();
            });
        }

        public void LeaveParkingFromVipSlot(Action onFinished = null)
        {
            OnLeaveParkingFromVipSlotAction = onFinished;
            ParkOutVipSlot();
        }

        /// <summary>
        /// Expects UsedSlot to be set, as the GoToParkingSlot methods do. The slot's side sets both
        /// the facing flags, which ParkOut reads back, and the ParkDirection parameter. A slot
        /// level in x with the car falls into the left branch.
        /// </summary>
        public void ParkIn()
        {
            _model.TravelPhase = Phase.ParkingIn;
            _animatorBinder.OnParkInFinished = OnParkInFinished;

            if (IsPointToRight(_model.UsedSlot.ParkedPoint.position))
            {
                //Example: slot is on the right park car to the right
                _model.IsParkedFacingLeft = false;
                _model.IsParkedFacingRight = true;

                _animatorBinder.Animator.SetFloat("ParkDirection", 1f);
                _animatorBinder.Animator.SetTrigger("ParkIn");
            }
            else
            {
                //Example: slot is on the left park car to the left
                _model.IsParkedFacingLeft = true;
                _model.IsParkedFacingRight = false;

                _animatorBinder.Animator.SetFloat("ParkDirection", -1f);
                _animatorBinder.Animator.SetTrigger("ParkIn");
            }
        }

        /// <summary>
        /// Reuses the facing recorded at park-in, so the car leaves the way it entered. If neither
        /// flag was set, it uses -1, the left side.
        /// </summary>
        public void ParkOut()
        {
            _model.TravelPhase = CarMovementView.Phase.ParkingOut;

            _animatorBinder.OnParkOutFinished = OnParkOutFinished;
            ParkingController.OnCarStartsParkingOutOfSurfaceSlot(_model);
            if (_model.IsParkedFacingRight)
            {
                _animatorBinder.Animator.SetFloat("ParkDirection", 1f);
                _animatorBinder.Animator.SetTrigger("ParkOut");
            }
            else
            {
                _animatorBinder.Animator.SetFloat("ParkDirection", -1f);
                _animatorBinder.Animator.SetTrigger("ParkOut");
            }
        }

        public void ParkInVipSlot()
        {
            _model.TravelPhase = Phase.ParkingIn;
            _animatorBinder.OnParkInFinished = OnParkInVipFinished;
            _animatorBinder.Animator.SetBool("ParkedInVIP", true);
        }

        /// <summary>
        /// OnParkInFinished sets Parked and fires OnGoToParkingFinished. Writing ParkedInVipSlot
        /// after it keeps the VIP phase as the final value.
        /// </summary>
        public void ParkInVipSlotInstantly()
        {
            _animatorBinder.Animator.Play(PARKED_IN_VIP_ANIATION_STATE, 0, 1f);
            _animatorBinder.Animator.SetBool("ParkedInVIP", true);
            OnParkInFinished();

            _model.TravelPhase = Phase.ParkedInVipSlot;
        }

        /// <summary>
        /// Clearing the bool starts the exit animation; OnParkOutVipFinished then drives out along
        /// the VIP leave path.
        /// </summary>
        public void ParkOutVipSlot()
        {
            _model.TravelPhase = Phase.ParkingOut;
            _animatorBinder.OnParkOutFinished = OnParkOutVipFinished;

            _animatorBinder.Animator.SetBool("ParkedInVIP", false);
        }

        /// <summary>
        /// Resets the phase to None and snaps the movable to its path end. Callers that need
        /// another phase set it after this call, as PlaceWaitingInQueue does.
        /// </summary>
        public void FinishCurrentTravelInstantly()
        {
            _model.TravelPhase = Phase.None;
            _movable.FinishInstantly(false);
        }

        public void CancelTravel()
        {
            _movable.Stop();
        }

        /// <summary>
        /// Move must come before FinishInstantly so that the movable holds the slot's entry path.
        /// ParkInstantly then snaps to that path's last node and shows the parked pose.
        /// </summary>
        public void PlaceParkedInSlot(ParkingSlot slot)
        {
            Vector3[] path = _marketSystem.parkingController.CreatePathToEnterParkingSlot(slot);
            _movable.Move(path, null);
            _movable.FinishInstantly(false);
            ParkInstantly(slot);
        }

        /// <summary>
        /// The phase is written last because FinishCurrentTravelInstantly resets it to None. The
        /// queue slot is claimed again so the controller records this car as its holder.
        /// </summary>
        public void PlaceWaitingInQueue(int queueSlotIndex)
        {
            FinishCurrentTravelInstantly();
            _model.QueueSlotIndex = queueSlotIndex;

            Vector3 queueSlot = ParkingController.GetQueueSlot(queueSlotIndex).Position;
            _movable.Teleport(queueSlot);
            ParkingController.UseQueueSlot(queueSlotIndex, this);
            _model.TravelPhase = CarMovementView.Phase.WaitingOnParkingQueue;
        }

        /// <summary>
        /// Only teleports the car; the phase stays as it was, and callers finish the leave
        /// themselves.
        /// </summary>
        public void PlaceOutsideParking()
        {
            Vector3 position = _marketSystem.parkingController.ParkingExitFinalPoint;
            _movable.Teleport(position);
        }

        private bool IsPointToRight(Vector3 point)
        {
            // Direction runs from the car to the slot, so positive x means the slot is right of the
            // car.
            Vector3 dir = (point - transform.position).normalized;
            return dir.x > 0f;
        }
        /// <summary>
        /// Mirror of IsPointToRight. When the x values are equal, both return false.
        /// </summary>
        private bool IsPointToLeft(Vector3 point)
        {
            Vector3 dir = (point - transform.position).normalized;
            return dir.x < 0f;
        }

        /// <summary>
        /// The guard stops a second finish from firing the parking callback again once the car is
        /// parked.
        /// </summary>
        private void OnParkInFinished()
        {
            if (IsParked)
                return;
            _model.TravelPhase = CarMovementView.Phase.Parked;
            OnGoToParkingFinished?.Invoke();
        }

        /// <summary>
        /// Runs when the park-out animation ends. It drives from UsedSlot to the exit and sets the
        /// phase to None before the leave callback runs.
        /// </summary>
        private void OnParkOutFinished()
        {
            _model.TravelPhase = CarMovementView.Phase.TravelingOutOfParking;
            Vector3[] path = _marketSystem.parkingController.CreatePathToExitParkingFromSlot(_model.UsedSlot);

            _movable.Move(path, () =>
            {
                _model.TravelPhase = CarMovementView.Phase.None;
                OnLeaveParkingFinished?.Invoke();
            });
        }

        private void OnClickedEvent()
        {
            OnClicked?.Invoke();
        }

        private void OnParkInVipFinished()
        {
            _model.TravelPhase = Phase.ParkedInVipSlot;
            OnGoToVipSlotFinishedAction?.Invoke();
        }

        private void OnParkOutVipFinished()
        {
            _model.TravelPhase = Phase.TravelingOutOfParking;
            Vector3[] path = ParkingController.CreatePathToLeaveVipParkingSlot();

            _movable.Move(path, () =>
            {
                _model.TravelPhase = Phase.None;
                OnLeaveParkingFromVipSlotAction?.Invoke();
            });
        }

        /// <summary>
        /// The shared arrival step for normal and instant underground parking. It tells the
        /// controller which underground slot is now occupied, using the index CarView stored in the
        /// model.
        /// </summary>
        private void OnUndergroundSlotReached()
        {
            _model.TravelPhase = CarMovementView.Phase.ParkedUnderground;

            ParkingController.OnCarEntersUndergroundParking(_model.undergroundParkingSlotIndex);

            OnGoToUndergroundParkingFinished?.Invoke();
        }

        /// <summary>
        /// Rebind resets the animator to its default state, so a reused car keeps no parked pose or
        /// parameter values. Any running move is then ended.
        /// </summary>
        public void Dispose()
        {
            _animatorBinder.Animator.Rebind();
            FinishCurrentTravelInstantly();
        }

        [Serializable]
        public struct VisualSetup
        {
            [InlineEditor(InlineEditorModes.LargePreview)]
            public Mesh Body;
            public Mesh Wheels;
        }
    }
}
