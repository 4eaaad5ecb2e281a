/*
 * Keeps the current player's login identity, experience and game content as a lazily created
 * shared instance. Credentials are read from device storage on construction and Restart, and
 * written back on SignUp. After the player state is initialized, CheckPlayerState fetches or
 * preloads the next random challenge and loads game mode definitions only if they are missing. XP
 * updates and level-ups notify listeners through events.
 */
using System;
using System.Collections.Generic;
using Firebase.Analytics;
using Game.Api.Commands;
using Game.Api.States;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Settings;
using Game.Social;
using Game.Trades;
using Game.Utils;
using SimpleJSON;
using UnityEngine;

namespace Game.PlayerData
{
    public class Player : PlayerModel
    {
        private static Player _instance;
        /// <summary>
        /// Created on first access. Every caller after that gets the same object.
        /// </summary>
        public static Player Instance
        {
            get
            {
                if (_instance == null) _instance = new Player();
                return _instance;
            }
        }
        
        public delegate void XPChangedEventHandler();

        public event XPChangedEventHandler XPChanged;

        public event XPChangedEventHandler OnLevelUp;
        public event EventHandler<EventArgs> RandomChallengeReceived;
        public event EventHandler<EventArgs> PlayerInitialized;

        public Player()
        {
            UserId = GameInstances.storage.GetString("PLAYER_USERID", string.Empty);
            UserToken = GameInstances.storage.GetString("PLAYER_USERTOKEN", string.Empty);
            SocialNetwork = SocialNetwork.GetById(GameInstances.storage.GetString("PLAYER_SOCIALNETWORK", string.Empty));
            // The first login is any start where the stored id or token is missing.
            IsFirstLogin = UserId == string.Empty || UserToken == string.Empty;
        }

        /// <summary>
        /// Re-reads the stored credentials after the base reset. IsFirstLogin is left as it was.
        /// </summary>
        public override void Restart()
        {
            base.Restart();
            UserId = GameInstances.storage.GetString("PLAYER_USERID", string.Empty);
            UserToken = GameInstances.storage.GetString("PLAYER_USERTOKEN", string.Empty);
            SocialNetwork = SocialNetwork.GetById(GameInstances.storage.GetString("PLAYER_SOCIALNETWORK", string.Empty));
        }

        public override void SignUp(string uId, string uTkn, SocialNetwork socialNetwork)
        {
            Debug.Log("Player SignedUp with id: " + uId);

            base.SignUp(uId, uTkn, socialNetwork);
            GameInstances.storage.SetString("PLAYER_USERTOKEN", uTkn);
            GameInstances.storage.SetString("PLAYER_USERID", uId);
            // Without a social network, any previously stored network id stays in storage. Save
            // writes all three values to the device.
            if (socialNetwork != null) GameInstances.storage.SetString("PLAYER_SOCIALNETWORK", socialNetwork.Id);
            GameInstances.storage.Save();
        }

        public override void InitializePlayerState(PlayerState playerState)
        {
            base.InitializePlayerState(playerState);
            if (PlayerInitialized != null) PlayerInitialized(this, EventArgs.Empty);
        }

        /// <summary>
        /// With no next challenge, one is requested and preloaded in its callback. Otherwise its
        /// blueprint is preloaded right away. Game modes are requested only while none are loaded.
        /// </summary>
        public void CheckPlayerState()
        {
            if (NextRandomChallenge == null)
            {
                Debug.Log("There's no next challenge, download it in background, just in case");
                GameInstances.commandsManager.GetRandomChallenge(OnChallengeReceived, null);
            }
            else
            {
                PreloadNextRandomChallenge();
            }

            if (GameModeDefinitions == null)
            {
                LoadGameModesDefinitions();
            }
        }

        private void OnChallengeReceived(ChallengeDefinition challenge)
        {
            Debug.LogFormat("Receive random challenge blueprint: {0}", challenge.BlueprintId);
            PreloadNextRandomChallenge();

            if (RandomChallengeReceived != null) RandomChallengeReceived(this, new EventArgs());
        }

        /// <summary>
        /// Asks for the blueprint of NextRandomChallenge by id and version. The result is not used
        /// here, and NextRandomChallenge must be non-null.
        /// </summary>
        private void PreloadNextRandomChallenge()
        {
            GameInstances.blueprintsManager.GetBlueprintDefinition(NextRandomChallenge.BlueprintId,
                NextRandomChallenge.BlueprintVersion);
        }

        public void LoadGameModesDefinitions()
        {
            GameInstances.commandsManager.GetGameModes(OnGetGameModesSuccess, OnGetGameModesFail);
        }

        private void OnGetGameModesSuccess(List<IGameModeDefinition> gameModes)
        {
            GameModeDefinitions = gameModes;
        }

        /// <summary>
        /// Only logs. GameModeDefinitions stays null, so the next CheckPlayerState asks again.
        /// </summary>
        private void OnGetGameModesFail(string error, string message)
        {
            Debug.LogError("Fail retrieving game modes");
        }

        public override void UpdateXP(int userLevel, int xp, int levelMaxXp)
        {
            base.UpdateXP(userLevel, xp, levelMaxXp);
            if (XPChanged != null) XPChanged();
        }

        /// <summary>
        /// Listeners run before the "levelUp" session flag is set and before task triggers are
        /// checked. The base method is not called.
        /// </summary>
        protected override void LevelUp()
        {
            if (OnLevelUp != null) OnLevelUp();
            SessionFlags.SetFlag("levelUp", true);
            GameInstances.gameTaskTriggersManager.CheckTriggers();
        }
    }
}
