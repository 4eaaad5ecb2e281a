/*
 * The result of building a story stage: its grade and the stats the win popup shows.
 */
namespace Game.Data.Challenge
{
    public class StageCompletedData
    {
        public StageCompletedData(string stageId, int grade)
        {
            StageId = stageId;
            Grade = grade;
        }

        public string StageId { get; private set; }
        public int Grade { get; private set; }
        public int Seconds { get; set; }
        public int Glitches { get; set; }
        public int Missed { get; set; }
        public int TotalVoxels { get; set; }
        public int MaxStreak { get; set; }
        public int BuiltCount { get; set; }
    }
}
