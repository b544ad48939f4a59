using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Counts a slot as filled only when both of its objects are active, so a slot showing just its
    /// [i, 0] object is not counted; after Extra Heart, slot 3 has [3, 0] active and the count
    /// stays 3.
    /// </summary>
    static int FilledHearts(StatManager stat) => Enumerable.Range(0, 8).Count(i => stat.hearts[i, 0].activeSelf && stat.hearts[i, 1].activeSelf);

    [Fact]
    public void PlayStartsTheFirstDay()
    {
        Play.Start("MainMenu", "wait 1", "press Play", "wait 1");
        Assert.False(Play.Song("MenuMusic1").isPlaying);
        Assert.True(Play.Song("Day1Song").isPlaying);
        Assert.Equal("Week 1, Monday", Play.Text("RoundText"));
        Assert.Equal(3, FilledHearts(Play.Stat));
        Assert.Equal("8/8", Play.Text("AmmoTextHUD"));
        // Together with the wait after Play this is 2.5 s into the day, by which time the round
        // banner has been cleared to an empty string.
        Play.Run("wait 1.5");
        Assert.Equal("", Play.Text("RoundText"));
        // The first fish comes 2 s into the day, from one side.
        Assert.InRange(System.Math.Abs(Assert.Single(Object.FindObjectsOfType<Fish>()).transform.position.x), 7.5f, 9.7f);
    }

    [Fact]
    public void FishGetFasterWithTheDayAndWeekAndTougherFromWeekSix()
    {
        var stat = Play.Quiet();
        (stat.day, stat.week, stat.round) = (4, 5, 12);
        Assert.Equal(2, Play.Spawn(0).maxHealth);
        stat.week = 6;
        var fish = Play.Spawn(0);
        Assert.Equal(4, fish.maxHealth);
        var x = fish.transform.position.x;
        // Play.Spawn has already waited 0.02 s, so x is read after the fish has begun to move, and
        // this second of movement is all that is measured.
        Play.Run("wait 1");
        // Day 4 of week 6 doubles the 2 to 3 units a second.
        Assert.InRange(System.Math.Abs(fish.transform.position.x - x), 3.9f, 6.1f);
    }

    [Fact]
    public void AShotCostsAmmoAndHurtsTheFishUntilItDiesIntoCoinsAndScore()
    {
        Play.Quiet();
        var fish = Play.Spawn(0);
        Play.Aim(fish.transform.position);
        // Two clicks with no wait between them fire one round: ammo goes from 8 to 7 and the
        // fish's health from 2 to 1.
        Play.Run("click", "click", "wait 0.1");
        Assert.Equal("7/8", Play.Text("AmmoTextHUD"));
        Assert.True(Play.Song("PistolShoot").isPlaying);
        Assert.Equal(1, fish.health);
        Assert.NotNull(GameObject.Find("Blood(Clone)"));
        Play.Run("wait 0.5");
        Assert.Null(GameObject.Find("Blood(Clone)"));
        // One health left of two gives a fill of 0.5, compared to two decimals.
        Assert.Equal(0.5f, fish.healthBarFill.GetComponent<UnityEngine.UI.Image>().fillAmount, 2);

        // Held down, the pistol fires once.
        Play.Aim(fish.transform.position);
        // The button is pressed, held for a second and released; ammo drops by just one round, and
        // that shot kills the fish.
        Play.Run("down", "wait 1", "up");
        Assert.Equal("6/8", Play.Text("AmmoTextHUD"));
        Assert.True(fish == null);
        Assert.Equal(10, Play.Stat.score);
        Assert.NotEmpty(Object.FindObjectsOfType<Drops>());
    }

    [Fact]
    public void AnEmptyGunOrRReloadsAndOnlyOwnedGunsAreChosen()
    {
        // Screen y 1000 maps to world y (1000 - 540) / 100 = 4.6, so the shots here aim at world
        // (0, 4.6).
        Play.Start("SampleScene", "wait 0.5", "mouse 960 1000");
        var reloadBar = Play.Find<GunSystems>("Gun").reloadBar;
        // Eight shots 0.3 s apart empty the eight-round magazine, and the empty gun starts
        // reloading by itself.
        for (int i = 0; i < 8; i++)
        {
            Play.Run("click", "wait 0.3");
        }
        Assert.Equal("0/8", Play.Text("AmmoTextHUD"));
        Assert.True(reloadBar.activeSelf);
        Play.Run("wait 1");
        Assert.Equal("8/8", Play.Text("AmmoTextHUD"));
        Assert.False(reloadBar.activeSelf);

        // One shot leaves 7/8, and R refills to 8/8 within the next 1.3 s.
        Play.Run("click", "wait 0.3", "key R", "wait 1.3");
        Assert.Equal("8/8", Play.Text("AmmoTextHUD"));

        // The assertions expect that none of these inputs moves the gun off index 0 and that the
        // click fires from it, taking 8 rounds to 7.
        Play.Run("key Alpha1", "scroll 1", "scroll -1", "key Alpha2", "click");
        Assert.Equal(0, Play.Find<GunSystems>("Gun").currentGunNum);
        Assert.Equal("7/8", Play.Text("AmmoTextHUD"));
        // Output holds everything written to the console since Play.Start, so this checks that the
        // whole run printed no exception text.
        Assert.DoesNotContain("Exception", Play.Output.ToString());
    }

    [Fact]
    public void CoinsRestOnTheirGroundAndComeToTheMouseAndHeartsFlyInUpToTheMaximum()
    {
        var stat = Play.Quiet();
        // Damage(true, 100) kills the fish at once, which leaves its drops on the field.
        Play.Spawn(0).Damage(true, 100);
        Play.Run("wait 5");
        var coins = Object.FindObjectsOfType<Drops>();
        // Each coin stops within a frame's fall of its ground, between -4.5 and -3.5.
        Assert.All(coins, c => Assert.InRange(c.transform.position.y, -4.6f, -3.5f));
        // Aim converts the coin's world position to screen pixels as x * 100 + 960 and y * 100 +
        // 540, so the cursor sits on the coin.
        Play.Aim(coins[0].transform.position);
        Play.Run("wait 0.5");
        Assert.True(coins[0] == null);
        // At least one coin is counted, and no more than the number of coins found.
        Assert.InRange(stat.coinCount, 1, coins.Length);
        Assert.Equal(stat.coinCount.ToString(), Play.Text("CoinTextHUD"));

        // Dropping to two hearts leaves room below the maximum of three; two kills of fish 1 then
        // refill only to 3.
        stat.ChangeHealth(-1);
        Play.Spawn(1).Damage(true, 100);
        Play.Spawn(1).Damage(true, 100);
        Play.Run("wait 4");
        Assert.Equal(3, stat.healthCount);
        Assert.Equal(3, FilledHearts(stat));
        // The refilled third slot is the one whose Animator received the CollectHeart trigger.
        Assert.Equal("CollectHeart", stat.hearts[2, 1].GetComponent<Animator>().trigger);
    }

    [Fact]
    public void FishThatGetAwayCostHeartsUntilTheGameIsOver()
    {
        var stat = Play.Quiet();
        var escaping = new[] { Play.Spawn(1), Play.Spawn(0), Play.Spawn(0) };
        foreach (var fish in escaping)
        {
            // x = -10.5 is past the left edge, so each fish counts as escaped within the next 0.1
            // s.
            fish.transform.position = new Vector3(-10.5f, 0);
            Play.Run("wait 0.1");
        }
        Assert.All(escaping, f => Assert.True(f == null));
        Assert.Equal(1, stat.healthCount);
        Assert.Equal(1, FilledHearts(stat));

        // An escape at x = 10.5 on the right side takes the last heart and ends the game.
        Play.Spawn(0).transform.position = new Vector3(10.5f, 0);
        Play.Run("wait 0.1");
        Assert.False(Play.Song("Day1Song").isPlaying);
        Assert.Equal("Score: 0", Play.Text("ScoreText"));
        Assert.Equal("Week 1, Monday", Play.Text("DayText"));
        Assert.Null(GameObject.Find("Gun"));
        Assert.Null(GameObject.Find("HUD"));

        Play.Run("press Menu", "wait 0.5");
        Assert.NotNull(Object.FindObjectOfType<MenuManager>());
        Assert.True(Play.Song("MenuMusic1").isPlaying);
    }

    [Fact]
    public void RoundEndCollectsTheDropsAndOpensTheShopWhereBuyingUpgradesTheNextDay()
    {
        Play.Start("SampleScene", "wait 0.1");
        Play.Spawn(0).Damage(true, 100);
        // Hunt kills each fish that has started, every 0.25 s, until the completion banner shows,
        // and then until the shop opens.
        Play.Hunt(() => Play.Text("RoundText") == "Week 1, Monday Complete");
        Play.Hunt(() => GameObject.Find("Shop") != null);
        Play.Run("wait 0.1");
        var stat = Play.Stat;
        Assert.Empty(Object.FindObjectsOfType<Drops>());
        Assert.True(stat.coinCount > 0);
        Assert.Equal(stat.coinCount.ToString(), Play.Text("CoinTextShop"));
        Assert.Contains(Play.Text("Speech"), new[] { "Welcome back, diver!", "Fresh stock today.", "Coins first, questions later." });
        Assert.Equal(3, Play.ItemNames().Distinct().Count());
        Assert.Null(GameObject.Find("Gun"));
        Assert.Null(GameObject.Find("HUD"));

        // With zero coins, buying is refused with a line of speech, and a reroll leaves the count
        // at 0.
        stat.ChangeCoin(-stat.coinCount);
        Play.Run("press Item1");
        Assert.Equal("Ehh.. You can't afford that", Play.Text("Speech"));
        Play.Run("press Reroll");
        Assert.Equal(0, stat.coinCount);

        // 1000 coins are enough for Buy's rerolls at 10 coins each, as well as the two purchases.
        stat.ChangeCoin(1000);
        Buy("Extended Mag");
        Buy("Extra Heart");
        // Extra Heart adds a fourth slot with its [3, 0] object active, but the slot is not
        // filled, so three hearts stay filled.
        Assert.Equal(4, stat.maxHealthCount);
        Assert.True(stat.hearts[3, 0].activeSelf);
        Assert.Equal(3, FilledHearts(stat));

        Play.Run("press Continue", "wait 0.5");
        Assert.Null(GameObject.Find("Shop"));
        Assert.Equal("Week 1, Tuesday", Play.Text("RoundText"));
        // The next day opens with a ten-round magazine, the result of Extended Mag.
        Assert.Equal("10/10", Play.Text("AmmoTextHUD"));
    }

    // Rerolls until the upgrade shows, then buys it at the price shown.
    static void Buy(string name)
    {
        var stat = Play.Stat;
        // Gives up after 100 rerolls. Each reroll must take exactly 10 coins.
        for (int i = 0; i < 100 && !Play.ItemNames().Contains(name); i++)
        {
            var coins = stat.coinCount;
            Play.Run("press Reroll", "wait 0.02");
            Assert.Equal(coins - 10, stat.coinCount);
        }
        // Button numbers start at 1, while array indices start at 0.
        var button = System.Array.IndexOf(Play.ItemNames(), name) + 1;
        // The count, item and price are read before the press, because the purchase may redraw the
        // display.
        var (before, item, cost) = (stat.coinCount, Play.Item(button).item, int.Parse(Play.Item(button).cost.text));
        Play.Run("press Item" + button);
        Assert.Equal(before - cost, stat.coinCount);
        Assert.Equal(1, item.purchaseCount);
    }

    [Fact]
    public void APriceRisesByItsMultiplierForEachPurchase()
    {
        var shop = Play.ToShop();
        var item = shop.commonShopItems.First(i => i.scriptableObject.upgradeName == "Quick Trigger");
        // Sets the count to one earlier purchase, and RefreshShop then shows the price for the
        // next one.
        item.purchaseCount = 1;
        Play.Item(1).RefreshShop(item, true);
        // 15 x (0.3 x 1 + 1) = 19.5, cut to 19.
        Assert.Equal("19", Play.Item(1).cost.text);
    }

    [Fact]
    public void AnItemBoughtToItsLimitIsNeverDrawnAgainAndEmptyPoolsShowTheBlankItem()
    {
        var shop = Play.ToShop();
        Play.Stat.ChangeCoin(1000);
        // A rare chance of 100 draws from the rare pool, and the test expects Golden Pistol in the
        // first slot.
        shop.rarePercent = 100;
        shop.ChangeShopItems();
        Assert.Equal("Golden Pistol", Play.Item(1).upgradeName.text);
        Play.Run("press Item1");
        Assert.Contains("Make rare gun things", Play.Output.ToString());
        // Buying Golden Pistol reaches its limit, so the item leaves the rare pool and is not
        // shown again.
        Assert.Empty(shop.rareShopItems);
        Assert.DoesNotContain("Golden Pistol", Play.ItemNames());

        // With both pools empty, all three slots show the blank item; pressing one gives the
        // out-of-stock speech and costs nothing.
        shop.commonShopItems = new ShopItems[0];
        shop.ChangeShopItems();
        Assert.All(Play.ItemNames(), n => Assert.Equal("Sold Out", n));
        var coins = Play.Stat.coinCount;
        Play.Run("press Item2");
        Assert.Equal("Looks like i'm all out of that one!", Play.Text("Speech"));
        Assert.Equal(coins, Play.Stat.coinCount);
    }

    [Fact]
    public void AnUpgradeAddedAfterTheShopStartedIsOffered()
    {
        var shop = Play.ToShop();
        var crown = ScriptableObject.CreateInstance<ShopItemsSO>();
        crown.upgradeName = "Crown";
        // Crown is added to a shop that has already drawn its items; with rarePercent at 100 the
        // next draw still offers it.
        shop.AddUpgrades(crown, false);
        shop.rarePercent = 100;
        shop.ChangeShopItems();
        Assert.Contains("Crown", Play.ItemNames());
    }

    [Fact]
    public void SundayEndsWithTheBossAndWeekTwoFollows()
    {
        Play.ToShop();
        // Round 6 makes Continue start the seventh day of week 1, which is Sunday.
        Play.Stat.round = 6;
        Play.Run("press Continue", "wait 0.1");
        Assert.Equal("Week 1, Sunday", Play.Text("RoundText"));
        Play.Hunt(() => Object.FindObjectOfType<Boss>() != null);
        Play.Run("wait 0.2");
        Assert.Contains("Boom", Play.Output.ToString());

        var boss = Object.FindObjectOfType<Boss>();
        Play.Aim(boss.transform.position);
        // Five shots 0.3 s apart bring the boss's health to 0, and the console shows "4" followed
        // by "Pow".
        for (int i = 0; i < 5; i++)
        {
            Play.Run("click", "wait 0.3");
        }
        Assert.Equal(0, boss.health);
        Assert.Contains("4\nPow", Play.Output.ToString().Replace("\r", ""));
        // The dead boss is still present 1.5 s later and is gone by 2.1 s.
        Play.Run("wait 1.5");
        Assert.False(boss == null);
        Play.Run("wait 0.6");
        Assert.True(boss == null);

        Play.Hunt(() => GameObject.Find("Shop") != null);
        Play.Run("wait 0.1", "press Continue", "wait 0.1");
        Assert.Equal("Week 2, Monday", Play.Text("RoundText"));
    }

    [Fact]
    public void EscapePausesWithScoreAndDayAndResumesOrLeavesForTheMenu()
    {
        Play.Quiet();
        var fish = Play.Spawn(0).transform;
        // Escape opens the pause menu with the score and day, and the fish stands still for a full
        // second.
        Play.Run("key Escape");
        Assert.Equal("Score: 0", Play.Text("PauseScoreText"));
        Assert.Equal("Week 1, Monday", Play.Text("PauseRoundText"));
        var x = fish.position.x;
        Play.Run("wait 1");
        Assert.Equal(x, fish.position.x);

        // A second Escape closes the menu and the fish moves again.
        Play.Run("key Escape", "wait 0.1");
        Assert.Null(GameObject.Find("EscapeMenu"));
        Assert.NotEqual(x, fish.position.x);
        Play.Run("key Escape", "press Resume");
        Assert.Null(GameObject.Find("EscapeMenu"));
        Assert.Equal(1, Time.timeScale);

        // Leaving for the menu from the pause screen restores timeScale to 1.
        Play.Run("key Escape", "press Menu", "wait 0.1");
        Assert.NotNull(Object.FindObjectOfType<MenuManager>());
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void F3ShowsAndHidesTheFrameRate()
    {
        Play.Start("SampleScene", "wait 0.5", "key F3", "wait 0.1");
        // The text reads "FPS: n", and n is parsed after the prefix is removed.
        Assert.InRange(int.Parse(Play.Text("FPS").Replace("FPS: ", "")), 58, 61);
        Play.Run("key F3");
        Assert.Null(GameObject.Find("FPS"));
    }
}
