/*
 * What the free-mode screen, menus and camera reach of the editor while it is open: the FreeMode
 * game state, its voxel constructor, its camera and the platform under the model. Each getter
 * returns null when the game is not in free mode.
 */
using Game.Logic;
using Game.Logic.FreeMode;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;
using Garvotor.Utils;

namespace Game.Facades
{
    public class FreeModeFacade : AbstractFacade<FreeModeFacade>
    {
        public GameStateFreeMode GameState()
        {
            var gameLogic = MonoBehaviourSingleton<GameLogic>.Instance;
            return gameLogic != null ? gameLogic.GetGameStateFreeMode() : null;
        }

        public FreeVoxelConstructor Constructor()
        {
            var state = GameState();
            return state != null ? state.Constructor : null;
        }

        public CameraController Camera()
        {
            var state = GameState();
            return state != null ? state.Camera : null;
        }

        public PlatformController GetPlatformController()
        {
            var constructor = Constructor();
            if (constructor == null || constructor.UsherStrategy == null)
            {
                return null;
            }
            return constructor.UsherStrategy.GetPlatformController();
        }
    }
}
