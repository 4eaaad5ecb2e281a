/*
 * Per-island UI colors set in the inspector. The lookup returns the first entry whose IslandId
 * matches. When none matches, it logs an error and falls back to the first entry of the array,
 * which throws if the array is empty.
 */
using System;
using Game.Data.Challenge;
using UnityEngine;

namespace Game.UI
{
    [Serializable]
    public class IslandVisualProperties
    {
        public string IslandId;
        public Color TittleTextColor;
        public Gradient Gradient;

        public static IslandVisualProperties FindPropertyById(IslandVisualProperties[] propertiesList, string islandId)
        {
            foreach (IslandVisualProperties properties in propertiesList)
            {
                if (properties.IslandId == islandId)
                {
                    return properties;
                }
            }
            
            Debug.LogError("Missing island color definition for " + islandId);
            return propertiesList[0];
        }
    }
}
