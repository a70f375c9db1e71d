// Does the game's part for one mod folder: makes the mod active by the package id in its
// About/About.xml, loads its Assemblies/, runs the static constructors of the classes marked
// [StaticConstructorOnStartup], then reports each line of standard input through Log.Error.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Verse;

var root = new DirectoryInfo(args[0]);
string packageId = XDocument.Load(Path.Combine(root.FullName, "About", "About.xml")).Root.Element("packageId").Value;
ModLister.ActiveMods.Add(new ModMetaData { PackageId = packageId, RootDir = root });
foreach (string file in Directory.GetFiles(Path.Combine(root.FullName, "Assemblies"), "*.dll"))
{
    foreach (Type type in Assembly.LoadFrom(file).GetTypes())
    {
        if (type.IsDefined(typeof(StaticConstructorOnStartupAttribute)))
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
    }
}
string line;
while ((line = Console.ReadLine()) != null)
    Log.Error(line);
