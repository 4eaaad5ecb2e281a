/*
 * Where the game finds its shared services. Each is the live one in the scene, found when asked.
 */
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.Utils
{
    public static class GameInstances
    {
        public static IUIManager uiManager
        {
            get { return MonoBehaviourSingleton<UIManager>.Instance; }
        }
    }
}
