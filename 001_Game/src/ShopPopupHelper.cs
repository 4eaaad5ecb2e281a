/*
 * Adds a Shop cheat group with six buttons that add 10, 1000 or 100000 coins or gems through
 * commandsManager.AddFunds. Coins use the key "sc" and gems "hc". ShowButtons hides the Main group
 * and adds this one, while RemoveButtons deletes this group and shows Main again, so the two calls
 * are meant to pair.
 */
using Game.Utils;

public class ShopPopupHelper : CheatHelper
{
    private const string CHEAT_GROUP = "Shop";

    protected override string Group { get { return CHEAT_GROUP; } }

    public void ShowButtons()
    {
        this.cheatUI.HideGroup("Main");
        this.AddCheatButtons();
    }

    public void RemoveButtons()
    {
        // Removes the group instead of hiding it, so the next ShowButtons builds the buttons
        // again.
        this.cheatUI.RemoveGroup(Group);
        this.cheatUI.ShowGroup("Main");
    }

    protected override void AddCheatButtons()
    {
        AddButton("Coins x10", delegate
        {
            OnCoins(10);
        }, Group);

        AddButton("Coins x1.000", delegate
        {
            OnCoins(1000);
        }, Group);

        AddButton("Coins x100.000", delegate
        {
            OnCoins(100000);
        }, Group);

        AddButton("Gems x10", delegate
        {
            OnGems(10);
        }, Group);

        AddButton("Gems x1.000", delegate
        {
            OnGems(1000);
        }, Group);

        AddButton("Gems x100.000", delegate
        {
            OnGems(100000);
        }, Group);
    }

    private void OnCoins(int quantity)
    {
        GameInstances.commandsManager.AddFunds("sc", quantity);
    }

    private void OnGems(int quantity)
    {
        GameInstances.commandsManager.AddFunds("hc", quantity);
    }
}
