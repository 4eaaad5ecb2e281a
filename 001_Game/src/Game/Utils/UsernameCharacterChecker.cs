/*
 * Decides which characters a player may type into a name (model names when saving or renaming):
 * letters and digits of any script, spaces and a few plain punctuation marks. Emoji, symbols and
 * control characters are refused, so names stay readable in the game's fonts.
 */
using System.Collections.Generic;

namespace Game.Utils
{
    public class UsernameCharacterChecker
    {
        private const string AcceptedPunctuation = " -_.,'!?&()";

        private HashSet<char> _acceptedPunctuation;

        public void Initialize()
        {
            if (_acceptedPunctuation != null)
            {
                return;
            }
            _acceptedPunctuation = new HashSet<char>(AcceptedPunctuation);
        }

        /// <summary>
        /// True when the text is one accepted character (a pair of surrogates, as an emoji is, is
        /// refused).
        /// </summary>
        public bool IsCharacterAccepted(string character)
        {
            if (string.IsNullOrEmpty(character) || character.Length != 1)
            {
                return false;
            }
            Initialize();

            var c = character[0];
            if (char.IsSurrogate(c) || char.IsControl(c))
            {
                return false;
            }
            return char.IsLetterOrDigit(c) || _acceptedPunctuation.Contains(c);
        }
    }
}
