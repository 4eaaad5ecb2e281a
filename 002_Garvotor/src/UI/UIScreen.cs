/*
 * Base class for full screens. It offers the same name-indexed button table and visibility and
 * interactability helpers as UIPopup, plus lookup of UIGroup children by name. Buttons are rebuilt
 * on every init. Groups are collected lazily on the first GroupList access and refreshed only when
 * UpdateGroupList is called again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Garvotor.UI.Groups;
using Garvotor.Xml.Utils.Collections;
using Garvotor.Tasks;

namespace Garvotor.UI
{
    public class UIScreen : UIBase, IButtonsContainer, IGroupContainer
    {
        protected Dictionary<string, Button> buttonsList;
        Dictionary<Button, UnityAction> buttonActions;
        /// <summary>
        /// A multi-map because several groups may share one name, and SetGroupVisible switches all
        /// of them together.
        /// </summary>
        MultiDictionary<string, UIGroup> groupList;

        public override Transform GetContainer() { return UIManager.Instance.screensContainer; }

        #region Buttons accessors
        public Transform ButtonsContainer { get { return transform; } }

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
        /// Keys come from ButtonId.Id, or else the GameObject name, and inactive buttons are
        /// included. A repeated key keeps the first button found in hierarchy order and logs the
        /// rest. Repeated calls replace the press listener added by the previous call.
        /// </summary>
        public void UpdateButtonsList()
        {
            if(buttonActions != null)
            {
                foreach(var pair in buttonActions)
                {
                    if(pair.Key != null)
                    {
                        pair.Key.onClick.RemoveListener(pair.Value);
                    }
                }
            }
            buttonActions = new Dictionary<Button, UnityAction>();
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
                    UnityAction action = ()=>OnButtonPress(button.name);
                    buttonActions[button] = action;
                    button.onClick.AddListener(action);
                }
            }
        }

        /// <summary>
        /// Ignores the name and runs the ButtonPressed task with empty data, so every button press
        /// reports the same event unless a subclass overrides it.
        /// </summary>
        protected virtual void OnButtonPress(string name)
        {
            TaskConfiguredManager.Instance.Execute("ButtonPressed", new EmptyData());
        }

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
        /// Buttons with a ButtonId are shown or hidden through it, and others have their GameObject
        /// toggled. Unknown names log an error and return without changes.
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

        #region Groups accessors
        public MultiDictionary<string, UIGroup> GroupList
        {
            get
            {
                if(groupList == null)
                {
                    UpdateGroupList();
                }
                return groupList;
            }
        }

        /// <summary>
        /// Collects every UIGroup below this screen, inactive ones included, under its Name. Groups
        /// added later stay unknown until this runs again.
        /// </summary>
        public void UpdateGroupList()
        {
            groupList = new MultiDictionary<string, UIGroup>();

            UIGroup[] groups = GetComponentsInChildren<UIGroup>(true);
            for(int i = 0; i < groups.Length; i++)
            {
                UIGroup group = groups[i];
                groupList.Add(group.Name, group);
            }
        }

        public IList<UIGroup> GetGroups(string name)
        {
            return GroupList.Get(name);
        }

        /// <summary>
        /// Applies to every group registered under the name.
        /// </summary>
        public void SetGroupVisible(string name, bool visible)
        {
            foreach(var group in GetGroups(name))
            {
                group.SetVisible(visible);
            }
        }

        #endregion

        /// <summary>
        /// Replaces the button table on each init, so buttons added since the last build are picked
        /// up. Groups are not rebuilt here.
        /// </summary>
        protected override void OnInit(UIBaseParameters parameters)
        {
            UpdateButtonsList();
        }
    }
}
