/*
 * Base class for popups. It wires the standard ok, no and close buttons, keeps a name-indexed
 * table of every button, and turns the open and close phases into animation, blocker and callback
 * steps. Callers use Init with parameters and a blocker controller. That sets up the animation and
 * the optional swipe gesture, then hands the parameters to the inherited Init. OnInit reads the
 * closed callback, runs OnPopupInit and subscribes to blocker taps. Subclasses extend it through
 * the protected virtual hooks, since the overrides of OnAwake, OnInit and OnClose are sealed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.Tasks;

namespace Garvotor.UI
{
    public class UIPopupParameters : UIBaseParameters
    {
        /// <summary>
        /// Invoked once when the popup finishes closing, with the popup and the result that
        /// ClosePopup stored.
        /// </summary>
        public UIPopup.OnPopupClosedDelegate popupClosedCallback;
    }

    public class UIPopup : UIBase, IButtonsContainer
    {
        public delegate void OnPopupClosedDelegate(UIPopup popup, UIPopupResult result);

        /// <summary>
        /// Stays at its default value until ClosePopup sets it.
        /// </summary>
        protected UIPopupResult result { get; private set; }

        public PopupClosingGestureType ClosingGestureType;
        PopupClosingGesture _closingGesture;

        public PopupAnimation Animation;

        public virtual bool UseBlocker { get { return true; } }

        public override Transform GetContainer() { return UIManager.Instance.PopupsContainer; }

        public Button okButton;
        public Button noButton;
        public Button closeButton;

        /// <summary>
        /// Sealed, so these listeners are always added. Each of the three buttons is optional and
        /// skipped when unassigned. Subclass awake logic goes in OnPopupAwake, which runs after
        /// them.
        /// </summary>
        protected sealed override void OnAwake()
        {
            if(okButton)
            {
                okButton.onClick.AddListener(OnOkButtonClicked);
            }
            if(noButton)
            {
                noButton.onClick.AddListener(OnNoButtonClicked);
            }
            if(closeButton)
            {
                closeButton.onClick.AddListener(OnCloseButtonClicked);
            }

            OnPopupAwake();
        }

        OnPopupClosedDelegate popupClosedCallback;
        protected Dictionary<string, Button> buttonsList;
        readonly HashSet<Button> _pressListenedButtons = new HashSet<Button>();
        BlockerController _blockerController;

        public void Init(UIBaseParameters parameters, BlockerController blockerController)
        {
            // The animation must know its popup before anything can open it.
            Animation.Init(this);

            // The gesture component is added at runtime only when a type other than NoGesture is
            // set.
            if(ClosingGestureType != PopupClosingGestureType.NoGesture)
            {
                _closingGesture = gameObject.AddComponent<PopupClosingGesture>();
                _closingGesture.Init(this, ClosingGestureType);
            }

            // Must be set before OnInit runs, since OnInit subscribes to this controller's tap
            // event.
            _blockerController = blockerController;
            this.Init(parameters);
        }

        protected sealed override void OnInit(UIBaseParameters parameters)
        {
            // Null parameters are allowed and leave the callback unset. Parameters of another type
            // log an error and are treated the same way, so OnPopupInit then receives null.
            UIPopupParameters popupParameters = null;
            if (parameters != null)
            {
                if (parameters is UIPopupParameters)
                {
                    popupParameters = (UIPopupParameters)parameters;
                }
                else
                {
                    Debug.LogError("Received parameters must extend UIPopupParameters", this);
                }
            }

            if (popupParameters != null)
            {
                popupClosedCallback = popupParameters.popupClosedCallback;
            }

            OnPopupInit(popupParameters);

            // Rebuilt on every init, so the table matches the children present at that moment.
            UpdateButtonsList();

            // Removed again in OnClosing when the outro starts, so taps are forwarded only while
            // the popup is open.
            _blockerController.onTap += onBlockerTap;
        }

        void onBlockerTap(System.Object sender, EventArgs e)
        {
            OnBlockerTap();
        }

        /// <summary>
        /// Empty by default, so tapping the blocker does nothing unless a subclass overrides it.
        /// </summary>
        protected virtual void OnBlockerTap()
        {
        }

        /// <summary>
        /// Opening finishes when the animation calls OnOpeningComplete, which happens immediately
        /// when there is no animation.
        /// </summary>
        protected override void OnOpening()
        {
            Animation.PlayIntroAnimation();
        }

        protected override void OnClosing()
        {
            Animation.PlayOutroAnimation();

            // Unsubscribe the blocker, since it won't be visible anymore (we're starting an outro animation
            _blockerController.onTap -= onBlockerTap;
        }

        protected sealed override void OnClose()
        {
            OnPopupWillClose();

            // If the popup got closed via a gesture no one used the result
            // but we still need to execute the cleanup in its callback
            if (popupClosedCallback != null)
            {
                var tempCallback = popupClosedCallback;

                // We nullify the callback to ensure it will be only called once
                popupClosedCallback = null;
                
                tempCallback(this, result);
            }

            OnPopupClosed();
        }

        void OnOkButtonClicked()
        {
            ClosePopup(UIPopupResult.Ok);
        }

        void OnNoButtonClicked()
        {
            ClosePopup(UIPopupResult.No);
        }

        void OnCloseButtonClicked()
        {
            ClosePopup(UIPopupResult.Cancel);
        }

        /// <summary>
        /// Every close route comes through here: ok gives Ok, no gives No, and the close button and
        /// the swipe gesture give Cancel. The result must be stored before Close so that OnClose
        /// passes it to the callback.
        /// </summary>
        public void ClosePopup(UIPopupResult result)
        {
            this.result = result;

            Close();
        }

        protected virtual void OnPopupAwake()
        {
        }

        protected virtual void OnPopupInit(UIPopupParameters parameters)
        {
        }

        protected virtual void OnPopupWillClose()
        {
        }

        protected virtual void OnPopupClosed()
        {
        }

        #region Buttons accessors
        public Transform ButtonsContainer { get { return transform; } }

        /// <summary>
        /// Built lazily on first access, so lookups also work before Init has run.
        /// </summary>
        public Dictionary<string, Button> ButtonsList
        {
            get
            {
                if(buttonsList == null)
                {
                    UpdateButtonsList();
                }
                return buttonsList;
            }
        }

        /// <summary>
        /// Keys are the ButtonId's Id when the button has one, otherwise the GameObject name, and
        /// inactive children are included. On a duplicate key, the button found first in hierarchy
        /// order wins and later ones are logged and skipped. Each kept button gets its press listener
        /// only once, however many times this is called. That listener passes the
        /// GameObject name even when the key came from ButtonId.
        /// </summary>
        public void UpdateButtonsList()
        {
            buttonsList = new Dictionary<string, Button>();

            Button[] buttons = GetComponentsInChildren<Button>(true);
            for(int i = 0; i < buttons.Length; i++)
            {
                Button button = buttons[i];
                string id = button.name;

                ButtonId buttonId = button.GetComponent<ButtonId>();
                if(buttonId != null)
                {
                    id = buttonId.Id;
                }

                if(buttonsList.ContainsKey(id))
                {
                    Debug.LogError("Duplicated button name: " + id);
                    continue;
                }
                else
                {
                    buttonsList[id] = button;
                    if(_pressListenedButtons.Add(button))
                    {
                        button.onClick.AddListener(()=>OnButtonPress(button.name));
                    }
                }
            }
        }

        /// <summary>
        /// The name is not used here. Every press runs the ButtonPressed task with empty data.
        /// </summary>
        protected virtual void OnButtonPress(string name)
        {
            TaskConfiguredManager.Instance.Execute("ButtonPressed", new EmptyData());
        }

        public bool HasButton(string name)
        {
            return ButtonsList.ContainsKey(name);
        }

        /// <summary>
        /// An unknown name logs an error and changes nothing.
        /// </summary>
        public void SetButtonInteractable(string name, bool interactable)
        {
            if(!ButtonsList.ContainsKey(name))
            {
                Debug.LogErrorFormat("Missing button id {0}", name);
                return;
            }
            ButtonsList[name].interactable = interactable;
        }

        /// <summary>
        /// A ButtonId on the button takes over showing and hiding. Without one, the GameObject is
        /// toggled active.
        /// </summary>
        public void SetButtonVisible(string name, bool visible)
        {
            if(!ButtonsList.ContainsKey(name))
            {
                Debug.LogErrorFormat("Missing button id {0}", name);
                return;
            }
            var buttonId = ButtonsList[name].GetComponent<ButtonId>();
            if(buttonId != null)
            {
                if(visible)
                {
                    buttonId.Show();
                }
                else
                {
                    buttonId.Hide();
                }
            }
            else
            {
                ButtonsList[name].gameObject.SetActive(visible);
            }
        }

        public void SetAllButtonsVisible(bool visible)
        {
            foreach(var button in ButtonsList.Values)
            {
                var buttonId = button.gameObject.GetComponent<ButtonId>();
                if(buttonId != null)
                {
                    if(visible)
                    {
                        buttonId.Show();
                    }
                    else
                    {
                        buttonId.Hide();
                    }
                }
                else
                {
                    button.gameObject.SetActive(visible);
                }
            }
        }

        public void SetAllButtonsInteractable(bool interactable)
        {
            foreach(var button in ButtonsList.Values)
            {
                button.interactable = interactable;
            }
        }
        #endregion
    }
}
