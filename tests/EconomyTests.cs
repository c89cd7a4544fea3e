// Economy jobs: crystals, gift points, offline earnings, rating prompt, settings, gold/gem exchange.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class EconomyTests : GameTest
{
    /// <summary>
    /// Scene path prefixes; Gold and Gem are the top bar counters, and Rate is the cloned rating
    /// prompt.
    /// </summary>
    const string Bar = "Canvas/operatePanel/bottomBar/", Crystal = "Canvas/operatePanel/crystalPanel/",
        Gift = "Canvas/operatePanel/giftPanel/", Away = "Canvas/outlinePanel/listBg/", Set = "Canvas/operatePanel/setPanel/Image/",
        Swap = "Canvas/topBar/switchPanel/Image/", Rate = "Canvas/ratePanel(Clone)", Gold = "Canvas/topBar/gold/Text", Gem = "Canvas/topBar/gem/Text";
    /// <summary>
    /// Crystal names in order; they are also the PlayerPrefs keys for each stock and, with _lv, for
    /// each level.
    /// </summary>
    static readonly string[] Crystals = { "power", "spirit", "reality", "soul", "time", "space" };

    /// <summary>
    /// Backdates the saved leave time by the given minutes, written with DateTime.ToString in the
    /// current culture, so the next start or resume sees that much time away.
    /// </summary>
    static void LeftAgo(double minutes) => PlayerPrefs.SetString("outlineTime", DateTime.Now.AddMinutes(-minutes).ToString());

    [Fact]
    public void CrystalUnlocksProducesAndUpgrades()
    {
        Start();
        // The first click unlocks the power crystal for 500 of the 1000 gold; the next upgrade
        // costs 532, that is 500 × 1.064.
        Restart(() => PlayerPrefs.SetString("gold", "1000"));
        Click(Bar + "goodsPanelBtn");
        Assert.Equal("解锁", Text(Crystal + "upBar/upBtn/Text"));
        Click(Crystal + "upBar/upBtn");
        Assert.Equal("500", Text(Gold));
        Assert.Equal("Lv.1", Text(Crystal + "upBar/lvText"));
        Assert.Equal("每3秒产出1个", Text(Crystal + "upBar/outputText"));
        Assert.Equal("532", Text(Crystal + "upBar/goldExpendText"));
        // At level 1 one crystal appears after 3 s and is saved at once, along with power_lv.
        Host.Wait(3);
        Assert.Equal("1", Text(Crystal + "goodsTotal/powerText"));
        Assert.Equal("1", PlayerPrefs.GetString("power"));
        Assert.Equal(1, PlayerPrefs.GetInt("power_lv"));
    }

    // Each crystal is paid for with the one before it; a second upgrade the payer cannot afford costs nothing.
    [Theory]
    [InlineData("spirit", "power", 5, "99,000", "1,064", "5")]
    [InlineData("reality", "spirit", 10, "97,000", "3,192", "10")]
    [InlineData("soul", "reality", 20, "92,000", "8,512", "21")]
    [InlineData("time", "soul", 40, "76,000", "25,536", "42")]
    [InlineData("space", "time", 70, "30,000", "74,480", "74")]
    public void CrystalUpgradePaysGoldAndThePreviousCrystal(string crystal, string payer, int cost, string goldLeft, string nextGold, string nextCost)
    {
        // Every crystal starts with cost in stock, so the first click pays gold plus the whole
        // payer stock. Gold paid down the rows is 1,000, 3,000, 8,000, 24,000 and 70,000. The next
        // gold is that × 1.064 (1000 → 1,064), and the next crystal cost is cost × 1.064 rounded
        // down (20 → 21.28 → 21, 70 → 74.48 → 74).
        Start();
        Restart(() =>
        {
            PlayerPrefs.SetString("gold", "100000");
            foreach (var c in Crystals) PlayerPrefs.SetString(c, cost.ToString());
        });
        Click(Bar + "goodsPanelBtn");
        // Selects the crystal the upgrade bar acts on.
        Click(Crystal + "goodsBar/" + crystal + "Btn");
        Click(Crystal + "upBar/upBtn");
        Click(Crystal + "upBar/upBtn");
        Assert.Equal(goldLeft, Text(Gold));
        Assert.Equal(nextGold, Text(Crystal + "upBar/goldExpendText"));
        Assert.Equal(nextCost, Text(Crystal + "upBar/goodsExpendText"));
        foreach (var c in Crystals)
        {
            // Totals that nothing changed still show the saved amounts.
            Assert.Equal(c == payer ? "0" : cost.ToString(), Text(Crystal + "goodsTotal/" + c + "Text"));
            Assert.Equal(c == payer ? "0" : cost.ToString(), PlayerPrefs.GetString(c));
        }
        // Only the paid click raised the level.
        Assert.Equal(1, PlayerPrefs.GetInt(crystal + "_lv"));
    }

    [Fact]
    public void GiftPointsRaiseAttackSpeedAndCrystalOutput()
    {
        Start();
        // 13 points: 11 for attack, 1 for speed and 1 for crystal output spend them all.
        Restart(() => PlayerPrefs.SetInt("gift", 13));
        Click(Bar + "giftPanelBtn");
        Assert.Equal("剩余天赋点：13", Text(Gift + "giftText"));
        for (int i = 0; i < 11; i++) Click(Gift + "atk/gift_0/addBtn");
        Assert.EndsWith("+11%", Text(Gift + "atk/gift_0/Text"));
        const string item = "Canvas/operatePanel/battleSoldier/content/soldierInfoItem(Clone)/";
        // 11% of the soldier's 10 attack is 1.1, shown as +1.
        Assert.Equal("(+1)", Text(item + "gainAtkText"));
        Click(Gift + "aspdBtn");
        Click(Gift + "aspd/gift_0/addBtn");
        // One speed point shows as -0.020 on the soldier row.
        Assert.Equal("(-0.020)", Text(item + "gainAspdText"));
        Click(Gift + "crystalBtn");
        Click(Gift + "crystal/gift_0/addBtn");
        Assert.EndsWith("+1", Text(Gift + "crystal/gift_0/Text"));
        Assert.Equal("剩余天赋点：0", Text(Gift + "giftText"));
        Assert.Equal(0, PlayerPrefs.GetInt("gift"));
        // Spent points move from gift to giftUse: 13 → 0 and 0 → 13.
        Assert.Equal(13, PlayerPrefs.GetInt("giftUse"));
        Click(Bar + "goodsPanelBtn");
        Assert.Equal("每3秒产出1个", Text(Crystal + "upBar/outputText"));
    }

    // Attack stops at 100%, speed at 2.000, crystal output once its gift level passes 100.
    [Fact]
    public void GiftsStopAtTheirCaps()
    {
        Start();
        Restart(() =>
        {
            // Each gift starts at or one step below its cap: attack 0.99, speed 1.98, crystal
            // level 100.
            PlayerPrefs.SetInt("gift", 10);
            PlayerPrefs.SetFloat("giftAtkPercent_0", 0.99f);
            PlayerPrefs.SetFloat("giftAspd_0", 1.98f);
            PlayerPrefs.SetInt("powerGiftLv", 100);
        });
        Click(Bar + "giftPanelBtn");
        foreach (var page in new[] { "atk", "aspd", "crystal" })
        {
            Click(Gift + page + "Btn");
            // The first click reaches or passes the cap; the second must give a non-empty
            // Host.Click result and spend nothing.
            Click(Gift + page + "/gift_0/addBtn");
            Assert.NotEqual("", Host.Click(Gift + page + "/gift_0/addBtn"));
        }
        Assert.EndsWith("+100%", Text(Gift + "atk/gift_0/Text"));
        Assert.EndsWith("-2.000", Text(Gift + "aspd/gift_0/Text"));
        Assert.Equal(101, PlayerPrefs.GetInt("powerGiftLv"));
        // 10 − 3 accepted clicks leaves 7 points.
        Assert.Equal(7, PlayerPrefs.GetInt("gift"));
    }

    [Fact]
    public void OfflineEarningsAfterTenMinutesOnStartAndResume()
    {
        Start();
        // 11 minutes away at power level 1, one crystal per 3 s: 11 × 60 / 3 = 220.
        Restart(() => { LeftAgo(11); PlayerPrefs.SetInt("power_lv", 1); });
        Assert.True(Active(Away + "adsBtn"));
        Assert.Equal("220", Text(Away + "power/Text"));
        Click(Away + "outlineListBtn");
        // The offline list row shows the same gold as the away panel.
        Assert.Equal(Text(Away + "gold/Text"), Text("Canvas/outlineListPanel/bg/view/content/outlineGrid(Clone)/damageText"));
        // The ad button pays the full 220 and closes the panel.
        Click(Away + "adsBtn");
        Assert.False(Active("Canvas/outlinePanel"));
        Assert.Equal("220", Text(Crystal + "goodsTotal/powerText"));
        Assert.Equal("220", PlayerPrefs.GetString("power"));

        // Resuming after another 11 minutes away shows the panel again; cancel pays 0.2 × 220 =
        // 44, so the stock reaches 220 + 44 = 264.
        Host.Pause();
        LeftAgo(11);
        Host.Resume();
        Assert.True(Active(Away + "cancelBtn"));
        Click(Away + "cancelBtn");
        Assert.Equal("264", PlayerPrefs.GetString("power"));
    }

    // Without an ad only cancel shows; cancel pays 0.2; time away counts for at most 8 hours.
    [Theory]
    [InlineData(true, 11, "220", "44")]
    [InlineData(false, 540, "9,600", "1920")]
    public void OfflineEarningsWithoutTheAdAndTheEightHourCap(bool noAd, int minutes, string shown, string paid)
    {
        Start();
        // Set before the restart so the away panel shows its title instead of the ad button.
        Ads.AdNetwork.NoneLoaded = noAd;
        Restart(() => { LeftAgo(minutes); PlayerPrefs.SetInt("power_lv", 1); });
        Assert.Equal(!noAd, Active(Away + "adsBtn"));
        Assert.Equal(noAd, Active("Canvas/outlinePanel/title"));
        // 540 minutes count as 480: 480 × 60 / 3 = 9,600 shown, and cancel saves 0.2 × 9600 = 1920
        // without commas.
        Assert.Equal(shown, Text(Away + "power/Text"));
        Click(Away + "cancelBtn");
        Assert.Equal(paid, PlayerPrefs.GetString("power"));
    }

    // Four or more stars open the store page; fewer only close; either way the prompt never comes back.
    [Theory]
    [InlineData("star_4", true)]
    [InlineData("star_2", false)]
    public void RatingPromptAtTenMinutes(string star, bool opensStore)
    {
        // The store link is checked in console output, so Console.Out is swapped for a
        // StringWriter and put back in finally, even when an assertion fails.
        var output = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(output);
        try
        {
            Start();
            // The prompt is absent at 599 s and up by 601 s.
            Host.Wait(599);
            Assert.Null(Host.Find(Rate));
            Host.Wait(2);
            Assert.Equal("喜欢这个游戏吗？给我们五星好评吧！", Text(Rate + "/Text"));
            Click(Rate + "/" + star);
            Click(Rate + "/rateBtn");
            // Waits out the prompt's close before checking that it is gone.
            Host.Wait(0.4f);
        }
        finally { Console.SetOut(stdout); }
        Assert.Equal(opensStore, output.ToString().Contains("OpenURL https://www.taptap.com/app/APP_ID"));
        Assert.Null(Host.Find(Rate));
        // rate is saved as 1 either way, and after a restart 601 s pass with no prompt.
        Assert.Equal(1, PlayerPrefs.GetInt("rate"));
        Restart();
        Host.Wait(601);
        Assert.Null(Host.Find(Rate));
    }

    [Fact]
    public void SettingsMusicPerformanceLanguageShareAndPanels()
    {
        Start();
        Click(Bar + "setPanelBtn");
        // Turning music off saves 0 and leaves the camera's source without a clip.
        Click(Set + "musicBtn");
        Assert.Equal(0, PlayerPrefs.GetInt("music"));
        Assert.Null(Manager.instace._audio.clip);
        Click(Set + "memoryBtn");
        // memory set to 1 turns on Manager.memoryUp.
        Assert.Equal(1, PlayerPrefs.GetInt("memory"));
        Assert.True(Manager.instace.memoryUp);
        Click(Set + "languageBtn");
        Assert.Equal("English", PlayerPrefs.GetString("language"));
        // Switching to English relabels the set panel at once.
        Assert.Equal("Music", Text(Set + "musicBtn/Text"));
        Click(Set + "bossBtn");
        Assert.True(Active("Canvas/bossResistancePanel"));
        Click(Set + "outlineListBtn");
        Assert.True(Active("Canvas/outlineListPanel"));
        Click(Set + "shareBtn");
        // Sharing pays after about 5 s: 5 gems and gold between 10,000 and 11,000, a range that
        // leaves room for battle gold earned during the wait; the reward label hides and share is
        // saved as 1.
        Host.Wait(5.1f);
        Assert.Equal("5", Text(Gem));
        Assert.InRange(Manager.instace.Gold, 10000, 11000);
        Assert.False(Active(Set + "shareBtn/reward_0_Text"));
        Assert.Equal(1, PlayerPrefs.GetInt("share"));
    }

    [Fact]
    public void GoldGemExchange()
    {
        Start();
        Restart(() => PlayerPrefs.SetString("gold", "25000"));
        Click("Canvas/topBar/switchBtn");
        // 10000 gold buys one gem.
        Assert.Equal("10000 :1", Text(Swap + "ratioText_0"));
        // From 25,000 only two of three buys go through (25,000 → 15,000 → 5,000, 2 gems); the
        // third needs 10,000.
        for (int i = 0; i < 3; i++) Click(Swap + "switchBtn_0");
        Assert.Equal("5,000", Text(Gold));
        Assert.Equal("2", Text(Gem));
        // Selling both gems back restores 25,000; the third sale finds no gem and changes nothing.
        for (int i = 0; i < 3; i++) Click(Swap + "switchBtn_1");
        Assert.Equal("25,000", Text(Gold));
        Assert.Equal("0", Text(Gem));
        Click(Swap + "closeBtn");
        // The panel hides after its 0.4 s close.
        Host.Wait(0.4f);
        Assert.False(Active("Canvas/topBar/switchPanel"));
    }
}
