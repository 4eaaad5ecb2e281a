/*
 * Debug checks after economy actions. A caller snapshots the player with CheckingState before an
 * action and then calls one of the Check methods. Each method works out the expected coins, gems,
 * xp, inventory count, stage state, stock or time and compares it with the live values. In debug
 * builds a mismatch logs an error, disables input through the task manager and shows an error
 * popup.
 */
using System.Collections.Generic;
using Garvotor.Tasks;
using Game.Api.Effects;
using Game.Facades;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.GameRules;
using Game.Logic.Gameplay.GameRules.Spawn;
using Game.PlayerData;
using Game.Preferences.Model;
using Game.Trades;
using Game.UI;
using Game.UI.DynamicObjectivesBuilder;
using UnityEngine;

public class CheckStateManager
{
    /// <summary>
    /// Labels that appear in logs and popups. Capsules is not used by any method here.
    /// </summary>
    protected enum CheckType
    {
        Capsules,
        Coins,
        Gems,
        Xp,
        Models,
        StageState,
        Stock,
        Time
    }
    
    /// <summary>
    /// Created on first access through Instance and kept for the rest of the session.
    /// </summary>
    private static CheckStateManager instance;

    public CheckStateManager()
    {
    }

    public static CheckStateManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CheckStateManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Returns a new snapshot on every read, so callers must store it before the action they want
    /// to check.
    /// </summary>
    public static CheckingState CurrentState
    {
        get
        {
            return new CheckingState();
        }
    }

    private PlayerFacade PlayerFacade { get { return AbstractFacade<PlayerFacade>.Instance; } }
    private InventoryFacade InventoryFacade { get { return AbstractFacade<InventoryFacade>.Instance; } }
    private WalletFacade WalletFacade { get { return AbstractFacade<WalletFacade>.Instance; } }
    private MapFacade MapFacade { get { return AbstractFacade<MapFacade>.Instance; } }

    /// <summary>
    /// Live values, read again on each access.
    /// </summary>
    private int currentCoins { get { return WalletFacade.GetSoftCurrency(); } }
    private int currentGems { get { return WalletFacade.GetHardCurrency(); } }
    private int currentXp { get { return PlayerFacade.GetUserXp(); } }
    private int currentInventoryCount { get { return InventoryFacade.GetInventoryItemsQuantity(); } }
  
    /// <summary>
    /// Expects coins to fall by the stage's soft-currency cost. For example, with 500 before and a
    /// cost of 200, 300 must remain.
    /// </summary>
    public void CheckActivateStage(CheckingState previousState, string stageId)
    {
        Stage stage = MapFacade.GetStage(stageId);
        int stageCost = CostHelper.GetScAmount(stage.Cost);
        Debug.LogFormat("before {0} - now {1} - cost {2}", previousState.coins, currentCoins, stageCost);

        CheckResult(CheckType.Coins, currentCoins, previousState.coins - stageCost);
    }

    /// <summary>
    /// Expects gems to fall by the hard-currency cost of the time extension.
    /// </summary>
    public void CheckExtendChallengeTime(CheckingState previousState, TimeExtension extension)
    {
        int timeExtensionCost = CostHelper.GetHcAmount(extension.Cost);

        Debug.LogFormat("before {0} - now {1} - cost {2}", previousState.gems, currentGems, timeExtensionCost);

        CheckResult(CheckType.Gems, currentGems, previousState.gems - timeExtensionCost);
    }

    /// <summary>
    /// Expects coins to rise by the sell reward for the item's rarity. The item is looked up by
    /// model id, so it must still be in the inventory when this runs.
    /// </summary>
    public void CheckSellModel(CheckingState previousState, string modelId)
    {
        InventoryItem item = InventoryFacade.GetItemByModelId(modelId);
        int modelPrice = RewardHelper.GetScAmount(InventoryFacade.GetItemSellReward(item.Rarity));

        Debug.LogFormat("before {0} - now {1} - cost {2}", previousState.coins, currentCoins, modelPrice);

        CheckResult(CheckType.Coins, currentCoins, previousState.coins + modelPrice);
    }

    /// <summary>
    /// Counts the placed model as leaving the inventory before the effects are applied.
    /// </summary>
    public void CheckPlaceModel(CheckingState previousState, List<IEffect> effects)
    {
        // This changes the caller's snapshot object itself.
        previousState.inventoryCount--;
        
        CheckEffects(previousState, effects);
    }
    
    /// <summary>
    /// Checks that the stage is Completed and then checks the effects. Both checks run, so a
    /// failing stage state and failing effects can each raise a popup.
    /// </summary>
    public void CheckCompleteStage(CheckingState previousState, List<IEffect> effects, string stageId)
    {
        string currentStageState = MapFacade.GetStage(stageId).State.ToString();
        CheckResult(CheckType.StageState, currentStageState, StageState.Completed.ToString());
        
        CheckEffects(previousState, effects);
    }
    
    public void CheckVoxelStock(int currentStock, int expectedStock)
    {
        CheckResult(CheckType.Stock, currentStock, expectedStock);
    }

    /// <summary>
    /// Remaining time is the limit minus the whole seconds elapsed, and it must equal the extension
    /// time. For example, with TimeLimit 60, 45.7 seconds elapsed and ExtensionTime 15, the result
    /// is 60 − 45 = 15 and the check passes.
    /// </summary>
    public void CheckRemainingTime(GameplayData data)
    {
        CheckResult(CheckType.Time, (int)(data.TimeLimit - Mathf.FloorToInt(data.TotalElapsedTime)), (int)data.ExtensionTime);
    }

    public void CheckEffects(CheckingState previousState, List<IEffect> effects)
    {
        CheckEffectsResult(previousState, effects);
    }
    
    /// <summary>
    /// Replays the effects onto the snapshot to get expected values, then checks all four counters.
    /// Coins and gems add and subtract. SetLevel replaces xp. AddModel adds one item. Other effect
    /// types are ignored. For example, 100 coins with +50 and −20 gives 130.
    /// </summary>
    private void CheckEffectsResult(CheckingState previousState, List<IEffect> effects)
    {
        // This is the same object as previousState, not a copy, so the caller's snapshot ends up
        // holding the expected values.
        var state = previousState;
        
        foreach (var effect in effects)
        {
            if (effect is AddSoftCurrency)
            {
                state.coins += ((AddSoftCurrency)effect).Quantity;
            }
            else if (effect is RemoveSoftCurrency)
            {
                state.coins -= ((RemoveSoftCurrency)effect).Quantity;
            }
            else if (effect is AddHardCurrency)
            {
                state.gems += ((AddHardCurrency)effect).Quantity;
            }
            else if (effect is RemoveHardCurrency)
            {
                state.gems -= ((RemoveHardCurrency)effect).Quantity;
            }
            else if (effect is SetLevel)
            {
                state.xp = ((SetLevel)effect).Xp;
            }
            else if (effect is AddModel)
            {
                state.inventoryCount++;
            }
        }

        CheckResult(CheckType.Coins, currentCoins, state.coins);
        CheckResult(CheckType.Gems, currentGems, state.gems);
        CheckResult(CheckType.Xp, currentXp, state.xp);
        CheckResult(CheckType.Models, currentInventoryCount, state.inventoryCount);
    }
    
    /// <summary>
    /// Ints are compared as their string forms, so all checks share one reporting path.
    /// </summary>
    private void CheckResult(CheckType checkType, int current, int expected)
    {
        CheckResult(checkType, current.ToString(), expected.ToString());
    }
    
    private void CheckResult(CheckType checkType, string current, string expected)
    {
        // In release builds no comparison, log or popup is made, whatever the values.
        if (!Debug.isDebugBuild)
        {
            return;
        }

        if (current.Equals(expected))
        {
            Debug.LogFormat("Check {0} result OK", checkType.ToString());
        }
        else
        {
            Debug.LogErrorFormat("Check {0} result Fail: got {1} - expected {2}", checkType.ToString(), current, expected);
            // Input stays disabled after a failure, and nothing shown here turns it back on.
            TaskConfiguredManager.Instance.Execute("SetInputEnabled", new TaskParameter<bool>(false));
            
            ShowErrorPopup(checkType, current, expected);
        }
    }
    
    /// <summary>
    /// Shows the same popup keys as the task-based checks, plus the check type.
    /// </summary>
    protected void ShowErrorPopup(CheckType checkType, string current, string expected)
    {
        var variables = new Dictionary<string, object>
        {
            { "current", current },
            { "expected", expected},
            { "checkType", checkType},
        };
        
        MessagePopup.Show("ERROR", "CHECK_STATE_FAIL", variables);
    }
}
