/*
 * Debug popup that lists the user id, campaign segment, social network id, version name, and the
 * local profile with its allowCheats setting. Each label is filled once in OnPopupAwake from
 * PlayerFacade, the player instance and LocalProperties, using the format constants declared
 * below.
 */
using Garvotor;
using Garvotor.UI;
using Game.Facades;
using Game.Settings;
using TMPro;
using UnityEngine;

namespace Game.UI.Popups.UserInfoCheatPopup
{
    public class UserInfoCheatPopup : UIPopup
    {
        public const string POPUP_NAME = "UserInfoCheatPopup";
        private const string USER_ID = "USER ID: {0}";
        private const string CAMPAIGN_TAG = "CAMPAIGN TAG: {0}";
        private const string SOCIAL_NETWORK = "SOCIAL NETWORK: {0}";
        private const string VERSION = "VERSION: {0}";
        private const string PROFILE = "PROFILE: {0} - Cheats Enabled: {1}";
        
        public TextMeshProUGUI userId;
        public TextMeshProUGUI CampaignTag;
        public TextMeshProUGUI SocialNetwork;
        public TextMeshProUGUI Version;
        public TextMeshProUGUI Profile;

        /// <summary>
        /// Places the popup in the UIManager's front container, not the default one.
        /// </summary>
        public override Transform GetContainer()
        {
            return Garvotor.Utils.MonoBehaviourSingleton<UIManager>.Instance.frontContainer;
        }

        protected PlayerFacade PlayerFacade
        {
            get
            {
                return PlayerFacade.Instance;
            }
        }

        protected override void OnPopupAwake()
        {
            userId.SetText(string.Format(USER_ID, PlayerFacade.GetUserId()));
            // Shows a "No Campaign" placeholder when the player has no campaign tag. Otherwise the
            // line shows the segment from PlayerFacade.
            CampaignTag.SetText(PlayerData.Player.Instance.CampaignTag != null ? string.Format(CAMPAIGN_TAG, PlayerFacade.GetSegment()) : string.Format(CAMPAIGN_TAG, "No Campaign"));
            // Falls back to placeholder text when the player has no social network; otherwise it
            // shows the id from PlayerFacade.
            SocialNetwork.SetText(PlayerData.Player.Instance.SocialNetwork != null ? string.Format(SOCIAL_NETWORK, PlayerFacade.GetSocialNetwork().Id) : string.Format(SOCIAL_NETWORK, "No Social Network Info."));
            Version.SetText(string.Format(VERSION, new VersionName().Get));
            // Reads the "profile" local property as the Profile enum and shows the "allowCheats"
            // property as its raw string.
            Profile.SetText(string.Format(PROFILE, LocalProperties.GetEnum<Profile>("profile", true), LocalProperties.GetString("allowCheats")));
        }
    }
}
