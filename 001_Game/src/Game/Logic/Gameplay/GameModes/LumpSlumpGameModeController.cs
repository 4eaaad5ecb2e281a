/*
 * Shows and hides the constructor's nodes in turn on a timer. Start begins in the shown state with
 * the visible duration. Each update counts down; when the time is up, it flips to the other state,
 * restarts the timer with that state's duration and plays a matching sound.
 */
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes.Definitions;
using UnityEngine;

namespace Game.Logic.Gameplay.GameModes
{
    public class LumpSlumpGameModeController : GameModeControllerBase
    {
        private readonly float _visibleTime;

        private readonly float _hiddenTime;

        private float _remainingTime;

        private bool _visible;

        public override Color[] BackgroundColors
        {
            get { return new[] {ColorUtils.Create(255, 164, 0), ColorUtils.Create(220, 0, 255)}; }
        }

        public LumpSlumpGameModeController(GameVoxelConstructor constructor, LumpSlumpDefinition definition) : base(
            constructor, definition)
        {
            _visibleTime = definition.VisibleTime;
            _hiddenTime = definition.HiddenTime;
        }

        protected override void Start()
        {
            Debug.Log("Start lump slump mode");
            _remainingTime = _visibleTime;
            _visible = true;
        }

        protected override void CustomUpdate()
        {
            // The check comes before the subtraction, so any overshoot below zero is dropped.
            // Example with visible 5 and hidden 2: the nodes hide at about 5 s, show at about 7 s
            // and hide again at about 12 s.
            if (_remainingTime <= 0f)
            {
                if (_visible)
                {
                    _remainingTime = _hiddenTime;
                    HideNodes();
                }
                else
                {
                    _remainingTime = _visibleTime;
                    ShowNodes();
                }
            }

            _remainingTime -= Time.deltaTime;
        }

        protected override void OnVoxelPlaced(VoxelController controller)
        {
        }

        protected override void Finish()
        {
            Debug.Log("Finish lump slump mode");
        }

        private void ShowNodes()
        {
            _visible = true;
            Constructor.ShowNodesView();
            // The clip is loaded from Resources on every switch; the two sounds differ only by
            // lump_in and lump_out.
            Garvotor.Utils.MonoBehaviourSingleton<Garvotor.Sound.SoundManager>.Instance.PlayUISound(
                Resources.Load<AudioClip>("AudioClips/Fx/" + "lump_in"), 1f);
        }

        private void HideNodes()
        {
            _visible = false;
            Constructor.HideNodesView();
            Garvotor.Utils.MonoBehaviourSingleton<Garvotor.Sound.SoundManager>.Instance.PlayUISound(
                Resources.Load<AudioClip>("AudioClips/Fx/" + "lump_out"), 1f);
        }
    }
}
