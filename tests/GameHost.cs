using System.Diagnostics;
using System.Text.Json;

/// <summary>
/// Runs the example host as a person would: typed commands in, printed result out, each run with its
/// own PlayerPrefs folder.
/// </summary>
static class GameHost
{
    public static readonly string[] NewGame = { "click Start", "wait 2", "click New Game", "wait 1" };

    public static string NewPrefs() => Directory.CreateTempSubdirectory("prefs").FullName;

    public static string Run(params string[] commands) => RunWith(NewPrefs(), commands);

    public static string Play(params string[] commands) => Run(NewGame.Concat(commands).ToArray());

    public static string RunWith(string prefs, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", typeof(Example.Program).Assembly.Location)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        start.Environment["PERSISTENT_DATA_PATH"] = prefs;
        using Process process = Process.Start(start);
        process.StandardInput.Write(string.Join("\n", commands) + "\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    /// <summary>A value the game left in its PlayerPrefs file.</summary>
    public static JsonElement Pref(string prefs, string key) =>
        JsonDocument.Parse(File.ReadAllText(Path.Combine(prefs, "PlayerPrefs.json"))).RootElement.GetProperty(key);

    /// <summary>What each screen command printed, in order.</summary>
    public static string[] Screens(string output) =>
        output.Split("== screen ==").Skip(1).Select(s => s.Split("\n> ")[0]).ToArray();

    public static string LastScreen(string output) => Screens(output).Last();
}
