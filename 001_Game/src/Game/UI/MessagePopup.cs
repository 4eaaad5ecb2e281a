/*
 * Implements generic message and confirmation dialogs on a shared base. The static Show methods of
 * ConfirmationPopup and MessagePopup forward to BaseShow variants, which fill a
 * BaseMessagePopupParameters and ask the UI manager to open the prefab by name. OnPopupInit then
 * fills the text from whichever parameter fields are set, relabels the buttons, and toggles a
 * blocker depending on how many popups are open. Both dialogs go into the front container, and the
 * back key closes them with Cancel.
 */
using System.Collections.Generic;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Localization;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// OnPopupInit reads these fields in priority order: replace, then messageId, then fixedText,
    /// and otherwise messageText with param. okText and noText only override the button label ids.
    /// </summary>
    public class BaseMessagePopupParameters : UIPopupParameters
    {
        public string titleId;
        public string messageId;
        public string[] param;
        public string messageText;
        public Dictionary<string, object> replace;
        public string fixedText;
        public string okText;
        public string noText;
    }

    public class BaseMessagePopup : UIPopup
    {
        private const string TID_BUTTON_OK = "tid_accept";
        private const string TID_BUTTON_NO = "tid_cancel";
        public TextMeshProUGUI MessageText;
        public GameObject Blocker;
        public TextMeshProUGUI OkBtnText;
        public TextMeshProUGUI NoBtnText;

        /// <summary>
        /// Both dialog types are parented under the UI manager's front container instead of the
        /// default one.
        /// </summary>
        public override Transform GetContainer()
        {
            return UIManager.Instance.frontContainer;
        }

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            var popupParams = (BaseMessagePopupParameters) parameters;
            OnPopupInitConfig(popupParams);
            ChangeBtnsTextIfNeeded(popupParams);
            // The blocker is active only when the manager's open-popup count exceeds one: a count
            // of 1 leaves it hidden, and 2 or more shows it.
            Blocker.SetActive(UIManager.Instance.OpenenedPopupsCount > 1);
        }

        /// <summary>
        /// The button labels are optional on the prefab, hence the null checks. A null or empty id
        /// falls back to the default ids, so okText null looks up "tid_accept".
        /// </summary>
        private void ChangeBtnsTextIfNeeded(BaseMessagePopupParameters popupParams)
        {
            if (OkBtnText != null)
            {
                var idText = string.IsNullOrEmpty(popupParams.okText) ? TID_BUTTON_OK : popupParams.okText;
                OkBtnText.text = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(idText);
            }

            if (NoBtnText != null)
            {
                var idText = string.IsNullOrEmpty(popupParams.noText) ? TID_BUTTON_NO : popupParams.noText;
                NoBtnText.text = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(idText);
            }
        }

        /// <summary>
        /// Only one branch runs. A non-null replace dictionary wins even when fixedText or
        /// messageText is also set.
        /// </summary>
        private void OnPopupInitConfig(BaseMessagePopupParameters popupParams)
        {
            if (popupParams.replace != null)
            {
                // Dictionary.Add mutates the caller's dictionary and throws if it already holds
                // these keys, so a replace dictionary cannot be reused for a second dialog.
                popupParams.replace.Add("MESSAGE_ID", popupParams.messageId);
                popupParams.replace.Add("TITLE_ID", popupParams.titleId);
                Garvotor.Localization.LocalizationHelper.RefreshTemplateLabels(gameObject, popupParams.replace);
            }
            else if (!string.IsNullOrEmpty(popupParams.messageId))
            {
                Garvotor.Localization.LocalizationHelper.RefreshTemplateLabels(gameObject,
                    new Dictionary<string, object>
                    {
                        {"MESSAGE_ID", popupParams.messageId},
                        {"TITLE_ID", popupParams.titleId}
                    });
            }
            else if (!string.IsNullOrEmpty(popupParams.fixedText))
            {
                Garvotor.Localization.LocalizationHelper.RefreshTemplateLabels(gameObject,
                    new Dictionary<string, object> {{"TITLE_ID", popupParams.titleId}});
                MessageText.text = popupParams.fixedText;
                MessageText.GetComponent<Garvotor.Localization.LabelLocalization>().IgnoreLocalization = true;
            }
            else
            {
                Garvotor.Localization.LocalizationHelper.RefreshTemplateLabels(gameObject,
                    new Dictionary<string, object> {{"TITLE_ID", popupParams.titleId}});
                MessageText.text = MonoBehaviourSingleton<GameLocalizationManager>.Instance
                    .getText(popupParams.messageText, popupParams.param);
                MessageText.GetComponent<Garvotor.Localization.LabelLocalization>().IgnoreLocalization = true;
            }
        }

        /// <summary>
        /// Overload for template messages whose extra placeholders come from replace; MESSAGE_ID
        /// and TITLE_ID are added to it during init.
        /// </summary>
        protected static void BaseShow(string popupName, string titleId, string messageId,
            Dictionary<string, object> replace, OnPopupClosedDelegate callback = null)
        {
            var parameters = new BaseMessagePopupParameters
            {
                messageId = messageId,
                titleId = titleId,
                replace = replace
            };
            Game.Utils.GameInstances.uiManager.ShowPopup(popupName, parameters, callback);
        }

        /// <summary>
        /// Overload whose message is looked up from a text id and formatted with param. messageId
        /// stays null so init falls through to the messageText branch.
        /// </summary>
        protected static void BaseShow(string popupName, string titleId, string message, string[] param,
            OnPopupClosedDelegate callback = null)
        {
            var parameters = new BaseMessagePopupParameters
            {
                messageText = message,
                titleId = titleId,
                param = param,
                messageId = null
            };
            Game.Utils.GameInstances.uiManager.ShowPopup(popupName, parameters, callback);
        }

        /// <summary>
        /// Plain overload: title and message ids only, resolved through template labels.
        /// </summary>
        protected static void BaseShow(string popupName, string titleId, string messageId,
            OnPopupClosedDelegate callback = null)
        {
            var parameters = new BaseMessagePopupParameters {messageId = messageId, titleId = titleId};
            Game.Utils.GameInstances.uiManager.ShowPopup(popupName, parameters, callback);
        }

        /// <summary>
        /// Overload for text that must be shown as-is without localization lookup.
        /// </summary>
        protected static void BaseShowFixedText(string popupName, string titleId, string fixedText,
            OnPopupClosedDelegate callback = null)
        {
            var parameters = new BaseMessagePopupParameters
            {
                fixedText = fixedText,
                titleId = titleId
            };

            Game.Utils.GameInstances.uiManager.ShowPopup(popupName, parameters, callback);
        }

        /// <summary>
        /// Same as the plain overload, but with custom ids for the OK and cancel labels.
        /// </summary>
        protected static void BaseShowTextButtonsChanged(string popupName, string titleId, string messageId,
            string okText, string noText, OnPopupClosedDelegate callback = null)
        {
            BaseMessagePopupParameters parameters = new BaseMessagePopupParameters
            {
                messageId = messageId,
                titleId = titleId,
                okText = okText,
                noText = noText
            };
            Game.Utils.GameInstances.uiManager.ShowPopup(popupName, parameters, callback);
        }

        /// <summary>
        /// Cancel is distinct from the Yes and No results that the dialog's buttons produce.
        /// </summary>
        public override void OnAndroidBackKey()
        {
            ClosePopup(UIPopupResult.Cancel);
        }
    }

    /// <summary>
    /// Shares all behaviour with MessagePopup apart from the prefab name, and adds the
    /// button-relabelling variant.
    /// </summary>
    public class ConfirmationPopup : BaseMessagePopup
    {
        private const string POPUP_NAME = "ConfirmationPopup";

        public static void Show(string titleId, string message, string[] param,
            OnPopupClosedDelegate callback = null)
        {
            BaseShow(POPUP_NAME, titleId, message, param, callback);
        }

        public static void Show(string titleId, string messageId, OnPopupClosedDelegate callback = null)
        {
            BaseShow(POPUP_NAME, titleId, messageId, callback);
        }

        public static void Show(string titleId, string messageId, Dictionary<string, object> replace,
            OnPopupClosedDelegate callback = null)
        {
            BaseShow(POPUP_NAME, titleId, messageId, replace, callback);
        }

        public static void ShowFixedText(string titleId, string fixedText, OnPopupClosedDelegate callback = null)
        {
            BaseShowFixedText(POPUP_NAME, titleId, fixedText, callback);
        }

        public static void ShowTextButtonsChanged(string titleId, string messageId, string okText, string noText,
            OnPopupClosedDelegate callback = null)
        {
            BaseShowTextButtonsChanged(POPUP_NAME, titleId, messageId, okText, noText, callback);
        }
    }

    /// <summary>
    /// Offers the same overloads as ConfirmationPopup except the button-relabelling one.
    /// </summary>
    public class MessagePopup : BaseMessagePopup
    {
        private const string POPUP_NAME = "MessagePopup";

        public static void Show(string titleId, string message, string[] param, OnPopupClosedDelegate callback = null)
        {
            BaseShow(POPUP_NAME, titleId, message, param, callback);
        }

        public static void Show(string titleId, string messageId, OnPopupClosedDelegate callback = null)
        {
            BaseShow(POPUP_NAME, titleId, messageId, callback);
        }

        public static void Show(string titleId, string messageId, Dictionary<string, object> replace,
            OnPopupClosedDelegate callback = null)
        {
            BaseShow(POPUP_NAME, titleId, messageId, replace, callback);
        }

        public static void ShowFixedText(string titleId, string fixedText, OnPopupClosedDelegate callback = null)
        {
            BaseShowFixedText(POPUP_NAME, titleId, fixedText, callback);
        }
    }
}
