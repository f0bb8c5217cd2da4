/*
 * Checks the side entry scenes and helpers: the Logo, Login and Loading paths into Main, and a
 * scene that refuses its exit fade. It also covers text lookup by language, the local archive, two
 * MiniJson extension sets and the Excel monster reader. Scene tests start with Boot, which seeds
 * the folder and waits for the Start scene. They then drive scenes with console-style commands and
 * wait on LevelManager's current scene id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cloud;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Valmevia;
using Xunit;

/// <summary>Issue 9: the Logo, Login and Loading screens (J18), localization (J19) and the utilities nothing calls.</summary>
public class OtherEntriesTests
{
    [Fact]
    public void TheLogoFadesInAndGoesOnToTheMaze()
    {
        Boot();
        PlayerCommands.Run("load Logo", TextWriter.Null);
        Image logo = GameObject.Find("LogoWindow/Logo").GetComponent<Image>();
        // The logo begins nearly transparent and is fully opaque by the time Main is entered.
        Assert.True(logo.color.a < 0.1f);
        Assert.True(Fresh.RunUntil(() => Current() == "Main"), "Main scene not entered");
        Assert.Equal(1f, logo.color.a);
    }

    [Fact]
    public void TheLoginButtonGoesOnToTheMaze()
    {
        Boot();
        PlayerCommands.Run("load Login", TextWriter.Null);
        // Three seconds without a click leave the Login scene in place; only the button moves on.
        EngineRuntime.Run(3f);
        Assert.Equal("Login", Current());
        PlayerCommands.Run("click LoginWindow/Button", TextWriter.Null);
        Assert.True(Fresh.RunUntil(() => Current() == "Main"), "Main scene not entered");
    }

    [Fact]
    public void ChangeSceneWithTheLoadingScenePassesThroughIt()
    {
        Boot();
        EngineRuntime.Run(4f);      // the boot's own load progress runs out first
        // With these arguments the change goes through the Loading scene, whose window is open
        // while it lasts.
        MonoSingleton<LevelManager>.Instance.ChangeScene("Main", true, true);
        Assert.True(Fresh.RunUntil(() => Current() == "Loading"), "Loading scene not entered");
        Assert.True(MonoSingleton<WindowManager>.Instance.IsWindowActive(WindowID.LoadingWindow));
        Assert.True(Fresh.RunUntil(() => Current() == "Main"), "Main scene not entered");
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
    }

    /// <summary>A scene that skips its exit fade (OnCanChangeScene false) lets each later ChangeScene load as well.</summary>
    [Fact]
    public void ChangeSceneFromASceneWithoutAnExitFadeLoadsEveryTime()
    {
        Fresh.Start();
        EngineRuntime.RegisterScene("NoFade", () => new GameObject("NoFadeScene").AddComponent<NoFadeScene>());
        SceneManager.LoadScene("NoFade");
        EngineRuntime.Step();
        // The counter is static and can carry counts from earlier runs, so progress is measured
        // from this baseline.
        int first = NoFadeScene.entered;
        for (int i = 1; i <= 2; i++)
        {
            MonoSingleton<LevelManager>.Instance.ChangeScene("NoFade");
            // Each change must raise the count by exactly one before RunUntil's limit of 5.
            Assert.True(Fresh.RunUntil(() => NoFadeScene.entered == first + i, 5), "change " + i + " not loaded");
        }
    }

    sealed class NoFadeScene : Valmevia.Scene
    {
        public static int entered;
        protected override void OnSceneInit() { m_Id = "NoFade"; entered++; }
        public override bool OnCanChangeScene() { return false; }
    }

    [Fact]
    public void GetTextReturnsTheRowOfTheCurrentLanguage()
    {
        Fresh.Start();
        Singleton<ConfigPool>.Instance.Initialize();
        Assert.Equal("ZhCNText", ConfigPool.GetConfig<LanguageConfig>(1).fileName);
        Assert.Equal("开始游戏", Localization.GetText(2));
        Assert.Equal("宝箱", Localization.GetText(5));
        // A missing DefaultLanguage setting would read as 0, so 1 shows the value was stored.
        Assert.Equal(1, PlayerSettings.GetInt("DefaultLanguage", 0));
    }

    [Fact]
    public void LocalArchiveWritesAndReadsTextAndJson()
    {
        string dir = Fresh.Start();
        Singleton<ResourcesManager>.Instance.Initialize();
        LocalArchive.Write("save.txt", "勇者,150");
        Assert.Equal("勇者,150", LocalArchive.Read("save.txt"));
        JsonData json = new JsonData();
        json["name"] = "勇者";
        json["hp"] = 150;
        LocalArchive.WriteJson("save.json", json);
        // The JSON file lands in a folder named after the application identifier under the
        // persistent path.
        Assert.True(File.Exists(Path.Combine(dir, Application.identifier, "save.json")));
        JsonData read = LocalArchive.ReadJson("save.json");
        Assert.Equal("勇者", (string)read["name"]);
        Assert.Equal(150, (int)read["hp"]);
    }

    [Fact]
    public void MiniJsonExtensionsRoundTripInBothNamespaces()
    {
        RoundTrip(GarvaRel.MiniJsonExtensions.toJson, GarvaRel.MiniJsonExtensions.toJson, GarvaRel.MiniJsonExtensions.hashtableFromJson);
        RoundTrip(XXJSON.MiniJsonExtensions.toJson, XXJSON.MiniJsonExtensions.toJson, XXJSON.MiniJsonExtensions.hashtableFromJson);
    }

    /// <summary>
    /// Serializes a Hashtable and a string dictionary with the first two functions and parses each
    /// result back with the third.
    /// </summary>
    static void RoundTrip(Func<Hashtable, string> table, Func<Dictionary<string, string>, string> dict, Func<string, Hashtable> back)
    {
        Hashtable h = back(table(new Hashtable { { "name", "勇者" }, { "hp", 150 } }));
        Assert.Equal("勇者", h["name"]);
        // Numbers come back as double, so 150 reads as 150.0.
        Assert.Equal(150.0, h["hp"]);
        h = back(dict(new Dictionary<string, string> { { "weapon", "1,1" }, { "book", "4,2" } }));
        // Keys are sorted because a Hashtable's order is not fixed.
        Assert.Equal(new[] { "book", "weapon" }, h.Keys.Cast<string>().OrderBy(k => k));
        Assert.Equal("1,1", h["weapon"]);
        Assert.Equal("4,2", h["book"]);
    }

    [Fact]
    public void OpenMonsterLogsTheFirstCellOfEachMonsterRow()
    {
        StringWriter log = new StringWriter();
        TextWriter err = Console.Error;
        // Console.Error is redirected to capture what OpenMonster logs, and the finally block
        // restores it even if a call throws.
        Console.SetError(log);
        // Called twice: the first call must leave Monster.xls closed.
        try { OpenExcel.OpenMonster(); OpenExcel.OpenMonster(); }
        finally { Console.SetError(err); }
        // Monster.xls holds the Monster table; OpenMonster skips its header row.
        string[] rows = File.ReadAllLines(Path.Combine(Fresh.Assets, "Bundles", "Monster.assetbundle")).Skip(1).Where(l => l.Length > 0).Select(r => r.Split('|')[0]).ToArray();
        Assert.NotEmpty(rows);
        // Two calls log the first cells twice, in row order each time.
        Assert.Equal(rows.Concat(rows), log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }

    /// <summary>The boot up to the title screen, as the start does it after a hot update.</summary>
    static void Boot()
    {
        Fresh.SeedAsHotUpdated(Fresh.Start());
        SceneManager.LoadScene("GameApp");
        Assert.True(Fresh.RunUntil(() => Current() == "Start"), "Start scene not entered");
    }

    static string Current()
    {
        return MonoSingleton<LevelManager>.Instance.CurrentSceneId;
    }
}
