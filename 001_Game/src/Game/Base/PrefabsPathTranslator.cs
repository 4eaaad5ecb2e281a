/*
 * Maps lot and island ids to prefab paths for loading: lots resolve under "Prefabs/Base/" and
 * islands under "Prefabs/Maps/". Each lookup checks its table and otherwise returns a "not found"
 * message string instead of a path.
 */
using System.Collections.Generic;

namespace Game.Base
{
    public static class PrefabsPathTranslator
    {
        private const string PREFABS_FOLDER_PATH = "Prefabs/Base/";
        private const string MAPS_FOLDER_PATH = "Prefabs/Maps/";
        /// <summary>
        /// Keys use the dictionary's default case-sensitive comparison, so ids must match exactly.
        /// </summary>
        private static readonly IDictionary<string, string> lotsPrefabs = new Dictionary<string, string>
        {
            {"lot1", "Lot_1"},
            {"lot2", "Lot_2"},
            {"lot3", "Lot_3"},
            {"lot4", "Lot_4"},
            {"lot5", "Lot_5"},
        };
        private static readonly IDictionary<string, string> lotsViewPrefabs = new Dictionary<string, string>
        {
            {"lot1", "Lot_1View"},
            {"lot2", "Lot_2View"},
            {"lot3", "Lot_3View"},
            {"lot4", "Lot_4View"},
            {"lot5", "Lot_5View"},
        };

        private static readonly IDictionary<string, string> islandsViewPrefabs = new Dictionary<string, string>
        {
            {"volcano", "map_2"},
            {"underwater", "map_3"},
            {"airmail", "map_4"},
            {"jungle", "map_5"},
            {"punacats", "map_6"},
        };

        private static readonly IDictionary<string, string> islandsBackViewPrefabs = new Dictionary<string, string>
        {
            {"volcano", "mapBack_2"},
            {"underwater", "mapBack_3"},
            {"airmail", "mapBack_4"},
            {"jungle", "mapBack_5"},
            {"punacats", "mapBack_6"},
        };

        public static string GetLotPath(string lotId)
        {
            if (lotsPrefabs.ContainsKey(lotId))
            {
                // For example, "lot3" gives "Prefabs/Base/Lot_3".
                return $"{PREFABS_FOLDER_PATH}{lotsPrefabs[lotId]}";
            }

            // The message is returned as the result, so a caller passing it to a loader receives
            // text that names no prefab.
            return $"LotId {lotId} not found";
        }

        public static string GetLotViewPath(string lotId)
        {
            if (lotsViewPrefabs.ContainsKey(lotId))
            {
                // For example, "lot2" gives "Prefabs/Base/Lot_2View", the path LotController
                // loads.
                return $"{PREFABS_FOLDER_PATH}{lotsViewPrefabs[lotId]}";
            }

            return $"LotId {lotId} not found";
        }

        public static string GetIslandViewPath(string islandId)
        {
            if (islandsViewPrefabs.ContainsKey(islandId))
            {
                // For example, "volcano" gives "Prefabs/Maps/map_2".
                return $"{MAPS_FOLDER_PATH}{islandsViewPrefabs[islandId]}";
            }

            return $"IslandId {islandId} not found";
        }

        public static string GetIslandBackViewPath(string islandId)
        {
            if (islandsBackViewPrefabs.ContainsKey(islandId))
            {
                // For example, "jungle" gives "Prefabs/Maps/mapBack_5".
                return $"{MAPS_FOLDER_PATH}{islandsBackViewPrefabs[islandId]}";
            }

            return $"IslandId {islandId} not found";
        }
    }
}
