/*
 * Runs each of three built mods through the example host as a child process and checks what
 * reaches standard output, standard error and the Logs folder beside the mod's files. CopyMod must
 * run before Start, since Start hands the host the temporary folder that CopyMod fills. Every
 * theory covers all three mods and pairs each with the log name, header, marker or failure text it
 * should produce.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// Each case starts the example host as its own process on a temporary copy of a built mod folder.
public class ModTests : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(dir, true);

    /// <summary>
    /// CallerFilePath supplies this source file's path at compile time, so two GetDirectoryName
    /// steps climb from tests/ModTests.cs to the folder that holds the mod folders.
    /// </summary>
    static string Root([CallerFilePath] string file = "") => Path.GetDirectoryName(Path.GetDirectoryName(file));

    void CopyMod(string mod)
    {
        foreach (string part in new[] { "About", "Assemblies" })
        {
            Directory.CreateDirectory(Path.Combine(dir, part));
            foreach (string file in Directory.GetFiles(Path.Combine(Root(), mod, part)))
                File.Copy(file, Path.Combine(dir, part, Path.GetFileName(file)));
        }
    }

    (string Output, string Errors) Start(string input)
    {
        var info = new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "example.dll"), dir })
        { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        using var host = Process.Start(info);
        host.StandardInput.Write(input);
        // Closing standard input ends the host's ReadLine loop, so the host can exit.
        host.StandardInput.Close();
        // Standard error drains in the background while standard output is read, so neither pipe
        // fills up and stalls the host.
        var errors = host.StandardError.ReadToEndAsync();
        string output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        return (output, errors.Result);
    }

    [Theory]
    [InlineData("001_LogicBreakRecorder", "logic_breaks.log", "[LOGIC BREAK SESSION: ", "LOGIC BREAK")]
    [InlineData("002_LogicBreaksRecorder", "logic_breaks.log", "[LOGIC BREAKS SESSION: ", "LOGIC BREAK")]
    [InlineData("003_RedErrorBlackbox", "blackbox_session.log", "[BLACKBOX SESSION STARTED] ", "RED ERROR")]
    public void RecordsEachSessionAfresh(string mod, string logName, string header, string marker)
    {
        CopyMod(mod);
        // This first session writes its own log. The three-line check below shows that the second
        // session replaced that log rather than appending to it.
        Start("earlier\n");
        var (output, errors) = Start("first\nsecond\n");
        Assert.Contains("Flight Recorder", output);
        Assert.Equal("first\nsecond\n", errors);
        string[] lines = File.ReadAllLines(Path.Combine(dir, "Logs", logName));
        Assert.Equal(3, lines.Length);
        Assert.StartsWith(header, lines[0]);
        Assert.Matches($@"^\[\d\d:\d\d:\d\d\] !!! {marker} !!! : first$", lines[1]);
        Assert.Matches($@"^\[\d\d:\d\d:\d\d\] !!! {marker} !!! : second$", lines[2]);
    }

    [Theory]
    [InlineData("001_LogicBreakRecorder", "")]
    [InlineData("002_LogicBreaksRecorder", "")]
    [InlineData("003_RedErrorBlackbox", "[Blackbox] Initialization failed: ")]
    public void InactiveModRecordsNothing(string mod, string reported)
    {
        CopyMod(mod);
        string about = Path.Combine(dir, "About", "About.xml");
        // Rewriting this text changes the package id that the host registers the mod under.
        File.WriteAllText(about, File.ReadAllText(about).Replace("sentinel.", "other."));
        var (output, errors) = Start("");
        Assert.Equal("", output);
        Assert.StartsWith(reported, errors);
        // StartsWith with an empty prefix accepts anything, so this line pins errors to empty
        // exactly when no report is expected.
        Assert.Equal(reported == "", errors == "");
        Assert.False(Directory.Exists(Path.Combine(dir, "Logs")));
    }

    [Theory]
    [InlineData("001_LogicBreakRecorder", "[Logic Break] Initialization failed: ", "")]
    [InlineData("002_LogicBreaksRecorder", "[Logic Breaks] Initialization failed: ", "")]
    [InlineData("003_RedErrorBlackbox", "", "[Blackbox] Initialization failed: ")]
    public void SetupFailureIsReported(string mod, string warned, string reported)
    {
        CopyMod(mod);
        // A file named Logs blocks creating a Logs directory, so the mod's setup fails.
        File.WriteAllText(Path.Combine(dir, "Logs"), "");
        var (output, errors) = Start("");
        Assert.DoesNotContain("Flight Recorder", output);
        Assert.StartsWith(warned, output);
        Assert.StartsWith(reported, errors);
        Assert.Equal(warned == "", output == "");
        Assert.Equal(reported == "", errors == "");
    }
}
