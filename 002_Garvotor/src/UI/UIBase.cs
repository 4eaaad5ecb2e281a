/*
 * Base of every screen and popup. Awake runs OnAwake; Init hands the parameters to OnInit; opening
 * runs OnOpening, which completes at once unless a subclass animates and calls OnOpeningComplete
 * later; Close runs OnClosing the same way, then OnClosingComplete runs OnClose and tells the
 * UIManager, which hides or removes the view. Close does nothing on a view that is not open or is
 * already closing, and a closing view takes no more taps, so a view closes (and answers) once.
 */
using UnityEngine;

namespace Garvotor.UI
{
    public class UIBaseParameters
    {
    }

    public class UIBase : MonoBehaviour
    {
        private bool closing;

        /// <summary>
        /// The name the UIManager showed this view under.
        /// </summary>
        public string Name { get; internal set; }

        public bool IsOpen { get; private set; }

        private void Awake()
        {
            OnAwake();
        }

        public void Init(UIBaseParameters parameters)
        {
            OnInit(parameters);
        }

        internal void Open()
        {
            closing = false;
            IsOpen = true;
            InputGroup.blocksRaycasts = true;
            gameObject.SetActive(true);
            OnOpening();
        }

        private CanvasGroup InputGroup
        {
            get { return GetComponent<CanvasGroup>() ?? gameObject.AddComponent<CanvasGroup>(); }
        }

        public void Close()
        {
            if (!IsOpen || closing)
            {
                return;
            }

            closing = true;
            InputGroup.blocksRaycasts = false;
            OnClosing();
        }

        public void OnClosingComplete()
        {
            if (!closing)
            {
                return;
            }

            closing = false;
            IsOpen = false;
            OnClose();
            UIManager.Instance.OnViewClosed(this);
        }

        public virtual Transform GetContainer()
        {
            return transform.parent;
        }

        public virtual void OnAndroidBackKey()
        {
        }

        public virtual void OnOpeningComplete()
        {
        }

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnInit(UIBaseParameters parameters)
        {
        }

        protected virtual void OnOpening()
        {
            OnOpeningComplete();
        }

        protected virtual void OnClosing()
        {
            OnClosingComplete();
        }

        protected virtual void OnClose()
        {
        }
    }
}
