/*
 * Carries what GameStateFreeMode reads, all set once by the constructor: the state to return to
 * and the rules used both to validate the model and to find the color palette rule. It also holds
 * the id and name of an edited model (an empty or null id means a new model), where the mode was
 * opened from, and the loader that supplies the starting model.
 */
using System.Collections.Generic;
using Game.Logic.FreeMode.FreeModeRules;
using Game.Logic.FreeMode;
				  
namespace Game.Logic
{
	public class GameStateFreeModeParameters : IGameStateParameter
	{
        public GameState FromState { get; private set; }
        /// <summary>
        /// The setter is protected rather than private, so derived classes can replace the rule
        /// list.
        /// </summary>
        public List<BaseFreeModeRule> Rules { get; protected set; }
		public string OpenedFrom { get; private set; }
        public string EditableBlueprintId { get; private set; }
        public string EditableBlueprintDisplayName { get; private set; }
        public IFreeModeModelLoader ModelLoader { get; private set; }

        public GameStateFreeModeParameters(GameState fromState, List<BaseFreeModeRule> rules, string editableBlueprintId, string editableBlueprintDisplayName, string openedFrom, IFreeModeModelLoader modelLoader)
        {
            Rules = rules;
            EditableBlueprintId = editableBlueprintId;
            EditableBlueprintDisplayName = editableBlueprintDisplayName;
            OpenedFrom = openedFrom;
            FromState = fromState;
            ModelLoader = modelLoader;
        }
	}
}
