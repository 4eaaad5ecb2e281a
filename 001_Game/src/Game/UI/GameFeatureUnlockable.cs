/*
 * The game features whose unlocking is announced by the unlocked game feature popup; the popup's
 * animator triggers are named "{feature}Open" / "{feature}Close", and the tutorial task passes the
 * feature by its number.
 */
namespace Game.UI
{
    public enum GameFeatureUnlockable
    {
        Island = 0
    }
}
