/*
 * Base for sub screens that are hidden on Awake and opened and closed through virtual animation
 * hooks. Subclasses must call oOpenMenuTweenCompleted and onCloseMenuTweenCompleted when their
 * animations end; the close one is what clears isClosing and deactivates the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
	public class MainSubScreen : MonoBehaviour
	{
		public Button closeButton;
		public virtual string Name { get { return string.Empty; } }
		public bool IsActive { get; protected set; }

		protected bool initialized;

		Action closeCallback;
		Action openCallback;

		void Awake()
		{
            closeButton.onClick.AddListener(onCloseButtonClick);
            IsActive = false;
			gameObject.SetActive(false);
			OnAwake();
		}

		protected virtual void OnAwake()
		{
		}

		protected virtual void OnInit()
		{
			initialized = true;
		}

		protected virtual void onCloseButtonClick()
		{
			Close();
		}

		public virtual void Open(Action callback = null)
		{
			// OnInit runs lazily on the first Open, and again after Destroy clears initialized.
			if (!initialized)
			{
				OnInit();
			}
			openCallback = callback;

			IsActive = true;
			gameObject.SetActive(true);
			StartOpenAnimation();
	    }

		protected virtual void StartOpenAnimation()
		{
		}

		/// <summary>
		/// Runs the callback from the latest Open, if there is one.
		/// </summary>
		protected void oOpenMenuTweenCompleted()
		{
			if (openCallback != null)
			{
				openCallback();
			}
		}

		public virtual void Close(Action callback = null)
		{
			// A Close while another is in progress is ignored, including its callback.
			if (!isClosing)
			{
				isClosing = true;
				closeCallback = callback;
				StartCloseAnimation();
			}
		}

        protected bool isClosing;

		protected virtual void StartCloseAnimation()
		{
		}

		protected void onCloseMenuTweenCompleted()
		{
			isClosing = false;
            IsActive = false;
			if (this.gameObject != null)
			{
				gameObject.SetActive(false);
			}
			if (closeCallback != null)
			{
				closeCallback();
			}
        }

        public virtual void Destroy()
        {
            initialized = false;
        }
	}
}
