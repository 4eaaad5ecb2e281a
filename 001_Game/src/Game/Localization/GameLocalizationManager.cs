/*
 * The game's localization manager: the framework's LocalizationManager with the lookups the game
 * calls. It is the one in the scene, so MonoBehaviourSingleton<LocalizationManager> finds it too.
 */
using Garvotor.Localization;
using Garvotor.Utils;
using UnityEngine;

namespace Game.Localization
{
    public class GameLocalizationManager : LocalizationManager
    {
        public new static GameLocalizationManager Instance
        {
            get { return MonoBehaviourSingleton<GameLocalizationManager>.Instance; }
        }

        protected override void Initialize()
        {
            base.Initialize();
            Debug.LogFormat("I18n: localization started in {0}", UserLanguage);
        }

        /// <summary>
        /// The language code the player reads the game in, such as "en".
        /// </summary>
        public string UserLanguage
        {
            get { return GetLanguageCode(); }
        }

        public string getText(string key)
        {
            return GetText(key);
        }

        /// <summary>
        /// Fills the "@%1", "@%2", ... slots of the text with the arguments in order.
        /// </summary>
        public string getText(string key, params object[] args)
        {
            return GetText(key, args);
        }
    }
}
