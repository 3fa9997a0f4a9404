using System.Diagnostics;
using System.Text.Json;
using System.Text.Json.Nodes;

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

    public static string RunWith(string prefs, params string[] commands) => RunIn(null, prefs, commands);

    /// <summary>Runs the host on the game data in the folder DATA (null: the data shipped beside it).</summary>
    public static string RunIn(string data, string prefs, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", typeof(Example.Program).Assembly.Location)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        start.Environment["PERSISTENT_DATA_PATH"] = prefs;
        if (data != null) start.Environment["GAME_DATA_PATH"] = data;
        using Process process = Process.Start(start);
        process.StandardInput.Write(string.Join("\n", commands) + "\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    /// <summary>A copy of the shipped game data with more localized texts.</summary>
    public static string DataWithTexts(IEnumerable<KeyValuePair<string, string>> texts)
    {
        string shipped = Path.Combine(Path.GetDirectoryName(typeof(Example.Program).Assembly.Location), "data");
        string copy = Directory.CreateTempSubdirectory("data").FullName;
        foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(copy, Path.GetRelativePath(shipped, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        string database = Path.Combine(copy, "dialogue.json");
        JsonNode root = JsonNode.Parse(File.ReadAllText(database));
        foreach (var text in texts) root["texts"]["en"][text.Key] = text.Value;
        File.WriteAllText(database, root.ToJsonString());
        return copy;
    }

    /// <summary>A value the game left in its PlayerPrefs file.</summary>
    public static JsonElement Pref(string prefs, string key) =>
        JsonDocument.Parse(File.ReadAllText(Path.Combine(prefs, "PlayerPrefs.json"))).RootElement.GetProperty(key);

    /// <summary>What each screen command printed, in order.</summary>
    public static string[] Screens(string output) =>
        output.Split("== screen ==").Skip(1).Select(s => s.Split("\n> ")[0]).ToArray();

    public static string LastScreen(string output) => Screens(output).Last();
}
