/*
 * How rare a model is (the order is the inventory's tab order) and where it comes from.
 */
namespace Game.Data.Player.Inventory
{
    public enum ModelRarity
    {
        COMMON,
        RARE,
        EXCEPTIONAL,
        PERSONAL
    }

    public enum ModelType
    {
        HYPERCUBE,
        PERSONAL,
        BASE
    }
}
