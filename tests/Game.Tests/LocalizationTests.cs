/*
 * Checks how the startup language is chosen. The saved choice wins, then
 * Application.systemLanguage, then English as the fallback. Changing the language re-renders
 * TextLocalization labels, including one refreshed with a value, and stores the choice under
 * "LanguageSelected". Lookups fill parameters and placeholders, keep the placeholder when no value
 * is given, and return an unknown key in upper case.
 */
using System.Collections.Generic;
using Game.Localization;
using Garvotor.Localization;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Language = Garvotor.Localization.LocalizationManager.Language;

namespace Game.Tests
{
    public class LocalizationTests : GameTest
    {
        static GameLocalizationManager Manager => GameLocalizationManager.Instance;

        [Fact]
        public void StartupLanguageIsTheSavedChoiceThenTheDeviceLanguageThenTheFallback()
        {
            Application.systemLanguage = SystemLanguage.Spanish;
            StartGame();
            Assert.Equal(Language.es, Manager.CurrentLanguage);

            Manager.CurrentLanguage = Language.en;
            // The choice saved by setting CurrentLanguage outlives the restart.
            Restart();
            Assert.Equal(Language.en, Manager.CurrentLanguage);

            // Clearing PlayerPrefs removes the saved choice, so the device language decides.
            // Japanese then yields English.
            PlayerPrefs.DeleteAll();
            Application.systemLanguage = SystemLanguage.Japanese;
            Restart();
            Assert.Equal(Language.en, Manager.CurrentLanguage);
        }

        [Fact]
        public void ChangingTheLanguageSavesItAndRerendersLabelsWithTheirValues()
        {
            StartGame();
            var plain = Label("TID_news_today");
            var withValue = Label("TID_news_days_ago_plural");
            // One frame lets the new labels render before Refresh fills in the value 3.
            Engine.RunFrames(1);
            withValue.Refresh(3);
            Assert.Equal("Today", plain.GetComponent<Text>().text);
            Assert.Equal("3 days ago", withValue.GetComponent<Text>().text);

            // as the settings' language list does it
            Garvotor.Utils.MonoBehaviourSingleton<LocalizationManager>.Instance.CurrentLanguage = Language.es;

            Assert.Equal("Hoy", plain.GetComponent<Text>().text);
            Assert.Equal("Hace 3 días", withValue.GetComponent<Text>().text);
            Assert.Equal("es", PlayerPrefs.GetString("LanguageSelected"));
        }

        [Fact]
        public void TextLookupExpandsInnerKeysParametersAndPositionalSlots()
        {
            StartGame();
            Assert.Equal("Sell this model for 50 coins?", Manager.getText("tid_popup_sell_text", 50));
            Assert.Equal("Combo x4", Manager.GetText("TID_COMBO", new Dictionary<string, object> { { "combo", 4 } }));
            // Without values the {combo} placeholder is left as it is.
            Assert.Equal("Combo x{combo}", Manager.GetText("TID_COMBO"));
            // An unknown key comes back upper-cased.
            Assert.Equal("TID_NOT_THERE", Manager.getText("tid_not_there"));
        }

        static TextLocalization Label(string tid)
        {
            // Each label gets its own new GameObject holding a TextLocalization component.
            var go = new GameObject(tid);
            var label = go.AddComponent<TextLocalization>();
            label.localizationId = tid;
            return label;
        }
    }
}
