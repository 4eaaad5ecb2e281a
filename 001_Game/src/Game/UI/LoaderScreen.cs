/*
 * Loading screen placed in the UI manager's front container. MinTimeReady turns true once more
 * than one second of Time.fixedTime has passed since the screen awoke.
 */
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class LoaderScreen : UIScreen
    {
        public const string SCREEN_NAME = "LoaderScreen";

        public Text text;

        private float timeStartShowingScreen;

        public override Transform GetContainer()
        {
            return MonoBehaviourSingleton<UIManager>.Instance.frontContainer;
        }

        protected override void OnAwake()
        {
            timeStartShowingScreen = Time.fixedTime;
        }

        public bool MinTimeReady { get { return Time.fixedTime - timeStartShowingScreen > 1; } }
        
    }

    
}
