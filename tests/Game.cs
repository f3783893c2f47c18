using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>Runs the built example as a user does, in its own working directory, one command at a time.</summary>
sealed class Game
{
    readonly Process process;
    public readonly string Dir;
    public string Screen;

    public Game(string dir = null, params string[] prefs) : this(dir, null, prefs) { }

    /// <summary>Runs under a device locale such as "de_DE.UTF-8"; without one, under the invariant culture.</summary>
    public Game(string dir, string locale, string[] prefs)
    {
        Dir = dir ?? Directory.CreateTempSubdirectory("fishing").FullName;
        if (prefs.Length > 0) File.WriteAllLines(Prefs, prefs);
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            WorkingDirectory = Dir, RedirectStandardInput = true, RedirectStandardOutput = true
        };
        start.Environment["DOTNET_SYSTEM_GLOBALIZATION_INVARIANT"] = locale == null ? "1" : "0";
        if (locale != null) start.Environment["LC_ALL"] = locale;
        process = Process.Start(start);
        Screen = Read();
    }

    public string Prefs => Path.Combine(Dir, "PlayerPrefs.txt");

    /// <summary>"Time" as the game saves it, some minutes back.</summary>
    public static string Time(int minutesAgo) => "Time\t" + DateTime.Now.AddMinutes(-minutesAgo).ToString(CultureInfo.InvariantCulture);

    public void SetTime(int minutesAgo) =>
        File.WriteAllLines(Prefs, File.ReadAllLines(Prefs).Select(l => l.StartsWith("Time\t") ? Time(minutesAgo) : l));

    string Read()
    {
        var lines = new List<string>();
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null)
        {
            lines.Add(line);
            if (line.StartsWith("volume:") || line == "quit") break;
        }
        return string.Join("\n", lines);
    }

    public string Send(string command)
    {
        process.StandardInput.WriteLine(command);
        return Screen = Read();
    }

    /// <summary>Ends the input, as closing the game does, and returns what it printed last.</summary>
    public string Close()
    {
        process.StandardInput.Close();
        string rest = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return rest;
    }

    /// <summary>Casts and watches every 0.1 s until the claim panel shows; returns the screens.</summary>
    public List<string> Cast()
    {
        var screens = new List<string> { Send("tap butkaiguan") };
        while (!Screen.Contains("button ClaimPanel/Claim") && screens.Count < 1000) screens.Add(Send("wait 0.1"));
        return screens;
    }

    public static int Number(string screen, string pattern) => int.Parse(Regex.Match(screen, pattern).Groups[1].Value);
    public static IEnumerable<int> Numbers(IEnumerable<string> screens, string pattern) =>
        screens.SelectMany(s => Regex.Matches(s, pattern).Select(m => int.Parse(m.Groups[1].Value)));
}
