using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Valmevia;
using Xunit;

/// <summary>Shared start for tests that run the game through the Player's scene table.</summary>
internal static class Fresh
{
    /// <summary>The project's Assets folder (Application.dataPath).</summary>
    public static string Assets => Application.dataPath;

    /// <summary>
    /// Empties the persistent folder, resets the engine (PlayerPrefs reloaded from the empty folder) and
    /// registers the scene table. The folder stays the same for the whole run: the game's loaders
    /// (OpenDatabase, MazeConfig) keep the path they read first in static fields.
    /// </summary>
    public static string Start(string entry = "GameApp")
    {
        string dir = Application.persistentDataPath;
        foreach (string f in Directory.GetFiles(dir)) File.Delete(f);
        foreach (string d in Directory.GetDirectories(dir)) Directory.Delete(d, true);
        EngineRuntime.Reset();
        SceneTable.Register(entry);
        return dir;
    }

    /// <summary>Puts the server content in the persistent folder as a finished hot update leaves it:
    /// each file as it is, and each bundle's table as &lt;Name&gt;.csv in code page 936.</summary>
    public static void SeedAsHotUpdated(string dir)
    {
        foreach (string f in Directory.GetFiles(Path.Combine(Assets, "Bundles")))
        {
            File.Copy(f, Path.Combine(dir, Path.GetFileName(f)), true);
            if (f.EndsWith(".assetbundle"))
                File.WriteAllBytes(Path.Combine(dir, Path.GetFileNameWithoutExtension(f) + ".csv"),
                    Encoding.GetEncoding(936).GetBytes(File.ReadAllText(f, Encoding.UTF8)));
        }
    }

    /// <summary>Runs frames until the condition holds; gives up after the wall-clock limit (WWW waits on real I/O).</summary>
    public static bool RunUntil(Func<bool> done, double seconds = 30)
    {
        Stopwatch w = Stopwatch.StartNew();
        while (!done())
        {
            if (w.Elapsed.TotalSeconds > seconds) return false;
            EngineRuntime.Step();
        }
        return true;
    }

    /// <summary>Seeds the data and a saved game (key=value PlayerPrefs), boots from the GameApp scene and
    /// enters the maze from the title.</summary>
    public static void BootToMain(IEnumerable<string> prefs)
    {
        SeedAsHotUpdated(Start());
        foreach (string kv in prefs)
        {
            string[] p = kv.Split('=', 2);
            if (int.TryParse(p[1], out int n)) PlayerPrefs.SetInt(p[0], n); else PlayerPrefs.SetString(p[0], p[1]);
        }
        SceneManager.LoadScene("GameApp");
        Assert.True(RunUntil(() => GameObject.Find("StartWindow/Start") != null));
        EngineRuntime.Run(1.5f);
        Click("StartWindow/Start");
        Assert.True(RunUntil(() => MonoSingleton<LevelManager>.Instance.CurrentSceneId == "Main"));
        EngineRuntime.Run(2);
    }

    /// <summary>Clicks as the Player does (the click must reach a handler), then runs a frame.</summary>
    public static void Click(string path) => Click(GameObject.Find(path));

    public static void Click(GameObject go)
    {
        StringWriter o = new StringWriter();
        PlayerCommands.Click(go, o);
        Assert.Equal("", o.ToString());
        EngineRuntime.Step();
    }
}
