using TMPro;
using UnityEngine;

namespace Game.UI
{
    public class NotificationsCounter : MonoBehaviour
    {
        private TextMeshProUGUI _text;
        private bool _paused;

        private void Awake()
        {
            _text = GetComponentInChildren<TextMeshProUGUI>();
            gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Shows the count, or hides the badge at zero; while paused only a forced value shows.
        /// </summary>
        public void SetValue(int value, bool force)
        {
            if (_paused && !force)
            {
                return;
            }
            _paused = false;
            if (_text != null)
            {
                _text.text = value.ToString();
            }
            gameObject.SetActive(value > 0);
        }

        public void PauseValue(int value)
        {
            SetValue(value - 1, true);
            _paused = true;
        }
    }
}
