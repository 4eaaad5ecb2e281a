/*
 * What the gameplay pieces (voxels, camera, menus, HUD, popups) read about the model being built:
 * the camera, the constructor and its platform, the gameplay data and streak, whether rush mode is
 * on, the colour menu, the HUD screen, and the colour uncoloured ("autocolor") voxels wear.
 */
using Game.Logic;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.Menu;
using Game.UI;
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.Facades
{
    public class GameplayFacade : AbstractFacade<GameplayFacade>
    {
        /// <summary>
        /// The neutral grey of voxels, nodes and the single palette item of a colourless model.
        /// </summary>
        private const string UncoloredDefault = "#BDBDBD";

        private static GameStateGamePlay GamePlay
        {
            get
            {
                var logic = MonoBehaviourSingleton<GameLogic>.Instance;
                return logic == null ? null : logic.GetGameStateGamePlay();
            }
        }

        public GameCameraController GetCamera()
        {
            var gamePlay = GamePlay;
            return gamePlay == null ? null : gamePlay.Camera;
        }

        public GameVoxelConstructor GetConstructor()
        {
            var gamePlay = GamePlay;
            return gamePlay == null ? null : gamePlay.Constructor;
        }

        public GameplayData GetGameplayData()
        {
            var constructor = GetConstructor();
            return constructor == null ? null : constructor.GameStateData;
        }

        public PlatformController GetPlatformController()
        {
            var constructor = GetConstructor();
            if (constructor == null || constructor.UsherStrategy == null)
            {
                return null;
            }
            // The big models' usher has no single platform: the one in sight stands for them.
            return constructor.UsherStrategy.GetPlatformController()
                ?? constructor.UsherStrategy.GetEmptyLevelParent().GetComponentInChildren<PlatformController>();
        }

        public int GetCurrentStreak()
        {
            var constructor = GetConstructor();
            return constructor == null || constructor.RulesManager == null ? 0 : constructor.GetCurrentStreak();
        }

        public bool IsInRushMode()
        {
            var rushConstructor = GetConstructor() as RushGameVoxelConstructor;
            return rushConstructor != null && rushConstructor.IsInRushMode;
        }

        public VoxelColorsMenu GetColorsMenu()
        {
            var gamePlay = GamePlay;
            if (gamePlay != null && gamePlay.Menu != null)
            {
                return gamePlay.Menu;
            }

            var screen = GetGamePlayScreen();
            return screen == null ? null : screen.VoxelColorsMenu;
        }

        /// <summary>
        /// The gameplay HUD while it is open, otherwise null.
        /// </summary>
        public GameplayScreen GetGamePlayScreen()
        {
            var uiManager = UIManager.Instance;
            return uiManager == null ? null : uiManager.GetActiveScreen<GameplayScreen>(GameplayScreen.SCREEN_NAME);
        }

        public string GetUncoloredDefault()
        {
            return UncoloredDefault;
        }
    }
}
