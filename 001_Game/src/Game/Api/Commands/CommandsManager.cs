/*
 * The game's one way to its server: each call runs its command and reports through the caller's
 * callbacks: the validation (a rejected command sends nothing; without a validation callback the
 * rejection goes to the error callback), the result, or the error code and message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Api.Accounts;
using Game.Api.Ads;
using Game.Api.Base;
using Game.Api.Blueprints;
using Game.Api.Challenges;
using Game.Api.Cheats;
using Game.Api.Effects;
using Game.Api.Models;
using Game.Api.FreeMode;
using Game.Api.Inventory;
using Game.Api.Map;
using Game.Data.Challenge;
using Game.Facades;
using Game.PlayerData;
using Game.Shop.Markets;
using Game.Shop.Products;
using SimpleJSON;
using System.Linq;
using Game.Api.States;
using Game.Data.Player.Inventory;
using Game.GameData;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Logic.Gameplay.GameRules;
using Game.Trades;
using Game.Utils;
using Game.Utils.Infrastructure;

namespace Game.Api.Commands
{
    /// <summary>
    /// Each public method builds one command, often a ServerCommand given inline with its HTTP
    /// method, path template and body, and passes it with the caller's callbacks to Run or RunVoid;
    /// the class keeps no state between calls.
    /// </summary>
    public class CommandsManager : ICommandsManager
    {
        public void SignUpGuest(Action<Credentials> onSuccess, Action<string, string> onError = null)
        {
            // The sign-up and the state read pass no validation callback to Run, so a rejection,
            // if their commands make one, is reported through onError.
            Run(new SignUpGuestCommand(), null, onSuccess, onError);
        }

        public void GetPlayerState(Action<PlayerState> onSuccess, Action<string, string> onError = null)
        {
            Run(new GetPlayerStateCommand(), null, onSuccess, onError);
        }

        /// <summary>
        /// Passes no callbacks, so the caller never hears the outcome; the command still goes
        /// through the default handler, so a lost connection brings up the NO_INTERNET popup and
        /// the request is sent again.
        /// </summary>
        public void SetPreference(string key, string value)
        {
            RunVoid(new SetPreferenceCommand(key, value), null, null, null);
        }

        public void GetBlueprint(string blueprintId, Action<BlueprintDefinition> onSuccess, Action<string, string> onError = null)
        {
            Run(new GetBlueprintCommand(blueprintId), null, onSuccess, onError);
        }

        public void GetBlueprints(List<string> blueprintIds, Action<List<BlueprintDefinition>> onSuccess, Action<string, string> onError = null)
        {
            Run(new GetBlueprintsCommand(blueprintIds), null, onSuccess, onError);
        }

        public void GetPersonalBlueprint(string blueprintId, Action<BlueprintDefinition> onSuccess, Action<string, string> onError = null)
        {
            Run(new GetPersonalBlueprintCommand(blueprintId), null, onSuccess, onError);
        }

        public void GetPersonalBlueprints(List<string> blueprintIds, Action<List<BlueprintDefinition>> onSuccess, Action<string, string> onError = null)
        {
            Run(new GetPersonalBlueprintsCommand(blueprintIds), null, onSuccess, onError);
        }

        public void GetRandomChallenge(Action<ChallengeDefinition> onSuccess, Action<string, string> onError = null)
        {
            Run(new GetRandomChallengeCommand(), null, onSuccess, onError);
        }

        public void GetGameModes(Action<List<IGameModeDefinition>> onSuccess, Action<string, string> onError = null)
        {
            Run(new GetGameModesCommand(), null, onSuccess, onError);
        }

        /// <summary>
        /// onSuccess receives the command's result as a list of effects; with no validation
        /// callback, a rejection reaches onError.
        /// </summary>
        public void CompleteChallenge(bool success, int seconds, bool quit, Action<List<IEffect>> onSuccess, Action<string, string> onError = null)
        {
            Run(new CompleteChallengeCommand(success, seconds, quit), null, onSuccess, onError);
        }

        /// <summary>
        /// As in every method with an onValidation parameter, passing null there makes a rejection
        /// arrive through onError, with the validation cause as its code and the command's type
        /// name followed by " rejected" as its message.
        /// </summary>
        public void ExtendChallengeTime(TimeExtension extension, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null)
        {
            RunVoid(new ExtendChallengeTimeCommand(extension), onValidation, onSuccess, onError);
        }

        public void AddPendentAd(Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null)
        {
            RunVoid(new AddPendentAdCommand(), onValidation, onSuccess, onError);
        }

        public void DecreasePendentAds(Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null)
        {
            RunVoid(new DecreasePendentAdCommand(), onValidation, onSuccess, onError);
        }

        public void ActivateLot(string lotId, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null)
        {
            RunVoid(new ActivateLotCommand(lotId), onValidation, onSuccess, onError);
        }

        public void ActivatePatch(string patchId, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null)
        {
            RunVoid(new ActivatePatchCommand(patchId), onValidation, onSuccess, onError);
        }

        public void StartSpot(string spotId, string modelId, ModelType modelType, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null)
        {
            RunVoid(new StartSpotCommand(spotId, modelId, modelType), onValidation, onSuccess, onError);
        }

        public void StopSpot(string spotId, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null)
        {
            RunVoid(new StopSpotCommand(spotId), onValidation, onSuccess, onError);
        }

        public void CollectSpot(string spotId, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null)
        {
            RunVoid(new CollectSpotCommand(spotId), onValidation, onSuccess, onError);
        }

        /// <summary>
        /// The clock is handed to the command itself; onSuccess receives the list of rewards that
        /// the command produces from the answer.
        /// </summary>
        public void CollectAllSpots(IClock clock, Action<Validation> onValidation = null, Action<List<Reward>> onSuccess = null, Action<string, string> onError = null)
        {
            Run(new CollectAllSpotsCommand(clock), onValidation, onSuccess, onError);
        }

        public void AccelerateSpots(Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null)
        {
            RunVoid(new AccelerateSpotsCommand(), onValidation, onSuccess, onError);
        }

        public void RegisterReplaceModelFirstTime(Action onSuccess = null, Action<string, string> onError = null)
        {
            RunVoid(new RegisterReplaceModelFirstTimeCommand(), null, onSuccess, onError);
        }

        public void RegisterRemoveModelFirstTime(Action onSuccess = null, Action<string, string> onError = null)
        {
            RunVoid(new RegisterRemoveModelFirstTimeCommand(), null, onSuccess, onError);
        }

        public void RegisterTimeSkippedFirstTime(Action onSuccess = null, Action<string, string> onError = null)
        {
            RunVoid(new RegisterTimeSkippedFirstTimeCommand(), null, onSuccess, onError);
        }

        public void SellModel(string modelId, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null)
        {
            RunVoid(new SellModelCommand(modelId), onValidation, onSuccess, onError);
        }

        public void AddFunds(string type, int quantity, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null)
        {
            RunVoid(new AddFundsCommand(type, quantity), onValidation, onSuccess, onError);
        }

        public void ActivateStage(string stageId, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null)
        {
            RunVoid(new ActivateStageCommand(stageId), onValidation, onSuccess, onError);
        }

        public void CompleteStage(StageCompletedData data, Action<Validation> onValidation = null, Action<List<IEffect>> onSuccess = null, Action<string, string> onError = null)
        {
            Run(new CompleteStageCommand(data), onValidation, onSuccess, onError);
        }

        public void CompleteManyStages(int count, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null)
        {
            // The count is sent as a JSON number, so a count of 3 sends {"count": 3} to the
            // stages/complete path.
            RunVoid(new ServerCommand<Void>("PUT", "users/{userId}/stages/complete", new JSONClass { { "count", new JSONData(count) } }, null, null, true), onValidation, onSuccess, onError);
        }

        public void UpdateStageStats(string stageId, Action<StageStats> onSuccess, Action<string, string> onError = null)
        {
            // The lambda turns the answer into StageStats through UpdateStats; stageId is passed
            // as the path argument.
            Run(new ServerCommand<StageStats>("GET", "users/{userId}/stages/{0}/stats", null, response => UpdateStats(stageId, response), null, false, stageId), null, onSuccess, onError);
        }

        /// <summary>
        /// Builds the stats from the whole answer; when the map facade does not know the stage, the
        /// stats are still returned to the caller but stored nowhere.
        /// </summary>
        private static StageStats UpdateStats(string stageId, JSONNode response)
        {
            var stats = new StageStats(response);
            var stage = MapFacade.Instance.GetStage(stageId);
            if (stage != null)
            {
                stage.Stats = stats;
            }

            return stats;
        }

        public void RateModel(string blueprintId, Valuation valuation, Action onSuccess = null, Action<string, string> onError = null)
        {
            // The valuation goes as its enum name, so Valuation.Like sends {"valuation": "Like"};
            // blueprintId is passed as the path argument.
            RunVoid(new ServerCommand<Void>("PUT", "users/{userId}/blueprint/{0}/rate", new JSONClass { { "valuation", valuation.ToString() } }, null, null, false, blueprintId), null, onSuccess, onError);
        }

        public void GetCustomChallenge(string modelId, Action<Validation> onValidation, Action<ChallengeDefinition> onSuccess, Action<string, string> onError = null)
        {
            // The answer is read as a RandomChallengeDefinition, which onSuccess receives as a
            // ChallengeDefinition.
            Run(new ServerCommand<ChallengeDefinition>("GET", "users/{userId}/custom-challenge/{0}", null, response => new RandomChallengeDefinition(response), null, true, modelId), onValidation, onSuccess, onError);
        }

        public void SaveNewUserModel(BlueprintDefinition blueprint, Action<string> onSuccess, Action<string, string> onError = null)
        {
            Run(new SaveNewUserModelCommand(blueprint), null, onSuccess, onError);
        }

        public void EditUserModel(BlueprintDefinition blueprint, Action<Validation> onValidation, Action<string> onSuccess, Action<string, string> onError = null)
        {
            Run(new EditUserModelCommand(blueprint), onValidation, onSuccess, onError);
        }

        public void RenameUserModel(string blueprintId, string name, Action<string> onSuccess, Action<string, string> onError = null)
        {
            Run(new RenameUserModelCommand(blueprintId, name), null, onSuccess, onError);
        }

        public void RemoveUserModel(string blueprintId, Action<Validation> onValidation = null, Action onSuccess = null, Action<string, string> onError = null)
        {
            RunVoid(new RemoveUserModelCommand(blueprintId), onValidation, onSuccess, onError);
        }

        public void RegisterFreeModeFirstAccess(Action onSuccess = null, Action<string, string> onError = null)
        {
            // The lambda sets the local HasEverPlayedFreeMode flag on the player's stats.
            RunVoid(new ServerCommand<Void>("PUT", "users/{userId}/state/free-mode-accessed", null, null, () => PlayerFacade.Instance.GetStats().HasEverPlayedFreeMode = true), null, onSuccess, onError);
        }

        public void RegisterDevice(string deviceId, string token, Action onSuccess = null, Action<string, string> onError = null)
        {
            RunVoid(new ServerCommand<Void>("POST", "users/{userId}/devices", new JSONClass { { "deviceId", deviceId }, { "token", token } }, null), null, onSuccess, onError);
        }

        public void CreateProfile(string name, UserGender gender, int age, UserAvatar avatar, Action onSuccess = null, Action<string, string> onError = null)
        {
            // Gender and avatar go as their enum names and age as a JSON number; the lambda
            // applies the same four values to the local profile.
            var body = new JSONClass { { "name", name }, { "gender", gender.ToString() }, { "age", new JSONData(age) }, { "avatar", avatar.ToString() } };
            RunVoid(new ServerCommand<Void>("PUT", "users/{userId}/profile", body, null, () => PlayerFacade.Instance.GetProfile().Update(name, gender, age, avatar)), null, onSuccess, onError);
        }

        public void GetAvailableFeatures(Action<List<string>> onSuccess, Action<string, string> onError = null)
        {
            // Expects {"features": [...]} and keeps each element's string value, in order.
            Run(new ServerCommand<List<string>>("GET", "features", null, response => response["features"].AsArray.Childs.Select(f => f.Value).ToList()), null, onSuccess, onError);
        }

        /// <summary>
        /// The products the shop sells: {"products": [{"id", "market", "cost": {"currency", "value", "text"}, "otherIds": [...]}]}.
        /// </summary>
        public void GetProducts(Action<List<ShopProduct>> onSuccess, Action<string, string> onError = null)
        {
            Run(new ServerCommand<List<ShopProduct>>("GET", "products", null, response => response["products"].AsArray.Childs.Select(ToProduct).ToList()), null, onSuccess, onError);
        }

        /// <summary>
        /// Hands a bought product's transaction to the server, which pays and delivers it (the wallet changes come back as effects).
        /// </summary>
        public void ClaimPurchase(Game.Shop.Transactions.Transaction transaction, Action onSuccess, Action<string, string> onError = null)
        {
            var body = new JSONClass
            {
                {"market", new JSONData(transaction.Market.Id)},
                {"productId", new JSONData(transaction.ProductId)},
                {"transactionId", new JSONData(transaction.TransactionId)},
                {"receipt", new JSONData(transaction.Receipt.Data)}
            };
            RunVoid(new ServerCommand<Void>("POST", "users/{userId}/purchases", body, null, null, true), null, onSuccess, onError);
        }

        private static ShopProduct ToProduct(JSONNode product)
        {
            // The price's value is read as a double and cast to decimal, the market is looked up
            // by its id, and otherIds becomes a list of strings.
            var cost = product["cost"];
            return new ShopProduct(product["id"].Value, Market.GetById(product["market"].Value),
                new ProductCost(cost["currency"].Value, (decimal)cost["value"].AsDouble, cost["text"].Value),
                product["otherIds"].AsArray.Childs.Select(id => id.Value).ToList());
        }

        public void GetPlayerPresetsStatus(string presetId, Action<string> onSuccess, Action<string, string> onError = null)
        {
            // Only the status field of the answer reaches onSuccess, as a string.
            Run(new ServerCommand<string>("GET", "users/{userId}/presets/{0}", null, response => response["status"].Value, null, false, presetId), null, onSuccess, onError);
        }

        public void ApplyPlayerPresets(string presetId, Action<Credentials> onSuccess, Action<string, string> onError = null)
        {
            // The answer's id and accessToken become new Credentials for onSuccess; this method
            // does not store them.
            Run(new ServerCommand<Credentials>("PUT", "presets/{0}", null, response => new Credentials(response["id"].Value, response["accessToken"].Value), null, true, presetId), null, onSuccess, onError);
        }

        private static void RunVoid(Command<Void> command, Action<Validation> onValidation, Action onSuccess, Action<string, string> onError)
        {
            // Wraps a parameterless onSuccess so it fits Run's Action<Void>; a null onSuccess
            // stays null, so Report skips it.
            Run(command, onValidation, onSuccess == null ? null : new Action<Void>(_ => onSuccess()), onError);
        }

        private static void Run<T>(Command<T> command, Action<Validation> onValidation, Action<T> onSuccess, Action<string, string> onError)
        {
            // A rejection is already done and failed when Execute returns, because Execute sets
            // the error before it would start any request.
            var result = command.Execute(onValidation);
            // This check keeps a rejection from reaching two callbacks: Execute has already handed
            // it to onValidation.
            if (result.IsDone && !result.Success && onValidation != null)
            {
                return;
            }

            // The report runs as a coroutine on the shared runner, so Run returns before the
            // command completes and the callbacks are called from that coroutine.
            GameInstances.coroutineRunner.StartCoroutine(Report(result, onSuccess, onError));
        }

        private static IEnumerator Report<T>(AsyncResult<T> result, Action<T> onSuccess, Action<string, string> onError)
        {
            // Waits for the command to finish, then calls one of the two callbacks, or none when
            // that one is null; an error with no onError is neither thrown nor logged.
            yield return result;
            if (result.Success)
            {
                if (onSuccess != null)
                {
                    onSuccess(result.Data);
                }
            }
            else if (onError != null)
            {
                onError(result.ErrorCode, result.ErrorMessage);
            }
        }
    }
}
