/*
 * Carries the main screen's action handler into the screen; the readonly field is fixed at
 * construction.
 */
using UnityEngine;
using Garvotor.Utils;
using Garvotor.UI;
using Game.Utils;
using Game.Facades;
using Game.Logic;

namespace Game.UI
{	
    public class MainScreenParameters : UIBaseParameters
    {
        public readonly IMainScreenActions MainScreenActions;
        
        public MainScreenParameters(IMainScreenActions mainScreenActions)
        {
            this.MainScreenActions = mainScreenActions;
        }
    }
}
