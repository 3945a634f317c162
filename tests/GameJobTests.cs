/*
 * Drives the game through a player's own actions and checks what each one leaves behind. Each test
 * taps buttons found by their object names and lets game time pass, either with Wait or with the
 * number passed to Tap. It then asserts on the open panels, the text they show, Player.main's
 * counters, PlayerPrefs keys and what Logged captured. Most tests reach the map with ToMap and
 * enter a level with Play, and Restart is used to check what was saved. Some tests set
 * Application.platform to reach platform-only paths, and the paid marks for the store are undone
 * in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using IAP = VELMENEX.DevKit.PlayerSetting.IAP;

/// <summary>
/// One test for each thing the game offers a player, run from Launch as the host runs them.
/// </summary>
public class GameJobTests : GameTestBase
{
    [Fact]
    public void StartLoadsTablesStartsMusicAndSdkAndOpensTitle()
    {
        // The expected text has the "Java class.method(args)" form that AndroidJavaObject logs for
        // every call, so the SDK start-up is seen only through the log.
        string log = Logged(() => Launch());
        Assert.Contains("PolyBaseApi.initAbtConfigJson", log);
        // The image table must load in full, with 119 entries; the predicate accepts every entry.
        Assert.Equal(119, TemplateManager.GetTemplateData<ImageInfoData>().QueryAll(i => true).Length);
        Assert.NotNull(Player.main);
        Assert.True(MusicPlaying());
        // Eight products, one for each of the pack buttons that
        // ShopCreditsOnlyWhatBillingSaysIsPaid taps.
        Assert.Equal(8, IAP.Manager.GetProducts.Count);
        Assert.NotNull(Open<MainPanel>());
        Assert.NotNull(FindButton("OKBtn"));

        // With the stub's default WindowsPlayer platform the purchase component is the Amazon one;
        // after switching to IPhonePlayer it takes a second Launch before the Apple one is found.
        Assert.IsType<VELMENEX.SDK.AmazonIapV2.OPurchase>(VELMENEX.DevKit.TJDK.GetComponent<IAP.APurchase>());
        Application.platform = RuntimePlatform.IPhonePlayer;
        Launch();
        Assert.IsType<VELMENEX.SDK.ApplePurchase.OPurchase>(VELMENEX.DevKit.TJDK.GetComponent<IAP.APurchase>());
    }

    [Fact]
    public void TitleGoesToLevelMapBehindClouds()
    {
        Tap("OKBtn");
        Assert.NotNull(Open<LoadingPanel>());
        Assert.NotNull(Open<MainPanel>());
        Wait(0.5f);
        // After half a second the title panel is gone and the map sits under the loading clouds,
        // which clear after another half second.
        Assert.Null(UIManager.GetPanelScript<MainPanel>());
        Assert.NotNull(Open<LevelPanel>());
        Wait(0.5f);
        Assert.Null(UIManager.GetPanelScript<LoadingPanel>());
        bool parted = false;
        // The panel's own close is called from its open callback. parted turns true only when
        // ClosePanel's callback runs, which must happen within the one second waited.
        UIManager.CreatePanel<LoadingPanel>(true, (System.Action)(() => Open<LoadingPanel>().ClosePanel(() => parted = true)));
        Wait(1);
        Assert.True(parted);
        Assert.Null(UIManager.GetPanelScript<LoadingPanel>());

        // Launching again returns to the title. StartPanel is made by hand to check that StartGame
        // opens the map and removes the start panel.
        Launch();
        UIManager.CreatePanel<StartPanel>();
        Tap("StartGame");
        Assert.NotNull(Open<LevelPanel>());
        Assert.Null(UIManager.GetPanelScript<StartPanel>());
    }

    [Fact]
    public void LevelMapShowsLocksStarsCountersAndItsButtons()
    {
        // PICMaxLevel 3 unlocks levels up to 3, so L3 has a button and L4 has none.
        PlayerPrefs.SetInt("PICMaxLevel", 3);
        PlayerPrefs.SetInt("LevelStar2:0", 1);
        PlayerPrefs.SetInt("LevelStar2:2", 1);
        Player.main.Coin = 345;
        Player.main.Star = 12;
        ToMap();
        LevelPanel map = Open<LevelPanel>();
        Assert.True(FindButton("L3") != null && FindButton("L4") == null);
        Transform stars = FindButton("L2").transform.parent.Find("StarRoot");
        // Two LevelStar2 entries are set, for indexes 0 and 2, yet Star1 and Star2 light while
        // Star3 stays dark: the test expects the count of entries to show, not their indexes.
        Assert.Equal(new[] { true, true, false }, new[] { "Star1", "Star2", "Star3" }.Select(s => stars.Find(s).gameObject.activeSelf));
        // 445 is the 345 set above plus 100 gained in ToMap, the same amount the sign-in pays in
        // DailySignInOncePerDayDoubledByAnAd.
        Assert.Equal("445", TextOf(map, "CoinText"));
        Assert.Equal("12", TextOf(map, "StarText"));

        // Ten stars bring the guide's gold page, the gold button and the hand.
        Assert.True(Active(Open<GuidePanel>(), "Guide3"));
        Assert.True(Active(map, "Hand"));
        Tap("OpenGold", 0.5f);
        Assert.NotNull(Open<GoldRewardPanel>());
        Assert.False(Active(map, "Hand"));
        UIManager.HidePanel(Open<GoldRewardPanel>());

        Tap("AddCoinBtn", 0.5f);
        Assert.NotNull(Open<ShopPanel>());
        UIManager.HidePanel(Open<ShopPanel>());
        Tap("OpenSetting", 0.5f);
        Assert.NotNull(Open<SettingPanel>());
        UIManager.HidePanel(Open<SettingPanel>());

        // The first Scrollbar's value is noted and then moved to 1. GoTop must bring it back to
        // within three decimals and then hide itself.
        var scroll = map.GetComponentsInChildren<Scrollbar>()[0];
        float home = scroll.value;
        scroll.value = 1;
        Tap("GoTop", 0.5f);
        Assert.Equal(home, scroll.value, 3);
        Assert.False(Active(map, "GoTop"));
    }

    [Fact]
    public void PlayLevelOneToTheEnd()
    {
        ToMap();
        int coins = Player.main.Coin;
        GamePanel game = Play(1);
        Assert.Equal("LEVEL 1", TextOf(game, "LevelText"));
        // Entering level 1 saves its layout under LevelConfig1 at once; a second later the layout
        // for level 2 is saved under LevelConfig2.
        Assert.True(PlayerPrefs.HasKey("LevelConfig1"));
        Wait(1);
        Assert.True(PlayerPrefs.HasKey("LevelConfig2"));
        List<string> words = MainAnswers(game).ToList();
        // The first of the remaining words is selected when the level opens.
        Assert.Equal(words[0], game.lastSelectedstring);

        string word = words[1];
        List<Letter> cells = Cells(game, word);
        // A cell with no secondWord belongs to one word only, so pressing it selects that word and
        // no other.
        Press(cells.First(c => c.secondWord == null));
        Assert.Equal(word, game.lastSelectedstring);
        List<Letter> empty = cells.Where(c => string.IsNullOrEmpty(c.inputAnswer)).ToList();
        // Every empty cell but the last gets its correct letter, which leaves one gap for the
        // wrong-letter check.
        foreach (Letter cell in empty.Take(empty.Count - 1))
        {
            TapLetter(game, cell.currectletter);
        }
        // A pool letter that is not in the word. Pressing it must leave the last gap empty and
        // must not add it to onAnswerLetter.
        InputLetter wrong = Pool(game).First(l => !word.Contains(l.answer));
        Press(wrong);
        Assert.Null(empty.Last().inputLetter);
        Assert.DoesNotContain(wrong, game.onAnswerLetter);
        Assert.Contains(word, MainAnswers(game));
        // The correct last letter completes the word: it leaves MainAnswers, every cell holds its
        // correct letter and the selection moves to another word.
        TapLetter(game, empty.Last().currectletter);
        Assert.DoesNotContain(word, MainAnswers(game));
        Assert.All(cells, c => Assert.Equal(c.currectletter, c.inputAnswer));
        Assert.NotEqual(word, game.lastSelectedstring);

        SolveAll(game);
        // Solving level 1 pays 20 coins and three stars and unlocks level 2. Btn_ReSpin then pays
        // another 20, for coins + 40.
        Assert.Equal(coins + 20, Player.main.Coin);
        Assert.Equal(3, Player.main.Star);
        Assert.Equal("3/3", TextOf(game, "StarText"));
        Assert.Equal(2, Player.main.MaxLevel);
        Tap("Btn_ReSpin", 0.5f);
        Assert.Equal(coins + 40, Player.main.Coin);
        Tap("CompleteBtn", 0.5f);
        LevelPanel map = Open<LevelPanel>();
        Assert.Null(UIManager.GetPanelScript<GamePanel>());
        Assert.NotNull(FindButton("L2"));
        // The map's star counter starts at 0 and reaches the 3 earned only as time passes, within
        // three seconds.
        Assert.Equal("0", TextOf(map, "StarText"));
        Wait(3);
        Assert.Equal("3", TextOf(map, "StarText"));
    }

    [Fact]
    public void HintsCostCoinsAndFirstBuildGivesFreeOnes()
    {
        ToMap();
        GamePanel game = Play(1);
        // The first build of a level stores Tip1 and fills some cells in advance. Grouped by
        // firstword, no word gets more than its length minus two, so a five-letter word shows at
        // most three.
        Assert.True(PlayerPrefs.HasKey("Tip1"));
        var hinted = EngineLoop.AllObjects.SelectMany(go => go.GetComponents<Letter>())
            .Where(l => !string.IsNullOrEmpty(l.inputAnswer)).ToList();
        Assert.NotEmpty(hinted);
        Assert.All(hinted.GroupBy(l => l.firstword), g => Assert.True(g.Count() <= g.Key.Length - 2));

        Player.main.Coin = 300;
        string word = game.lastSelectedstring;
        int shown = Cells(game, word).Count(c => !string.IsNullOrEmpty(c.inputAnswer));
        int pool = Pool(game).Count;
        Tap("TipBtn", 0.5f);
        Tap("NextTip", 0.5f);
        // From 300 coins, NextTip costs 120 and leaves 180. It reveals one more cell of the
        // selected word and takes one letter out of the pool.
        Assert.Equal(180, Player.main.Coin);
        Assert.Equal(shown + 1, Cells(game, word).Count(c => !string.IsNullOrEmpty(c.inputAnswer)));
        Assert.Equal(pool - 1, Pool(game).Count);

        Tap("TipBtn", 0.5f);
        Tap("RemoveTip", 0.5f);
        // RemoveTip costs 150 and leaves 30. Afterwards every letter left in the pool belongs to
        // the selected word.
        Assert.Equal(30, Player.main.Coin);
        Assert.All(Pool(game), l => Assert.Contains(l.answer, word));
    }

    [Fact]
    public void PaidSkipOnTheNewestLevel()
    {
        ToMap();
        GamePanel game = Play(1);
        Player.main.Coin = 250;
        // A cell of the selected word is pressed before SkipBtn. On the newest level no FreeSkip
        // is offered, and SureSkip takes 200 of the 250 coins, raises MaxLevel to 2 and returns to
        // the map.
        Press(Cells(game, game.lastSelectedstring)[0]);
        Tap("SkipBtn", 0.5f);
        Assert.Null(FindButton("FreeSkip"));
        Tap("SureSkip", 1.5f);
        Assert.Equal(50, Player.main.Coin);
        Assert.Equal(2, Player.main.MaxLevel);
        Assert.NotNull(Open<LevelPanel>());
        Assert.NotNull(FindButton("L2"));
    }

    [Fact]
    public void OtherDifficultyAndEnlargedPicture()
    {
        ToMap();
        GamePanel game = Play(1);
        string image = Field<string>(game, "imageID");
        // Difficulties 1 to 4 give 5, 8, 6 and 7 words. The picture stays the same, and after each
        // change the saved layout for level 1 matches the words on screen.
        int[] counts = { 5, 8, 6, 7 };
        for (int d = 1; d <= 4; d++)
        {
            Tap("difficulty" + d, 1);
            Assert.Equal(counts[d - 1], MainAnswers(game).Count);
            Assert.Equal(image, Field<string>(game, "imageID"));
            Assert.Equal(SavedWords(1), MainAnswers(game));
        }

        Tap("EnLarge", 0.5f);
        Assert.True(Active(game, "EnlargeRoot"));
        Assert.False(Active(game, "ImageMask"));
        Tap("CloseEnlarge", 0.7f);
        Assert.False(Active(game, "EnlargeRoot"));
        Assert.True(Active(game, "ImageMask"));
    }

    [Fact]
    public void AdRewardsOnDesktop()
    {
        ToMap();
        GamePanel game = Play(1);
        int coins = Player.main.Coin;
        Tap("ADTipBtn", 0.5f);
        // The hint video offers 60 coins. Two seconds after Watch they are credited and the offer
        // panel has closed.
        Assert.Contains("60", TextOf(Open<ADTipPanel>(), "Text"));
        Tap("Watch", 2);
        Assert.Equal(coins + 60, Player.main.Coin);
        Assert.Null(UIManager.GetPanelScript<ADTipPanel>());
        Tap("OKBtn", 0.5f);

        // With the day's video count at 10, the hint button shows the limit message instead of an
        // offer.
        PlayerPrefs.SetInt("freeCoin_videocount", 10);
        Tap("ADTipBtn", 0.5f);
        Assert.Equal("No More ads Today!", TextOf(Open<TipPanel>(), "Text"));
        UIManager.HidePanel(Open<TipPanel>());

        // Leaving the shop without buying offers the download video; the store's free coins pay.
        Tap("AddCoinBtn", 0.5f);
        Tap("Close", 0.5f);
        // The offer made on leaving the shop names 120. Cancel declines it, and the shop's btnfree
        // video then pays 60.
        Assert.Contains("120", TextOf(Open<ADTipPanel>(), "Text"));
        Tap("Cancel", 0.5f);
        coins = Player.main.Coin;
        Tap("AddCoinBtn", 0.5f);
        Tap("btnfree", 0.5f);
        Tap("Watch", 2);
        Assert.Equal(coins + 60, Player.main.Coin);
    }

    [Fact]
    public void InterstitialsOnLevelClearAndExitAndWakeUp()
    {
        ToMap();
        GamePanel game = Play(1);
        // Interstitials show in the log by placement: levelClear_int when the level is solved,
        // exit_int when the win screen is left with CancelReSpin.
        Assert.Contains("TJGA T0O levelClear_int", Logged(() => SolveAll(game)));
        Assert.Contains("TJGA T0O exit_int", Logged(() => Tap("CancelReSpin", 1.5f)));
        TJAvidly.ShowBanner(true, "banner", true);
        // The banner is shown first so that the hide call has one to hide; the hide is checked by
        // its logged Java call.
        Assert.Contains("PolyBaseApi.hideBannerAdAtTop", Logged(() => TJAvidly.ShowBanner(false)));

        Application.platform = RuntimePlatform.Android;
        Launch();
        // After an Android launch exactly one object is named TJSDK. Its TJAppReceiver answers the
        // background message by asking for the wakeUp_int interstitial.
        var receiver = EngineLoop.AllObjects.Single(go => go.name == "TJSDK").GetComponents<TJAppReceiver>()[0];
        Assert.Contains("TJGA T0O wakeUp_int", Logged(() => receiver.TJAppReceiver_OnReceive("ApplicationDidEnterBackground")));
    }

    [Fact]
    public void ShopCreditsOnlyWhatBillingSaysIsPaid()
    {
        // ToMap(false) keeps coins at 0, and none of the eight packs pays anything while billing
        // reports nothing as paid.
        ToMap(false);
        Tap("AddCoinBtn", 0.5f);
        foreach (string pack in new[] { "gold240", "btngift", "gold720", "gold1320", "gold2880", "gold6240", "gold18000", "removeAD" })
        {
            Tap(pack, 0.5f);
        }
        Assert.Equal(0, Player.main.Coin);
        Assert.False(Player.Bo_NoAdv);

        // Marks coins240 and noads as paid. The finally block unmarks them whatever the assertions
        // do, so later tests see nothing paid.
        com.amazon.device.iap.cpt.AmazonIapV2Impl.MarkPaidForTest("coins240");
        com.amazon.device.iap.cpt.AmazonIapV2Impl.MarkPaidForTest("noads");
        try
        {
            Tap("gold240", 0.5f);
            Assert.Equal(240, Player.main.Coin);
            Tap("btnRestore", 0.5f);
            Assert.True(Player.Bo_NoAdv);
            Assert.Equal("Remove ads succes!", TextOf(Open<TipPanel>(), "Text"));
        }
        finally
        {
            com.amazon.device.iap.cpt.AmazonIapV2Impl.MarkPaidForTest("coins240", false);
            com.amazon.device.iap.cpt.AmazonIapV2Impl.MarkPaidForTest("noads", false);
        }
        // After a purchase, closing the shop opens no video offer, unlike the shop left without
        // buying in AdRewardsOnDesktop.
        Tap("Close", 0.5f);
        Assert.Null(UIManager.GetPanelScript<ShopPanel>());
        Assert.Null(UIManager.GetPanelScript<ADTipPanel>());
    }

    [Fact]
    public void SettingsSwitchSoundAndMusicAndLeaveAGame()
    {
        ToMap();
        Play(1);
        Tap("SettingBtn", 0.5f);
        SettingPanel settings = Open<SettingPanel>();
        // Switching both off shows SoundClose and MusicClose and stops the music. MusicButton is
        // then tapped twice more, so music ends off.
        Tap("SoundButton");
        Tap("MusicButton");
        Assert.True(Active(settings, "SoundClose") && Active(settings, "MusicClose"));
        Assert.False(MusicPlaying());
        Tap("MusicButton");
        Assert.True(MusicPlaying());
        Tap("MusicButton");

        // Link is tried with Android as the platform; the stub's OpenURL only logs the address.
        Application.platform = RuntimePlatform.Android;
        Assert.Contains("OpenURL https://", Logged(() => Tap("Link")));
        Tap("BackToLevel", 1.5f);
        Assert.NotNull(Open<LevelPanel>());
        Assert.Null(UIManager.GetPanelScript<GamePanel>());

        // After the restart both settings read 1 and music stays silent, so the switched-off state
        // was saved.
        Restart();
        Assert.Equal(1, Player.main.SoundOpen);
        Assert.Equal(1, Player.main.MusicOpen);
        Assert.False(MusicPlaying());
    }

    [Fact]
    public void DailySignInOncePerDayDoubledByAnAd()
    {
        // ToMap(false) leaves the sign-in panel open with Get showing. Open pays 100 and records
        // day 1, and Btn_ReSpin doubles the reward to 200.
        ToMap(false);
        SignInPanel sign = Open<SignInPanel>();
        Assert.True(Active(sign, "Get"));
        Tap("Open", 1);
        Assert.Equal(100, Player.main.Coin);
        Assert.Equal(1, Player.main.SignDay);
        Tap("Btn_ReSpin", 1);
        Assert.Equal(200, Player.main.Coin);
        Tap("CloseBtn", 0.5f);
        Assert.Null(UIManager.GetPanelScript<SignInPanel>());

        // On the same day a restart brings no sign-in panel, and SignDay stays 1.
        Restart();
        ToMap(false);
        Assert.Null(UIManager.GetPanelScript<SignInPanel>());
        Assert.Equal(1, Player.main.SignDay);
    }

    [Fact]
    public void GoldRewardStakesSpinsAndPays()
    {
        Player.main.Star = 15;
        ToMap();
        Player.main.Coin = 300;
        Tap("OpenGold", 0.5f);
        GoldRewardPanel gold = Open<GoldRewardPanel>();
        // A slider value of 0.2 sets the stake to 100, shown one digit each in Input1, Input2 and
        // Input3.
        gold.GetComponentsInChildren<Slider>()[0].value = 0.2f;
        Assert.Equal("100", TextOf(gold, "Input1") + TextOf(gold, "Input2") + TextOf(gold, "Input3"));
        // Btn_Spin takes 10 stars and the 100 staked, bringing 15 and 300 down to 5 and 200.
        Tap("Btn_Spin", 4);
        Assert.Equal(5, Player.main.Star);
        Assert.Equal(200, Player.main.Coin);
        // The re-spin costs no stars and can be used only once: its button is gone afterwards.
        Tap("Btn_ReSpin", 4);
        Assert.Equal(5, Player.main.Star);
        Assert.Null(FindButton("Btn_ReSpin"));
        // Each of TR1 to TR3 shows a rate after one leading character and may be wrapped in a red
        // colour tag. Their sum must equal TotleRate.
        float rate = new[] { "TR1", "TR2", "TR3" }.Sum(r => float.Parse(TextOf(gold, r).Replace("<color=red>", "").Replace("</color>", "").Substring(1)));
        Assert.Equal(rate, float.Parse(TextOf(gold, "TotleRate").Substring(1)), 3);
        // The payout is the 100 staked times TotleRate, cut to an int. A total rate of 1.5 would
        // pay 150 and leave 350 coins.
        int payout = (int)(100 * float.Parse(TextOf(gold, "TotleRate").Substring(1)));
        Assert.Equal(200 + payout, Player.main.Coin);
        Assert.Equal("+" + payout, TextOf(gold, "CoinGet"));
    }

    [Fact]
    public void PopUpsOpenAndClose()
    {
        UIManager.CreatePanel<TipPanel>(true, "Hello");
        Assert.Equal("Hello", TextOf(Open<TipPanel>(), "Text"));
        Tap("OKBtn", 0.5f);
        Assert.Null(UIManager.GetPanelScript<TipPanel>());

        // Argument 1 opens the guide on its Guide2 page.
        UIManager.CreatePanel<GuidePanel>(true, 1);
        Assert.True(Active(Open<GuidePanel>(), "Guide2"));
        Tap("OKBtn2", 0.5f);
        Assert.Null(UIManager.GetPanelScript<GuidePanel>());

        // The win panel is gone only after a second tap on BlackBG.
        UIManager.CreatePanel<WinPanel>(true, 2);
        Tap("BlackBG", 0.7f);
        Tap("BlackBG", 1.5f);
        Assert.Null(UIManager.GetPanelScript<WinPanel>());

        // A first Close right after opening leaves PrizePanel up; after another half second Close
        // removes it.
        UIManager.CreatePanel<PrizePanel>(true);
        Tap("Close", 0.5f);
        Assert.NotNull(Open<PrizePanel>());
        Wait(0.5f);
        Tap("Close", 1.5f);
        Assert.Null(UIManager.GetPanelScript<PrizePanel>());
    }

    [Fact]
    public void ProgressIsKeptBetweenRuns()
    {
        ToMap();
        GamePanel game = Play(1);
        Wait(1);
        // The level 2 layout made in the background during play is kept. After the restart,
        // Play(2) must use that same layout and its words.
        string next = PlayerPrefs.GetString("LevelConfig2");
        SolveAll(game);
        Tap("CancelReSpin", 1.5f);
        Tap("OpenSetting", 0.5f);
        Tap("SoundButton");

        Restart();
        ToMap();
        LevelPanel map = Open<LevelPanel>();
        // 120 coins: 100 from reaching the map plus 20 for level 1, with no doubling because
        // CancelReSpin was chosen.
        Assert.Equal("120", TextOf(map, "CoinText"));
        Assert.Equal("3", TextOf(map, "StarText"));
        Assert.True(FindButton("L1").transform.parent.Find("StarRoot").Find("Star3").gameObject.activeSelf);
        Assert.Equal(1, Player.main.SoundOpen);
        game = Play(2);
        Assert.Equal(next, PlayerPrefs.GetString("LevelConfig2"));
        Assert.Equal(SavedWords(2), MainAnswers(game));
    }
}
