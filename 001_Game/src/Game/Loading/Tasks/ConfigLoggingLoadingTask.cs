/*
 * Loading step: sets up the game's log. Warnings, errors and exceptions (with their stack) are kept
 * in "game.log" in the device's storage, started afresh at each launch; outside the production
 * profile, or in a debug build, every message is kept.
 */
using System;
using System.Collections;
using System.IO;
using Game.Settings;
using UnityEngine;

namespace Game.Loading.Tasks
{
    /// <summary>
    /// Sets up logging through shared static state: Execute picks the verbosity, subscribes the
    /// handler, and rewrites the log file with a header line, and the handler then appends filtered
    /// lines. An empty _logPath turns the handler into a no-op.
    /// </summary>
    public class ConfigLoggingLoadingTask : LoadingTask
    {
        public const string LOG_FILE_NAME = "game.log";

        private static string _logPath;
        private static bool _verbose;

        public ConfigLoggingLoadingTask(float weight) : base(weight)
        {
        }

        protected override IEnumerator Execute()
        {
            _verbose = Debug.isDebugBuild || LocalProperties.GetEnum<Profile>("profile", true) != Profile.Prod;
            // _logPath is null only before the first run, so the handler is subscribed once. After
            // a failure it is empty rather than null, so no second subscription is added either.
            if (_logPath == null)
            {
                Application.logMessageReceived += OnLogMessageReceived;
            }

            try
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                _logPath = Path.Combine(Application.persistentDataPath, LOG_FILE_NAME);
                // WriteAllText replaces the earlier content, so each run starts the file afresh.
                File.WriteAllText(_logPath, string.Format("{0:u} version {1}, {2}{3}", DateTime.UtcNow, Application.version, _verbose ? "verbose" : "warnings and errors", Environment.NewLine));
            }
            catch (IOException exception)
            {
                _logPath = string.Empty;
                Debug.LogWarning("The log file cannot be written: " + exception.Message);
            }

            yield break;
        }

        private static void OnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            // When not verbose, only plain Log messages are dropped; warnings, asserts, errors and
            // exceptions are kept.
            if (string.IsNullOrEmpty(_logPath) || (!_verbose && type == LogType.Log))
            {
                return;
            }

            try
            {
                var line = string.Format("{0:HH:mm:ss} {1}: {2}{3}", DateTime.UtcNow, type, condition, Environment.NewLine);
                // Stack traces are added only for errors and exceptions.
                if ((type == LogType.Exception || type == LogType.Error) && !string.IsNullOrEmpty(stackTrace))
                {
                    line += stackTrace + Environment.NewLine;
                }

                File.AppendAllText(_logPath, line);
            }
            catch (IOException)
            {
                // After a failed append, writing stops until Execute runs again.
                _logPath = string.Empty;
            }
        }
    }
}
