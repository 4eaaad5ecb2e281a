/*
 * A module a game rule adds to the gameplay HUD (such as the streak module): the HUD shows it
 * and hides all of them when the model is won.
 */
namespace Game.UI
{
    public interface IScreenModule
    {
        void Show();

        void Hide();
    }
}
