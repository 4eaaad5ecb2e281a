/*
 * Immutable time-extension offer holding a duration, its cost and an ads flag. Parse builds it
 * from JSON, reading seconds as a double.
 */
using System;
using Game.Trades;
using SimpleJSON;

namespace Game.Logic.Gameplay.GameRules
{
    public class TimeExtension
    {
        public TimeExtension(TimeSpan time, Cost cost, bool ads)
        {
            Time = time;
            Cost = cost;
            Ads = ads;
        }

        public TimeSpan Time { get; private set; }
        public Cost Cost { get; private set; }
        public bool Ads { get; private set; }

        public static TimeExtension Parse(JSONNode data)
        {
            // A null node yields null rather than an extension.
            if (data == null)
                return null;

            return new TimeExtension(
                TimeSpan.FromSeconds(data["seconds"].AsDouble),
                CostHelper.GetCost(data["cost"]),
                data["ads"].AsBool
            );
        }
    }
}
