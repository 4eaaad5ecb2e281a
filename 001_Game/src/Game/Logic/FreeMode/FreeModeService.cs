/*
 * Opens the free-mode editor from the map or the base: builds the editor's parameters (the state
 * to return to, the rules a model must meet, the model being edited if any, where the editor was
 * opened from, and how to load the starting model) and switches the game to the FreeMode state
 * behind the loader screen.
 */
using System.Collections.Generic;
using Game.Logic.FreeMode.FreeModeRules;
using Garvotor.Utils;

namespace Game.Logic.FreeMode
{
    public class FreeModeService
    {
        public const string PaletteErrorId = "TID_popup_freemode_error_palette";

        /// <summary>
        /// blueprintId and blueprintDisplayName are empty for a new model (or a duplicate) and set
        /// when an existing model is edited.
        /// </summary>
        public void GoToFreeMode(string blueprintId, string blueprintDisplayName, string openedFrom, GameState fromState, IFreeModeModelLoader modelLoader)
        {
            var rules = new List<BaseFreeModeRule>
            {
                new ColorPaletteFreeModeRule(ColorPaletteFreeModeRule.DefaultPalette, PaletteErrorId)
            };
            var parameters = new GameStateFreeModeParameters(fromState, rules, blueprintId, blueprintDisplayName, openedFrom,
                modelLoader ?? new FreeModeEmptyModelLoader());
            MonoBehaviourSingleton<GameLogic>.Instance.SwitchToStateWithLoader(GameState.FreeMode, parameters);
        }
    }
}
