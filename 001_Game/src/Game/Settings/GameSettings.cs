/*
 * The game's fixed settings and the few it reads from the local properties.
 */
namespace Game.Settings
{
    public static class GameSettings
    {
        /// <summary>
        /// Seconds the game must stay in the background before coming back counts as a new launch.
        /// </summary>
        public const int MinResumeTime = 300;

        /// <summary>
        /// Hours ahead the local notifications are scheduled.
        /// </summary>
        public const int PrescheduleTime = 72;

        /// <summary>
        /// Islands, stages, lots and spots open regardless of their locks (cheat.ignoreLocks).
        /// </summary>
        public static bool DebugIgnoreLocks
        {
            get { return LocalProperties.GetBool("cheat.ignoreLocks") ?? false; }
        }

        public static string ProxyName;

        /// <summary>
        /// The game's server (server.url), ending in "/".
        /// </summary>
        public static string ServerUrl
        {
            get
            {
                var url = LocalProperties.GetString("server.url") ?? string.Empty;
                return url.EndsWith("/") ? url : url + "/";
            }
        }
    }
}
