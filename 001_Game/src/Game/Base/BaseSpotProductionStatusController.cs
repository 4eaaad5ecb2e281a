/*
 * Drives the production indicator over a base spot: a radial spinner that fills while production
 * runs, a currency icon showing whether the spot pays soft or hard currency, and animator triggers
 * for the producing, idle, completed and time-skipped states. Initialize must run first, because
 * it stores the spot that every other method reads. Each frame, Update rescales the widget to the
 * camera zoom and advances the spinner through a BaseSpotProgress ticker until the spot is ready.
 * It then fires the completed trigger once and waits, restarting when the spot produces again. The
 * fill is resynced from server time on start, on restart and after the time-skip animation ends.
 */
using Garvotor.Localization;
using Garvotor.Utils;
using Game.Api;
using Game.Data.Player.Base;
using Game.Metrics;
using Game.Tracker;
using Game.Trades;
using Game.UI.Popups;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Base
{
    public class BaseSpotProductionStatusController : MonoBehaviour
    {
        private const string AnimProducing = "Producing";
        private const string AnimCurrencyIdle = "Idle";
        private const string AnimCurrencyCompleted = "Completed";
        private const string AnimTimeSkipped = "TimeSkipped";

        public Image Spinner;
        public Image CurrencyIcon;
        public Image CurrencyBack;
        public Sprite SoftCurrencyIcon;
        public Sprite HardCurrencyIcon;
        public Sprite SoftCurrencyBack;
        public Sprite HardCurrencyBack;

        public Animator ProductionStatusAnimator;

        private BaseSpotProgress _spotProgress;
        private Spot _spot;
        /// <summary>
        /// True once the completed trigger has fired for a ready spot; while set, Update stops
        /// advancing the spinner until the spot is producing again.
        /// </summary>
        private bool _waitForCollect;

        /// <summary>
        /// The spot is stored before the other setup calls because the sprite choice and the fill
        /// calculation both read it.
        /// </summary>
        public void Initialize(Spot spot, UnityEngine.Events.UnityAction onProductionStatusClicked)
        {
            _spot = spot;
            GetComponent<Button>().onClick.AddListener(onProductionStatusClicked);
            AddEventOnTimeSkippedFinished();
            SetCurrencySprite();
            InitializeProgress();

            // A spot that is already ready starts in the idle currency animation; the next Update
            // still switches it to the completed trigger.
            if (spot.IsReady)
            {
                SetAnimatorTrigger(AnimCurrencyIdle);
            }
        }

        private void AddEventOnTimeSkippedFinished()
        {
            GetComponent<AnimationEventListener>().AddAction("TimeSkippedFinished", AnimTimeSkippedFinished);
        }

        private void SetCurrencySprite()
        {
            // A reward with any soft currency (amount above zero) gets the soft sprites; every
            // other reward, including one with none, gets the hard sprites.
            var hasSoftCurrency = RewardHelper.GetScAmount(_spot.Performance.Reward) > 0;

            if (hasSoftCurrency)
            {
                UpdateCurrencySprites(SoftCurrencyIcon, SoftCurrencyBack);
            }
            else
            {
                UpdateCurrencySprites(HardCurrencyIcon, HardCurrencyBack);
            }
        }

        private void UpdateCurrencySprites(Sprite icon, Sprite back)
        {
            CurrencyIcon.sprite = icon;
            CurrencyBack.sprite = back;
        }

        private void InitializeProgress()
        {
            CalculateFillAmount();
            // A new ticker resets its internal timer, so per-frame ticks restart from zero after
            // the fill is recalculated.
            _spotProgress = new BaseSpotProgress(_spot.Performance.Duration.TotalSeconds);
            _waitForCollect = false;
        }

        private void Update()
        {
            SetScale();

            // The spot producing again while the completed state is still shown means its reward
            // was collected, so progress restarts from the server start time.
            if (HasCollectedAllSpots())
            {
                _waitForCollect = false;
                Restart();
            }

            // Nothing below runs while waiting, so the completed trigger fires only once per
            // cycle.
            if (_waitForCollect) return;

            if (_spot.IsReady)
            {
                SetAnimatorTrigger(AnimCurrencyCompleted);
                _waitForCollect = true;
            }
            else
            {
                // Each tick adds one hundredth to the fill, so about 100 ticks across the spot's
                // duration take the spinner from empty to full.
                _spotProgress.OnUpdate(Time.deltaTime, () => Spinner.fillAmount += 0.01f);
            }
        }

        private bool HasCollectedAllSpots()
        {
            return _spot.IsProducing && _waitForCollect;
        }

        public void Restart()
        {
            InitializeProgress();
            SetAnimatorTrigger(AnimProducing);
        }

        private void SetScale()
        {
            var cameraSize = Camera.main.orthographicSize;
            // Quadratic fit of scale against orthographic size: size 5 gives 4.29 − 3.25 + 0.7 =
            // 1.74, and size 10 gives 4.29 − 6.5 + 2.8 = 0.59, so the widget shrinks as the camera
            // zooms out.
            transform.localScale = (4.29f - 0.65f * cameraSize + 0.028f * (cameraSize * cameraSize)) * Vector3.one;
        }

        public void AnimateTimeSkipped()
        {
            // The spinner is shown full for the animation; the real fill is restored when the
            // "TimeSkippedFinished" animation event calls back.
            Spinner.fillAmount = 1.0f;
            SetAnimatorTrigger(AnimTimeSkipped);
        }

        private void AnimTimeSkippedFinished()
        {
            CalculateFillAmount();
        }

        private void CalculateFillAmount()
        {
            // Requires StartTime to hold a value; for example, 30 s elapsed of a 120 s duration
            // gives a fill of 0.25.
            var timeElapsed = TimeHelper.ServerTime - _spot.StartTime.Value;
            Spinner.fillAmount = (float)(timeElapsed.TotalSeconds / _spot.Performance.Duration.TotalSeconds);
        }

        private void SetAnimatorTrigger(string trigger)
        {
            ProductionStatusAnimator.SetTrigger(trigger);
        }
    }
}
