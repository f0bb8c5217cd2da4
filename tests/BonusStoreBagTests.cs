/*
 * Drives the bonus dice game, the store and the equipment bag end to end through clicks, tile taps
 * and frame stepping, starting each test from the Saved prefs plus its own extras via Boot. Each
 * test then checks the player entity, PlayerPrefs and which windows GameObject.Find can see. Roll,
 * Tap and Click wrap the shared Fresh and PlayerCommands helpers, while Offers, BagRows, Worn and
 * Items read the store slots, bag rows, worn piece and playerItems string back for assertions. All
 * tests share the engine's singletons and prefs, and the assembly turns off test parallelization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cloud;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Valmevia;
using Xunit;

/// <summary>Bonus dice game (J9), store (J10), equipment and bag (J11), from a saved game.</summary>
public class BonusStoreBagTests
{
    // Maze "1,2" (3x3): the player on 1_1; revealed around it a box (1001) on 0_1 and shops (1002) on 1_0 and 2_1.
    static readonly string[] Saved = { "hp=150", "atk=25", "currHp=150", "diamond=50", "weapon=1,1", "head=2,1", "body=3,1",
        "book=4,1", "mazeIndex=1", "centerX=1", "centerY=1", "reload=1", "conversationIndex=3",
        "mazeRoot=0,1,1001,0|1,0,1002,0|2,0,101,0|0,2,1001,0|2,1,1002,0|2,2,1003,0|1,2,201,1|" };

    /// <summary>
    /// Tapping the box tile 0_1 opens the bonus game; 1000 diamonds let the loop below keep paying
    /// Goon after each miss until a roll wins.
    /// </summary>
    [Fact]
    public void AWinningBonusRollAddsTheShownItemToTheBag()
    {
        Boot("diamond=1000");
        Tap("0_1");
        Assert.NotNull(GameObject.Find("BonusWindow/RollDice/Start"));
        // The first box's Part sprite name, past its first five characters, must equal the part of
        // the item the win grants.
        string part = GameObject.Find("BonusWindow/Boxes/Box_1/Part").GetComponent<Image>().sprite.name;
        while (!Roll()) Click("BonusWindow/OneMore/Goon");
        string shown = GameObject.Find("BonusWindow/Success/GetEquipment/Item/Name").GetComponent<Text>().text;
        Click("BonusWindow/Success/Get");
        Assert.NotNull(GameObject.Find("MainWindow"));
        Assert.Null(GameObject.Find("BonusWindow"));
        (EquipmentStruct row, int level) = Items().Single();
        Assert.Equal(new[] { "1", part.Substring(5), shown }, new[] { row.quality, row.part, row.name });
        // The granted piece takes the configured current level, not a level from the table.
        Assert.Equal(ConfigInterface.Instance.currLevel, level);
        // hasNew is indexed by the part number, so only that slot is flagged as new.
        Assert.Equal(1, Player().hasNew[int.Parse(row.part)]);
        Assert.Equal(Player().items, PlayerPrefs.GetString("playerItems"));
    }

    [Fact]
    public void APurchaseTakesThePriceAndGrantsTheOfferAndWithoutDiamondsNothing()
    {
        // CurrHP 100 below the maximum 150 lets a Recover offer change health, and 100 diamonds
        // pay for the three purchases checked here.
        Boot("diamond=100", "currHp=100");
        Tap("2_1");
        CharacterPlayer p = Player();
        ConfigInterface c = ConfigInterface.Instance;
        List<string> offers = Offers();
        Assert.Equal(3, offers.Distinct().Count());
        for (int i = 0; i < 3; i++)
        {
            int[] before = { p.Diamond, p.Attribute.Atk, p.Attribute.Hp, p.CurrHP, Items().Count };
            Click("StoreWindow/Goods" + i + "/Buy");
            int[] after = { p.Diamond, p.Attribute.Atk, p.Attribute.Hp, p.CurrHP, Items().Count };
            // Each offer changes one field of the snapshot. Recover adds a share of maximum HP,
            // capped at the maximum: with Hp 150, CurrHP 100 and a share of 0.5 it would give
            // Min(150, 100 + 75) = 150.
            int[] expected = offers[i] switch
            {
                "Attack" => new[] { before[0] - c.atkPrice, before[1] + c.atkValue, before[2], before[3], before[4] },
                "Hp" => new[] { before[0] - c.hpPrice, before[1], before[2] + c.hpValue, before[3], before[4] },
                "Recover" => new[] { before[0] - c.recoverPrice, before[1], before[2], Math.Min(before[2], before[3] + (int)(before[2] * c.recoverValue)), before[4] },
                "Equipment1" => new[] { before[0] - c.equipmentPrice1, before[1], before[2], before[3], before[4] + 1 },
                _ => new[] { before[0] - c.equipmentPrice2, before[1], before[2], before[3], before[4] + 1 },
            };
            Assert.Equal(expected, after);
            // Each grade of equipment offer grants a row of its configured quality.
            if (offers[i].StartsWith("Equipment"))
                Assert.Equal((offers[i] == "Equipment1" ? c.equipmentQuality1 : c.equipmentQuality2).ToString(), Items().Last().row.quality);
        }
        // Diamonds, attack and maximum HP are written to PlayerPrefs as each purchase is made, not
        // only on exit.
        Assert.Equal(new[] { p.Diamond, p.Attribute.Atk, p.Attribute.Hp }, new[] { "diamond", "atk", "hp" }.Select(k => PlayerPrefs.GetInt(k)));
        Assert.Equal(p.Diamond.ToString(), GameObject.Find("StoreWindow/Top/gemstone/Number").GetComponent<Text>().text);
        Click("StoreWindow/Exit");
        Assert.NotNull(GameObject.Find("MainWindow"));

        // The bag string is part of the snapshot, so a failed equipment purchase that still added
        // an item would show.
        string State() => string.Join(",", p.Diamond, p.Attribute.Atk, p.Attribute.Hp, p.CurrHP, p.items);
        p.Diamond = 8;      // below every price
        Tap("1_0");
        string state = State();
        // With too few diamonds every Buy must leave the whole state unchanged.
        for (int i = 0; i < 3; i++) Click("StoreWindow/Goods" + i + "/Buy");
        Assert.Equal(state, State());
        // Failed purchases leave all three offers in place.
        Assert.Equal(3, Offers().Count);
    }

    [Fact]
    public void EquippingSwapsTheItemAndItsStatsAndSellingAddsItsPrice()
    {
        // Of these three entries only 0005 is a weapon, so the weapon bag lists one row.
        Boot("playerItems=0005,001|0008,001|0006,002|");
        CharacterPlayer p = Player();
        Click("MainWindow/Equip");
        Click("EquipmentWindow/Equipments/Weapon/Item");
        Assert.Equal(new[] { "铁剑" }, BagRows().Select(r => r.transform.Find("Name").GetComponent<Text>().text));
        // Choosing the row equips it, closes the bag and returns to the equipment window.
        Click(BagRows()[0]);
        Assert.NotNull(GameObject.Find("EquipmentWindow"));
        Assert.Null(GameObject.Find("BagWindow"));
        Assert.Equal(5, p.Equipments[0].index);
        // The worn weapon's 10 attack comes off and the new one's 14 goes on.
        Assert.Equal(25 - 10 + 14, p.Attribute.Atk);
        // The previously worn weapon 0001 takes the bag position the equipped 0005 had.
        Assert.Equal("0001,001|0008,001|0006,002|", p.items);
        Assert.Equal("0005,001", PlayerPrefs.GetString("weapon"));
        Assert.Equal("铁剑", GameObject.Find("EquipmentWindow/Equipments/Weapon/Item/Name").GetComponent<Text>().text);

        // The book bag's first row is 0008; equipping it swaps the old book's 5 attack for 8 and
        // replaces every skill after the first.
        Click("EquipmentWindow/Equipments/Book/Item");
        Click(BagRows()[0]);
        Assert.Equal(25 - 10 + 14 - 5 + 8, p.Attribute.Atk);
        Assert.Equal(new[] { "Thunder", "Absorb", "Boost", "Shield" }, p.skills.Skip(1).Select(s => s.GetType().Name));

        // The bag now holds 0001, 0004 and 0006, and 0006 is its only head piece. Sell, then
        // Price, sells it for 10 diamonds.
        Click("EquipmentWindow/Equipments/Head/Item");
        Click("BagWindow/Bag/Panel/Item/SellButton/Sell");
        Click("BagWindow/Bag/Panel/Item/SellButton/Price");
        Assert.Equal(50 + 10, p.Diamond);
        Assert.Empty(BagRows());
        Assert.Equal("0001,001|0004,001|", p.items);
        Assert.Equal("0001,001|0004,001|", PlayerPrefs.GetString("playerItems"));
        Click("BagWindow/back");
        Click("EquipmentWindow/Exit");
        Assert.NotNull(GameObject.Find("MainWindow"));
        Assert.Null(GameObject.Find("EquipmentWindow"));
    }

    /// <summary>Boxes 1-6 in turn: the range narrows with quality, a roll wins inside it (ends included) with an item of
    /// that quality and the box's part; a miss costs the maze's price to go on; only the sixth box has no Next.
    /// With too few diamonds Goon opens the recharge window; Exit grants nothing.</summary>
    [Fact]
    public void TheBoxesClimbInQualityAndAMissCostsTheMazePriceOrOpensRecharge()
    {
        Boot("diamond=1000");
        // A fixed seed makes the dice results, and so the order of wins and misses, repeat on
        // every run.
        UnityEngine.Random.InitState(3);
        CharacterPlayer p = Player();
        int price = int.Parse(MonoSingleton<MainManager>.Instance.MazeAttribute.OneMorePrice);
        Click("MainWindow/Top/Box");
        for (int box = 1; box <= 6; box++)
        {
            // Only the active TextNumber children mark the winning range; their names sorted give
            // its ends, so a first box showing 5 and 9 would pass with width 4.
            int[] range = GameObject.Find("BonusWindow/RollDice/TextNumber").transform.Cast<Transform>()
                .Where(t => t.gameObject.activeSelf).Select(t => int.Parse(t.name)).OrderBy(n => n).ToArray();
            Assert.Equal(new[] { 4, 3, 2, 2, 1, 1 }[box - 1], range[1] - range[0]);
            Assert.True(range[0] >= 2 && range[1] <= 12);
            string part = GameObject.Find("BonusWindow/Boxes/Box_" + box + "/Part").GetComponent<Image>().sprite.name.Substring(5);
            bool won = Roll();
            // Transform.Find also reaches inactive children, which GameObject.Find skips, so the
            // dice faces can be read whatever the window now shows.
            int total = new[] { 1, 2 }.Sum(d => int.Parse(GameObject.Find("BonusWindow").transform.Find("RollDice/Dice" + d + "/skin/SB01/Text").GetComponent<Text>().text));
            // Both ends count as wins: a total equal to either end must win.
            Assert.Equal(total >= range[0] && total <= range[1], won);
            if (!won)
            {
                int before = p.Diamond;
                Click("BonusWindow/OneMore/Goon");
                Assert.Equal(before - price, p.Diamond);
                Assert.NotNull(GameObject.Find("BonusWindow/RollDice/Start"));
                // Undoing the increment makes the loop play the same box again after a paid miss.
                box--;
                continue;
            }
            string name = GameObject.Find("BonusWindow/Success/GetEquipment/Item/Name").GetComponent<Text>().text;
            EquipmentStruct row = OpenDatabase.EquipmentData.Single(r => r.name == name);
            Assert.Equal(new[] { box.ToString(), part }, new[] { row.quality, row.part });
            Assert.Equal(box < 6, GameObject.Find("BonusWindow/Success/Next") != null);
            Click(box < 6 ? "BonusWindow/Success/Next" : "BonusWindow/Success/Get");
        }
        // Only the sixth box's item reaches the bag: Next moves on without granting the current
        // piece.
        Assert.Equal("6", Items().Single().row.quality);

        // One diamond short of the retry price makes Goon fall through to recharge.
        p.Diamond = price - 1;
        string items = p.items;
        Click("MainWindow/Top/Box");
        while (Roll()) Click("BonusWindow/Success/Next");
        Click("BonusWindow/OneMore/Goon");
        Assert.NotNull(GameObject.Find("RechargeWindow"));
        // Opening recharge takes no diamonds.
        Assert.Equal(price - 1, p.Diamond);
        Click("RechargeWindow/Exit");
        Click("BonusWindow/OneMore/Exit");
        Assert.Null(GameObject.Find("BonusWindow"));
        // Leaving by OneMore/Exit adds nothing to the bag.
        Assert.Equal(items, p.items);
    }

    /// <summary>Store visits one after another (lead D7): each slot holds one offer whose Buy works again, one click is
    /// one purchase of that offer, the two equipment grades give distinct items of their qualities, Recover at low health
    /// heals a share of the maximum, and leaving by Top/Box leaves no offers behind.</summary>
    [Fact]
    public void EachStoreVisitSellsItsOwnOffersOncePerClick()
    {
        Boot("diamond=100000");
        // The seed fixes which offers each visit shows, so the loop's length is the same on every
        // run.
        UnityEngine.Random.InitState(7);
        CharacterPlayer p = Player();
        ConfigInterface c = ConfigInterface.Instance;
        var prices = new Dictionary<string, int> { ["Attack"] = c.atkPrice, ["Hp"] = c.hpPrice, ["Recover"] = c.recoverPrice,
            ["Equipment1"] = c.equipmentPrice1, ["Equipment2"] = c.equipmentPrice2 };
        bool bothGrades = false;
        // At least four visits run, and more until one visit has bought two equipment offers. The
        // guard below stops a run that never does at 40.
        for (int visit = 0; visit < 4 || !bothGrades; visit++)
        {
            Assert.True(visit < 40);
            // The store is opened straight from the main window, without a tile tap.
            MonoSingleton<MainManager>.Instance.MainWindow.OpenStoreWindow(null);
            List<string> offers = Offers();
            for (int i = 0; i < 3; i++)
            {
                // A slot holds only Buy and its one offer, so offers from earlier visits must not
                // pile up in it.
                Assert.Equal(2, GameObject.Find("StoreWindow/Goods" + i).transform.childCount);
                Assert.True(GameObject.Find("StoreWindow/Goods" + i + "/Buy").GetComponent<Button>().interactable);
                int before = p.Diamond, count = Items().Count, hp = p.CurrHP;
                // Recover at full health is a no-op that costs nothing. With CurrHP equal to Hp,
                // heals is false and the expected price is 0.
                bool heals = offers[i] != "Recover" || p.CurrHP < p.Attribute.Hp;
                Click("StoreWindow/Goods" + i + "/Buy");
                Assert.Equal(before - (heals ? prices[offers[i]] : 0), p.Diamond);
                if (offers[i] == "Recover") Assert.Equal(Math.Min(p.Attribute.Hp, hp + (int)(p.Attribute.Hp * c.recoverValue)), p.CurrHP);
                Assert.Equal(count + (offers[i].StartsWith("Equipment") ? 1 : 0), Items().Count);
            }
            // This visit's equipment purchases are the newest bag entries, in slot order, so the
            // last k items are compared with the equipment offers.
            var bought = Items().Skip(Items().Count - offers.Count(o => o.StartsWith("Equipment"))).Select(e => e.row.quality).ToList();
            Assert.Equal(offers.Where(o => o.StartsWith("Equipment")).Select(o => (o == "Equipment1" ? c.equipmentQuality1 : c.equipmentQuality2).ToString()), bought);
            bothGrades |= bought.Count == 2;
            // Even visits leave by Exit and odd ones by the bonus game, so both ways back to the
            // main window are checked.
            if (visit % 2 == 0) Click("StoreWindow/Exit");
            else
            {
                Click("StoreWindow/Top/Box");
                Click(Roll() ? "BonusWindow/Success/Get" : "BonusWindow/OneMore/Exit");
            }
            Assert.NotNull(GameObject.Find("MainWindow"));
            p.CurrHP = 10;                  // low health: Recover heals a share of the maximum
        }
    }

    /// <summary>The camera's controller is optional (MainScene and EquipmentWindow look for it first): without it the store,
    /// the bonus game and the main window still open, sell, update and give the maze its taps back.</summary>
    [Fact]
    public void WithoutACameraControllerTheStoreBonusAndMainWindowsStillWork()
    {
        Boot("diamond=1000", "currHp=100");
        // DestroyImmediate removes the controller at once, so everything below runs without it.
        UnityEngine.Object.DestroyImmediate(GameObject.Find("Camera").GetComponent<CameraController>());
        CharacterPlayer p = Player();
        Tap("2_1");
        Assert.Equal(3, Offers().Count);
        Click("StoreWindow/Goods0/Buy");
        Click("StoreWindow/Exit");
        // After the store closes, the main window's gem counter shows the reduced balance.
        Assert.Equal(p.Diamond.ToString(), GameObject.Find("MainWindow/Top/gemstone/Number").GetComponent<Text>().text);
        Click("MainWindow/Top/Box");
        Click(Roll() ? "BonusWindow/Success/Get" : "BonusWindow/OneMore/Exit");
        Assert.NotNull(GameObject.Find("MainWindow"));
        // The Click component on GameApp must be enabled again, which gives the maze its taps
        // back.
        Assert.True(GameObject.Find("GameApp").GetComponent<Click>().enabled);
    }

    /// <summary>A slot's bag lists only that part, newest first, under its one worn piece; dragging the list a row down
    /// centres the next row, which equips; a swap puts the worn piece where the new one was and HP follows a head;
    /// a new opening starts at the top; selling one of two identical pieces removes one entry.</summary>
    [Fact]
    public void TheBagListsOnlyThatPartAndASwapKeepsTheWornPieceInItsPlace()
    {
        // The bag holds three head pieces and one weapon, 0005, which the head bag must leave out.
        Boot("playerItems=0006,002|0005,001|0014,001|0006,002|");
        CharacterPlayer p = Player();
        Click("MainWindow/Equip");
        Click("EquipmentWindow/Equipments/Head/Item");
        // Newest first: the head entries in bag order are 0006, 0014, 0006, so they are listed
        // 0006, 0014, 0006 from the last entry back.
        Assert.Equal(new[] { "皮盔 Lv 2", "秘银盔 Lv 1", "皮盔 Lv 2" }, BagRows().Select(r => r.transform.Find("Name").GetComponent<Text>().text + " " + r.transform.Find("Level").GetComponent<Text>().text));
        Assert.Equal(new[] { "布帽" }, Worn());
        // Table rows are indexed from zero, so row 13 is item 0014 at level 1.
        int headHp = new Equipment(OpenDatabase.EquipmentData[13], 1).hp;
        StringWriter o = new StringWriter();
        // A 110-unit drag moves the list one row, centring 0014; no output means the command found
        // its target.
        PlayerCommands.Scroll("Bag/Panel/Item", 110, o);
        Assert.Equal("", o.ToString());
        Click("BagWindow/Bag/Panel/Item/SellButton");
        // The worn cap's 20 HP comes off and the new helmet's HP goes on, and the new maximum is
        // saved at once.
        Assert.Equal(150 - 20 + headHp, p.Attribute.Hp);
        Assert.Equal(p.Attribute.Hp, PlayerPrefs.GetInt("hp"));
        // The removed cap 0002 takes the place 0014 had, third in the bag.
        Assert.Equal("0006,002|0005,001|0002,001|0006,002|", p.items);
        Assert.Equal("0014,001", PlayerPrefs.GetString("head"));
        Click("EquipmentWindow/Equipments/Head/Item");
        // Reopening starts at the top again rather than at the row centred before.
        Assert.Equal(new[] { "皮盔", "布帽", "皮盔" }, BagRows().Select(r => r.transform.Find("Name").GetComponent<Text>().text));
        Assert.Equal(new[] { "秘银盔" }, Worn());
        Click("BagWindow/Bag/Panel/Item/SellButton/Sell");
        Click("BagWindow/Bag/Panel/Item/SellButton/Price");
        // The earliest of the two identical 0006 entries is the one removed, although the sold row
        // was the top, newest one.
        Assert.Equal("0005,001|0002,001|0006,002|", p.items);
        Assert.Equal(50 + 10, p.Diamond);
    }

    /// <summary>A fight's one-shot dice throw (PlayAudio(name, false), gone after 3 s) leaves the bonus roll's throw audible.</summary>
    [Fact]
    public void TheBonusRollSoundsItsThrowAfterAFightsOneShotThrow()
    {
        Boot();
        MonoSingleton<SoundManager>.Instance.PlayAudio("SE/throw", false);      // as CharacterPlayer and Monster roll
        // Running past the 3 s lifetime lets the one-shot throw's source go away before the bonus
        // roll.
        EngineRuntime.Run(3.5f);
        Click("MainWindow/Top/Box");
        Click("BonusWindow/RollDice/Start");
        // The bonus roll's throw must be playing after the one-shot throw has ended.
        Assert.Contains(MonoSingleton<SoundManager>.Instance.GetComponentsInChildren<AudioSource>(), s => s.name == "SE/throw" && s.isPlaying);
    }

    /// <summary>
    /// Saved comes first, and each test's extra prefs follow it.
    /// </summary>
    static void Boot(params string[] prefs) => Fresh.BootToMain(Saved.Concat(prefs));

    /// <summary>RollDice/Start, then frames until the roll ends; true on a win.</summary>
    static bool Roll()
    {
        Click("BonusWindow/RollDice/Start");
        // The roll ends when either the Success or the OneMore panel exists; the test fails if
        // neither appears.
        Assert.True(Fresh.RunUntil(() => GameObject.Find("BonusWindow/Success") != null || GameObject.Find("BonusWindow/OneMore") != null));
        EngineRuntime.Step();
        return GameObject.Find("BonusWindow/Success") != null;
    }

    static void Tap(string tile)
    {
        StringWriter o = new StringWriter();
        PlayerCommands.Tap(tile, o);
        Assert.Equal("", o.ToString());
        // Two seconds of engine time pass before the caller looks for the window the tap opens.
        EngineRuntime.Run(2);
    }

    static void Click(string path) => Fresh.Click(path);

    static void Click(GameObject go) => Fresh.Click(go);

    /// <summary>The offer shown in each store slot, Goods0..2.</summary>
    static List<string> Offers() => Enumerable.Range(0, 3).Select(i => GameObject.Find("StoreWindow/Goods" + i).transform.Cast<Transform>()
        .Where(t => t.name != "Buy" && t.gameObject.activeSelf).Select(t => t.name).FirstOrDefault()).Where(n => n != null).ToList();

    /// <summary>The bag's rows top down (the centred row moves itself to the last sibling).</summary>
    static List<GameObject> BagRows() => GameObject.Find("BagWindow/Bag/Panel").transform.Cast<Transform>()
        .OrderByDescending(t => t.localPosition.y).Select(t => t.gameObject).ToList();

    static IEnumerable<string> Worn() => GameObject.Find("BagWindow/CurrentEquipmentRoot").transform.Cast<Transform>()
        .Select(t => t.Find("Name").GetComponent<Text>().text);

    /// <summary>The bag (playerItems) as table rows and levels, oldest first.</summary>
    static List<(EquipmentStruct row, int level)> Items() => Player().items.Split('|', StringSplitOptions.RemoveEmptyEntries)
        .Select(e => (OpenDatabase.EquipmentData[int.Parse(e.Split(',')[0]) - 1], int.Parse(e.Split(',')[1]))).ToList();

    static CharacterPlayer Player() => MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
}
