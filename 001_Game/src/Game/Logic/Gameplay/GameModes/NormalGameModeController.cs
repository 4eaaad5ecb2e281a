/*
 * The plain mode. Every hook is empty, so it only supplies background colors. It accepts any
 * IGameModeDefinition, which lets GameModeFactory use it for Normal and for every mode without its
 * own controller.
 */
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes.Definitions;
using UnityEngine;

namespace Game.Logic.Gameplay.GameModes
{
    public class NormalGameModeController : GameModeControllerBase
    {
        private Color[] _backgroundColors;

        public override Color[] BackgroundColors
        {
            // A new array is built on each read.
            get { return new[] {ColorUtils.Create(0, 39, 71), ColorUtils.Create(173, 0, 192)}; }
        }

        public NormalGameModeController(GameVoxelConstructor constructor, IGameModeDefinition definition) : base(
            constructor, definition)
        {
        }

        protected override void Start()
        {
        }

        protected override void CustomUpdate()
        {
        }

        protected override void OnVoxelPlaced(VoxelController controller)
        {
        }

        protected override void Finish()
        {
        }
    }
}
