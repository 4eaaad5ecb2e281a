/*
 * Declares C# interfaces for player statistics, their loading, and result and callback types in
 * the Com.Google.Android.Gms namespaces.
 */
using System;
using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games.Stats;
namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
        Single getAverageSessionLength();
        Single getChurnProbability();
        Int32 getDaysSinceLastPlayed();
        Int32 getNumberOfPurchases();
        Int32 getNumberOfSessions();
        Single getSessionPercentile();
        Single getSpendPercentile();
        Single getSpendProbability();
        Single getHighSpenderProbability();
        Single getTotalSpendNext28Days();
    }
    
    public interface Stats
    {
        /// <summary>
        /// Takes a client and a Boolean flag and returns a PendingResult of
        /// Stats_LoadPlayerStatsResultObject.
        /// </summary>
        Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, Boolean arg_bool_2);
    }
    
    /// <summary>
    /// A load result that also exposes getStatus through Result.
    /// </summary>
    public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
    {
        global::Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats();
    }
}
namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Com.Google.Android.Gms.Common.Api.Status getStatus();
    }
    
    /// <summary>
    /// R is limited to Result types, so onResult can always call getStatus on its argument.
    /// </summary>
    public interface ResultCallback<R> where R : Result
    {
        void onResult(R arg_Result_1);
    }
}
