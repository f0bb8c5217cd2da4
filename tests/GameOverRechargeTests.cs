using System;
using System.IO;
using System.Linq;
using Cloud;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Valmevia;
using Xunit;

/// <summary>Game over (J12), recharge (J13), story conversations (J14) and quitting (J16), from a saved game.</summary>
public class GameOverRechargeTests
{
    // A saved game in maze "1,2": the player stands on 2_0, a monster (101) on 2_1 and, in the boss
    // layout, the boss (201) on the revealed 1_0. conversationIndex 3 = every story row already shown.
    const string Tiles = "|1,1,103,0|0,0,1001,0|2,2,1002,0|1,2,1003,0|0,2,102,0|";
    static readonly string[] Saved = { "hp=150", "atk=25", "currHp=150", "diamond=50", "weapon=1,1", "head=2,1", "body=3,1",
        "book=4,1", "mazeIndex=1", "centerX=2", "centerY=0", "reload=1", "conversationIndex=3",
        "mazeRoot=2,1,101,0|1,0,103,0" + Tiles };

    [Fact]
    public void RebornNeedsAHundredDiamondsThenRestoresHpAndFightsAgain()
    {
        Boot("atk=1", "currHp=1", "diamond=99");
        Lose();
        CharacterPlayer player = Player();
        Click("GameOverWindow/AD");                 // the ad stand-in shows nothing and grants nothing
        Click("GameOverWindow/Reborn");             // 99 diamonds: nothing happens
        EngineRuntime.Run(3);
        Assert.Equal("GameOver", Scene());
        Assert.Equal(0, player.CurrHP);
        Assert.Equal(99, player.Diamond);

        player.Diamond += 1;                        // the test's own grant
        Click("GameOverWindow/Reborn");
        Assert.Equal(0, player.Diamond);
        Assert.Equal(player.Attribute.Hp, player.CurrHP);
        // The next round starts only once the Fight scene is up (lead D10).
        Assert.True(Fresh.RunUntil(() => { Assert.Equal(FightStat.None, MonoSingleton<FightManager>.Instance.FightStat); return Scene() == "Fight"; }));
        Assert.True(Fresh.RunUntil(() => MonoSingleton<FightManager>.Instance.FightStat == FightStat.PlayerRoll));
        Monster monster = MonoSingleton<EntityManager>.Instance.FindEntity(EntityManager.monsterID) as Monster;
        Assert.Equal(2, monster.GetAllUseDice().Count);
        Assert.Equal(monster.Attribute.Hp, monster.CurrHP);
    }

    /// <summary>A save at 0 HP (the app was killed on the game-over screen) reopens GameOverWindow over the maze.</summary>
    [Fact]
    public void AfterARelaunchTheMazeWaitsUnderGameOverAndRebornRevivesThere()
    {
        Boot("currHp=0", "diamond=150");
        Transform camera = GameObject.Find("Camera").transform;
        Vector3 at = camera.position;
        PlayerCommands.Tap("2_1", TextWriter.Null);
        PlayerCommands.Drag(40, 40);
        EngineRuntime.Run(2);
        Assert.Equal(("Main", at, true), (Scene(), camera.position, GameObject.Find("GameOverWindow/Reborn") != null));

        Click("GameOverWindow/Reborn");
        CharacterPlayer player = Player();
        Assert.Equal((50, player.Attribute.Hp), (player.Diamond, player.CurrHP));
        Assert.True(MonoSingleton<WindowManager>.Instance.IsWindowActive(WindowID.MainWindow));
        Fight();
    }

    [Fact]
    public void RestartResetsThePlayerAndBuildsTheChaptersFirstMazeAnew()
    {
        Boot("hp=300", "atk=1", "anger=40", "currHp=1");
        GameObject oldMaze = GameObject.Find("MazeRoot(Clone)");
        Lose();
        Click("GameOverWindow/Restart");
        Assert.True(Fresh.RunUntil(() => MonoSingleton<LevelManager>.Instance.CurrentSceneId == "Main"));
        CharacterPlayer player = Player();
        // RoleAttribute (hp 100, atk 10) plus the starting equipment.
        Assert.Equal(new[] { 150, 25, 0, 150 }, new[] { player.Attribute.Hp, player.Attribute.Atk, player.Attribute.Anger, player.CurrHP });
        MazeAttribute maze = MonoSingleton<MainManager>.Instance.MazeAttribute;
        Assert.Equal("1-1", maze.chapterID + "-" + maze.mazeID);
        Assert.True(oldMaze == null);
        Assert.NotNull(GameObject.Find("MazeRoot(Clone)"));
        Assert.NotEqual("2,1,101,0|1,0,103,0" + Tiles, PlayerPrefs.GetString("mazeRoot"));
        Assert.Equal("1-1", GameObject.Find("MainWindow/MazeID").GetComponent<Text>().text);
    }

    [Fact]
    public void RechargeOffersGrantNothingUnlessTheTestCompletesThePurchase()
    {
        Boot();
        Click("MainWindow/Top/gemstone");
        GameObject window = GameObject.Find("RechargeWindow");
        Assert.Equal(new[] { "32", "200", "480", "1056", "5280" },
            Enumerable.Range(2, 5).Select(i => GameObject.Find("RechargeWindow/Goods" + i + "/0" + i + "/Text_01").GetComponent<Text>().text));
        for (int i = 1; i <= 6; i++)
        {
            Assert.Equal(i == 1, GameObject.Find("RechargeWindow/Goods" + i + "/Buy").GetComponent<IAPButton>().enabled);
            Click("RechargeWindow/Goods" + i + "/Buy");   // 1: the ad stand-in; 2-6: log only, unpaid
        }
        CharacterPlayer player = Player();
        Text number = GameObject.Find("RechargeWindow/gemstone/Number").GetComponent<Text>();
        Assert.Equal(50, player.Diamond);

        RechargeWindow.GetInstance().IAP_PayMent1();        // the test completes a purchase itself
        Assert.Equal(82, player.Diamond);
        for (int i = 0; i < 11; i++) RechargeWindow.GetInstance().GainDiamondAndUpdate();   // ad reward, 10 a window
        Assert.Equal(132, player.Diamond);
        Assert.Equal("132", number.text);

        Click("RechargeWindow/Exit");
        Assert.False(window.activeSelf);
        Assert.True(MonoSingleton<WindowManager>.Instance.IsWindowActive(WindowID.MainWindow));
    }

    /// <summary>Exit returns to the window it was opened from (lead D11), in each scene.</summary>
    [Fact]
    public void RechargeExitReturnsToWhereItWasOpenedFrom()
    {
        Boot("atk=1", "currHp=1");
        WindowManager wm = MonoSingleton<WindowManager>.Instance;
        Click("MainWindow/Equip");
        EngineRuntime.Run(1);
        Click("EquipmentWindow/Top/gemstone");
        Click("RechargeWindow/Exit");
        Assert.Equal((true, false, false), (wm.IsWindowActive(WindowID.EquipmentWindow), wm.IsWindowActive(WindowID.MainWindow), Taps()));
        Click("EquipmentWindow/Exit");
        EngineRuntime.Run(1);

        Click("MainWindow/Top/Box");
        Transform oneMore = GameObject.Find("BonusWindow").transform.Find("OneMore");   // shown after a failed roll
        PlayerCommands.Click(oneMore.Find("gemstone").gameObject, TextWriter.Null);
        EngineRuntime.Step();
        Assert.True(wm.IsWindowActive(WindowID.RechargeWindow));
        Click("RechargeWindow/Exit");
        Assert.Equal((true, false, false), (wm.IsWindowActive(WindowID.BonusWindow), wm.IsWindowActive(WindowID.MainWindow), Taps()));
        PlayerCommands.Click(oneMore.Find("Exit").gameObject, TextWriter.Null);
        EngineRuntime.Run(1);

        Fight();
        Click("FightWindow/Top/gemstone");
        Click("RechargeWindow/Exit");
        Assert.Equal((true, false), (wm.IsWindowActive(WindowID.FightWindow), wm.IsWindowActive(WindowID.MainWindow)));

        Lose();
        Click("GameOverWindow/gemstone");
        Click("RechargeWindow/Exit");
        Assert.Equal((true, false), (wm.IsWindowActive(WindowID.GameOverWindow), wm.IsWindowActive(WindowID.MainWindow)));
    }

    [Fact]
    public void TheMazeStartConversationPagesThroughItsRowsAndCloses()
    {
        Boot("conversationIndex=-1");
        Assert.Equal("这里就是迷宫了吗？四周都是迷雾。", Line());
        Assert.False(GameObject.Find("GameApp").GetComponent<Click>().enabled);
        Click("ConversationWindow");
        Assert.Equal("小心，雾里藏着怪物。打倒首领就能打开传送门。", Line());
        Click("ConversationWindow");
        Assert.Null(GameObject.Find("ConversationWindow"));
        Assert.True(GameObject.Find("GameApp").GetComponent<Click>().enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("conversationIndex"));
    }

    /// <summary>The last two rows of the table (lead D5): the first kill's row, which the fight waits for, and the boss's.</summary>
    [Fact]
    public void TheFirstKillAndTheBossDeathShowTheirRows()
    {
        Boot("conversationIndex=1", "atk=900", "hp=9999", "currHp=9999", "mazeRoot=2,1,101,0|1,0,201,1" + Tiles);
        Fight();
        Assert.True(Fresh.RunUntil(() => { Roll(); return Line() != null; }));
        Assert.Equal("打倒了第一只怪物！", Line());
        EngineRuntime.Run(6);
        Assert.Equal("Fight", Scene());                 // the fight waits for the conversation
        Click("ConversationWindow");
        Assert.Null(GameObject.Find("ConversationWindow"));
        Assert.True(Fresh.RunUntil(() => MonoSingleton<LevelManager>.Instance.CurrentSceneId == "Main"));
        EngineRuntime.Run(2);

        Fight("1_0");
        Assert.True(Fresh.RunUntil(() => { Roll(); return Line() != null; }));
        Assert.Equal("首领倒下了，快进入传送门吧。", Line());
        Click("ConversationWindow");
        Assert.Null(GameObject.Find("ConversationWindow"));
        Assert.Equal(3, PlayerPrefs.GetInt("conversationIndex"));
    }

    [Fact]
    public void QuitReleasesTheManagersAndSavesThePrefs()
    {
        Boot();
        MonoSingleton<MainManager>.Instance.mazeIndex = 2;      // set, not yet saved
        EngineRuntime.Quit();
        Assert.Null(GameObject.Find("UIRoot"));
        Assert.Null(MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID));
        Assert.Null(GameObject.Find("GameApp").GetComponent<GameApp>());
        Assert.Contains("\"mazeIndex\":[\"i\",\"2\"]", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")).Replace(" ", ""));
    }

    /// <summary>Seeds the saved game (with overrides), boots and enters the maze from the title.</summary>
    static void Boot(params string[] prefs) => Fresh.BootToMain(prefs.Contains("conversationIndex=-1")   // no saved conversation index
        ? Saved.Where(kv => !kv.StartsWith("conversationIndex")) : Saved.Concat(prefs));

    static void Fight(string tile = "2_1")
    {
        PlayerCommands.Tap(tile, TextWriter.Null);
        Assert.True(Fresh.RunUntil(() => Scene() == "Fight" && MonoSingleton<FightManager>.Instance.FightStat == FightStat.PlayerRoll));
    }

    /// <summary>Fights the monster on 2_1 (tapping dice) until the GameOver scene shows its window.</summary>
    static void Lose()
    {
        if (Scene() == "Main") Fight();
        Assert.True(Fresh.RunUntil(() => { Roll(); return Scene() == "GameOver" && GameObject.Find("GameOverWindow/Reborn") != null; }, 60));
        EngineRuntime.Run(1.5f);
    }

    /// <summary>In the player's turn, taps the first die in hand.</summary>
    static void Roll()
    {
        GameObject dice = GameObject.Find("FightWindow/Dice");
        if (dice == null || MonoSingleton<FightManager>.Instance.FightStat != FightStat.PlayerRoll) return;
        Transform die = dice.transform.Cast<Transform>().FirstOrDefault(t => t.gameObject.activeSelf);
        if (die != null) PlayerCommands.Click(die.gameObject, TextWriter.Null);
        EngineRuntime.Run(0.5f);
    }

    static string Line()
    {
        GameObject text = GameObject.Find("ConversationWindow/Bottom/Text");
        return text == null ? null : text.GetComponent<Text>().text;
    }

    static void Click(string path) => Fresh.Click(path);

    /// <summary>Whether maze taps are on (the GameApp object's Click).</summary>
    static bool Taps() => GameObject.Find("GameApp").GetComponent<Cloud.Click>().enabled;

    static CharacterPlayer Player() => MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
    static string Scene() => SceneManager.GetActiveScene().name;
}
