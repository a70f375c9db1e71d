/*
 * Records the game's error messages to a fresh per-session file in the mod's folder. Once at
 * startup, the static constructor empties that file, stores its path in a shared field and
 * attaches a Harmony prefix to the single-string Log.Error overload; the prefix then appends each
 * message with the clock time.
 */
using HarmonyLib;
using System;
using System.IO;
using Verse;

namespace RedErrorBlackbox
{
    [StaticConstructorOnStartup]
    public static class BlackboxCore
    {
        /// <summary>
        /// Set only by the static constructor; stays null if setup fails before the path is built.
        /// </summary>
        private static string logPath;

        static BlackboxCore()
        {
            var harmony = new Harmony("sentinel.error.blackbox");
            try
            {
                // Locate mod directory to store the session log
                string modDir = ModLister.GetActiveModWithIdentifier("sentinel.error.blackbox").RootDir.FullName;
                // For example, <modRoot>/Logs/blackbox_session.log.
                logPath = Path.Combine(modDir, "Logs", "blackbox_session.log");
                Directory.CreateDirectory(Path.GetDirectoryName(logPath));

                // Initialize session and overwrite previous log
                File.WriteAllText(logPath, $"[BLACKBOX SESSION STARTED] {DateTime.Now}\n");

                // Patch Verse.Log.Error to record error strings
                var target = AccessTools.Method(typeof(Log), nameof(Log.Error), new Type[] { typeof(string) });
                // If this overload isn't found, the log file still exists but nothing more is
                // recorded.
                if (target != null)
                {
                    var patch = typeof(BlackboxCore).GetMethod("CaptureError", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
                    harmony.Patch(target, prefix: new HarmonyMethod(patch));
                    Log.Message("[Blackbox] Flight Recorder — ACTIVE.");
                }
            }
            catch (Exception ex)
            {
                Log.Error("[Blackbox] Initialization failed: " + ex.Message);
            }
        }

        /// <summary>
        /// The parameter name must match Log.Error's so Harmony can pass the message; returning
        /// void lets the original call still run.
        /// </summary>
        private static void CaptureError(string text)
        {
            try
            {
                // Format: [HH:mm:ss] !!! RED ERROR !!! : <error message>
                string entry = $"[{DateTime.Now:HH:mm:ss}] !!! RED ERROR !!! : {text}\n";
                // Each call opens and closes the file, and the empty catch keeps any I/O failure
                // from reaching the game's error path.
                File.AppendAllText(logPath, entry);
            }
            catch 
            { 
            }
        }
    }
}
