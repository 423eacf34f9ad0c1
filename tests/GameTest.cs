using System;
using System.IO;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scene through the host's own commands, on fresh stand-ins and a
/// fresh PlayerPrefs file, and ends with no error logged by the engine.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected static readonly string Source = FindSource();

    protected readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    protected GameManager gm;

    protected GameTest()
    {
        Debug.isQuiet = true;
        FirebaseAnalytics.Reset();
        FirebaseRemoteConfig.Reset();
        StoreStandIn.Reset();
        SavedGameClient.Clear();
    }

    protected PlayerData Player
    {
        get { return gm.playerData; }
    }

    protected GameManager Start(string dataPath = null, bool editor = false)
    {
        gm = Scene.Load(dataPath ?? Source, prefs, editor);
        return gm;
    }

    protected static string Run(params string[] commands)
    {
        string output = string.Empty;
        foreach (string command in commands)
        {
            output += Program.Execute(command);
        }
        return output;
    }

    /// <summary>
    /// Plays the level with that index from the menu's play button.
    /// </summary>
    protected void Play(int level)
    {
        Player.UnlockedLevel = level;
        Run("press Play_btn");
        Assert.Equal((level + 1).ToString(), gm.levelText.text);
    }

    /// <summary>
    /// Presses the hint button until the level is solved.
    /// </summary>
    protected void SolveWithHints()
    {
        for (int i = 0; i < 10 && !gm.finishLevel; i++)
        {
            Run("press Hint_btn");
        }
        Assert.True(gm.finishLevel);
    }

    protected static bool Logged(string message)
    {
        return Debug.messages.Exists(line => line.Contains(message));
    }

    /// <summary>
    /// A scratch copy of the game's data folder, for tests that write into it.
    /// </summary>
    protected static string ScratchData()
    {
        string data = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(Path.Combine(data, "Resources"));
        foreach (string file in Directory.GetFiles(Path.Combine(Source, "Resources")))
        {
            File.Copy(file, Path.Combine(data, "Resources", Path.GetFileName(file)));
        }
        return data;
    }

    public virtual void Dispose()
    {
        File.Delete(prefs);
        Assert.Empty(Engine.errors);
    }

    private static string FindSource()
    {
        DirectoryInfo folder = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(folder.FullName, "src", "Resources")))
        {
            folder = folder.Parent;
        }
        return Path.Combine(folder.FullName, "src");
    }
}
