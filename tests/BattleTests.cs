/*
 * Plays the battle loop end to end through the GameTest helpers. Each test starts the game, and
 * often restarts it with an action that seeds PlayerPrefs first. It then advances time or clicks
 * scene paths, and checks the shown texts, the saved PlayerPrefs and Manager state. Key names and
 * string-or-int storage here must match what the game writes, because saved values are read back.
 * Boss hp and gold are strings since they outgrow int, as the 310,000,000,000 hp case shows.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    /// <summary>
    /// Soldier0 is the first cloned soldier row under battleSoldier/content.
    /// </summary>
    const string Bar = "Canvas/operatePanel/bottomBar/", Op = "Canvas/operatePanel/", Soldier0 = Op + "battleSoldier/content/soldierInfoItem(Clone)";

    /// <summary>
    /// Makes id the current boss and stores its remaining hp under boss_&lt;id&gt;, as a string so
    /// values past int range fit.
    /// </summary>
    static void SetBoss(int id, string hp)
    {
        PlayerPrefs.SetString("boss", id.ToString());
        PlayerPrefs.SetString("boss_" + id, hp);
    }

    [Fact]
    public void SplashOpensTheGameAfterTwoSeconds()
    {
        // The splash still shows logo_0 at 2.3 s; by 2.8 s the main scene has replaced it, and
        // boss 0 shows its full 1000 hp with a thousands comma.
        Start("logo");
        Host.Wait(2.3f);
        Assert.True(Active("Canvas/logo_0"));
        Assert.Null(Host.Find("Canvas/bg"));
        Host.Wait(0.5f);
        Assert.Null(Host.Find("Canvas/logo_0"));
        Assert.Equal("1,000", Text("Canvas/bg/hpText"));
    }

    [Fact]
    public void FirstLaunchWritesDefaultsAndShowsOneSoldier()
    {
        // Empty PlayerPrefs make the game write these defaults: no gold, gems or boss progress,
        // boss 0 at 1000 hp, the first soldier owned, music on and Chinese text.
        Start();
        Assert.Equal(("0", "0", "0", "1000"), (PlayerPrefs.GetString("gold"), PlayerPrefs.GetString("gem"), PlayerPrefs.GetString("boss"), PlayerPrefs.GetString("boss_0")));
        Assert.Equal((1, 1, 0, 0), (PlayerPrefs.GetInt("soldier_0"), PlayerPrefs.GetInt("music"), PlayerPrefs.GetInt("transmigration"), PlayerPrefs.GetInt("gift")));
        Assert.Equal("Chinese", PlayerPrefs.GetString("language"));
        Assert.Equal(("0", "0"), (Text("Canvas/topBar/gold/Text"), Text("Canvas/topBar/gem/Text")));
        Assert.Equal(1, Host.Find(Op + "battleSoldier/content").transform.childCount);
        Assert.Equal(("见习剑士", "等级：1", "攻击：10"), (Text(Soldier0 + "/name"), Text(Soldier0 + "/lv"), Text(Soldier0 + "/atk")));
    }

    [Fact]
    public void SoldiersHitTheBossAndEveryPointPaysGold()
    {
        Start();
        // In 5.5 s of auto attacks boss 0 loses 50 hp and 50 gold is paid, so gold rises one for
        // one with damage; with attack 10 that is five hits.
        Host.Wait(5.5f);
        Assert.Equal("950", Text("Canvas/bg/hpText"));
        Assert.Equal("50", Text("Canvas/topBar/gold/Text"));
        Manager.instace.soldierInfoItemList[0].SkillTempCritProb = 100; // a skill's crit counts in battle: every hit doubles
        // Five more hits at double damage: 950 − 5 × 20 = 850.
        Host.Wait(5);
        Assert.Equal("850", Text("Canvas/bg/hpText"));
    }

    [Fact]
    public void TappingTheBossDealsTheFirstSoldiersAttack()
    {
        Start();
        // Attack level 3 gives the first soldier 30 attack.
        Restart(() => PlayerPrefs.SetInt("soldier_0_atkLv", 3));
        // One tap deals that attack once: hp 1000 → 970, gold rises by 30, and the floating damage
        // text reads -30.
        Click("Canvas/bg");
        Assert.Equal(("970", "30", "-30"), (Text("Canvas/bg/hpText"), Text("Canvas/topBar/gold/Text"), Text("Canvas/bg/damageText")));
    }

    [Fact]
    public void KillingABossGivesGiftPointsAndShowsTheNextBoss()
    {
        Start();
        // Boss 1 has 5 hp left and the soldier hits for 100, so one tap kills it.
        Restart(() => { SetBoss(1, "5"); PlayerPrefs.SetString("soldier_0_atk", "100"); });
        Click("Canvas/bg");
        Assert.Equal("天赋点+7", Text("Canvas/bossDeathReward/giftText"));
        Assert.Equal(7, PlayerPrefs.GetInt("gift"));
        // Gold rises by 5, the hp actually removed, not by the 100 attack; boss 2 then shows
        // 20,000 hp.
        Assert.Equal(("20,000", "5"), (Text("Canvas/bg/hpText"), Text("Canvas/topBar/gold/Text")));
        Assert.Equal("兽族伤害减免20%", Text("Canvas/bossResistancePanel/resistanceText"));
        // While the reward panel is up, Host.Click on the resistance confirm button must give a
        // non-empty result; the same button takes a plain Click once the reward panel is confirmed
        // and gone.
        Assert.NotEqual("", Host.Click("Canvas/bossResistancePanel/confirmBtn"));
        Click("Canvas/bossDeathReward/confirmBtn");
        Host.Wait(2);
        Assert.False(Active("Canvas/bossDeathReward"));
        Click("Canvas/bossResistancePanel/confirmBtn");
        Assert.False(Active("Canvas/bossResistancePanel"));
        // The minute that saw the new boss records nothing; the next one records its damage (59 hits of 110 fall in it).
        Host.Wait(118);
        Assert.Equal("6490", PlayerPrefs.GetString("damagedMin"));
        Restart();
        // The kill was saved, so boss 2 is current after a restart.
        Assert.Equal("2", PlayerPrefs.GetString("boss"));
    }

    [Fact]
    public void BeatingTheLastBossOffersRebirthAndReloads()
    {
        Start();
        // Boss 19 is the last; killing it leads to the rebirth panel instead of a next boss.
        Restart(() => { SetBoss(19, "5"); PlayerPrefs.SetString("gem", "50"); });
        Click("Canvas/bg");
        Click("Canvas/bossDeathReward/confirmBtn");
        Host.Wait(0.5f);
        // Half a second after the reward is confirmed, the cloned rebirth panel has scaled to full
        // size, checked to three decimals.
        Assert.Equal(1, Host.Find("Canvas/transmigrationPanel(Clone)").transform.localScale.x, 3);
        Assert.Equal("第1次转世", Text("Canvas/transmigrationPanel(Clone)/valueText"));
        Click("Canvas/transmigrationPanel(Clone)/confirmBtn");
        Assert.Null(Host.Find("Canvas/transmigrationPanel(Clone)"));
        // Rebirth gives count 1 and gift 15 from the boss-19 reward, sends progress back to boss 0
        // and keeps the gems; boss 0 now has 5,000 hp instead of 1,000, and the level cap is 300.
        Assert.Equal((1, 15, "0"), (PlayerPrefs.GetInt("transmigration"), PlayerPrefs.GetInt("gift"), PlayerPrefs.GetString("boss")));
        Assert.Equal(("0", "50", "5,000"), (Text("Canvas/topBar/gold/Text"), Text("Canvas/topBar/gem/Text"), Text("Canvas/bg/hpText")));
        Assert.Equal(300, Manager.instace.lvMax);
    }

    [Fact]
    public void RebirthKeepsGemsTokensGiftsAndSettingsAndResetsTheRest()
    {
        Start();
        Restart(() =>
        {
            PlayerPrefs.SetInt("transmigration", 1);
            PlayerPrefs.SetString("gem", "50"); PlayerPrefs.SetInt("mxb", 3); PlayerPrefs.SetInt("gift", 4); PlayerPrefs.SetInt("ads", 2);
            PlayerPrefs.SetInt("share", 1); PlayerPrefs.SetString("shareTime", "t"); PlayerPrefs.SetInt("music", 0);
            PlayerPrefs.SetInt("memory", 1); PlayerPrefs.SetString("language", "English"); PlayerPrefs.SetInt("rate", 1);
            PlayerPrefs.SetString("gold", "999"); PlayerPrefs.SetInt("soldier_1", 1); PlayerPrefs.SetInt("power_lv", 3); PlayerPrefs.SetInt("giftUse", 6);
            SetBoss(5, "77");
        });
        // Calls Transmigration directly rather than through a kill, with seeded state that the
        // rebirth must either keep or wipe.
        Host.Find("Canvas/bossDeathReward").GetComponent<BossDeathReward>().Transmigration();
        Restart(); // quitting with the rebirth panel open rebirths too
        // Kept through rebirth: the count (1 → 2), mxb, gift, ads, share, shareTime, music,
        // memory, rate, gem and language; reset: gold, boss, soldier_1, power_lv and giftUse.
        Assert.Equal((2, 3, 4, 2, 1), (PlayerPrefs.GetInt("transmigration"), PlayerPrefs.GetInt("mxb"), PlayerPrefs.GetInt("gift"), PlayerPrefs.GetInt("ads"), PlayerPrefs.GetInt("share")));
        Assert.Equal((0, 1, 1), (PlayerPrefs.GetInt("music"), PlayerPrefs.GetInt("memory"), PlayerPrefs.GetInt("rate")));
        Assert.Equal(("50", "t", "English"), (PlayerPrefs.GetString("gem"), PlayerPrefs.GetString("shareTime"), PlayerPrefs.GetString("language")));
        Assert.Equal(("0", "0", 0, 0, 0), (PlayerPrefs.GetString("gold"), PlayerPrefs.GetString("boss"), PlayerPrefs.GetInt("soldier_1"), PlayerPrefs.GetInt("power_lv"), PlayerPrefs.GetInt("giftUse")));
        Assert.Equal(("0", "50"), (Text("Canvas/topBar/gold/Text"), Text("Canvas/topBar/gem/Text")));
        // Only the first soldier's row remains after the reset.
        Assert.Equal(1, Host.Find(Op + "battleSoldier/content").transform.childCount);
    }

    [Fact]
    public void PauseAndQuitSaveTheBossHpAndGold()
    {
        Start();
        // Boss 3 starts at 91000 hp; 5.5 s of battle take 45 hp, leaving 90,955.
        Restart(() => SetBoss(3, "91000"));
        Host.Wait(5.5f);
        string hp = Text("Canvas/bg/hpText"), gold = Text("Canvas/topBar/gold/Text");
        Assert.Equal("90,955", hp);
        Host.Pause();
        Start(); // killed while paused: the pause save alone is read back
        Assert.Equal(("3", hp, gold), (PlayerPrefs.GetString("boss"), Text("Canvas/bg/hpText"), Text("Canvas/topBar/gold/Text")));
        // This tap removes 9 hp and pays 9 gold (90,955 → 90,946 and 45 → 54), and the save on
        // quitting keeps both.
        Click("Canvas/bg");
        Restart();
        Assert.Equal(("90,946", "54"), (Text("Canvas/bg/hpText"), Text("Canvas/topBar/gold/Text")));
    }

    [Fact]
    public void BackgroundMusicPlaysAClipThenAnotherUnlessMusicIsOff()
    {
        Start();
        var audio = Host.Find("Main Camera").GetComponent<AudioSource>();
        // One frame lets the music start; the clip must then stay until its length has played and
        // change to another bgm_ clip just after.
        Host.Frame();
        var first = audio.clip;
        Assert.StartsWith("bgm_", first.name);
        Host.Wait(first.length - 0.1f);
        Assert.Same(first, audio.clip);
        Host.Wait(0.2f);
        Assert.NotSame(first, audio.clip);
        Assert.StartsWith("bgm_", audio.clip.name);
        // With music off, the camera's AudioSource gets no clip at all.
        Restart(() => PlayerPrefs.SetInt("music", 0));
        Host.Wait(3);
        Assert.Null(Host.Find("Main Camera").GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void BottomBarShowsOnePanelOverTheBattleList()
    {
        Start();
        string[] panels = { "crystalPanel", "giftPanel", "buyPanel", "gemPanel", "setPanel" };
        string[] buttons = { "goodsPanelBtn", "giftPanelBtn", "buyPanelBtn", "gemPanelBtn", "setPanelBtn" };
        // Each bottom button shows only its own panel, while the battle soldier list stays active
        // under every one.
        for (int i = 0; i < panels.Length; i++)
        {
            Click(Bar + buttons[i]);
            for (int j = 0; j < panels.Length; j++) Assert.Equal(i == j, Active(Op + panels[j]));
            Assert.True(Active(Op + "battleSoldier"));
        }
        // The battle button hides all five panels.
        Click(Bar + "battlePanelBtn");
        foreach (var p in panels) Assert.False(Active(Op + p));
        Assert.True(Active(Op + "battleSoldier"));
    }

    [Fact]
    public void NumShowPutsCommasEveryThreeDigitsUpTo21()
    {
        Start();
        var m = Manager.instace;
        // Comma grouping holds from 1 to 21 digits; a 22-digit number comes back unchanged.
        foreach (var shown in new[] { "0", "999", "1,000", "999,999", "1,234,567", "123,456,789", "1,234,567,890", "123,456,789,012",
            "1,234,567,890,123", "123,456,789,012,345", "1,234,567,890,123,456", "123,456,789,012,345,678",
            "1,234,567,890,123,456,789", "123,456,789,012,345,678,901", "1234567890123456789012" })
            Assert.Equal(shown, m.NumShow(shown.Replace(",", "")));
        // Setting Gold updates the top bar at once, with commas.
        m.Gold = 12345678;
        Assert.Equal("12,345,678", Text("Canvas/topBar/gold/Text"));
    }

    [Fact]
    public void ResistanceCutsTheDamageOfTheListedRaceOnly()
    {
        Start();
        Restart(() => SetBoss(13, "310000000000")); // Ghost 25%, Holy 20%
        var boss = Manager.instace.boss;
        // Ghost is cut by 25%: 1000 → 750, so hp goes from 310,000,000,000 to 309,999,999,250.
        boss.Damaged(1000, Race.Ghost);
        Assert.Equal("309,999,999,250", Text("Canvas/bg/hpText"));
        // Holy is cut by 20%, so 800 more comes off.
        boss.Damaged(1000, Race.Holy);
        Assert.Equal("309,999,998,450", Text("Canvas/bg/hpText"));
        // Human is not listed and takes the full 1000.
        boss.Damaged(1000, Race.Human);
        Assert.Equal("309,999,997,450", Text("Canvas/bg/hpText"));
        // Gold equals the damage dealt: 750 + 800 + 1000 = 2,550.
        Assert.Equal("2,550", Text("Canvas/topBar/gold/Text"));
        // A boss that resists all six races cuts a crystal race's damage by the last ratio.
        boss.resistanceRace = new List<Race> { Race.Human, Race.Ogre, Race.Robot, Race.Ghost, Race.Ancient, Race.Holy };
        boss.resistanceValue = new List<float> { 0, 0, 0, 0, 0, 0.5f };
        // 1000 × 0.5 = 500 comes off: 309,999,997,450 → 309,999,996,950.
        boss.Damaged(1000, Race.Cycle);
        Assert.Equal("309,999,996,950", Text("Canvas/bg/hpText"));
    }

    [Fact]
    public void BossKillRewardGrowsWithTheBossId()
    {
        Start();
        var reward = Host.Find("Canvas/bossDeathReward").GetComponent<BossDeathReward>();
        int total = 0;
        // Points by boss id: 0 gives 5, 1 to 6 give 7, 7 to 12 give 10 and 13 to 19 give 15; each
        // id set adds its points to the saved gift total and shows them on the panel.
        foreach (var (id, points) in new[] { (0, 5), (1, 7), (6, 7), (7, 10), (12, 10), (13, 15), (19, 15) })
        {
            reward.gameObject.SetActive(false);
            reward.DeathBossID = id;
            total += points;
            Assert.Equal("天赋点+" + points, Text("Canvas/bossDeathReward/giftText"));
            Assert.Equal(total, PlayerPrefs.GetInt("gift"));
        }
    }
}
