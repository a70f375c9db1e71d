// Stand-in of the game's own types (the host program), not rebuilt: only what the three mods call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace Verse
{
    public static class Log
    {
        public static void Message(string text) => Console.WriteLine(text);

        public static void Warning(string text) => Console.WriteLine(text);

        // Not inlined, so that a Harmony patch on it takes; `text` is the name the mods' prefixes use.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Error(string text) => Console.Error.WriteLine(text);
    }

    public class ModMetaData
    {
        public string PackageId;
        public DirectoryInfo RootDir;
    }

    public static class ModLister
    {
        // The host adds each mod that it makes active.
        public static readonly List<ModMetaData> ActiveMods = new List<ModMetaData>();

        public static ModMetaData GetActiveModWithIdentifier(string identifier, bool ignorePostfix = false) =>
            ActiveMods.Find(mod => mod.PackageId == identifier);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class StaticConstructorOnStartupAttribute : Attribute
    {
    }
}

// The game's other namespaces that 001 imports, empty, so that its usings compile.
namespace RimWorld
{
    internal static class Namespace { }
}

namespace UnityEngine
{
    internal static class Namespace { }
}
