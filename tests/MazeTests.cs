/*
 * Drives the game through its UI from a seeded start into the maze. It then checks the generated
 * maze against MazeConfig.xml and against the layout saved in the "mazeRoot" preference. That
 * saved layout is the shared state: Records splits it into x, y, item id and flag fields, and the
 * tests compare it with the tile objects under MazeRoot(Clone), which are named "x_y". EnterMaze
 * must run first in each test. GemNextToStart rebuilds the maze until a gem lies next to the
 * start. The restart test quits and re-enters without reseeding, so the saved folder and
 * preferences carry over.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cloud;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Valmevia;
using Xunit;

/// <summary>Issue 5: enter the maze (J4), walk it (J5), pick up gems (J6), continue after a restart (J15).</summary>
public class MazeTests
{
    [Fact]
    public void EnteringBuildsTheMazeThatMazeConfigAsksFor()
    {
        EnterMaze(true);
        // The second Maze element is checked, matching the "1-2" label asserted on the HUD below.
        XElement maze = XDocument.Load(Path.Combine(Fresh.Assets, "Bundles", "MazeConfig.xml")).Descendants("Maze").ElementAt(1);
        Func<string, string, int> attr = (e, a) => (int)maze.Element(e).Attribute(a);
        string[] events = maze.Descendants("EventID").Select(e => (string)e.Attribute("id")).ToArray();
        string[][] recs = Records();
        // Counts the tiles that are neither monster nor boss. For example, boss 1, box 2, diamond
        // 3 and shop 1 give 7; with a Size number of 25, the 24 records then leave 17 monster
        // tiles for the check below.
        int extra = attr("Item", "boss") + attr("Item", "box") + attr("Item", "diamond") + attr("Item", "shop");
        // The start tile has no record, so there is one record fewer than the configured size.
        Assert.Equal(attr("Size", "number") - 1, recs.Length);
        Assert.Equal(attr("Item", "box"), recs.Count(r => r[2] == "1001"));
        Assert.Equal(attr("Item", "shop"), recs.Count(r => r[2] == "1002"));
        Assert.Equal(attr("Item", "diamond"), recs.Count(r => r[2] == "1003"));
        // Flag "1" marks a boss and "0" a monster. Either id must appear among the maze's EventID
        // entries and in the matching database table.
        Assert.Equal(attr("Item", "boss"), recs.Count(r => r[3] == "1" && events.Contains(r[2]) && OpenDatabase.BossData.Any(m => m.id == r[2])));
        Assert.Equal(recs.Length - extra, recs.Count(r => r[3] == "0" && events.Contains(r[2]) && OpenDatabase.MonsterData.Any(m => m.id == r[2])));
        string start = PlayerPrefs.GetInt("centerX") + "_" + PlayerPrefs.GetInt("centerY");
        Transform root = GameObject.Find("MazeRoot(Clone)").transform;
        // Sorting both sides makes the comparison ignore child order; the children must be exactly
        // the record tiles plus the start tile.
        Assert.Equal(recs.Select(r => r[0] + "_" + r[1]).Append(start).OrderBy(n => n),
            Enumerable.Range(0, root.childCount).Select(i => root.GetChild(i).name).OrderBy(n => n));
        // Only upper bounds are checked here: x against length and y against width.
        Assert.All(recs, r => Assert.True(int.Parse(r[0]) < attr("Size", "length") && int.Parse(r[1]) < attr("Size", "width")));
        Assert.Same(root.Find(start), GameObject.Find("Player(Clone)").transform.parent);
        foreach (string[] r in recs)    // the start's neighbours are revealed, the rest lie under fog
        {
            Transform tile = root.Find(r[0] + "_" + r[1]);
            // Uses Manhattan distance, so diagonal tiles count as two steps and stay fogged.
            bool near = Distance(r, start) == 1;
            // Child 0 and the child named like its tile both show only next to the start.
            Assert.Equal(near, tile.GetChild(0).gameObject.activeSelf);
            Assert.Equal(near, tile.Find(tile.name).gameObject.activeSelf);
            Assert.Equal(!near, tile.Find("Shadow(Clone)").gameObject.activeSelf);
        }
        Assert.Equal("1-2", Text("MainWindow/MazeID"));
        Assert.Equal(Player().Diamond.ToString(), Text("MainWindow/Top/gemstone/Number"));
        Assert.Equal(Player().CurrHP + "/" + Player().Attribute.Hp, Text("MainWindow/Top/PlayerHp/Text"));
        foreach (string b in new[] { "MainWindow/Equip", "MainWindow/Top/gemstone", "MainWindow/Top/Box" })
            Assert.NotNull(GameObject.Find(b));
    }

    [Fact]
    public void TappingARevealedGemTileMovesThereAddsDiamondsAndClearsItAndDragPansWithinBounds()
    {
        EnterMaze(true);
        string gem = GemNextToStart();
        string start = PlayerPrefs.GetInt("centerX") + "_" + PlayerPrefs.GetInt("centerY");
        // Picks a record at least two steps from both the start and the gem, so it lies under fog
        // now; First throws if no such record exists.
        string[] hidden = Records().First(r => Distance(r, start) > 1 && Distance(r, gem) > 1);
        PlayerCommands.Tap("MazeRoot(Clone)/" + hidden[0] + "_" + hidden[1], TextWriter.Null);
        EngineRuntime.Run(1.5f);
        Assert.Equal(start, GameObject.Find("Player(Clone)").transform.parent.name);   // a tile under fog is no target

        int before = Player().Diamond;
        PlayerCommands.Tap("MazeRoot(Clone)/" + gem, TextWriter.Null);
        EngineRuntime.Run(1.5f);
        Transform tile = GameObject.Find("MazeRoot(Clone)/" + gem).transform;
        Assert.Same(tile, GameObject.Find("Player(Clone)").transform.parent);
        // The gain must lie in the configured range, both ends included.
        Assert.InRange(Player().Diamond - before, ConfigInterface.Instance.mainSceneDiamondMinValue, ConfigInterface.Instance.mainSceneDiamondMaxValue);
        Assert.Equal(Player().Diamond.ToString(), Text("MainWindow/Top/gemstone/Number"));
        // The item child named after its tile is gone once the gem is collected.
        Assert.Null(tile.Find(gem));
        // The saved record becomes "x,y,-1,0"; prepending "|" lets the first record match the
        // pipe-delimited pattern too.
        Assert.Contains("|" + gem.Replace('_', ',') + ",-1,0|", "|" + PlayerPrefs.GetString("mazeRoot"));
        // Moving onto the gem reveals its own neighbours.
        foreach (string[] r in Records().Where(r => Distance(r, gem) == 1))
            Assert.True(GameObject.Find("MazeRoot(Clone)/" + r[0] + "_" + r[1]).transform.GetChild(0).gameObject.activeSelf);

        Transform cam = GameObject.Find("Camera").transform;
        // A drag far past the edge leaves the camera clamped at (-7, -15).
        PlayerCommands.Drag(100, 100);
        Assert.Equal(new[] { -7f, -15f }, new[] { cam.position.x, cam.position.y });
        // Starting from x = -7, a drag of -4 ends at -5, compared to 3 decimal places.
        PlayerCommands.Drag(-4, 0);
        Assert.Equal(-5f, cam.position.x, 3);
    }

    [Fact]
    public void ARestartBringsBackTheSavedMazeWithClearedTilesAndStats()
    {
        EnterMaze(true);
        string gem = GemNextToStart();
        PlayerCommands.Tap("MazeRoot(Clone)/" + gem, TextWriter.Null);
        EngineRuntime.Run(1.5f);
        // Snapshot of the layout with the gem already cleared, for comparison after the relaunch.
        string saved = PlayerPrefs.GetString("mazeRoot");
        int diamond = Player().Diamond, hp = Player().Attribute.Hp, atk = Player().Attribute.Atk;
        EngineRuntime.Quit();

        EnterMaze(false);
        // An unchanged string shows the maze was reloaded rather than generated anew.
        Assert.Equal(saved, PlayerPrefs.GetString("mazeRoot"));
        Transform root = GameObject.Find("MazeRoot(Clone)").transform;
        Assert.Equal(Records().Length + 1, root.childCount);
        foreach (string[] r in Records())
            Assert.Equal(r[2] != "-1", root.Find(r[0] + "_" + r[1]).Find(r[0] + "_" + r[1]) != null);
        // The gem tile lies next to the start and is still revealed after the relaunch.
        Assert.True(root.Find(gem).GetChild(0).gameObject.activeSelf);
        Assert.Equal(PlayerPrefs.GetInt("centerX") + "_" + PlayerPrefs.GetInt("centerY"), GameObject.Find("Player(Clone)").transform.parent.name);
        Assert.Equal(new[] { diamond, hp, atk }, new[] { Player().Diamond, Player().Attribute.Hp, Player().Attribute.Atk });
        Assert.Equal(diamond.ToString(), Text("MainWindow/Top/gemstone/Number"));
        Assert.Equal("1-2", Text("MainWindow/MazeID"));
    }

    [Fact]
    public void SetCurrMazeCountsMazesFromZeroAndWrapsPastTheLast()
    {
        Fresh.SeedAsHotUpdated(Fresh.Start());
        // LoadXml must run before setCurrMaze and GetMazeAtrribute read the config.
        MazeConfig.LoadXml();
        Func<int, string> id = i => { MazeConfig.setCurrMaze(i); MazeAttribute a = MazeConfig.GetMazeAtrribute(); return a.chapterID + "-" + a.mazeID; };
        Assert.Equal("1-2", id(1));
        Assert.Equal("2-1", id(2));
        Assert.Equal("1-1", id(3));     // index == count: the first maze, not the last one again
        // Index 4 also gives "1-1", not "1-2" as 4 mod 3 would, so any index at or past the count
        // selects the first maze.
        Assert.Equal("1-1", id(4));
    }

    /// <summary>Boots from the GameApp scene (fresh: on an empty, seeded folder; else: a relaunch on the saved
    /// one), clicks the title's Start and closes the maze dialogue.</summary>
    static void EnterMaze(bool fresh)
    {
        if (fresh) Fresh.SeedAsHotUpdated(Fresh.Start());
        else { EngineRuntime.Reset(); SceneTable.Register(); }
        SceneManager.LoadScene("GameApp");
        Assert.True(Fresh.RunUntil(() => Active("StartWindow") != null), "StartWindow not shown");
        // Waits out the title's fade-in before clicking.
        EngineRuntime.Run(1.5f);
        PlayerCommands.Click(Active("StartWindow").GetComponentInChildren<Button>().gameObject, TextWriter.Null);
        Assert.True(Fresh.RunUntil(() => SceneManager.GetActiveScene().name == "Main" && Active("MainWindow") != null), "maze not entered");
        // Clicks through at most ten dialogue lines, half a second apart; the assert after the
        // loop fails if the dialogue is still open.
        for (int i = 0; i < 10 && Active("ConversationWindow") != null; i++)
        {
            PlayerCommands.Click(Active("ConversationWindow"), TextWriter.Null);
            EngineRuntime.Run(0.5f);
        }
        Assert.Null(Active("ConversationWindow"));
    }

    /// <summary>Builds the maze again as MainScene does on a restart (Initialize, then input on) until a gem tile lies next to the start.</summary>
    static string GemNextToStart()
    {
        // Each pass looks for a gem record one step from the start and otherwise rebuilds the
        // maze. After 200 layouts without one, an exception is thrown.
        for (int i = 0; i < 200; i++)
        {
            string start = PlayerPrefs.GetInt("centerX") + "_" + PlayerPrefs.GetInt("centerY");
            string[] g = Records().FirstOrDefault(r => r[2] == "1003" && Distance(r, start) == 1);
            if (g != null) return g[0] + "_" + g[1];
            PlayerPrefs.SetInt("reload", 0);
            MonoSingleton<MainManager>.Instance.Initialize();
            MonoSingleton<MainManager>.Instance.OpenClick();    // as MainScene does after Initialize
            EngineRuntime.Step();
        }
        throw new Exception("no gem next to the start in 200 mazes");
    }

    /// <summary>
    /// Empty segments are dropped, so a leading or trailing "|" or an empty preference adds no
    /// record.
    /// </summary>
    static string[][] Records() => PlayerPrefs.GetString("mazeRoot").Split('|').Where(s => s.Length > 0).Select(s => s.Split(',')).ToArray();

    /// <summary>
    /// Manhattan distance between a record and an "x_y" name; for example, record 3,4 and "2_6"
    /// give 1 + 2 = 3.
    /// </summary>
    static int Distance(string[] r, string cell)
    {
        string[] c = cell.Split('_');
        return Math.Abs(int.Parse(r[0]) - int.Parse(c[0])) + Math.Abs(int.Parse(r[1]) - int.Parse(c[1]));
    }

    /// <summary>
    /// Entity 1 is cast to CharacterPlayer, and the cast throws if it is some other type.
    /// </summary>
    static CharacterPlayer Player() => (CharacterPlayer)MonoSingleton<EntityManager>.Instance.FindEntity(1);

    static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;

    /// <summary>
    /// Returns null both when the object is missing and when it is inactive in the hierarchy.
    /// </summary>
    static GameObject Active(string name)
    {
        GameObject w = GameObject.Find(name);
        return w != null && w.activeInHierarchy ? w : null;
    }
}
