/*
 * The player's profile choices and the states of the world map's islands and stages.
 */
namespace Game.PlayerData
{
    public enum UserGender
    {
        NONE,
        MALE,
        FEMALE
    }

    public enum UserAvatar
    {
        NONE,
        AVATAR_A,
        AVATAR_B,
        AVATAR_C,
        AVATAR_D
    }

    public enum IslandState
    {
        Locked,
        Activated
    }

    public enum StageState
    {
        Unknown,
        Locked,
        Deactivated,
        Activated,
        Completed
    }
}
