using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopsTests
{
    // A saved profile with these coins and lives, the next life starting to refill now.
    static string Profile(int coins, int lives = 5)
    {
        CurrentUser user = new CurrentUser();
        user[ItemID.coin] = coins;
        user[ItemID.life] = lives;
        user.lifeTimer = DateTime.Now.Ticks;
        return JsonUtility.ToJson(user);
    }

    static Game Home(params object[] prefs) => Game.AtHome(new object[] { "INTRO_WATCHED", 1 }.Concat(prefs).ToArray());

    static bool Active(string path) => GameObject.Find(path) != null;

    static bool Flying() => Runtime.AllObjects().Any(o => o.name == "FlyingObject" && o.activeSelf);

    static string DaysAgo(int days) => DateTime.Today.AddDays(-days).ToString(System.Globalization.CultureInfo.InvariantCulture);

    [Fact]
    public void TodaysRewardIsGrantedFliesToTheCoinBarAndThePanelCloses()
    {
        Game g = Home("CURRENT_LEVEL", 2);
        Assert.Contains("[button] Claim", g.Run("wait 3", "show"));
        string claimed = g.Run("click Claim");
        Assert.Contains("[text] Canvas/Coins: 100", claimed);
        Assert.Contains("[text] Canvas/MainUI/Items/firework: 1", claimed);
        Assert.True(Flying());
        Assert.DoesNotContain("[button] Claim", g.Run("show"));
        g.Run("wait 4");
        Assert.False(Active("Canvas/DailyReward/Panel"));
        Assert.Equal(1, PlayerPrefs.GetInt("DAILYREWARD"));
        Assert.Equal(DaysAgo(0), PlayerPrefs.GetString("DAILYREWARDDATE"));
        Assert.Empty(Runtime.Errors);
    }

    // Level, days since the panel was last due, the saved streak day; the coins that claiming grants, the streak day saved.
    [Theory]
    [InlineData(2, 1, 3, 400, 4)]   // the next day goes on
    [InlineData(2, 3, 3, 100, 1)]   // a gap starts again at day one
    [InlineData(2, 1, 6, 1000, 0)]  // the seventh day wraps to the first
    [InlineData(2, 0, 3, 0, 3)]     // once a day: not again the same day
    [InlineData(1, 1, 3, 0, 3)]     // below the level it needs: not shown
    public void TheStreakGoesOnDailyRestartsAfterAGapAndWraps(int level, int daysAgo, int day, int coins, int next)
    {
        Game g = Home("CURRENT_LEVEL", level, "DAILYREWARD", day, "DAILYREWARDDATE", DaysAgo(daysAgo));
        g.Run("wait 3", "click Claim", "wait 4");
        Assert.Equal(coins, CurrentUser.main[ItemID.coin]);
        Assert.Equal(next, PlayerPrefs.GetInt("DAILYREWARD"));
        Assert.Equal(DaysAgo(level < 2 ? daysAgo : 0), PlayerPrefs.GetString("DAILYREWARDDATE"));
        Assert.False(Active("Canvas/DailyReward/Panel"));
    }

    // The shop offers a booster the player has none of: bought with coins enough, else the coin store opens over it.
    [Theory]
    [InlineData(500, 200, 3, false)]
    [InlineData(299, 299, 0, true)]
    public void TheItemShopSellsForCoinsOrOpensTheCoinStore(int coins, int left, int moves, bool coinsShort)
    {
        Game g = Home("PROFILE", Profile(coins));
        string offer = g.Run("click Play", "click BoosterButton_extramoves", "wait 1");
        Assert.Contains("[text] Canvas/ShopPanel/Panel/ItemPrice: 300", offer);
        Assert.Contains("[text] Canvas/ShopPanel/Panel/ItemAmount: x3", offer);
        g.Run("click Buy", "wait 1");
        Assert.Equal(left, CurrentUser.main[ItemID.coin]);
        Assert.Equal(moves, CurrentUser.main[ItemID.extramoves]);
        Assert.Equal(coinsShort, Active("Canvas/CoinStore"));
        Assert.Equal(coinsShort, Active("Canvas/ShopPanel/Panel"));
        Assert.Empty(Runtime.Errors);
    }

    // Hearts show the lives and the refill; a refill costs 900 coins, or opens the coin store when short; full lives get the notice.
    [Theory]
    [InlineData(1000, 2, 100, 5, "Life Remaining", false)]
    [InlineData(899, 2, 899, 2, "Life Remaining", true)]
    [InlineData(1000, 5, 1000, 5, "You Have Full Lives!", false)]
    public void TheLifeShopRefillsForCoins(int coins, int lives, int coinsLeft, int livesLeft, string title, bool coinsShort)
    {
        Game g = Home("PROFILE", Profile(coins, lives));
        // The heart after the last life fades in with the refill, which has just begun.
        Assert.Equal(Enumerable.Range(0, 5).Select(i => lives == 5 || i < lives ? 1f : 0f),
            Enumerable.Range(1, 5).Select(i => (float)Math.Round(GameObject.Find("Canvas/MainUI/Lives/Heart" + i).GetComponent<Image>().color.a, 2)));
        string shown = g.Run("click Lives", "wait 1", "show");
        Assert.Contains("[text] Canvas/LifeShopPanel/Panel/ItemTitle: " + title, shown);
        Assert.Equal(lives < 5, shown.Contains("[button] BuyLife"));
        g.Run("click BuyLife");
        // A heart flies for each life the refill adds.
        Assert.Equal(livesLeft - lives, Runtime.AllObjects().Count(o => o.name == "FlyingObject" && o.activeSelf));
        g.Run("wait 2");
        Assert.Equal(coinsLeft, CurrentUser.main[ItemID.coin]);
        Assert.Equal(livesLeft, CurrentUser.main[ItemID.life]);
        Assert.Equal(coinsShort, Active("Canvas/CoinStore"));
        Assert.Empty(Runtime.Errors);
    }

    [Fact]
    public void TheStoreShowsItsPricesAndRefusesAPurchaseGrantingNothing()
    {
        Game g = Home();
        string open = g.Run("click CoinStore");
        Assert.Contains("[text] Canvas/CoinStore/neko3_starterpack/Price: $1.99", open);
        Assert.Contains("[text] Canvas/CoinStore/neko3_110000coin/Price: $79.99", open);
        Assert.Contains("OnPurchaseFailed", g.Run("click neko3_starterpack", "wait 2"));
        Assert.Equal(0, CurrentUser.main[ItemID.coin]);
        Assert.Equal(0, CurrentUser.main[ItemID.firework]);
        Assert.False(Flying());
        Assert.True(Active("Canvas/CoinStore"));
        Assert.Empty(Runtime.Errors);
    }

    // Paid by the test's own call: the pack's items are granted and fly, and its panel closes; the vault's also empties the vault.
    [Theory]
    [InlineData("CoinStore", "neko3_starterpack", 1500, 1, 1500, "Canvas/CoinStore")]
    public void APaidPurchaseIsGranted(string open, string product, int coins, int firework, int vault, string panel)
    {
        Game g = Home("CURRENT_LEVEL", 4, "CURRENT_BANKVAULT_AMOUNT", 1500, "DAILYREWARDDATE", DaysAgo(0));
        g.Run("click " + open);
        UnityPurchasing.PayNextPurchaseForTest();
        g.Run("click " + product);
        Assert.Equal(coins, CurrentUser.main[ItemID.coin]);
        Assert.Equal(firework, CurrentUser.main[ItemID.firework]);
        Assert.True(Flying());
        g.Run("wait 2");
        Assert.Contains("[text] Canvas/Coins: " + coins, g.Output);
        Assert.False(Active(panel));
        Assert.Equal(vault, PlayerPrefs.GetInt("CURRENT_BANKVAULT_AMOUNT"));
        Assert.Empty(Runtime.Errors);
    }

    // A pack bought while the last pack's icons still fly, at home and in a level: each flight reports that all arrived.
    [Fact]
    public void APackBoughtWhileIconsStillFlyReportsItsArrival()
    {
        Game g = Home();
        int home = 0, field = 0;
        FlyingObjectPool.Instance.OnAllReach += () => home++;
        FieldFlyingObjectPool.Instance.OnAllReach += () => field++;
        void Buy(params string[] packs)
        {
            foreach (string pack in packs) { UnityPurchasing.PayNextPurchaseForTest(); g.Run("click " + pack); }
            g.Run("wait 2");
        }
        g.Run("click CoinStore");
        Buy("neko3_1000coin", "neko3_starterpack");
        g.Run("click Play", "wait 1", "click StartLevel", "click FieldStore");
        Buy("neko3_starterpack", "neko3_starterpack");
        Assert.Equal(new[] { 2, 2 }, new[] { home, field });
    }

    [Fact]
    public void InALevelAPaidPackFliesToTheFieldCoinBarAndTheFieldStoreCloses()
    {
        Game g = Home();
        g.Run("click Play", "wait 1", "click StartLevel", "click FieldStore");
        UnityPurchasing.PayNextPurchaseForTest();
        g.Run("click neko3_starterpack", "wait 2");
        Assert.Contains("[text] Canvas/FieldCoinBar/FieldCoins: 1500", g.Output);
        Assert.False(Active("Canvas/FieldCoinStore"));
        Assert.Empty(Runtime.Errors);
    }

    [Fact]
    public void ARewardedAdGrants400CoinsAndAnInterstitialShowsOnceLoaded()
    {
        Game g = Home();
        g.Run("click WatchAd", "wait 0.5");
        Assert.Equal(400, CurrentUser.main[ItemID.coin]);
        Assert.True(Flying());
        Assert.Contains("[text] Canvas/Coins: 400", g.Run("wait 2"));
        Assert.True(AdMobService.Instance.ShowInterstitialAd());
        Assert.False(AdMobService.Instance.ShowInterstitialAd());
        Assert.Empty(Runtime.Errors);
    }
}
