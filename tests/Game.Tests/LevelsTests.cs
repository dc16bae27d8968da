/*
 * Plays levels through Game from seeded PlayerPrefs and a fixed profile. It checks the pre-level
 * view, boosters, the winning panel's steps, and the painting, rescue and bank vault events behind
 * them. Win starts a chosen level from the test field and wins it. Steps presses the panel's
 * continue button until its last step and returns the step lines in order, which most tests assert
 * on. Rule tests call the event singletons directly after Home to check milestones, caps, resets
 * and stored dates.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class LevelsTests
{
    /// <summary>
    /// Profile JSON seeded by every Home call. A test that needs other item counts passes its own
    /// PROFILE in prefs, as the best-score test does.
    /// </summary>
    const string Profile = "{\"items\":[500,5,5,0,3,0,3,3,0,0],\"scores\":[],\"lifeTimer\":0}";
    /// <summary>
    /// One day ahead, written with the invariant culture, so event end dates seeded with it keep
    /// the events running. The region test relies on that fixed form.
    /// </summary>
    static readonly string Tomorrow = DateTime.Now.AddDays(1).ToString(CultureInfo.InvariantCulture);
    /// <summary>
    /// The exact lines the winning panel prints as it enters each step. Steps keeps only these, in
    /// print order.
    /// </summary>
    static readonly string[] StepLines = { "Do Get Coin", "Do Painting", "Open Reward", "Do Cat Rescue", "Do Bank Vault", "Do Level Bonus", "Do Congrat", "Hide Winning Panel" };

    static Game Home(params object[] prefs) => Game.AtHome(new object[] { "INTRO_WATCHED", 1, "PROFILE", Profile }.Concat(prefs).ToArray());

    // Plays level n from the test level field and wins it with 10 moves left.
    static void Win(Game g, int n) => g.Run("type TestLevelInput " + n, "click TestLevel", "wait 1", "click StartLevel", "win 10");

    // Presses the panel's continue button each time a step has ended, up to `count` steps (all by default);
    // gives the steps in order and what the panel printed.
    static string[] Steps(Game g, string button, out string printed, int count = 10)
    {
        // Seven seconds let the first step finish before any press.
        printed = g.Run("wait 7");
        // Stops early once the panel has printed Hide Winning Panel, so count limits the presses
        // only for tests that stop partway.
        for (int i = 0; i < count && !printed.Contains("Hide Winning Panel"); i++) printed += g.Run("click " + button, "wait 7");
        string text = printed;
        // Lines are trimmed and matched exactly, so other output that mentions a step is ignored.
        return text.Split('\n').Select(l => l.Trim()).Where(StepLines.Contains).ToArray();
    }

    #region Jobs
    [Fact]
    public void NextLevelOpensTheLevelWhereExtraMovesAddFiveMovesAndAPickedBoosterCancels()
    {
        Game g = Home();
        // With no level in play, win and lose only print a message.
        Assert.Contains("No level in play.", g.Run("win 3"));
        string pre = g.Run("click Play", "wait 1", "show");
        Assert.Contains("[text] Canvas/PreLevelView/LevelNumber: 1", pre);
        Assert.Contains("[text] Canvas/PreLevelView/TargetPanelPreview/Counter/Count: 11", pre);
        // Picking a booster before the level marks it as picked without starting anything.
        Assert.Contains("Picked_extramoves: picked", g.Run("click BoosterButton_extramoves", "show"));
        Assert.Contains("No level in play.", g.Run("lose"));
        // The lose with no level in play burns no life.
        Assert.Equal(5, CurrentUser.main[ItemID.life]);
        // The level starts with 25 moves, and the picked extra moves raise that to 30 within two
        // seconds. One extra move is used from the stock, leaving 2.
        string level = g.Run("click StartLevel", "wait 2");
        Assert.Contains("[text] Canvas/LevelView/Moves: 25", level);
        Assert.Contains("[text] Canvas/LevelView/Moves: 30", level);
        Assert.Equal(2, CurrentUser.main[ItemID.extramoves]);
        // Choosing an in-level booster shows a cancel button, and cancelling removes it.
        Assert.Contains("[button] CancelBooster", g.Run("click BoosterButton_glove", "show"));
        Assert.DoesNotContain("[button] CancelBooster", g.Run("click CancelBooster", "wait 1", "show"));
        Assert.Empty(Runtime.Errors);
    }

    [Fact]
    public void AWinCountsTheCoinsPaintsOpensThePresentTopsUpTheVaultGivesTheBonusAndTheStar()
    {
        // At level 7 the painting and vault run. 1350 in the vault and 4 stars are the starting
        // values for the asserts below.
        Game g = Home("CURRENT_LEVEL", 7, "CURRENT_PAINTING_PROGRESS", 1, "CURRENT_BANKVAULT_AMOUNT", 1350, "Stars", 4);
        int starChange = 0;
        // The handler keeps the last value passed, and the star assert reads it as the change of
        // 1, from 4 to 5.
        C_Currency.Instance.OnStarChanged += c => starChange = c;
        Win(g, 5);
        // Winning level 5 still moves the home's level counter from 7 to 8.
        Assert.Contains("[text] Canvas/HomeView/TownUi/Play/Level: 8", g.Output);
        // There is no Cat Rescue step, since no rescue end date is seeded.
        Assert.Equal(new[] { "Do Get Coin", "Do Painting", "Open Reward", "Do Bank Vault", "Do Level Bonus", "Do Congrat", "Hide Winning Panel" },
            Steps(g, "WinContinue", out string printed));
        Assert.Contains("[text] Canvas/WinningPanel/Panel/LevelComplete/Title: Level 5", printed);
        Assert.Contains("[text] Canvas/WinningPanel/Panel/LevelComplete/Coins: 60", printed);
        Assert.Contains("Tap to open present!", printed);
        // The vault goes from 1350 to its 1500 cap.
        Assert.Contains("[text] Canvas/WinningPanel/Panel/BankVaultStrip/Amount: 1500", printed);
        Assert.Contains("[text] Canvas/Coins: 960", printed);
        Assert.Contains("[text] Canvas/Stars: 5", printed);
        Assert.Equal(1, starChange);
        // Painting progress moves from 1 to 2.
        Assert.Equal(2, CatPainting.Instance.currentProgress);
        Assert.Empty(Runtime.Errors);
    }

    [Fact]
    public void TheRescueIntroOpensTheBoardWhereAWinTicksAndALossCrosses()
    {
        // The second cat, after the first was rescued.
        Game g = Home("CURRENT_LEVEL", 12, "CATRESCUE_ENDDATE", Tomorrow, "CURRENT_RESCUE_INDEX", 1);
        // The home view shows the rescue's progress before any rescue level is played.
        Assert.Contains("Progress: 0/10", g.Output);
        // The long waits cover the intro cut scene before and after its dialogue is skipped,
        // ending on the rescue's pre-level view.
        string intro = g.Run("click CatRescue", "wait 20", "click DialogueSkip", "wait 10", "show");
        Assert.Contains("[text] DialogueCanvas/DialogueBox/Sentence: Do you hear that? A cat is calling from the roof!", intro);
        Assert.Contains("[text] Canvas/PreLevelView/LevelNumber: 1", intro);
        Assert.Contains("[text] Canvas/PreLevelView/RescueBoard/Label1: 1", intro);
        g.Run("click StartLevel", "win 5");
        // A rescue win shows only the coin and rescue steps.
        Assert.Equal(new[] { "Do Get Coin", "Do Cat Rescue", "Hide Winning Panel" }, Steps(g, "RescueContinue", out string printed));
        Assert.Contains("[text] Canvas/RescueWinningPanel/Panel/LevelComplete/Title: Cat Rescue Level 1", g.Output);
        Assert.Contains("Progress: 1/10", printed);
        // After the win the board shows a tick in slot 1, and after the later loss it shows a
        // cross label in slot 1.
        Assert.Contains("[text] Canvas/PreLevelView/RescueBoard/Tick1: tick", g.Run("click CatRescue", "wait 1", "show"));
        g.Run("click StartLevel", "lose");
        Assert.Contains("[text] Canvas/PreLevelView/RescueBoard/Cross1: cross", g.Run("click CatRescue", "wait 1", "show"));
        Assert.Empty(Runtime.Errors);
    }

    [Fact]
    public void TheTwelfthPaintingWinGivesTheLargePresentThenTheEndCutSceneAndTheNextPortrait()
    {
        // Painting progress is 11, so this win is the twelfth, which is the last milestone.
        Game g = Home("CURRENT_LEVEL", 7, "CURRENT_PAINTING_PROGRESS", 11);
        Win(g, 7);
        // There is no level bonus step for level 7, matching the theory row below.
        Assert.Equal(new[] { "Do Get Coin", "Do Painting", "Open Reward", "Do Bank Vault", "Do Congrat", "Hide Winning Panel" },
            Steps(g, "WinContinue", out string printed));
        Assert.Contains("[text] Canvas/Coins: 1060", printed);
        // The painting's end cut scene flag is set, and the painting moves to its second portrait,
        // at index 1.
        Assert.Equal(1, PlayerPrefs.GetInt("EVENTEND_PAINTCAT#0"));
        Assert.Equal(1, CatPainting.Instance.potraitIndex);
        Assert.Equal("portrait 2", CatPainting.Instance.GetCurrentPotrait().name);
        // The next portrait starts when the home shows again; its first win shows none of the last one's ticks.
        g.Run("wait 10", "click Play", "wait 1", "click CloseLevel", "wait 1");
        Win(g, 8);
        g.Run("wait 7");
        Assert.True(Runtime.AllObjects().First(o => o.name == "PaintingEasel").activeSelf);
        // No tick under the easel stays active from the previous portrait.
        Assert.DoesNotContain(Runtime.AllObjects(), o => o.name.StartsWith("Tick") && o.transform.parent.name == "PaintingEasel" && o.activeSelf);
        Assert.Empty(Runtime.Errors);
    }

    [Fact]
    public void TheFullVaultShowsItsDealAndBuyingItEmptiesTheVault()
    {
        // 1500 is the vault's full amount, so the deal shows at once.
        Game g = Home("CURRENT_LEVEL", 7, "CURRENT_BANKVAULT_AMOUNT", 1500, "BANKVAULT_ENDDATE", Tomorrow);
        string home = g.Run("show");
        Assert.Contains("[text] Canvas/HomeView/BankVaultEvent/BankVault/VaultFull: Full!", home);
        Assert.Contains("[text] Canvas/HomeView/BankVaultEvent/BankVault/VaultFull/VaultDeal: Deal!", home);
        g.Run("click BankVault");
        // Makes the next purchase succeed without a store.
        UnityPurchasing.PayNextPurchaseForTest();
        g.Run("click neko3_vaultoffer", "wait 3");
        Assert.Equal(0, BankVault.Instance.currentAmount);
        // Buying the offer empties the vault and leaves 12500 coins.
        Assert.Equal(12500, CurrentUser.main[ItemID.coin]);
        Assert.Empty(Runtime.Errors);
    }
    #endregion

    #region Rules
    [Fact]
    public void PastTheLastLevelNextLevelTellsMaxLevelReached()
    {
        // Level 31 is past the last level, so Play opens the info panel instead of a pre-level
        // view.
        Assert.Contains("InfoTitle: Max Level Reached", Home("CURRENT_LEVEL", 31).Run("click Play"));
    }

    [Fact]
    public void ThePreLevelViewShowsTheStarsOfTheBestScore()
    {
        // A best score of 2200 on level 1 earns two stars, not three.
        string pre = Home("PROFILE", "{\"items\":[0,5,5,0,0,0,0,0,0,0],\"scores\":[{\"level\":1,\"score\":2200}]}").Run("click Play", "wait 1", "show");
        Assert.Contains("[image] Canvas/PreLevelView/Star2: star", pre);
        Assert.DoesNotContain("Star3", pre);
    }

    /// <summary>
    /// Each row gives the current level, painting progress, the level won and the expected steps.
    /// Current level 2 runs neither event, 4 adds the vault, and 7 adds the painting. Level 3 gives
    /// a bonus, but levels 2 and 7 do not.
    /// </summary>
    [Theory]
    [InlineData(2, 0, 1, "Do Get Coin,Do Level Bonus,Do Congrat")]
    [InlineData(2, 0, 2, "Do Get Coin,Do Congrat")]
    [InlineData(4, 0, 3, "Do Get Coin,Do Bank Vault,Do Level Bonus,Do Congrat")]
    [InlineData(7, 2, 7, "Do Get Coin,Do Painting,Do Bank Vault,Do Congrat")]
    public void TheWinningPanelSkipsTheStepsOfEventsNotRunningAndLevelsWithoutBonus(int current, int painting, int level, string steps)
    {
        Game g = Home("CURRENT_LEVEL", current, "CURRENT_PAINTING_PROGRESS", painting);
        Win(g, level);
        Assert.Equal((steps + ",Hide Winning Panel").Split(','), Steps(g, "WinContinue", out _));
    }

    [Fact]
    public void LevelBonusRewardsShowTheirSpritesAndAmountsAndAreGranted()
    {
        Game g = Home("CURRENT_LEVEL", 2);
        Win(g, 5);
        // Two presses stop on the bonus step, so its reward slots are still on screen.
        Steps(g, "WinContinue", out _, 2);
        LevelBonusReward[] slots = UnityEngine.Object.FindObjectsOfType<LevelBonusReward>();
        Assert.Equal(new[] { "coinSprite", "yarnBallSprite", "extraMoveSprite" }, slots.Select(s => s.GetComponent<Image>().sprite.name));
        Assert.Equal(new[] { "300", "x1", "x1" }, slots.Select(s => s.GetComponentsInChildren<Text>().Single().text));
        // The rewards are already granted while shown: 860 coins, 4 fireworks and 4 extra moves.
        Assert.Equal(new[] { 860, 4, 4 }, new[] { ItemID.coin, ItemID.firework, ItemID.extramoves }.Select(i => CurrentUser.main[i]));
        RewardContent coin = new RewardContent { reward = ItemID.coin }, life = new RewardContent { reward = ItemID.life };
        // One sprite comes back per distinct reward, in first-seen order, so the repeated coin
        // appears once.
        Assert.Equal(new[] { "coinSprite", "heartSprite" }, DB_LevelReward.Instance.GetSpriteSetByReward(new[] { coin, life, coin }).Select(s => s.name));
    }

    [Fact]
    public void RescueTicksGivePresentsAtTwoSixAndTenAndTheThirdLossResets()
    {
        // Progress 5 lies between the 2 and 6 milestones, so one tick shows.
        Home("CURRENT_LEVEL", 12, "CATRESCUE_ENDDATE", Tomorrow, "CURRENT_RESCUE_PROGRESS", 5);
        CatRescue rescue = CatRescue.Instance;
        Assert.Equal(1, rescue.GetTickIndex());
        // Progress becomes 6.
        rescue.IncreaseProgress();
        // True only for the step from 5 to 6 with 1 as the last argument. With 2 there, or for the
        // step from 6 to 7, there is no present.
        Assert.True(rescue.IsGettingReward(5, 6, 1));
        Assert.False(rescue.IsGettingReward(5, 6, 2));
        Assert.False(rescue.IsGettingReward(6, 7, 1));
        // Two losses count up but keep progress at 6. The third resets both the loss count and the
        // saved progress to 0.
        rescue.BurnLife();
        rescue.BurnLife();
        Assert.Equal(new[] { 2, 6 }, new[] { rescue.loseCount, rescue.currentProgress });
        rescue.BurnLife();
        Assert.Equal(new[] { 0, 0 }, new[] { rescue.loseCount, PlayerPrefs.GetInt("CURRENT_RESCUE_PROGRESS") });
    }

    [Fact]
    public void TheTenthRescueWinPlaysTheEndCutSceneAndMovesToTheNextCat()
    {
        // Progress 9 with two presents claimed, on the second cat, whose intro is already watched,
        // so StartLevel goes straight to its rescue level.
        Game g = Home("CURRENT_LEVEL", 12, "CATRESCUE_ENDDATE", Tomorrow, "CURRENT_RESCUE_PROGRESS", 9, "CURRENT_RESCUE_PRESENT", 2,
            "CURRENT_RESCUE_INDEX", 1, "CATRESCUE_INTRO_WATCHED#1", 1, "CATRESCUE_NEXTDATE", Tomorrow);
        g.Run("click CatRescue", "wait 1", "click StartLevel", "win 5");
        // The tenth win adds the present step after the rescue step.
        Assert.Equal(new[] { "Do Get Coin", "Do Cat Rescue", "Open Reward", "Hide Winning Panel" }, Steps(g, "RescueContinue", out string printed));
        Assert.Contains("Tap to open present!", printed);
        Assert.Equal(1, PlayerPrefs.GetInt("EVENTEND_RESCUECAT#1"));
        // The rescue index moves to the next cat, and the claimed present count resets.
        Assert.Equal(2, PlayerPrefs.GetInt("CURRENT_RESCUE_INDEX"));
        Assert.Equal(0, PlayerPrefs.GetInt("CURRENT_RESCUE_PRESENT"));
        // Its end scene asks for the rescued cat's name.
        Assert.Contains("PromptTitle: Name The Cat", g.Run("click DialogueNext", "click DialogueNext"));
        // The typed name is used in the next sentence, and afterwards the home view no longer
        // offers the rescue button.
        Assert.Contains("Sentence: Welcome to the family, Pip!", g.Run("type CatName Pip", "click ConfirmName"));
        Assert.DoesNotContain("[button] CatRescue", g.Run("show"));
    }

    // Stored end dates still read after the device's region changes (here to one with the Buddhist calendar).
    [Fact]
    public void TheEventsKeepTheirRunsWhenTheDeviceRegionChanges()
    {
        Game g = Home("CURRENT_LEVEL", 12, "CATRESCUE_ENDDATE", Tomorrow,
            "CURRENT_RESCUE_PROGRESS", 4, "CURRENT_PAINTING_PROGRESS", 3, "CURRENT_BANKVAULT_AMOUNT", 1500, "BANKVAULT_ENDDATE", Tomorrow);
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The region changes after Home has loaded, so only the check made on returning home sees
        // it.
        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        try
        {
            // Opening and closing a level returns home, where the events are checked again under
            // the new region.
            string home = g.Run("click Play", "wait 1", "click CloseLevel", "wait 1", "show");
            Assert.Contains("Progress: 4/10", home);
            Assert.Contains("VaultDeal: Deal!", home);
            Assert.Equal(3, CatPainting.Instance.currentProgress);
            Assert.Empty(Runtime.Errors);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void PaintingMilestonesAreTwoSixAndTwelve()
    {
        Home("CURRENT_LEVEL", 7, "CURRENT_PAINTING_PROGRESS", 7);
        CatPainting painting = CatPainting.Instance;
        // Progress 7 is past the 2 and 6 milestones, so two ticks show.
        Assert.Equal(2, painting.GetTickIndex());
        // Each pair is the progress before and after a win. Only pairs that reach 2, 6 or 12 give
        // a present.
        Assert.Equal(new[] { true, false, true, true }, new[] { (1, 2), (2, 5), (5, 6), (11, 12) }.Select(p => painting.IsGettingReward(p.Item1, p.Item2)));
    }

    [Fact]
    public void TheVaultTopsUpToItsMaximumAndShowsTheFullHolderOnlyWhenFull()
    {
        Home("CURRENT_LEVEL", 7, "CURRENT_BANKVAULT_AMOUNT", 1350, "BANKVAULT_ENDDATE", Tomorrow);
        BankVault vault = BankVault.Instance;
        Assert.False(vault.IsFull());
        // 1350 tops up to 1500, and a second top-up stays at 1500.
        vault.TopUpBankVault();
        Assert.Equal(1500, PlayerPrefs.GetInt("CURRENT_BANKVAULT_AMOUNT"));
        vault.TopUpBankVault();
        Assert.Equal(1500, vault.currentAmount);
        // A full vault makes the event active and shows the VaultFull text.
        vault.CheckEvent();
        Assert.True(vault.isEventActive);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Text>(), t => t.name == "VaultFull");
        // Unlocking and checking again hides both the full and the deal texts.
        vault.UnlockBankVault();
        vault.CheckEvent();
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Text>(), t => t.name == "VaultFull" || t.name == "VaultDeal");
    }
    #endregion
}
