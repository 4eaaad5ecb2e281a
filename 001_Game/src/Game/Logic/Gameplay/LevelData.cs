/*
 * Component holding per-level inspector settings, with defaults of 120 for LimitTime and 100 for
 * CorrectVoxelsPercent.
 */
using UnityEngine;

namespace Game.Logic.Gameplay
{
    public class LevelData : MonoBehaviour
    {
        public int BlueprintId;
        public int StartingLevlY;
        public bool StartFromFloor = true;
        public float LimitTime = 120f;
        public int CorrectVoxelsPercent = 100;
    }
}
