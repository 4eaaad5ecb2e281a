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
        
        public void SetValue(int value, bool force)
        {
            _paused = false;
        }

        public void PauseValue(int value)
        {
            SetValue(value - 1, true);
            _paused = true;
        }
    }
}
