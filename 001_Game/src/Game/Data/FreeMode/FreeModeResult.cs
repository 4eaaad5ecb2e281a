/*
 * The model a free-mode session saved: its blueprint id and version.
 */
namespace Game.Data.FreeMode
{
    public class FreeModeResult
    {
        public FreeModeResult(string blueprintId, int blueprintVersion)
        {
            BlueprintId = blueprintId;
            BlueprintVersion = blueprintVersion;
        }

        public string BlueprintId { get; private set; }

        public int BlueprintVersion { get; private set; }
    }
}
