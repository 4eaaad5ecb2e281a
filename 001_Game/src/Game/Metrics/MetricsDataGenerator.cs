/*
 * Builds the property dictionaries attached to analytics events: each public static method takes
 * the values an event site already has and returns a new string-to-object map under fixed string
 * keys. Many methods also read current progress at call time through the MapFacade, PlayerFacade,
 * BaseFacade and WalletFacade singletons, so the same call made later can report different
 * numbers. Challenge-based events share private helpers that add stage-only keys when the
 * definition is a StageChallengeDefinition, and model types are sent as lowercased enum names. No
 * state is kept between calls, and each result is a fresh dictionary the caller owns.
 */
using System;
using System.Collections.Generic;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.GameModes;
using Game.Facades;
using Game.Utils.Collections;

namespace Game.Metrics
{
	/// <summary>
	/// All members are static and the class holds no fields, so no instance is ever needed.
	/// </summary>
	public class MetricsDataGenerator
	{
		public static Dictionary<string, object> DataForInventoriedItem(string modelId)
		{
			return new Dictionary<string, object>
			{
				{ "model_id", modelId }
			};
		}

		public static Dictionary<string, object> DataForSellItem(string modelId, string from)
		{
			return new Dictionary<string, object>
			{
				{ "model_id", modelId },
				{ "from", from }
			};
		}

		/// <summary>
		/// rebuild is the inverse of IsFirstTime, so a first attempt reports false; stage_id is
		/// appended last and only for stage challenges, giving four keys otherwise and five for
		/// stages.
		/// </summary>
		public static Dictionary<string, object> DataForStartBuild(GameData.ChallengeDefinition challengeDef)
		{
			var data = new Dictionary<string, object>();
			data.Add("model_id", challengeDef.BlueprintId);
			data.Add("model_type", GetAmplitudeModelType(challengeDef.ModelType));
			data.Add("rebuild", !challengeDef.IsFirstTime);
			data.Add("stages_completed", MapFacade.Instance.GetCompletedStages());
			AddStageId(challengeDef, ref data);
			return data;
		}

		/// <summary>
		/// Unlike the failure and finish builders, the game mode comes from the caller instead of a
		/// GameplayData and is sent as the enum's name string; offered_ads lands under
		/// offered_video_reward.
		/// </summary>
		public static Dictionary<string, object> DataForExtendTime(GameData.ChallengeDefinition challengeDef, string method, bool offered_ads, int cost, bool repeatedModel, GameModes gameMode)
		{
			return new Dictionary<string, object>
			{
				{ "model_id", challengeDef.BlueprintId },
				{ "extend_method", method },
				{ "offered_video_reward", offered_ads },
				{ "price", cost },
				{ "repeated_model", repeatedModel },
				{ "game_mode", gameMode.ToString() }
			};
		}

		/// <summary>
		/// fail_reason is always the literal time_limit whatever led to the call; model_type is
		/// lowercased through GetAmplitudeModelType while game_mode keeps the enum name's own
		/// casing.
		/// </summary>
		public static Dictionary<string, object> DataForFailedBuilding(GameData.ChallengeDefinition challengeDef, bool offered_ads, GameplayData gameState)
		{
			return new Dictionary<string, object>
			{
				{ "model_id", challengeDef.BlueprintId },
				{ "model_type", GetAmplitudeModelType(challengeDef.ModelType) },
				{ "fail_reason", "time_limit" },
				{ "offered_video_reward", offered_ads },
				{ "stages_completed", MapFacade.Instance.GetCompletedStages()},
				{ "exploit_qty", gameState.ExploitQty },
				{ "game_mode", gameState.GameMode.ToString()}
			};
		}

		/// <summary>
		/// Rating keys are added before stage_id and both helpers act only for stage challenges, so
		/// a non-stage challenge yields fifteen keys and a stage challenge eighteen.
		/// </summary>
		public static Dictionary<string, object> DataForFinishLevel(GameplayData gameState, int grade, int builtCount, GameData.ChallengeDefinition challengeDef, bool won, GameCameraController cam)
		{
			var data = new Dictionary<string, object>();
			data.Add("model_id", challengeDef.BlueprintId);
			data.Add("model_type", GetAmplitudeModelType(challengeDef.ModelType));
			// won false maps to quit; there is no third value for end_reason.
			data.Add("end_reason", (won) ? "completed" : "quit");
			data.Add("elapsed_time", gameState.TotalElapsedTime);
			data.Add("number_of_errors", gameState.TotalErrorsCount);
			data.Add("number_of_added_time", gameState.TimeExtensionsCount);
			data.Add("number_of_resets", gameState.ResetCount);
			// Missing cubes are the model's voxel total minus the currently correct voxels, e.g.
			// 120 total and 95 correct give 25; the result is not clamped, so more correct than
			// total would give a negative number.
			data.Add("number_of_missing_cubes", gameState.ModelTotalVoxels - gameState.CurrentCorrectVoxels);
			data.Add("user_zoomed_camera", cam.UserUsedCameraZoom);
			data.Add("user_rotated_camera", cam.UserUsedCameraRotation);
			data.Add("user_panned_camera", cam.UserUsedCameraPan);
			data.Add("rebuild", !challengeDef.IsFirstTime);
			data.Add("stages_completed", MapFacade.Instance.GetCompletedStages());
			data.Add("exploit_qty", gameState.ExploitQty);
			data.Add("game_mode", gameState.GameMode.ToString());
			AddRatingData(challengeDef, grade, builtCount, ref data);
			AddStageId(challengeDef, ref data);
			return data;
		}

		/// <summary>
		/// Adds stage_id only when the definition is a StageChallengeDefinition; a null definition
		/// fails the is test, so nothing is added and nothing throws. Dictionary.Add throws on an
		/// existing key, so callers must not have set stage_id themselves.
		/// </summary>
		private static void AddStageId(GameData.ChallengeDefinition challengeDef, ref Dictionary<string, object> data)
		{
			if (challengeDef is GameData.StageChallengeDefinition)
			{
				data.Add("stage_id", ((GameData.StageChallengeDefinition)challengeDef).StageData.Id);
			}
		}

		/// <summary>
		/// stars and try_number come from the caller's grade and builtCount and are added only for
		/// stage challenges; for any other challenge those two arguments are ignored.
		/// </summary>
		private static void AddRatingData(GameData.ChallengeDefinition challengeDef, int grade, int builtCount, ref Dictionary<string, object> data)
		{
			if (challengeDef is GameData.StageChallengeDefinition)
			{
				data.Add("stars", grade);
				data.Add("try_number", builtCount);
			}
		}

		/// <summary>
		/// A null challenge is accepted here, unlike the other challenge-based builders, and
		/// model_id then carries the literal no data.
		/// </summary>
		public static Dictionary<string, object> DataForVideoAddOffer(GameData.ChallengeDefinition challengeDef, string where)
		{
			return new Dictionary<string, object>
			{
				{ "model_id", challengeDef != null ? challengeDef.BlueprintId : "no data" },
				{ "where", where }
			};
		}

		/// <summary>
		/// Lowercases the enum member name using the current culture, so a member named AbcDef
		/// would be sent as abcdef.
		/// </summary>
		private static string GetAmplitudeModelType(GameData.ChallengeDefinition.GameMode modelType)
		{
			return modelType.ToString().ToLower();
		}

		public static Dictionary<string, object> DataForShowDialogue(string dialogId, string dialogType, string readingBehaviour)
		{
			return new Dictionary<string, object>
			{
				{ "dialog_id", dialogId },
				{ "dialog_type", dialogType },
				{ "reading_behaviour", readingBehaviour }
			};
		}

		/// <summary>
		/// stage_id is not the stage's Id but the completed-stage count plus one read at call time,
		/// e.g. 3 completed stages give 4, while stage.Id goes under stage_name; calling this after
		/// the count has been updated shifts stage_id up by one.
		/// </summary>
		public static Dictionary<string, object> DataForUnlockStage(PlayerData.Stage stage, bool success)
		{
			return new Dictionary<string, object>
			{
				{ "stage_id", MapFacade.Instance.GetCompletedStagesCount() + 1 },
				{ "stage_name", stage.Id },
				{ "succesfully", success }
			};
		}

		public static Dictionary<string, object> DataForNotificationShown(string notiType)
		{
			return new Dictionary<string, object>
			{
				{ "notification_type", notiType }
			};
		}

		/// <summary>
		/// referral is notification when fromNoti is true and openApp otherwise; the notification
		/// type and id are passed through unchanged in both cases.
		/// </summary>
		public static Dictionary<string, object> DataForOpenGame(bool fromNoti, string notiType, string notiId)
		{
			return new Dictionary<string, object>
			{
				{ "referral", fromNoti ? "notification" : "openApp" },
				{ "notification_type", notiType },
				{ "notification_id", notiId }
			};
		}

		/// <summary>
		/// Starts from the four shared item fields built by FillCommonDictionaryShopProducts,
		/// handed to the Append helper, then adds the same progress keys as the intent variant plus
		/// purchase_count and days_since_last.
		/// </summary>
		public static Dictionary<string, object> DataForBuyingShopProduct(string id, int quantity, String curreny, decimal cost)
		{
			var dic = new Dictionary<string, object>();
			dic.Append(FillCommonDictionaryShopProducts(id, quantity, curreny, cost));
			dic.Add("stages_completed", MapFacade.Instance.GetCompletedStages());
			dic.Add("current_island", MapFacade.Instance.GetMaxIslandReached());
			dic.Add("purchase_count", PlayerFacade.Instance.GetStats().PurchasesCount);
			// Subtracts the last purchase date from local DateTime.Now and the int cast truncates
			// the whole days, e.g. 2.9 days gives 2; a last purchase date in the future would give
			// a negative count.
			dic.Add("days_since_last", (int) DateTime.Now.Subtract(PlayerFacade.Instance.GetStats().LastPurchaseDate).TotalDays);
			return dic;
		}

		public static Dictionary<string, object> DataForBuyingShopProductIntent(string id, int quantity, string curreny, decimal cost)
		{
			var dic = new Dictionary<string, object>();
			dic.Append(FillCommonDictionaryShopProducts(id, quantity, curreny, cost));
			dic.Add("stages_completed", MapFacade.Instance.GetCompletedStages());
			dic.Add("current_island", MapFacade.Instance.GetMaxIslandReached());
			return dic;
		}

		/// <summary>
		/// Shared by both shop-product builders so the item_ keys stay identical between the intent
		/// event and the purchase event.
		/// </summary>
		private static Dictionary<string, object> FillCommonDictionaryShopProducts(string id, int quantity, string curreny, decimal cost)
		{
			return new Dictionary<string, object>
			{
				{ "item_id", id },
				{ "item_qty", quantity },
				{ "item_price_currency", curreny },
				{ "item_price", cost }
			};
		}

		public static Dictionary<string, object> DataForCoinsSpent(string type, int coinsSpent)
		{
			return new Dictionary<string, object>
			{
				{ "type", type },
				{ "coins_spent", coinsSpent }
			};
		}

		/// <summary>
		/// Island and coin balance come from the caller, while the patch, placed-model,
		/// personal-model and day counts are read from the facades when the dictionary is built.
		/// </summary>
		public static Dictionary<string, object> DataForIslandCompleted(int currentIsland, int coinsBalance)
		{
			return new Dictionary<string, object>
			{
				{ "current_island", currentIsland },
				{ "coins_balance", coinsBalance },
				{ "extra_patches_bought", BaseFacade.Instance.GetActiveExtraPatchesCount() },
				{ "placed_models", BaseFacade.Instance.GetPlacedModelsCount() },
				{ "personal_models", PlayerFacade.Instance.GetStats().PersonalModelsCount },
				{ "days_since_join", PlayerFacade.Instance.GetDaysSinceJoin() },
				{ "cumulative_days", PlayerFacade.Instance.GetStats().CumulativeLoginDays }
			};
		}

		/// <summary>
		/// stages_completed is taken from the argument here instead of MapFacade, while
		/// current_island is still read from the facade.
		/// </summary>
		public static Dictionary<string, object> DataForFirstPurchase(string id, string currency, decimal price, int stagesCompleted)
		{
			return new Dictionary<string, object>
			{
				{ "item_id", id },
				{ "item_price_currency", currency },
				{ "item_price", price },
				{ "stages_completed", stagesCompleted },
				{ "current_island", MapFacade.Instance.GetMaxIslandReached() }
			};
		}

		public static Dictionary<string, object> DataForOutOfResources(int currentIsland, int coinsBalance, int gemsBalance, string outOfType)
		{
			return new Dictionary<string, object>
			{
				{ "current_island", currentIsland },
				{ "coins_balance", coinsBalance },
				{ "gems_balance", gemsBalance },
				{ "out_of", outOfType }
			};
		}

		/// <summary>
		/// Produces the same four keys as DataForFirstModelSold; only the event each is sent with
		/// tells them apart.
		/// </summary>
		public static Dictionary<string,object> DataForFirstHyperCube(int currentIsland, string modelId, int coinsBalance)
		{
			return new Dictionary<string, object>
			{
				{ "current_island", currentIsland },
				{ "model_id", modelId },
				{ "coins_balance", coinsBalance },
				{ "stages_completed", MapFacade.Instance.GetCompletedStages() }
			};
		}

		public static Dictionary<string, object> DataForFirstModelSold(int currentIsland, string modelId, int coinsBalance)
		{
			return new Dictionary<string, object>
			{
				{ "current_island", currentIsland },
				{ "model_id", modelId },
				{ "coins_balance", coinsBalance },
				{ "stages_completed", MapFacade.Instance.GetCompletedStages() }
			};
		}

		/// <summary>
		/// model_id is the blueprint name passed in rather than read from the definition, and
		/// challengeDefinition may be null, in which case AddStageId adds nothing.
		/// </summary>
		public static Dictionary<string, object> DataForMissplacedVoxel(string blueprintDefName, int currentIsland, bool isPlayerInTutorial, GameData.ChallengeDefinition challengeDefinition)
		{
			var data = new Dictionary<string, object>();
			data.Add("model_id", blueprintDefName);
			data.Add("current_island", currentIsland);
			data.Add("is_tutorial", isPlayerInTutorial);
			data.Add("stages_completed", MapFacade.Instance.GetCompletedStages());
			AddStageId(challengeDefinition, ref data);
			return data;
		}

		/// <summary>
		/// Same keys as the misplaced-voxel builder plus wasIncorrect, the one key here written in
		/// camel case.
		/// </summary>
		public static Dictionary<string, object> DataForErasedVoxel(string blueprintDefName, int currentIsland, bool isPlayerInTutorial, GameData.ChallengeDefinition challengeDefinition, bool wasIncorrect)
		{
			var data = new Dictionary<string, object>();
			data.Add("model_id", blueprintDefName);
			data.Add("current_island", currentIsland);
			data.Add("is_tutorial", isPlayerInTutorial);
			data.Add("stages_completed", MapFacade.Instance.GetCompletedStages());
			data.Add("wasIncorrect", wasIncorrect);
			AddStageId(challengeDefinition, ref data);
			return data;
		}

		/// <summary>
		/// model_rarity is sent as the enum's integer value rather than its name, unlike the
		/// game_mode values elsewhere in this class.
		/// </summary>
		public static Dictionary<string, object> DataForPlaceModel(string modelId, Game.Data.Player.Inventory.ModelRarity modelRarity, string spotId)
		{
			return new Dictionary<string, object>
			{
				{ "model_id", modelId },
				{ "spot_id", spotId },
				{ "stages_completed", MapFacade.Instance.GetCompletedStages() },
				{ "current_island", MapFacade.Instance.GetMaxIslandReached() },
				{ "model_rarity", (int)modelRarity }
			};
		}

		/// <summary>
		/// Adds prev_model_id and is_first to the place-model fields; the rarity sent belongs to
		/// the new model, not the replaced one.
		/// </summary>
		public static Dictionary<string, object> DataForReplaceModel(string modelId, Game.Data.Player.Inventory.ModelRarity modelRarity, string spotId, string prevModelId, bool isFirst)
		{
			return new Dictionary<string, object>
			{
				{ "model_id", modelId },
				{ "prev_model_id", prevModelId },
				{ "spot_id", spotId },
				{ "stages_completed", MapFacade.Instance.GetCompletedStages() },
				{ "current_island", MapFacade.Instance.GetMaxIslandReached() },
				{ "model_rarity", (int)modelRarity },
				{ "is_first", isFirst}
			};
		}

		public static Dictionary<string, object> DataForRemoveModel(string modelId, Game.Data.Player.Inventory.ModelRarity modelRarity, string spotId, bool isFirst)
		{
			return new Dictionary<string, object>
			{
				{ "model_id", modelId },
				{ "spot_id", spotId },
				{ "stages_completed", MapFacade.Instance.GetCompletedStages() },
				{ "current_island", MapFacade.Instance.GetMaxIslandReached() },
				{ "model_rarity", (int)modelRarity },
				{ "is_first", isFirst }
			};
		}

		public static Dictionary<string, object> DataForCollectSpot(int amount, string resource)
		{
			return new Dictionary<string, object> 
			{
				{ "amount", amount},
				{ "resource", resource }
			};
		}

		public static Dictionary<string,object> DataForOpenCamera(string modelId)
		{
			return new Dictionary<string, object> 
			{
				{ "model_id", modelId }
			};
		}

		public static Dictionary<string,object> DataForStartupApplication(bool firstLaunch, float time)
		{
			return new Dictionary<string, object> 
			{
				{ "first_launch", firstLaunch },
				{ "time", time }
			};
		}

		public static Dictionary<string,object> DataForRateRandomModel(string vote, string modelId, int currentIsland, int retries)
		{
			return new Dictionary<string, object> 
			{
				{ "vote", vote },
				{ "model_id", modelId},
				{ "current_island", currentIsland },
				{ "retries", retries}
			};
		}

		/// <summary>
		/// voxels_qty and colors are the lengths of the blueprint's voxel and palette arrays, the
		/// undo key carries the BombsUsed counter, and the camera flags come from a
		/// CameraController rather than the GameCameraController used by DataForFinishLevel.
		/// </summary>
		public static Dictionary<string, object> DataForFinishFreeMode(string endReason, GameData.BlueprintDefinition bpDefinition, 
		                                                               string blueprintDifficulty, Logic.FreeMode.FreeModeData freeModeData, Logic.Gameplay.CameraController camera)
		{
			return new Dictionary<string, object> 
			{
				{ "end_reason", endReason },
				{ "voxels_qty", bpDefinition.VoxelsDef.Length },
				{ "colors", bpDefinition.Palette.Length },
				{ "difficulty", blueprintDifficulty },
				{ "elapsed_time", freeModeData.ElapsedTime },
				{ "tool_erased", freeModeData.ToolErasedVoxels },
				{ "hold_erased", freeModeData.HoldErasedVoxels },
				{ "painted_voxels", freeModeData.PaintedVoxels },
				{ "undo", freeModeData.BombsUsed },
				{ "frontviewed", freeModeData.FrontViewCount },
				{ "shared", freeModeData.Shared },
				{ "user_zoomed_camera", camera.UserUsedCameraZoom },
				{ "user_rotated_camera", camera.UserUsedCameraRotation},
				{ "user_panned_camera", camera.UserUsedCameraPan },
			};
		}

		public static Dictionary<string, object> DataForStartFreeMode(bool firstTime, string from)
		{
			return new Dictionary<string, object>
			{
				{ "first_time", firstTime },
				{ "from", from }
			};
		}


		public static Dictionary<string, object> DataForCantSaveFreeMode(string errorId)
		{
			return new Dictionary<string, object>
			{
				{ "error", errorId },
			};
		}

		public static Dictionary<string, object> DataForPromoPopupRejected(string promoId)
		{
			return new Dictionary<string, object>
			{
				{ "id", promoId },
			};
		}

		public static Dictionary<string, object> DataForPaginationError(string blueprintId, int blueprintVerion)
		{
			return new Dictionary<string, object>
			{
				{ "id", blueprintId },
				{ "version", blueprintVerion},
			};
		}

		/// <summary>
		/// Takes no arguments; both values come from MapFacade at call time.
		/// </summary>
		public static Dictionary<string, object> DataForViewShop()
		{
			return new Dictionary<string, object>
			{
					{ "stages_completed", MapFacade.Instance.GetCompletedStages() },
					{ "current_island", MapFacade.Instance.GetMaxIslandReached() }
			};
		}

		/// <summary>
		/// Patch and placed-model counts are read at call time, so whether the newly bought patch
		/// is already counted depends on when the caller invokes this.
		/// </summary>
		public static Dictionary<string, object> DataForBuyingExtraPatch(string patchId)
		{
			return new Dictionary<string, object> {
				{ "patch_id", patchId },
				{ "stages_completed", MapFacade.Instance.GetCompletedStages() },
				{ "current_island", MapFacade.Instance.GetMaxIslandReached() },
				{ "extra_patches_bought", BaseFacade.Instance.GetActiveExtraPatchesCount() },
				{ "placed_models", BaseFacade.Instance.GetPlacedModelsCount() },
				{ "days_since_join", PlayerFacade.Instance.GetDaysSinceJoin() },
				{ "cumulative_days", PlayerFacade.Instance.GetStats().CumulativeLoginDays }
			};
		}

		public static Dictionary<string, object> DataForPersonalModelRemoved(string blueprintId)
		{
			return new Dictionary<string, object>{
				{ "id", blueprintId }
			};
		}

		/// <summary>
		/// first_time is the negation of HasEverTimeSkipped, so it stays true until the stats
		/// record a time skip; every other value is read from the facades at call time.
		/// </summary>
		public static Dictionary<string, object> DataForTimeSkipperClicked()
		{
			return new Dictionary<string, object> {
				{"first_time", !PlayerFacade.Instance.GetStats().HasEverTimeSkipped},
				{"stages_completed", MapFacade.Instance.GetCompletedStages()},
				{"current_island", MapFacade.Instance.GetMaxIslandReached()},
				{"coins_balance", WalletFacade.Instance.GetSoftCurrency()},
				{"extra_patches_bought", BaseFacade.Instance.GetActiveExtraPatchesCount()},
				{"placed_models", BaseFacade.Instance.GetPlacedModelsCount()},
				{ "level", PlayerFacade.Instance.GetUserLevel()},
				{ "days_since_join", PlayerFacade.Instance.GetDaysSinceJoin() },
				{ "cumulative_days", PlayerFacade.Instance.GetStats().CumulativeLoginDays }
			};
		}

		public static Dictionary<string, object> DataForTimeSkipperAdWatched(bool watched)
		{
			return new Dictionary<string, object> {
				{ "watched", watched }
			};
		}

		/// <summary>
		/// sc_amount and hc_amount carry the soft and hard currency totals given by the caller.
		/// </summary>
		public static Dictionary<string, object> DataForAllSpotsCollected(int softCurrency, int hardCurrency, int spotsCollected)
		{
			return new Dictionary<string, object> {
				{ "sc_amount", softCurrency },
				{ "hc_amount", hardCurrency},
				{ "spots_collected", spotsCollected }
			};
		}

		public static Dictionary<string, object> DataForErrorReloadEvent(string errorType, string errorData)
		{
			return new Dictionary<string, object> {
				{ "type", errorType },
				{ "data", errorData }
			};
		}

		public static Dictionary<string, object> DataForShowRanking(int ranking, int grade)
		{
			return new Dictionary<string, object>
			{
				{ "rank_number", ranking},
				{ "stars", grade}
			};
		}

		public static Dictionary<string, object> DataForPlayLimitedHypercube(int hypercubesAvailable)
		{
			return new Dictionary<string, object>
			{
				{ "hypercubes_available", hypercubesAvailable }
			};
		}
	}
}
