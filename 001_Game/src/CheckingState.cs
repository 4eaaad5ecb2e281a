/*
 * Snapshot of coins, gems, xp and inventory item quantity, taken from the facades when the object
 * is built. CheckStateManager then adjusts it into the expected values.
 */
using Game.Facades;
using Game.Preferences.Model;
using Game.Preferences.Model.Remote;
using Game.UI.DynamicObjectivesBuilder;
using UnityEngine;

public class CheckingState
{
    public CheckingState()
    {
        PlayerFacade playerFacade = AbstractFacade<PlayerFacade>.Instance;
        WalletFacade walletFacade = AbstractFacade<WalletFacade>.Instance;
        InventoryFacade inventoryFacade = AbstractFacade<InventoryFacade>.Instance;
        
        coins = walletFacade.GetSoftCurrency();
        gems = walletFacade.GetHardCurrency();
        xp = playerFacade.GetUserXp();
        inventoryCount = inventoryFacade.GetInventoryItemsQuantity();
    }
    
    /// <summary>
    /// Setters are public because CheckStateManager changes these values in place to build the
    /// expected state.
    /// </summary>
    public int coins { get; set; }
    public int gems { get; set; }
    public int xp { get; set; }
    public int inventoryCount { get; set; }
}
