/*
 * The whole player as the server sends it when the game starts (GET users/{userId}/state): each
 * part is read by its own model, and the server's clock is taken as the game's.
 */
using Game.Data.Player;
using Game.Data.Player.Base;
using Game.GameData;
using Game.PlayerData;
using Game.Utils;
using SimpleJSON;

namespace Game.Api.States
{
    /// <summary>
    /// Every property is set once, in the constructor, and has a private setter. Each part is read
    /// from its own key of the answer.
    /// </summary>
    public class PlayerState
    {
        public PlayerState(JSONNode data)
        {
            // The server time is read with AsLong only when the key is present; otherwise
            // TimeHelper is not synced.
            if (data["serverTime"] != null)
            {
                TimeHelper.Sync(data["serverTime"].AsLong);
            }

            Profile = new PlayerProfile(data["profile"]);
            Wallet = new PlayerWallet(data["wallet"]);
            Inventory = new PlayerInventory(data["inventory"]);
            Map = new PlayerMap(data["map"]);
            // Base is the one part that is also given the game's clock.
            Base = new PlayerBase(data["base"], GameInstances.clock);
            Stats = new PlayerStats(data["stats"]);
            Preferences = new PlayerPreferences(data["preferences"]);
            // XP, level, level cap, campaign tag and legacy flag are plain values read directly
            // from the answer.
            XP = data["xp"].AsInt;
            UserLevel = data["level"].AsInt;
            LevelMaxXP = data["levelMaxXp"].AsInt;
            CampaignTag = data["campaignTag"].Value;
            IsLegacyUser = data["legacyUser"].AsBool;
            // Challenge is null when the answer has no "challenge" key. Otherwise it is built as a
            // RandomChallengeDefinition, though the property's type is ChallengeDefinition.
            Challenge = data["challenge"] == null ? null : new RandomChallengeDefinition(data["challenge"]);
        }

        public PlayerProfile Profile { get; private set; }
        public PlayerWallet Wallet { get; private set; }
        public PlayerInventory Inventory { get; private set; }
        public PlayerMap Map { get; private set; }
        public PlayerBase Base { get; private set; }
        public PlayerStats Stats { get; private set; }
        public PlayerPreferences Preferences { get; private set; }
        public int XP { get; private set; }
        public int UserLevel { get; private set; }
        public int LevelMaxXP { get; private set; }
        public string CampaignTag { get; private set; }
        public bool IsLegacyUser { get; private set; }
        public ChallengeDefinition Challenge { get; private set; }
    }
}
