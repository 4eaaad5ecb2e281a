/*
 * What a free-mode rule reports when a model breaks it: the text id of the reason (sent with the
 * "can't save" metric) and the text shown to the player (the id read through localization).
 */
using Game.Localization;
using Garvotor.Utils;

namespace Game.Logic.FreeMode.FreeModeRules
{
    public class FreeModeRuleError
    {
        public FreeModeRuleError(string errorId, string errorMsg)
        {
            ErrorId = errorId;
            ErrorMsg = errorMsg;
        }

        public string ErrorId { get; private set; }

        public string ErrorMsg { get; private set; }

        /// <summary>
        /// An error whose message is the localized text of its id (the id itself when no
        /// localization manager is running).
        /// </summary>
        public static FreeModeRuleError FromTextId(string errorId)
        {
            var localization = MonoBehaviourSingleton<GameLocalizationManager>.Instance;
            var message = localization != null ? localization.getText(errorId) : errorId;
            return new FreeModeRuleError(errorId, string.IsNullOrEmpty(message) ? errorId : message);
        }
    }
}
