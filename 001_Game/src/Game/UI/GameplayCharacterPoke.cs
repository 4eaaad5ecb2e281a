/*
 * Makes the mascot react to rapid taps on its face. Three taps, each less than 0.4 s after the
 * previous one, show the next poke message. The message number counts up to 11 and then stays
 * there. The tap counter resets after each burst, and the reaction is skipped while another
 * message is showing.
 */
using Game.Logic.FreeMode;
using Game.Logic.FreeMode.Constructor;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class GameplayCharacterPoke : MonoBehaviour
    {
        private const int MAX_POKE_MESSAGES = 11;
        private const int ACTIVATION_COUNT_POKES = 3; 
        private const float MAX_DIFFERENCE_TIME_BETWEEN_POKES = 0.4f; 
        private const string ON_POKE_CHARACTER_FACE_TID = "TID_POKE_SCREENY_";  

        public Button CharacterFaceBtn;
        public GameplayCharacter Character;

        private int _messagesCount;
        private int _pokesCount;
        /// <summary>
        /// Time.timeSinceLevelLoad of the last tap.
        /// </summary>
        private float _difTimeLastPoke;

        private void Awake()
        {
            CharacterFaceBtn.onClick.AddListener(OnPokeCharacterFace);
        }

        void OnPokeCharacterFace()
        {
            CalculatePokeCount();

            if (_pokesCount < ACTIVATION_COUNT_POKES)
                return;
            // Resets even when an active message blocks the reaction, so three fresh taps are
            // needed.
            _pokesCount = 0;

            if (!Character.IsMessageActive())
                PokeSuccess();
        }

        private void CalculatePokeCount()
        {
            float difTime = Time.timeSinceLevelLoad - _difTimeLastPoke;

            // For example, taps at 1.0, 1.3 and 1.6 s count 1, 2 and 3. A gap of 0.4 s or more
            // restarts the count at 1.
            _pokesCount = difTime < MAX_DIFFERENCE_TIME_BETWEEN_POKES ? _pokesCount + 1 : 1;
            _difTimeLastPoke = Time.timeSinceLevelLoad;
        }

        private void PokeSuccess()
        {
            // Ids run from the prefix plus 1 up to the prefix plus 11. After reaching 11, every
            // further poke repeats id 11.
            _messagesCount = _messagesCount >= MAX_POKE_MESSAGES ? MAX_POKE_MESSAGES : _messagesCount + 1;
            string id = string.Format("{0}{1}", ON_POKE_CHARACTER_FACE_TID, _messagesCount);
            Character.LoadMessageAndShow(id, true);
        }
    }
}
