using System.Diagnostics;

/// <summary>Runs the Player as a process with a typed script and its own data folders.</summary>
static class Run
{
    public static readonly string Src = Path.Combine(Path.GetDirectoryName(typeof(Run).Assembly.Location), "..", "..", "..", "..", "..", "src");
    public const string Start = "wait 2\n";
    public const string Level1 = "click Home(Clone)/Panel/Play\nclick Item(Clone)[0]\nclick BuySet(Clone)/Panel/Play\nwait 0.5\n";
    public const string Solve1 = "tap 310 840\nwait 0.5\ntap 410 440\nwait 4\n";

    public static string NewFolder() => Directory.CreateTempSubdirectory("pipes").FullName;

    /// <summary>A copy of src/Resources in a new folder, for a run that changes the levels.</summary>
    public static string CopyOfData()
    {
        string data = NewFolder();
        Directory.CreateDirectory(Path.Combine(data, "Resources"));
        File.Copy(Path.Combine(Src, "Resources", "levels.json"), Path.Combine(data, "Resources", "levels.json"));
        return data;
    }

    public static string Player(string script, string saves = null, string data = null, string moreGames = "")
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["PERSISTENT_DATA_PATH"] = saves ?? NewFolder();
        start.Environment["DATA_PATH"] = data ?? Src;
        start.Environment["MORE_GAMES_URL"] = moreGames;
        using Process player = Process.Start(start);
        player.StandardInput.Write(script);
        player.StandardInput.Close();
        string output = player.StandardOutput.ReadToEnd();
        player.WaitForExit();
        Assert.DoesNotContain("exception:", output);
        return output;
    }

    /// <summary>The output of the Nth `screen` command (from 0; -1 for the last).</summary>
    public static string Screen(string output, int n = -1)
    {
        string[] screens = output.Split("> screen\n").Skip(1).Select(s => s.Split("\n> ")[0]).ToArray();
        return screens[n < 0 ? screens.Length + n : n];
    }
}
