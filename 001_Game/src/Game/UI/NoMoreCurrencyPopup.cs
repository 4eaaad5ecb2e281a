/*
 * A popup telling the player they have run out of a currency. Show wraps the currency string in
 * parameters, and OnPopupInit uses that string to pick the localized message and the matching
 * icon.
 */
using System;
using Game.Localization;
using UnityEngine;

using Garvotor.UI;
using Garvotor.Utils;
using TMPro;

namespace Game.UI
{
    public class NoMoreCurrencyPopupParameters : UIPopupParameters
    {
        public string Currency;
    }

    public class NoMoreCurrencyPopup : UIPopup
    {
        public const string POPUP_NAME = "NoMoreCurrencyPopup";
        public const string POPUP_CURRENCY_GEMS = "gems";
        public const string POPUP_CURRENCY_CUBES = "cubes";
        public TMP_Text InfoText;

        public GameObject ImgGems;
        public GameObject ImgCoins;

        public static void Show(string currency, OnPopupClosedDelegate callback = null)
        {
            NoMoreCurrencyPopupParameters parameters = new NoMoreCurrencyPopupParameters();
            parameters.Currency = currency;
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(POPUP_NAME, parameters, callback);
        }

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            var data = parameters as NoMoreCurrencyPopupParameters;
            // Missing parameters, or parameters of another type, fall back to cubes.
            string currency = data != null ? data.Currency : POPUP_CURRENCY_CUBES;

            // The currency string is spliced into the text key, so "gems" gives
            // "TID_popup_nogems_text". The coins icon shows for cubes, and no icon shows for any
            // value other than gems or cubes.
            InfoText.text = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(String.Format("TID_popup_no{0}_text", currency));
            ImgGems.SetActive(currency == POPUP_CURRENCY_GEMS);
            ImgCoins.SetActive(currency == POPUP_CURRENCY_CUBES);
        }

        public override void OnAndroidBackKey()
        {
            ClosePopup(UIPopupResult.CANCEL);
        }
    }
}
