/*
 * Creates a fresh session log under the active mod's folder at startup, then patches the game's
 * single-string error logging with a Harmony prefix that appends each error to that file with a
 * time stamp. The constructor sets the path before patching because the prefix reads it.
 */
using System;
using System.IO;
using HarmonyLib;
using Verse;

namespace LogicBreaksRecorder
{
    [StaticConstructorOnStartup]
    public static class RecorderCore
    {
        private static string _logPath;

        static RecorderCore()
        {
            try
            {
                var harmony = new Harmony("sentinel.logic.recorder");

                // Initialize Log Path ASAP
                var modData = ModLister.GetActiveModWithIdentifier("sentinel.logic.recorder");
                // Without an active mod of this identifier, setup ends silently, with no file and
                // no patch.
                if (modData == null) return;
                _logPath = Path.Combine(modData.RootDir.FullName, "Logs", "logic_breaks.log");
                Directory.CreateDirectory(Path.GetDirectoryName(_logPath));
                // Overwrites any earlier session's file.
                File.WriteAllText(_logPath, $"[LOGIC BREAKS SESSION: {DateTime.Now}]\n");

                // Hook Log.Error
                var errorMethod = AccessTools.Method(typeof(Log), "Error", new Type[] { typeof(string) });
                if (errorMethod != null)
                {
                    // A void prefix lets the original Error still run after the capture.
                    harmony.Patch(errorMethod, prefix: new HarmonyMethod(typeof(RecorderCore), nameof(CaptureError)));
                    Log.Message("[Logic Breaks] Flight Recorder Active.");
                }
            }
            catch (Exception ex)
            {
                Log.Warning($"[Logic Breaks] Initialization failed: {ex.Message}");
            }
        }

        private static void CaptureError(string text)
        {
            try
            {
                // Write failures are swallowed so the error logging call still continues.
                File.AppendAllText(_logPath, $"[{DateTime.Now:HH:mm:ss}] !!! LOGIC BREAK !!! : {text}\n");
            }
            catch { }
        }
    }
}
