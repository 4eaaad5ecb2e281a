/*
 * Everything the game asks of its server (see CommandsManager).
 */
using System;
using System.Collections.Generic;
using Game.Api.Accounts;
using Game.Api.Effects;
using Game.Api.Models;
using Game.Api.States;
using Game.Data.Challenge;
using Game.Data.Player.Inventory;
using Game.GameData;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Logic.Gameplay.GameRules;
using Game.PlayerData;
using Game.Shop.Products;
using Game.Trades;
using Game.Utils.Infrastructure;

namespace Game.Api
{
    /// <summary>
    /// Each method sends one request to the server and reports back through callbacks, not a return
    /// value. onSuccess receives the mapped result, or nothing when it is a plain Action, and
    /// onError takes two strings. Methods that also take onValidation hand it a Validation whose
    /// Cause says why a run was refused.
    /// </summary>
    public interface ICommandsManager
    {
        void SignUpGuest(Action<Credentials> onSuccess, Action<string, string> onError = null);

        /// <summary>
        /// GetPlayerStateCommand is refused with NotAllowed until playerFacade reports a signed-up
        /// player, so the credentials from SignUpGuest come first.
        /// </summary>
        void GetPlayerState(Action<PlayerState> onSuccess, Action<string, string> onError = null);

        /// <summary>
        /// SetPreference takes no callbacks, so the caller hears neither success nor failure.
        /// </summary>
        void SetPreference(string key, string value);

        /// <summary>
        /// The plain and Personal forms take the same ids. The list forms take several ids and give
        /// back one list of definitions.
        /// </summary>
        void GetBlueprint(string blueprintId, Action<BlueprintDefinition> onSuccess, Action<string, string> onError = null);

        void GetBlueprints(List<string> blueprintIds, Action<List<BlueprintDefinition>> onSuccess, Action<string, string> onError = null);

        void GetPersonalBlueprint(string blueprintId, Action<BlueprintDefinition> onSuccess, Action<string, string> onError = null);

        void GetPersonalBlueprints(List<string> blueprintIds, Action<List<BlueprintDefinition>> onSuccess, Action<string, string> onError = null);

        void GetRandomChallenge(Action<ChallengeDefinition> onSuccess, Action<string, string> onError = null);

        void GetGameModes(Action<List<IGameModeDefinition>> onSuccess, Action<string, string> onError = null);

        /// <summary>
        /// seconds and quit describe how the random challenge ended. The result is a list of
        /// IEffect.
        /// </summary>
        void CompleteChallenge(bool success, int seconds, bool quit, Action<List<IEffect>> onSuccess, Action<string, string> onError = null);

        /// <summary>
        /// These and the following calls up to AccelerateSpots take onValidation first, then an
        /// onSuccess that receives nothing.
        /// </summary>
        void ExtendChallengeTime(TimeExtension extension, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null);

        void AddPendentAd(Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null);

        void DecreasePendentAds(Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null);

        void ActivateLot(string lotId, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null);

        void ActivatePatch(string patchId, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null);

        /// <summary>
        /// modelType says which kind of model modelId names.
        /// </summary>
        void StartSpot(string spotId, string modelId, ModelType modelType, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null);

        void StopSpot(string spotId, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null);

        void CollectSpot(string spotId, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null);

        /// <summary>
        /// CollectAllSpots is the one method given a clock, and its success gives a list of Reward.
        /// </summary>
        void CollectAllSpots(IClock clock, Action<Validation> onValidation = null, Action<List<Reward>> onSuccess = null, Action<string, string> onError = null);

        void AccelerateSpots(Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null);

        /// <summary>
        /// The three first-time registrations take no onValidation, only success and error
        /// callbacks.
        /// </summary>
        void RegisterReplaceModelFirstTime(Action onSuccess = null, Action<string, string> onError = null);

        void RegisterRemoveModelFirstTime(Action onSuccess = null, Action<string, string> onError = null);

        void RegisterTimeSkippedFirstTime(Action onSuccess = null, Action<string, string> onError = null);

        void SellModel(string modelId, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null);

        void AddFunds(string type, int quantity, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null);

        void ActivateStage(string stageId, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null);

        /// <summary>
        /// CompleteStage gives a list of IEffect, as CompleteChallenge does. CompleteManyStages
        /// takes only a count and gives nothing back.
        /// </summary>
        void CompleteStage(StageCompletedData data, Action<Validation> onValidation = null, Action<List<IEffect>> onSuccess = null, Action<string, string> onError = null);

        void CompleteManyStages(int count, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null);

        /// <summary>
        /// UpdateStageStats reads the stats of one stage; onSuccess is required here.
        /// </summary>
        void UpdateStageStats(string stageId, Action<StageStats> onSuccess, Action<string, string> onError = null);

        void RateModel(string blueprintId, Valuation valuation, Action onSuccess = null, Action<string, string> onError = null);

        /// <summary>
        /// For GetCustomChallenge, onValidation is required and comes before onSuccess.
        /// </summary>
        void GetCustomChallenge(string modelId, Action<Validation> onValidation, Action<ChallengeDefinition> onSuccess, Action<string, string> onError = null);

        void SaveNewUserModel(BlueprintDefinition blueprint, Action<string> onSuccess, Action<string, string> onError = null);

        /// <summary>
        /// EditUserModel takes onValidation, while RenameUserModel does not, although both commands
        /// check that the blueprint is in the inventory.
        /// </summary>
        void EditUserModel(BlueprintDefinition blueprint, Action<Validation> onValidation, Action<string> onSuccess, Action<string, string> onError = null);

        void RenameUserModel(string blueprintId, string name, Action<string> onSuccess, Action<string, string> onError = null);

        void RemoveUserModel(string blueprintId, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null);

        void RegisterFreeModeFirstAccess(Action onSuccess = null, Action<string, string> onError = null);

        void RegisterDevice(string deviceId, string token, Action onSuccess = null, Action<string, string> onError = null);

        /// <summary>
        /// The profile is created from name, gender, age and avatar in one call.
        /// </summary>
        void CreateProfile(string name, UserGender gender, int age, UserAvatar avatar, Action onSuccess = null, Action<string, string> onError = null);

        void GetAvailableFeatures(Action<List<string>> onSuccess, Action<string, string> onError = null);

        void GetProducts(Action<List<ShopProduct>> onSuccess, Action<string, string> onError = null);

        /// <summary>
        /// Transaction is written with its full namespace in this signature.
        /// </summary>
        void ClaimPurchase(Game.Shop.Transactions.Transaction transaction, Action onSuccess, Action<string, string> onError = null);

        void GetPlayerPresetsStatus(string presetId, Action<string> onSuccess, Action<string, string> onError = null);

        /// <summary>
        /// ApplyPlayerPresets gives Credentials, as SignUpGuest does. GetPlayerPresetsStatus gives
        /// a string for the preset id.
        /// </summary>
        void ApplyPlayerPresets(string presetId, Action<Credentials> onSuccess, Action<string, string> onError = null);
    }
}
