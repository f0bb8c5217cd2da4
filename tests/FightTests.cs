using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Cloud;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Valmevia;
using Xunit;

/// <summary>Dice fights (issue 6): a round (J7), a win (J7) and the boss leading to the next maze (J8), then the rules they rest on.</summary>
public class FightTests
{
    // A saved game in maze "1,2" (level 2): the player on 1_1 between the revealed monster 101 (0_1) and boss 201 (2_1);
    // atk 25 / hp 150 = the start equipment (book skills Fire, Heal, Defend, Luck); every story row already shown.
    static readonly string[] Saved = { "hp=150", "atk=25", "currHp=150", "diamond=50", "weapon=1,1", "head=2,1", "body=3,1",
        "book=4,1", "mazeIndex=1", "centerX=1", "centerY=1", "reload=1", "conversationIndex=3", "mazeRoot=0,1,101,0|2,1,201,1|1,0,1002,0|" };

    [Fact]
    public void ARoundRollsBothSidesAndTheLowerTotalLosesTheOthersAttack()
    {
        Boot();
        Fight("0_1");
        CharacterPlayer p = Player();
        Monster m = Monster();
        // Monster.csv 101 (×1.0, +0) on Monstermould level 2 (atk 12, hp 90); the monster has rolled two dice.
        Assert.Equal((12, 90, 90), (m.Attribute.Atk, m.Attribute.Hp, m.CurrHP));
        Assert.Equal(2, m.GetAllUseDice().Count);
        Assert.Equal(m.GetAllUseDice().Sum(d => d.RollNum), m.RollNum);
        Assert.Equal(5, Cells().Length);
        Assert.All(p.GetAllDice(), d => Assert.Contains(d.Skill == null ? "-" : d.Skill.GetType().Name, new[] { "-", "Fire", "Heal", "Defend", "Luck" }));
        for (int round = 0; ; round++)
        {
            Assert.True(round < 10, "only ties");
            Assert.True(Fresh.RunUntil(() => Fight().FightStat == FightStat.PlayerRoll));
            Click(Cells()[0].gameObject);
            EngineRuntime.Run(0.5f);
            Click(Cells()[0].gameObject);
            Assert.True(Fresh.RunUntil(() => Fight().fightWindow.vs.activeSelf));
            Assert.Equal(2, p.GetAllUseDice().Count);
            Assert.All(p.GetAllUseDice(), d => Assert.InRange(d.RollNum, 1, d.Num));
            Assert.Equal(p.GetAllUseDice().Sum(d => d.RollNum), p.RollNum);
            int mine = p.RollNum + p.AditionalRollNum, theirs = m.RollNum + m.AditionalRollNum;
            int playerHp = p.CurrHP, monsterHp = m.CurrHP, playerHit = p.Attribute.Atk * p.crit, monsterHit = m.Attribute.Atk * m.crit;
            Assert.True(Fresh.RunUntil(() => p.GetAllUseDice().Count == 0));
            if (mine == theirs) { Assert.Equal((playerHp, monsterHp), (p.CurrHP, m.CurrHP)); continue; }
            Assert.Equal(mine < theirs ? (playerHp - monsterHit, monsterHp) : (playerHp, monsterHp - playerHit), (p.CurrHP, m.CurrHP));
            break;
        }
        EngineRuntime.Run(1.5f);
        Assert.Equal(p.CurrHP + "/" + p.Attribute.Hp, Text("FightWindow/Top/PlayerHp/Text"));
        Assert.Equal(m.CurrHP + "/" + m.Attribute.Hp, Text("FightWindow/Top/MonsterHp/Text"));
        Assert.Equal((float)m.CurrHP / m.Attribute.Hp, GameObject.Find("FightWindow/Top/MonsterHp").GetComponent<Slider>().value);
    }

    [Fact]
    public void AWinDropsByDropConfigCountsTheKillAndReturnsToMainWithTheTileCleared()
    {
        Boot("hp=9999", "currHp=9999");
        Fight("0_1");
        CharacterPlayer p = Player();
        Assert.NotNull(GameObject.Find("MazeRoot(Clone)/0_1/0_1"));
        Monster m = Monster();
        m.CurrHP = 1;               // one hit from the end (the round above gets there)
        int[] before = { p.Attribute.Atk, p.Attribute.Hp, p.Diamond };
        Assert.True(Fresh.RunUntil(() => { Roll(); return m.CurrHP == 0; }, 60));
        Assert.Equal(0f, HpBar("MonsterHp"));      // 0 HP: an empty bar, not 0/0
        Assert.True(Fresh.RunUntil(() => MonoSingleton<LevelManager>.Instance.CurrentSceneId == "Main", 60));
        // DropConfig level 2: atk 2..4, hp 8..15 or diamonds 2..4 — exactly one of them.
        int[] gain = { p.Attribute.Atk - before[0], p.Attribute.Hp - before[1], p.Diamond - before[2] };
        Assert.Equal(2, gain.Count(g => g == 0));
        Assert.True(gain[0] == 0 || gain[0] >= 2 && gain[0] <= 4);
        Assert.True(gain[1] == 0 || gain[1] >= 8 && gain[1] <= 15);
        Assert.True(gain[2] == 0 || gain[2] >= 2 && gain[2] <= 4);
        Assert.Equal((p.Attribute.Atk, p.Attribute.Hp), (PlayerPrefs.GetInt("atk"), PlayerPrefs.GetInt("hp")));
        Assert.Equal(1, MonoSingleton<ConversationManager>.Instance.NumberOfKill);
        Assert.StartsWith("0,1,-1,0|", PlayerPrefs.GetString("mazeRoot"));
        EngineRuntime.Run(2);
        Assert.True(MonoSingleton<WindowManager>.Instance.IsWindowActive(WindowID.MainWindow));
        Assert.Null(GameObject.Find("MazeRoot(Clone)/0_1/0_1"));     // its monster model is gone
    }

    [Fact]
    public void BeatingTheBossOpensThePortalToTheBonusGameAndLeavingItGoesToTheNextMaze()
    {
        Boot("hp=9999", "currHp=9999");
        Fight("2_1");
        CharacterPlayer p = Player();
        Monster m = Monster();
        Assert.Equal((18, 180), (m.Attribute.Atk, m.Attribute.Hp));      // boss 201: atk ×1.5, hp ×2.0
        m.CurrHP = 1;
        int[] before = { p.Attribute.Atk, p.Attribute.Hp, p.Diamond };
        Assert.True(Fresh.RunUntil(() => { Roll(); return GameObject.Find("UIRoot/Button") != null; }, 60));
        EngineRuntime.Run(1);
        Assert.InRange(p.Attribute.Atk - before[0], 2, 4);                // the chest gives all three
        Assert.InRange(p.Attribute.Hp - before[1], 8, 15);
        Assert.InRange(p.Diamond - before[2], 2, 4);
        Assert.Equal("Fight", Scene());

        Click("UIRoot/Button");                                              // the portal
        Assert.True(MonoSingleton<WindowManager>.Instance.IsWindowActive(WindowID.BonusWindow));
        Click("BonusWindow/RollDice/Start");
        EngineRuntime.Run(4);
        Click(GameObject.Find("BonusWindow/Success/Get") ?? GameObject.Find("BonusWindow/OneMore/Exit"));
        Assert.True(Fresh.RunUntil(() => MonoSingleton<LevelManager>.Instance.CurrentSceneId == "Main"));
        EngineRuntime.Run(2);
        Assert.Equal(2, MonoSingleton<MainManager>.Instance.mazeIndex);
        Assert.Equal(2, PlayerPrefs.GetInt("mazeIndex"));
        Assert.Equal("2-1", Text("MainWindow/MazeID"));
        Assert.DoesNotContain("2,1,201,1", PlayerPrefs.GetString("mazeRoot"));
        Assert.Contains(",202,1|", PlayerPrefs.GetString("mazeRoot"));     // the new maze's boss
    }

    /// <summary>The Fight scene loaded with no monster entity (as the Player's load does) still turns input back on.</summary>
    [Fact]
    public void TheFightSceneTurnsInputBackOnWithoutAMonster()
    {
        Boot();
        SceneManager.LoadScene("Fight");
        Assert.True(Fresh.RunUntil(() => Scene() == "Fight"));
        EngineRuntime.Run(1.5f);
        Assert.True(MonoSingleton<WindowManager>.Instance.EventSystem.enabled);
    }

    /// <summary>A boss tile that the save marks cleared (id -1, boss flag 1) comes back empty, not as a random boss.</summary>
    [Fact]
    public void ASavedClearedBossTileComesBackEmpty()
    {
        Boot("mazeRoot=0,1,101,0|2,1,-1,1|1,0,1002,0|");
        Assert.NotNull(GameObject.Find("MazeRoot(Clone)/2_1"));
        Assert.Null(GameObject.Find("MazeRoot(Clone)/2_1/2_1"));
    }

    /// <summary>The player's first die carries the skill (the second none, the monster's none); the hit after the compare
    /// goes to the monster or the player as given; expected HP changes are at the compare and from the hit.</summary>
    [Theory]
    [InlineData("Fire", -30, 0, true, -25, 0)]
    [InlineData("Thunder", 0, 0, true, -25, 0)]       // 20..40, checked below
    [InlineData("Ice", -20, 0, true, -25, 0)]
    [InlineData("Heal", 0, 20, true, -25, 0)]
    [InlineData("Absorb", -20, 10, true, -25, 0)]
    [InlineData("Defend", 0, 0, false, 0, -6)]
    [InlineData("Boost", 0, 0, true, -37, 0)]
    [InlineData("Cyclone", 0, 0, true, -50, 0)]
    [InlineData("Luck", 0, 0, true, -25, 0)]
    [InlineData("Reflect", 0, 0, false, -6, -12)]
    [InlineData("Shield", 0, 0, false, 0, 0)]
    public void EachSkillTakesEffectBeforeTheCompareAndIsUndoneAfterTheHit(string skill, int monsterHp, int playerHp, bool playerWins, int monsterHit, int playerHit)
    {
        Boot("currHp=100");
        Fight("0_1");
        CharacterPlayer p = Player();
        Monster m = Monster();
        m.Attribute.Hp = m.CurrHP = 10000;
        int[] atCompare = null;
        Round((Skill)Activator.CreateInstance(typeof(Fire).Assembly.GetType(skill), p), 10, 10, playerWins, () =>
        {
            atCompare = new[] { m.CurrHP, p.CurrHP };
            if (skill == "Thunder") Assert.InRange(10000 - m.CurrHP, 20, 40);
            else Assert.Equal((10000 + monsterHp, 100 + playerHp), (m.CurrHP, p.CurrHP));
            Assert.Equal(skill == "Ice" ? -2 : 0, m.AditionalRollNum);
            Assert.Equal(skill == "Luck" ? 3 : 0, p.AditionalRollNum);
            Assert.Equal((skill == "Boost" ? 37 : 25, skill == "Defend" ? 6 : 12), (p.Attribute.Atk, m.Attribute.Atk));
            Assert.Equal((skill == "Cyclone" ? 2 : 1, skill == "Shield" ? 25 : 0), (p.crit, p.shield));
            Assert.Equal((p.CurrHP - p.shield) / 150.0, HpBar("PlayerHp"), 3);     // the shield takes its share of max HP off the bar
        });
        Assert.Equal((atCompare[0] + monsterHit, atCompare[1] + playerHit), (m.CurrHP, p.CurrHP));
        Assert.Equal((25, 12, 1, 0), (p.Attribute.Atk, m.Attribute.Atk, p.crit, p.shield));
    }

    /// <summary>The decimals of the skill XML and the monster and equipment tables read the same on a device whose locale
    /// writes a decimal comma.</summary>
    [Fact]
    public void DecimalsReadTheSameUnderACommaLocale()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            EachSkillTakesEffectBeforeTheCompareAndIsUndoneAfterTheHit("Fire", -30, 0, true, -25, 0);
            Assert.Equal((10, 20), (Player().Equipments[0].atk, Player().Equipments[1].hp));     // 1.0 × 10, 0.4 × 50
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void EquippedPassivesFireOnTheirConditions()
    {
        Boot("currHp=100");
        Fight("0_1");
        CharacterPlayer p = Player();
        Monster m = Monster();
        m.Attribute.Hp = m.CurrHP = 10000;
        List<string> fired = new List<string>();
        PassiveSkill events = PassiveSkill.Instance;
        events.SixDiceEvent += () => fired.Add("6");
        events.TenDiceEvent += () => fired.Add("10");
        events.TwentyDiceEvent += () => fired.Add("20");
        events.SameDiceEvent += () => fired.Add("same");
        events.HalfHPEvent += () => fired.Add("half");
        events.TieEvent += () => fired.Add("tie");
        events.LastWinEvent += () => fired.Add("win");
        events.LastLoseEvent += () => fired.Add("lose");
        // An "at least 6" passive on 6-face dice (no table row uses DiceMinimum; lead D9: it reads the die just rolled).
        events.SixDiceEvent += new PassiveSkillExecute(6, 7).DiceMinimum;
        // A skill damage boost of 50% on same faces (effect 9).
        events.SameDiceEvent += new PassiveSkillExecute(50, 9).IncreaseSkillDamage;

        Round(null, 6, 10, null, () =>
        {
            Assert.Equal(6, p.GetAllUseDice()[0].RollNum);
            Assert.Equal(6 + p.GetAllUseDice()[1].RollNum, p.RollNum);
            Assert.Equal(105, p.CurrHP);     // the start weapon: a 6-face die heals 20% of atk
        });
        Round(null, 20, 20, true, null);
        Assert.Equal(1.5f, p.skillBoost);
        p.CurrHP = 75;                       // half HP before the next round starts
        Round(null, 10, 6, false, null);
        Assert.Equal(new[] { "6", "10", "tie", "20", "20", "same", "win", "half", "10", "6", "lose" }, fired);
    }

    /// <summary>A camera shake started while another still runs ends with the camera where it rested.</summary>
    [Fact]
    public void AShakeDuringAShakeLeavesTheCameraWhereItRested()
    {
        Boot();
        Fight("0_1");
        EngineRuntime.Run(1);
        Vector3 rest = Camera.main.transform.localPosition;
        CameraShock.Instance.shock();
        EngineRuntime.Step();
        CameraShock.Instance.shock();
        EngineRuntime.Run(0.5f);
        Assert.Equal(rest, Camera.main.transform.localPosition);
    }

    /// <summary>Lead D4: a skill is undone once, not again in a later round or fight.</summary>
    [Fact]
    public void ATieHurtsNobodyUndoesTheRoundsSkillsAndRollsAgain()
    {
        Boot();
        Fight("0_1");
        CharacterPlayer p = Player();
        Monster m = Monster();
        Round(new Boost(p), 10, 10, null, () => Assert.Equal(37, p.Attribute.Atk));
        Assert.Equal((25, 150, 90), (p.Attribute.Atk, p.CurrHP, m.CurrHP));
        Assert.True(Fresh.RunUntil(() => Fight().FightStat == FightStat.PlayerRoll));
        Assert.Equal(2, m.GetAllUseDice().Count);
        Assert.Equal(5, p.GetAllDice().Count);
        p.Attribute.Atk += 3;                // as a drop, the store or new equipment raises it
        Round(null, 10, 10, null, null);
        Assert.Equal(28, p.Attribute.Atk);
    }

    [Fact]
    public void RefreshRerollsTheHandForTenThenTwentyThenFortyDiamonds()
    {
        Boot("diamond=100");
        Fight("0_1");
        CharacterPlayer p = Player();
        // 100 diamonds: 10, 20 and 40 are paid; the next 40 is more than the 30 left.
        foreach ((int diamonds, string next, bool rerolled) in new[] { (90, "20", true), (70, "40", true), (30, "40", true), (30, "40", false) })
        {
            List<Dice> hand = p.GetAllDice().ToList();
            Click("FightWindow/refresh");
            Assert.Equal((diamonds, next, diamonds.ToString()), (p.Diamond, Text("FightWindow/refresh/Consume"), Text("FightWindow/Top/gemstone/Number")));
            Assert.Equal(rerolled, !hand.Intersect(p.GetAllDice()).Any());
            Assert.Equal((5, 5), (p.GetAllDice().Count, Cells().Length));
        }
        Click(Cells()[0].gameObject);
        EngineRuntime.Run(0.5f);
        Click(Cells()[0].gameObject);
        p.Diamond = 100;
        Click("FightWindow/refresh");       // not in the player's turn
        Assert.Equal(100, p.Diamond);
    }

    [Fact]
    public void TheRageAttackNeedsFullAngerAndHitsForTwiceTheAttack()
    {
        Boot("anger=96");
        Fight("0_1");
        CharacterPlayer p = Player();
        Monster m = Monster();
        Click("FightWindow/Anger");
        EngineRuntime.Run(2);
        Assert.Equal((96, 90), (p.Attribute.Anger, m.CurrHP));
        Click(Cells()[0].gameObject);        // a roll adds 4
        EngineRuntime.Run(1);
        Assert.Equal(100, p.Attribute.Anger);
        Click("FightWindow/Anger");
        EngineRuntime.Run(1.5f);
        Assert.Equal((0, 90 - 50), (p.Attribute.Anger, m.CurrHP));
        Assert.Empty(p.GetAllUseDice());
        Assert.True(Fresh.RunUntil(() => Fight().FightStat == FightStat.PlayerRoll));
        Assert.Equal((5, 2), (p.GetAllDice().Count, m.GetAllUseDice().Count));
    }

    /// <summary>Lead D2: GetRollNum is what every die's roll draws.</summary>
    [Fact]
    public void ADieRollsEveryFaceFromOneToItsCount()
    {
        Fresh.Start();
        foreach (int faces in new[] { 6, 10, 20 })
            Assert.Equal(Enumerable.Range(1, faces), Enumerable.Range(0, 3000).Select(i => MonoSingleton<DiceManager>.Instance.GetRollNum(faces)).Distinct().OrderBy(n => n));
    }

    /// <summary>Unity enters a triggered state at the animator's next update: the roll's callback waits until Roll was entered and left.</summary>
    [Fact]
    public void ARollCompletesOnlyOnceTheAnimatorHasPlayedRoll()
    {
        Fresh.Start();
        GameObject model = new GameObject("model");
        Animator animator = model.AddComponent<Animator>();
        PlayerController controller = model.AddComponent<PlayerController>();
        int done = 0;
        controller.Roll(() => done++);
        animator.Play("Stand");              // the trigger not yet taken up
        EngineRuntime.Step();
        Assert.Equal(0, done);
        animator.Play("Roll");
        EngineRuntime.Step();
        animator.Play("Stand");
        EngineRuntime.Step();
        Assert.Equal(1, done);
    }

    /// <summary>Lead D3: the diamond weight is the row's own. Drawn through the drop the monster's death calls.</summary>
    [Fact]
    public void TheDropIsDrawnByEachRewardsOwnWeight()
    {
        Boot();
        Fight("0_1");
        CharacterPlayer p = Player();
        int row = OpenDatabase.DropData.FindIndex(r => r.level == "2");
        DropStruct only = OpenDatabase.DropData[row];
        only.atkProbability = only.hpProbability = "0";
        only.diamondProbability = "100";
        OpenDatabase.DropData[row] = only;
        FightManager fm = Fight();
        typeof(FightManager).GetField("box", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fm, new GameObject("box"));
        MethodInfo drop = typeof(FightManager).GetMethod("DropBonus", BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
        int diamonds = p.Diamond;
        for (int i = 0; i < 20; i++) drop.Invoke(fm, null);
        Assert.True(p.Diamond - diamonds >= 30, "diamonds +" + (p.Diamond - diamonds));
    }

    /// <summary>Plays one round: the player's two dice get the given faces and the first the given skill (the monster's dice
    /// fire nothing); at the compare atCompare runs, then the totals are set so that the player wins, loses or (null) ties;
    /// returns once the round is settled.</summary>
    static void Round(Skill skill, int faces0, int faces1, bool? playerWins, Action atCompare)
    {
        CharacterPlayer p = Player();
        Monster m = Monster();
        Assert.True(Fresh.RunUntil(() => Fight().FightStat == FightStat.PlayerRoll));
        foreach (Dice d in m.GetAllUseDice()) d.Skill = null;
        DiceIcon[] cells = Cells();
        cells[0].GetDice().Num = faces0;
        cells[0].GetDice().Skill = skill;
        cells[1].GetDice().Num = faces1;
        cells[1].GetDice().Skill = null;
        Click(cells[0].gameObject);
        EngineRuntime.Run(0.5f);
        Click(cells[1].gameObject);
        Assert.True(Fresh.RunUntil(() => Fight().fightWindow.vs.activeSelf));
        if (atCompare != null) atCompare();
        int gap = m.RollNum + m.AditionalRollNum - p.RollNum - p.AditionalRollNum;
        p.AditionalRollNum += gap + (playerWins == null ? 0 : playerWins.Value ? 1 : -1);
        Assert.True(Fresh.RunUntil(() => p.GetAllUseDice().Count == 0));
    }

    /// <summary>In the player's turn, taps the first die in hand.</summary>
    static void Roll()
    {
        if (GameObject.Find("FightWindow/Dice") == null || Fight().FightStat != FightStat.PlayerRoll) return;
        DiceIcon[] cells = Cells();
        if (cells.Length > 0) PlayerCommands.Click(cells[0].gameObject, TextWriter.Null);
        EngineRuntime.Run(0.5f);
    }

    /// <summary>Seeds the saved game (with overrides), boots and enters the maze from the title.</summary>
    static void Boot(params string[] prefs) => Fresh.BootToMain(Saved.Concat(prefs));

    static void Fight(string tile)
    {
        PlayerCommands.Tap(tile, TextWriter.Null);
        Assert.True(Fresh.RunUntil(() => Scene() == "Fight" && Fight().FightStat == FightStat.PlayerRoll));
    }

    static DiceIcon[] Cells() => GameObject.Find("FightWindow/Dice").GetComponentsInChildren<DiceIcon>(false);

    static void Click(string path) => Fresh.Click(path);

    static void Click(GameObject go) => Fresh.Click(go);

    static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
    static float HpBar(string name) => GameObject.Find("FightWindow/Top/" + name).GetComponent<Slider>().value;
    static FightManager Fight() => MonoSingleton<FightManager>.Instance;
    static CharacterPlayer Player() => MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
    static Monster Monster() => MonoSingleton<EntityManager>.Instance.FindEntity(EntityManager.monsterID) as Monster;
    static string Scene() => SceneManager.GetActiveScene().name;
}
