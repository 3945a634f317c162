/*
 * Checks the player record, rewards and in-game costs through the screens. The tests drive taps,
 * presses and restarts from the test base and assert on Player.main, PlayerPrefs and the open
 * panels. Several tests seed PlayerPrefs keys before ToMap or Restart so the game reads them on
 * load. They read keys back afterwards to see what was stored. Coins and stars are set on
 * Player.main directly to put a test just under a threshold, such as 119 coins for a hint.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The player's record: levels only open up, sign-in days, the sound flag.
/// </summary>
public class GamePlayerTests : GameTestBase
{
    [Fact]
    public void MaxLevelOnlyRises()
    {
        // A fresh record starts at level 1, and lowering it from 5 to 3 is ignored.
        Assert.Equal(1, Player.main.MaxLevel);
        Player.main.MaxLevel = 5;
        Player.main.MaxLevel = 3;
        Assert.Equal(5, Player.main.MaxLevel);
    }

    [Fact]
    public void SignInCountsDaysAndKnowsWhetherTodayIsSigned()
    {
        Assert.False(Player.main.CheckTodaySignInState());
        Assert.True(Player.main.CheckFirstDay());
        int seen = 0;
        // SignIn reports the new day count through its callback; the first sign-in gives 1.
        Player.main.SignIn(days => seen = days);
        Assert.Equal(1, seen);
        Assert.True(Player.main.CheckTodaySignInState());

        // After a restart, the signed day count and today's flag come back from storage.
        Restart();
        Assert.Equal(1, Player.main.SignDay);
        Assert.True(Player.main.CheckTodaySignInState());

        // Stored times are DateTime ticks written as strings. Backdating both the sign time and
        // the first-play time by a day makes today unsigned and no longer the first day, while the
        // count stays 1.
        string yesterday = DateTime.Now.AddDays(-1).Ticks.ToString();
        PlayerPrefs.SetString("lastSignTime", yesterday);
        PlayerPrefs.SetString("GameFirstTime", yesterday);
        Restart();
        Assert.False(Player.main.CheckTodaySignInState());
        Assert.False(Player.main.CheckFirstDay());
        Assert.Equal(1, Player.main.SignDay);
    }

    [Fact]
    public void SoundFlagSilencesEffects()
    {
        // With sound on, each effect played adds an AudioSource to the SoundControl object. With
        // SoundOpen at 1, no new source appears.
        int Sources() => SoundControl.Instance.gameObject.GetComponents<AudioSource>().Length;
        int before = Sources();
        SoundControl.Instance.PlaySound("open");
        Assert.Equal(before + 1, Sources());
        Player.main.SoundOpen = 1;
        SoundControl.Instance.PlaySound("open");
        Assert.Equal(before + 1, Sources());
    }
}

/// <summary>
/// Rewards: the ad gates, the sign-in table, the gold reward's stake and payout.
/// </summary>
public class GameRewardTests : GameTestBase
{
    /// <summary>
    /// The video's use count lives under its name plus "videocount". Nine uses while open pays 60
    /// coins and raises the count to 10. A closed video, or one already at ten uses, pays nothing
    /// and leaves the count as it was.
    /// </summary>
    [Theory]
    [InlineData(true, 9, 60)]
    [InlineData(false, 0, 0)]
    [InlineData(true, 10, 0)]
    public void RewardVideoPaysOnlyWhenOpenAndUnderMaxTimes(bool open, int used, int gain)
    {
        var abt = new RewardVideoAbt("test_video") { open = open };
        PlayerPrefs.SetInt("test_videocount", used);
        abt.CheckAndShow("test_video", Vector3.zero);
        Assert.Equal(gain, Player.main.Coin);
        Assert.Equal(used + (gain > 0 ? 1 : 0), PlayerPrefs.GetInt("test_videocount"));
        // In every case no further showing is allowed afterwards; the paying case has just reached
        // ten uses.
        Assert.False(abt.CheckTime());
    }

    /// <summary>
    /// Day rows are children named by day number. After 2 signed days, day 3 gives 10 stars and no
    /// coins; after 6, day 7 gives 500 coins and 20 stars.
    /// </summary>
    [Theory]
    [InlineData(2, 0, 10)]
    [InlineData(6, 500, 20)]
    public void SignInRewardFollowsTheDayAndTheAdDoublesIt(int signed, int coins, int stars)
    {
        PlayerPrefs.SetInt("SignDay", signed);
        PlayerPrefs.SetString("lastSignTime", DateTime.Now.AddDays(-1).Ticks.ToString());
        Restart();
        ToMap(false);
        SignInPanel panel = Open<SignInPanel>();
        Assert.True(panel.transform.Find((signed + 1).ToString()).Find("Get").gameObject.activeSelf);
        Assert.All(Enumerable.Range(1, signed), d => Assert.True(panel.transform.Find(d.ToString()).Find("HasGet").gameObject.activeSelf));
        Tap("Open", 1.5f);
        Assert.Equal((coins, stars), (Player.main.Coin, Player.main.Star));
        // Watching the ad after claiming doubles both amounts, and SignDay advances by one.
        Tap("Btn_ReSpin", 1.5f);
        Assert.Equal((2 * coins, 2 * stars), (Player.main.Coin, Player.main.Star));
        Assert.Equal(signed + 1, PlayerPrefs.GetInt("SignDay"));
    }

    GoldRewardPanel OpenGold(int coins, int stars)
    {
        PlayerPrefs.SetInt("Guide3", 1);
        Player.main.Star = stars;
        ToMap();
        Player.main.Coin = coins;
        Tap("OpenGold", 0.5f);
        return Open<GoldRewardPanel>();
    }

    [Fact]
    public void GoldRewardNeedsTenStars()
    {
        // With 4 stars the panel stays shut, and the tip names the 6 still missing out of 10.
        Assert.Null(OpenGold(300, 4));
        Assert.Equal("Need more 6 stars!", TextOf(Open<TipPanel>(), "Text"));
    }

    [Fact]
    public void StakeIsCappedByCoinsAndANoneStakeCannotSpin()
    {
        GoldRewardPanel gold = OpenGold(120, 10);
        Slider slider = gold.GetComponentsInChildren<Slider>()[0];
        // The slider spans a 500-coin stake, so 0.5 is pulled down to 120 / 500 = 0.24 when only
        // 120 coins are held. That stake is shown as the three digits 1, 2 and 0.
        slider.value = 0.5f;
        Assert.Equal(0.24f, slider.value, 3);
        Assert.Equal("120", TextOf(gold, "Input1") + TextOf(gold, "Input2") + TextOf(gold, "Input3"));
        Assert.NotNull(FindButton("Btn_Spin"));
        // A zero stake removes the spin button.
        slider.value = 0;
        Assert.Null(FindButton("Btn_Spin"));
    }

    [Fact]
    public void FullStakeLocksTheFirstReelAndPaysAtOnceWhenNoRetryIsLeft()
    {
        // Ten retry-video uses leave no respin, so the result is paid out at once.
        PlayerPrefs.SetInt("SpinRetry_videocount", 10);
        GoldRewardPanel gold = OpenGold(600, 10);
        // A full slider stakes 500 of the 600 coins and locks the first reel, which then shows
        // x1.0.
        gold.GetComponentsInChildren<Slider>()[0].value = 1;
        Assert.True(Active(gold, "LockImage"));
        Tap("Btn_Spin", 4);
        Assert.Equal("x1.0", TextOf(gold, "TR1"));
        Assert.Null(FindButton("Btn_ReSpin"));
        // TotleRate carries a one-character prefix before the number. The payout truncates 500
        // times the rate: a rate of 1.25 leaves 100 + 625 = 725 coins. All 10 stars are spent.
        float rate = float.Parse(TextOf(gold, "TotleRate").Substring(1));
        Assert.True(rate >= 1.19f);
        Assert.Equal(100 + (int)(500 * rate), Player.main.Coin);
        Assert.Equal(0, Player.main.Star);
    }
}

/// <summary>
/// What hints and skips cost.
/// </summary>
public class GamePlayRuleTests : GameTestBase
{
    [Fact]
    public void HintWithTooFewCoinsOpensTheShopAndTakesNothing()
    {
        ToMap();
        GamePanel game = Play(1);
        // 119 coins is short of a hint, so the shop opens, the coins stay, and no extra letter is
        // filled in the selected word.
        Player.main.Coin = 119;
        string word = game.lastSelectedstring;
        int shown = Cells(game, word).Count(c => !string.IsNullOrEmpty(c.inputAnswer));
        Tap("TipBtn", 0.5f);
        Tap("NextTip", 0.5f);
        Assert.NotNull(Open<ShopPanel>());
        Assert.Equal(119, Player.main.Coin);
        Assert.Equal(shown, Cells(game, word).Count(c => !string.IsNullOrEmpty(c.inputAnswer)));
    }

    [Fact]
    public void CrossingCellSwitchesWordAWordFilledByCrossingsIsSolvedAndABonusWordClearsNoLevel()
    {
        // The fields are offset, size, picture, bonus words split by ':', then each word with x,y
        // and a third value. CAT runs across from 0,0 and NOT down from 2,2, so NOT's third cell
        // is the T at 2,0 shared with CAT.
        PlayerPrefs.SetString("LevelConfig1", "1,1;3,3;apple;TREE:JUICE;CAT:0,0,0;NOT:2,2,1");
        PlayerPrefs.SetString("LevelConfig2", PlayerPrefs.GetString("LevelConfig1"));
        PlayerPrefs.SetString("Tip1", "1");
        ToMap();
        GamePanel game = Play(1);
        Player.main.Coin = 240;
        Assert.Equal("CAT", game.lastSelectedstring);
        var not = Cells(game, "NOT");
        // Pressing that crossing cell switches the selection from CAT to NOT.
        Press(not[2]);
        Assert.Equal("NOT", game.lastSelectedstring);
        // Two hints go into NOT. Solving CAT then supplies the shared T, completing NOT by
        // crossings, so no main answer is left.
        Tap("TipBtn", 0.5f);
        Tap("NextTip", 0.5f);
        Tap("TipBtn", 0.5f);
        Tap("NextTip", 0.5f);
        Press(Cells(game, "CAT")[0]);
        Assert.Equal("CAT", game.lastSelectedstring);
        SolveSelected(game);
        Assert.Empty(MainAnswers(game));
        Assert.All(not, c => Assert.Equal(c.currectletter, c.inputAnswer));
        // Starting from 240 coins, the two hints and the solve leave 20.
        Assert.Equal(20, Player.main.Coin);

        // Replayed: a bonus word solved while one main word is left is no level clear.
        Wait(2);
        Tap("CancelReSpin", 1.5f);
        // On replay, NOT is solved first, and then TREE, a bonus word from the fourth field.
        // Solving TREE must log no level clear while CAT is still unsolved.
        game = Play(1);
        Press(Cells(game, "NOT")[0]);
        SolveSelected(game);
        Press(Cells(game, "TREE")[0]);
        Assert.DoesNotContain("levelClear_int", Logged(() => SolveSelected(game)));
        Assert.Equal(new[] { "CAT" }, MainAnswers(game));
    }

    [Fact]
    public void SkipIsFreeOnAnOlderLevelAndPaidNeedsTheCoins()
    {
        // With PICMaxLevel at 3, level 1 is an older level. Only the free skip is offered; it
        // opens the level list and leaves the maximum at 3.
        PlayerPrefs.SetInt("PICMaxLevel", 3);
        ToMap();
        Player.main.Coin = 0;
        GamePanel game = Play(1);
        Press(Cells(game, game.lastSelectedstring)[0]);
        Tap("SkipBtn", 0.5f);
        Assert.Null(FindButton("SureSkip"));
        Tap("FreeSkip", 1.5f);
        Assert.NotNull(Open<LevelPanel>());
        Assert.Equal(3, Player.main.MaxLevel);

        Player.main.Coin = 199;
        // On level 3, the current maximum, only the paid skip is offered. 199 coins are too few,
        // so the shop opens over the game and neither coins nor level change.
        game = Play(3);
        Press(Cells(game, game.lastSelectedstring)[0]);
        Tap("SkipBtn", 0.5f);
        Assert.Null(FindButton("FreeSkip"));
        Tap("SureSkip", 1.5f);
        Assert.NotNull(Open<ShopPanel>());
        Assert.NotNull(Open<GamePanel>());
        Assert.Equal((199, 3), (Player.main.Coin, Player.main.MaxLevel));
    }
}
