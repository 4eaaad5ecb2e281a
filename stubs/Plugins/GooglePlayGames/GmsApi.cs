// Stand-in for the Google Play services Java bindings (stubs/Plugins/GooglePlayGames) that the
// player-stats declarations in 001_Game/src/Com/Google name: the API client, a pending result, a
// status and the player-stats load result. Nothing calls into them, so they carry no members.
namespace Com.Google.Android.Gms.Common.Api
{
    public class GoogleApiClient
    {
    }

    public class Status
    {
    }

    /// <summary>A result that a call to Play services hands over later.</summary>
    public class PendingResult<R>
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
