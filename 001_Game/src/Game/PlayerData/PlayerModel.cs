/*
 * Holds the player's session: the id and token from SignUp, plus the profile, wallet, inventory,
 * map, base, stats and preferences from a PlayerState. The first InitializePlayerState adopts
 * those sub-objects. Later calls copy new data into the same instances, so references and event
 * subscriptions held elsewhere keep working. UpdateXP moves level progress and calls the LevelUp
 * hook when the level rises. ClearAll and Restart reset everything in place and mark the model
 * uninitialized until the next InitializePlayerState.
 */
using Game.Api.States;
using Game.Data.Player;
using Game.Data.Player.Base;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Social;
using System.Collections.Generic;

namespace Game.PlayerData
{
    public class PlayerModel
    {
        private bool _isFirstLogin;
        private bool _isLegacyUser;
        private string _userId = string.Empty;
        private string _userToken = string.Empty;
        private SocialNetwork _socialNetwork;
        private PlayerProfile _userProfile;
        private int _userXP;
        private int _levelMaxXP;
        private int _userLevel;
        private PlayerInventory _inventory;
        private PlayerMap _map;
        private PlayerBase _base;
        private PlayerWallet _wallet;
        /// <summary>
        /// Public field set from the PlayerState challenge and nulled by ClearAll.
        /// </summary>
        public ChallengeDefinition NextRandomChallenge;
        private PlayerStats _stats;
        private PlayerPreferences _preferences;
        private string _campaignTag;
        private string _segment;

        public PlayerModel()
        {
            IsInitialized = false;
        }

        public bool IsFirstLogin
        {
            get { return _isFirstLogin; }
            protected set { _isFirstLogin = value; }
        }

        public bool IsLegacyUser
        {
            get { return _isLegacyUser; }
            protected set { _isLegacyUser = value; }
        }

        /// <summary>
        /// Becomes true only at the end of InitializePlayerState and false again in ClearAll.
        /// </summary>
        public bool IsInitialized { get; private set; }

        public string UserId
        {
            get { return _userId; }
            protected set { _userId = value; }
        }

        public string UserToken
        {
            get { return _userToken; }
            protected set { _userToken = value; }
        }

        public SocialNetwork SocialNetwork
        {
            get { return _socialNetwork; }
            set { _socialNetwork = value; }
        }

        public PlayerProfile UserProfile
        {
            get { return _userProfile; }
        }

        public int UserXP
        {
            get { return _userXP; }
        }

        public int LevelMaxXp
        {
            get { return _levelMaxXP; }
        }

        public int UserLevel
        {
            get { return _userLevel; }
        }

        public float UserLevelPercent
        {
            // Float division, so 50 XP of 200 gives 0.25; a max of 0 yields infinity or NaN rather
            // than an exception.
            get { return (float)_userXP / _levelMaxXP; }
        }

        public PlayerInventory Inventory
        {
            get { return _inventory; }
        }

        public PlayerMap Map
        {
            get { return _map; }
        }

        public PlayerBase Base
        {
            get { return _base; }
        }

        public PlayerWallet Wallet
        {
            get { return _wallet; }
        }

        public List<IGameModeDefinition> GameModeDefinitions { get; protected set; }

        public PlayerStats Stats
        {
            get { return _stats; }
        }

        public PlayerPreferences Preferences
        {
            get { return _preferences; }
        }

        public string CampaignTag
        {
            get { return _campaignTag; }
        }

        public string Segment
        {
            get { return _segment; }
        }

        public bool IsSignedUp()
        {
            // Signed up means both the id and the token differ from the empty string that ClearAll
            // restores.
            return _userId != string.Empty && _userToken != string.Empty;
        }

        public virtual void SignUp(string uId, string uTkn, SocialNetwork socialNetwork)
        {
            _userId = uId;
            _userToken = uTkn;
            _socialNetwork = socialNetwork;
        }

        /// <summary>
        /// Every sub-object follows one rule: adopt the state's instance when none is held yet,
        /// otherwise copy its data into the held one.
        /// </summary>
        public virtual void InitializePlayerState(PlayerState playerState)
        {
            if (_userProfile == null)
            {
                _userProfile = playerState.Profile;
            }
            else
            {
                _userProfile.CopyDataFrom(playerState.Profile);
            }

            if (_wallet == null)
            {
                _wallet = playerState.Wallet;
            }
            else
            {
                _wallet.CopyDataFrom(playerState.Wallet);
            }

            if (_inventory == null)
            {
                _inventory = playerState.Inventory;
            }
            else
            {
                _inventory.CopyDataFrom(playerState.Inventory);
            }

            if (_map == null)
            {
                _map = playerState.Map;
            }
            else
            {
                _map.CopyDataFrom(playerState.Map);
            }

            if (_base == null)
            {
                _base = playerState.Base;
            }
            else
            {
                _base.CopyDataFrom(playerState.Base);
            }

            if (_stats == null)
            {
                _stats = playerState.Stats;
            }
            else
            {
                _stats.CopyDataFrom(playerState.Stats);
            }

            if (_preferences == null)
            {
                _preferences = playerState.Preferences;
            }
            else
            {
                _preferences.CopyDataFrom(playerState.Preferences);
            }

            // Scalar fields are overwritten on every call, the segment is derived from the
            // campaign tag, and IsInitialized is set last.
            _userXP = playerState.XP;
            _userLevel = playerState.UserLevel;
            _levelMaxXP = playerState.LevelMaxXP;
            _campaignTag = playerState.CampaignTag;
            _segment = ParseSegment(_campaignTag);
            _isLegacyUser = playerState.IsLegacyUser;
            NextRandomChallenge = playerState.Challenge;
            IsInitialized = true;
        }

        public virtual void UpdateXP(int level, int xp, int maxXp)
        {
            // LevelUp runs once before the fields change, however many levels are gained, so an
            // override still sees the old level and XP. Going from 3 to 5 calls it once, and the
            // same or a lower level skips it.
            if (_userLevel < level)
            {
                LevelUp();
            }

            _userLevel = level;
            _userXP = xp;
            _levelMaxXP = maxXp;
        }

        /// <summary>
        /// Empty hook for subclasses, called from UpdateXP.
        /// </summary>
        protected virtual void LevelUp()
        {
        }

        public virtual void Restart()
        {
            ClearAll();
        }

        /// <summary>
        /// Resets sub-objects through their own ClearAll methods instead of dropping them, so the
        /// next InitializePlayerState copies into the same instances.
        /// </summary>
        public void ClearAll()
        {
            _userId = string.Empty;
            _userToken = string.Empty;
            _socialNetwork = null;

            if (_userProfile != null)
            {
                _userProfile.ClearAll();
            }

            if (_wallet != null)
            {
                _wallet.ClearAll();
            }

            if (_inventory != null)
            {
                _inventory.ClearAll();
            }

            if (_map != null)
            {
                _map.ClearAll();
            }

            if (_base != null)
            {
                _base.ClearAll();
            }

            _userXP = 0;
            _userLevel = 0;
            _levelMaxXP = 0;

            if (_stats != null)
            {
                _stats.ClearAll();
            }

            if (_preferences != null)
            {
                _preferences.Clear();
            }

            _campaignTag = null;
            _segment = null;

            NextRandomChallenge = null;
            GameModeDefinitions = null;
            IsInitialized = false;
        }

        private string ParseSegment(string tag)
        {
            if (tag == null)
            {
                return null;
            }

            // Splits into at most three parts and keeps the last: "a-b-c-d" gives "c-d", "a-b"
            // gives "b", and a tag without '-' is returned whole.
            string[] components = tag.Split(new[] { '-' }, 3);
            return components[components.Length - 1];
        }
    }
}
