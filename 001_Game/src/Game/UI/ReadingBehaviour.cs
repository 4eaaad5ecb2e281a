/*
 * How the player read a tutorial dialogue, from the time spent per page (sent with the dialogue
 * metric): skipped, skimmed, read, or halted on it.
 */
namespace Game.UI
{
    public enum ReadingBehaviour
    {
        Skip,
        Skim,
        Read,
        Halt
    }
}
