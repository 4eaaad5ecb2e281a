/*
 * Runs one action on a normal click and again on every frame while the pointer is held down on the
 * button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.UI.Utils
{
    public class LongClickButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public Button MyButton;
		
        private bool _isHolding;
        private UnityAction _onHoldingAction;

        /// <summary>
        /// The action goes to both the click listener and the hold loop; each call adds another
        /// click listener.
        /// </summary>
        public void Initialize(UnityAction onClick)
        {
            _onHoldingAction = onClick;
            MyButton.onClick.AddListener(onClick);
        }
		
        private void Update()
        {
            // Runs once per frame while held, so the repeat rate follows the frame rate; a release
            // over the button also fires onClick.
            if (_isHolding)
                _onHoldingAction();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // A press on a non-interactable button starts no hold, while a release always ends
            // one.
            if (MyButton.interactable)
                _isHolding = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {			
            _isHolding = false;
        }

        public void SetInteractable(bool isInteractable)
        {
            MyButton.interactable = isInteractable;
        }
    }
}
