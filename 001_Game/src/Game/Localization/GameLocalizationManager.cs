/*
 * The game's localization manager: the framework's LocalizationManager with the lookups the game
 * calls. It is the one in the scene, so MonoBehaviourSingleton<LocalizationManager> finds it too.
 * Texts that go together are numbered from 1 under one id (TID_X_1, TID_X_2, ...): a dialogue's
 * pages, a challenge's positive and negative feedback (TID_<id>_POSITIVE_n, TID_<id>_NEGATIVE_n).
 * Who says a dialogue text, and how, is the text TID_X_INFO: "character|animation".
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Localization;
using Garvotor.Utils;
using UnityEngine;

namespace Game.Localization
{
    public class GameLocalizationManager : LocalizationManager
    {
        public new static GameLocalizationManager Instance
        {
            get { return MonoBehaviourSingleton<GameLocalizationManager>.Instance; }
        }

        protected override void Initialize()
        {
            base.Initialize();
            Debug.LogFormat("I18n: localization started in {0}", UserLanguage);
        }

        /// <summary>
        /// The language code the player reads the game in, such as "en".
        /// </summary>
        public string UserLanguage
        {
            get { return GetLanguageCode(); }
        }

        public string getText(string key)
        {
            return GetText(key);
        }

        /// <summary>
        /// Fills the "@%1", "@%2", ... slots of the text with the arguments in order.
        /// </summary>
        public string getText(string key, params object[] args)
        {
            return GetText(key, args);
        }
    
        /// <summary>
        /// The text of the key with "@%1" filled with the second string; a key with no text gives
        /// the second string's text instead (a default key).
        /// </summary>
        public string getText(string key, string second)
        {
            return ContainKey(key) ? GetText(key, (object)second) : GetText(second);
        }

        public string getText(string key, string[] args, string defaultKey)
        {
            return GetText(ContainKey(key) || string.IsNullOrEmpty(defaultKey) ? key : defaultKey, args.Cast<object>().ToArray());
        }

        /// <summary>
        /// The numbered keys of a group, in order: GROUP_1, GROUP_2, ... while they have a text.
        /// </summary>
        public string[] getTextGroupIds(string groupId)
        {
            var ids = new List<string>();
            for (int i = 1; !string.IsNullOrEmpty(groupId) && ContainKey(groupId + "_" + i); i++)
            {
                ids.Add((groupId + "_" + i).ToUpper());
            }

            return ids.ToArray();
        }

        public DialogueCharacterInfo getDialogueInfo(string tid, string defaultTid)
        {
            var infoKey = ContainKey(tid + InfoSuffix) ? tid + InfoSuffix : defaultTid + InfoSuffix;
            var info = ContainKey(infoKey) ? GetText(infoKey).Split('|') : new string[0];
            return new DialogueCharacterInfo(info.Length > 0 ? info[0] : DefaultCharacter, info.Length > 1 ? info[1] : DefaultAnimation);
        }

        public void GetGameplayFeedbackTexts(string challengeTextId, ref List<string> positive, ref List<string> negative)
        {
            positive = FeedbackGroup(challengeTextId, "_POSITIVE").ToList();
            negative = FeedbackGroup(challengeTextId, "_NEGATIVE").ToList();
        }

        /// <summary>
        /// As GetGameplayFeedbackTexts, in a random order.
        /// </summary>
        public void GetRandomFeedbackTexts(string challengeTextId, ref List<string> positive, ref List<string> negative)
        {
            positive = FeedbackGroup(challengeTextId, "_POSITIVE").OrderBy(id => Random.value).ToList();
            negative = FeedbackGroup(challengeTextId, "_NEGATIVE").OrderBy(id => Random.value).ToList();
        }

        private string[] FeedbackGroup(string challengeTextId, string kind)
        {
            var ids = getTextGroupIds("TID_" + challengeTextId + kind);
            return ids.Length > 0 ? ids : getTextGroupIds(DefaultFeedback + kind);
        }

        private const string InfoSuffix = "_INFO";
        private const string DefaultCharacter = "screeny";
        private const string DefaultAnimation = "Idle";
        private const string DefaultFeedback = "TID_FEEDBACK";
    }
}
