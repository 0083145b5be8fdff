/*
 * Drives one shopper's visible body. Scripted walks between parking, bus, market and map edge run
 * as DOTween paths on _visualMan, while moves inside the market use UnitWalkController
 * pathfinding. Tick advances that walker and sets the animator's velocity and idle triggers.
 * Initialize must be given the model before other calls, since most members read _model. Other
 * code can poll hasArrivedToZone, TargetReached and IsParkingFinished to learn when a move has
 * ended.
 */
using Zaltanix.IdleMarket.Market;
using Zaltanix.IdleMarket.Model;
using Zaltanix.Pathfinding;
using DG.Tweening;
using System;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.People
{
    public class PeopleView : MonoBehaviour
    {
        /// <summary>
        /// Set true when an exit walk completes and the body is hidden; ExitMarket resets it to
        /// false.
        /// </summary>
        public bool hasArrivedToZone = false;
        [Header("Parameters")]
        [SerializeField]
        private float _minClientSpawnTime = 0.1f;
        [SerializeField]
        private float _maxClientSpawnTime = 0.1f;

        [Inject]
        protected MarketSystem _marketSystem;

        [SerializeField]
        private UnitWalkController _unitWalkController;

        [SerializeField]
        protected Man _man;

        [SerializeField]
        protected Transform _visualMan;

        [SerializeField]
        protected ParticleSystem _payFx;

        [SerializeField]
        private ParticleSystem _angryFx;

        [SerializeField]
        private ParticleSystem _angryOfWaitingFx;        

        [SerializeField]
        protected Animator _manAnimator;

        [Inject]
        protected zaltanix.corebase.IGameStaticModel StaticModel { get; private set; }

        /// <summary>
        /// Casts on every access, so the configuration must be a MarketConfigurationStaticModel or
        /// the cast throws.
        /// </summary>
        private MarketConfigurationStaticModel _config => (MarketConfigurationStaticModel)this.StaticModel.GetConfiguration();


        protected PeopleModel _model;

        public bool TargetReached => this._unitWalkController.TargetReached;

        public float MovementSpeed
        {
            get
            {
                if (_config == null)
                {
                    return 0f;
                }
                return this._config.clientSpeed;
            }
        }

        public Vector3 VisualWorldPosition => this._visualMan.position;

        public GameObject VisualObject => this._visualMan.gameObject;

        private int _parkingSlotIndex => _model.parkingSlot;

        public int Id => this._model.id;
        public bool IsVIP => this._model.isVIP;

        private float _leftTimeToBreakAnim = 0.25f;
        protected bool goingToParking = false;

        /// <summary>
        /// Hides the body and resets the walker, so a pooled view carries no path or visible state
        /// from its previous shopper; the man is renamed, for example Man_12 for id 12.
        /// </summary>
        public virtual void Initialize(PeopleModel model)
        {
            goingToParking = false;
            this._model = model;
            HidePerson();
            this._man.RandomizeVisuals();
            this._unitWalkController.Reset();
            this._man.name = "Man_" + model.id;
        }


        public void Dispose()
        {
        }

        public bool IsParkingFinished()
        {
            return !goingToParking;
        }

        /// <summary>
        /// Kills any running tween on the body first, so an inbound walk cannot keep moving it. A
        /// model with a car walks to it; otherwise the shopper walks off the map.
        /// </summary>
        public virtual void ExitMarket()
        {
            CancelPersonAnimation();
            hasArrivedToZone = false;

            if (this._model.car != null)
            {
                WalkToCar();
            }
            else
            {
                WalkOutOfMap();
            }
        }

        private void WalkOutOfMap()
        {

            var tPath = _marketSystem.parkingController.CreatePathFromMarketToOutOfMap();

            var time = CalculateTotalDistance(tPath) / MovementSpeed;

            _unitWalkController.ForceStopWalk();
            _visualMan.DOPath(tPath, time, PathType.CatmullRom, PathMode.Sidescroller2D)
                .SetLookAt(0)
                .SetEase(Ease.Linear)
                .OnComplete(OnWalkOutOfMapFinished);
        }

        protected virtual void WalkToCar()
        {
            Vector3[] tPath;


            // VIP takes precedence over underground parking, which takes precedence over the
            // model's surface slot.
            if (this._model.isVIP)
            {
                tPath = _marketSystem.parkingController.CreatePathFromMarketToVIPCar();
            }
            else if (_model.IsCarParkedUnderground)
            {
                tPath = _marketSystem.parkingController.CreatePathToMoveFromMarketToUndergroundParking();
            }
            else
            {
                tPath = _marketSystem.parkingController.CreatePathFromMarketToSlot(_parkingSlotIndex);
            }

            // Duration is path length divided by speed, which with the linear ease gives a steady
            // pace: 7 units at speed 3.5 take 2 seconds.
            var time = CalculateTotalDistance(tPath) / MovementSpeed;

            // Stops the pathfinding walk before tweening, since Tick also hands _visualMan to the
            // walker every frame.
            _unitWalkController.ForceStopWalk();
            _visualMan.DOPath(tPath, time, PathType.CatmullRom, PathMode.Sidescroller2D)
                .SetLookAt(0)
                .SetEase(Ease.Linear)
                .OnComplete(OnWalkToCarFinished);

        }

        private void OnWalkToCarFinished()
        {
            HidePerson();
            hasArrivedToZone = true;
        }


        private void OnWalkOutOfMapFinished()
        {
            HidePerson();
            hasArrivedToZone = true;
        }

        public void Angry()
        {
            _angryFx.Play();
        }

        private void OnGoToQueueSlotFinished()
        {

        }

        /// <summary>
        /// Runs as a sequence whose trailing callback clears goingToParking and then calls
        /// onFinished, which may be null.
        /// </summary>
        public void GoToMarketSidewalk(Action onFinished)
        {
            Vector3[] tPath;
            if (_model.IsCarParkedUnderground)
            {
                tPath = _marketSystem.parkingController.CreatePathToMoveFromUndergroundToMarket();
            }
            else
            {
                tPath = _marketSystem.parkingController.CreatePathFromSlotToMarket(_parkingSlotIndex);
            }

            float time = CalculateTotalDistance(tPath) / MovementSpeed;

            var seq = DOTween.Sequence();
            // The Gameplay id lets these sequences be addressed together through DOTween's
            // id-based calls.
            seq.SetId("Gameplay");

            seq.Append(_visualMan.DOPath(tPath, time, PathType.CatmullRom, PathMode.Sidescroller2D)
                        .SetLookAt(0)
                        .SetEase(Ease.Linear));
            seq.AppendCallback(() =>
            {
                goingToParking = false;
                onFinished?.Invoke();
            });
            seq.Play();
        }

        public void GoFromBusToMarket(Action onFinished = null)
        {
            var tPath = _marketSystem.parkingController.CreatePathFromBusToMarket();

            float time = CalculateTotalDistance(tPath) / MovementSpeed;

            var seq = DOTween.Sequence();
            seq.SetId("Gameplay");

            seq.Append(_visualMan.DOPath(tPath, time, PathType.CatmullRom, PathMode.Sidescroller2D)
                        .SetLookAt(0)
                        .SetEase(Ease.Linear));
            seq.AppendCallback(() =>
            {
                goingToParking = false;
                onFinished?.Invoke();
            });
            seq.Play();
        }

        /// <summary>
        /// Unity's Vector3 equality tolerates tiny differences, so a body left at the target counts
        /// as being there.
        /// </summary>
        public bool IsInTargetPosition()
        {
            if (this._model.targetPosition == this._visualMan.position)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// When already at the target, it marks the walker arrived instead of searching a path, so
        /// TargetReached turns true. Otherwise it kills running tweens and requests a path at the
        /// configured speed.
        /// </summary>
        public void MoveToTargetPosition()
        {
            if (!IsInTargetPosition())
            {
                this.CancelPersonAnimation();
                this._unitWalkController.speedForPath = this.MovementSpeed;
                this._unitWalkController.StartPathCalculation(this._visualMan.position, this._model.targetPosition);
            }
            else
            {
                this._unitWalkController.ForceTargetReached();
            }
        }

        /// <summary>
        /// Returns at once while the body is visible, so a repeated call does not jump a shopper
        /// who is already out. Otherwise the body appears at the underground start or at its slot
        /// start.
        /// </summary>
        public virtual void SpawnPerson()
        {
            if (this.VisualObject.activeSelf)
            {
                return;
            }

            if (this._model.IsCarParkedUnderground)
            {
                this.SpawnAt(this._marketSystem.parkingController.GetUndergroundStartManPosition());
            }
            else
            {
                this.SpawnAt(this._marketSystem.parkingController.GetSlotStartManPosition(this._model.parkingSlot));
            }

        }

        public void SpawnAt(Vector3 point)
        {
            this.VisualObject.SetActive(true);
            this._visualMan.position = point;
        }

        public void CancelPersonAnimation()
        {
            this._visualMan.DOKill();
        }

        public void HidePerson()
        {
            this.VisualObject.SetActive(false);
        }

        public void ShowPayInCheckoutFeedback(double amount)
        {
            _payFx.Play();
        }

        public void ShowGoToCheckoutAngry()
        {
            _angryOfWaitingFx.Play();
        }

        /// <summary>
        /// Adds the leg from the body's current position to path[0] to the lengths between
        /// consecutive points. From (0,0,0) along (3,0,0) and (3,4,0) that gives 3 + 4 = 7. The
        /// path needs at least one point, or path[0] throws.
        /// </summary>
        private float CalculateTotalDistance(Vector3[] path)
        {
            var dis = Vector3.Distance(_visualMan.transform.position, path[0]);
            for (int i = 0; i < (path.Length - 1); i++)
            {
                dis += Vector3.Distance(path[i], path[i + 1]);
            }

            return dis;
        }

        public void TeleportToPosition(Vector3 position)
        {
            this._unitWalkController.ForceStopWalk();
            this._visualMan.position = position;
        }

        public void Tick(float deltaTime)
        {
            float vel = 0;
            this._unitWalkController.Tick(deltaTime, this._visualMan);

            if (_manAnimator.isActiveAndEnabled)
            {
                // Leaving and exiting shoppers always get velocity 1 for the walk animation,
                // whatever the walker reports.
                if (this._model.status == PeopleModel.eStatus.LEAVING || this._model.status == PeopleModel.eStatus.EXIT)
                {
                    _manAnimator.SetFloat("velocity", 1);
                    vel = 1;
                }
                else
                {
                    vel = this._unitWalkController.TargetReached ? 0 : this.MovementSpeed;
                    _manAnimator.SetFloat("velocity", vel);
                }
                
                // Idle animations play only while vel is 0, that is while the shopper stands at
                // its target.
                if (vel == 0)
                {
                    // On each expiry it picks break or work with equal odds, since Random.Range(0,
                    // 100) returns 0 to 99 and 50 of those are below 50. It then waits a fresh 0.1
                    // to 0.5 seconds; the initial wait is 0.25 seconds.
                    this._leftTimeToBreakAnim -= deltaTime;
                    if (this._leftTimeToBreakAnim < 0)
                    {
                        if (UnityEngine.Random.Range(0, 100) < 50)
                        {
                            _manAnimator.SetTrigger("trigger_break");
                        }
                        else
                        {
                            _manAnimator.SetTrigger("trigger_work");
                        }

                        this._leftTimeToBreakAnim = UnityEngine.Random.Range(0.1f, 0.5f);
                    }
                }
            }          
        }
    }
}
