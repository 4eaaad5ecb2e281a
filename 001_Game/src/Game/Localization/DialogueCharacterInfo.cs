/*
 * Who says a dialogue line and how: the character (its portrait, "Characters/{name}") and the
 * character's animation while the line shows; read with the line's text id.
 */
namespace Game.Localization
{
    public class DialogueCharacterInfo
    {
        public DialogueCharacterInfo(string character, string animation)
        {
            Character = character;
            Animation = animation;
        }

        public string Character { get; private set; }

        public string Animation { get; private set; }
    }
}
