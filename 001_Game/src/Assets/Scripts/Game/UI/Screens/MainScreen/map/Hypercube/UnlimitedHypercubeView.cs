/*
 * Starts the play action on every click, with no tries, ads or loading checks.
 */
using Garvotor.Localization;

namespace Assets.Scripts.Game.UI.Screens.MainScreen.map.Hypercube
{
    public class UnlimitedHypercubeView : HypercubeView
    {
        public override void StartChallenge()
        {
            _playRandom();
        }
    }
}
