/*
 * Session flag keys shared by the game and the sessionFlags lock condition (used through ToString).
 */
namespace Garvotor.Locks.Definitions
{
    public enum SessionFlagNames
    {
        ITEM_PLACED,
        SELL_FROM,
        WAS_PRESSED_ON_FAKE_VOXEL
    }
}
