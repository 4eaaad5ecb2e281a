/*
 * The small parts screens and popups are made of: a button's id (its key in the button table, with
 * the way it shows and hides), a named group that shows and hides together, the panel a screen
 * adds its modules to, the blocker behind a popup, and the button and group tables' contracts.
 */
using System;
using System.Collections.Generic;
using Garvotor.UI.Groups;
using Garvotor.Xml.Utils.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Garvotor.UI
{
    public class ButtonId : MonoBehaviour
    {
        [SerializeField]
        private string id = string.Empty;

        /// <summary>
        /// The prefix a list item puts before its own id, so each item's buttons get their own keys.
        /// </summary>
        public string ComponentId = string.Empty;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
    }

    public class UIPanel : MonoBehaviour
    {
    }

    /// <summary>
    /// The full-screen layer behind a popup: it keeps taps off what lies under the popup and reports
    /// them through onTap.
    /// </summary>
    public class BlockerController : MonoBehaviour, IPointerClickHandler
    {
        public event EventHandler onTap;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onTap != null)
            {
                onTap(this, EventArgs.Empty);
            }
        }
    }

    public interface IButtonsContainer
    {
        Transform ButtonsContainer { get; }

        Dictionary<string, Button> ButtonsList { get; }

        void UpdateButtonsList();

        void SetButtonInteractable(string name, bool interactable);

        void SetButtonVisible(string name, bool visible);

        void SetAllButtonsVisible(bool visible);

        void SetAllButtonsInteractable(bool interactable);
    }

    public interface IGroupContainer
    {
        MultiDictionary<string, UIGroup> GroupList { get; }

        void UpdateGroupList();

        IList<UIGroup> GetGroups(string name);

        void SetGroupVisible(string name, bool visible);
    }
}

namespace Garvotor.UI.Groups
{
    public class UIGroup : MonoBehaviour
    {
        public string Name = string.Empty;

        public void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }
    }
}

namespace Garvotor.UI.Events
{
    public class ShowPopupEventArgs : EventArgs
    {
        public ShowPopupEventArgs(string popupName)
        {
            PopupName = popupName;
        }

        public string PopupName { get; private set; }
    }

    public class ShowScreenEventArgs : EventArgs
    {
        public ShowScreenEventArgs(string screenName)
        {
            ScreenName = screenName;
        }

        public string ScreenName { get; private set; }
    }
}

namespace Garvotor.Utils.Async
{
}
