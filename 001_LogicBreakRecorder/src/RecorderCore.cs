/*
 * At startup, the static constructor starts a fresh log in the mod's folder and then hooks the
 * single-string error method, so each reported error is appended there with a time of day; the
 * path set here is read by that hook.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Reflection;
using HarmonyLib;
using RimWorld;
using Verse;
using UnityEngine;

namespace LogicBreakRecorder
{
    [StaticConstructorOnStartup]
    public static class RecorderCore
    {
        private static string _logPath;

        static RecorderCore()
        {
            try {
                var harmony = new Harmony("sentinel.logic.recorder");
                var mod = ModLister.GetActiveModWithIdentifier("sentinel.logic.recorder", false);
                // Without the mod entry there is no path, so nothing is patched.
                if (mod == null) return; 
                _logPath = Path.Combine(mod.RootDir.FullName, "Logs", "logic_breaks.log");
                Directory.CreateDirectory(Path.GetDirectoryName(_logPath));
                File.WriteAllText(_logPath, $"[LOGIC BREAK SESSION: {DateTime.Now}]\n");
                MethodInfo errorMethod = AccessTools.Method(typeof(Log), "Error", new Type[] { typeof(string) });
                if (errorMethod != null)
                {
                    // The prefix returns void, so the game's own error handling still runs after
                    // it.
                    harmony.Patch(errorMethod, prefix: new HarmonyMethod(typeof(RecorderCore).GetMethod("CaptureError", BindingFlags.Static | BindingFlags.NonPublic)));
                    Log.Message("[Logic Break] Flight Recorder Active.");
                }
            } catch (Exception ex) { Log.Warning("[Logic Break] Initialization failed: " + ex.Message); }
        }

        private static void CaptureError(string text)
        {
            // Write failures are swallowed so that recording an error never throws inside the
            // caller.
            try { File.AppendAllText(_logPath, $"[{DateTime.Now:HH:mm:ss}] !!! LOGIC BREAK !!! : {text}\n"); } catch {}
        }
    }
}
