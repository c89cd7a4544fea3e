/*
 * Drives the gem panel's ads, mini-games, wheel boosts, bonus creature and drawing panel through
 * UI paths on a hosted game, then checks saved prefs and on-screen text. Open writes a save and
 * relaunches with a seed, so a given seed always yields the same spin outcome. Tests spin, advance
 * frames or simulated seconds, and compare before and after snapshots from Held. Host.Click
 * returns an empty string when the click lands, and a message when it is refused.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GemTests : GameTest
{
    const string Bar = "Canvas/operatePanel/bottomBar/", G = "Canvas/operatePanel/gemPanel", R = G + "/gameReward",
        Soldier0 = "Canvas/operatePanel/battleSoldier/content/soldierInfoItem(Clone)", Creature = "Canvas/bg/buffBoss(Clone)";
    /// <summary>
    /// Crystals order matches the first six entries of Held and of Pays; Boosts order matches the
    /// wheel's boost indices and the Canvas/buff image names.
    /// </summary>
    static readonly string[] Crystals = { "power", "spirit", "reality", "soul", "time", "space" }, Boosts = { "atk", "aspd", "crystal", "resistance" };
    // What each reward icon pays (GameReward.sprites order): ten production units of each crystal (levels 1..6 below),
    // gold ten times the soldiers' attack (110), 10 gems, 5 tokens.
    static readonly long[] Pays = { 10, 20, 30, 40, 50, 60, 1100, 10, 5 };

    /// <summary>Starts the game with this seed on the gem panel, from a save with these tokens, crystal levels 1..6, soldier 0 at
    /// attack 110 and a first boss that outlives the test.</summary>
    void Open(int seed, int mxb)
    {
        Start();
        // The prefs below are written between Quit and the seeded Start, so the relaunched game
        // loads this save rather than the first session's state.
        Host.Quit();
        PlayerPrefs.SetInt("mxb", mxb);
        for (int i = 0; i < 6; i++) PlayerPrefs.SetInt(Crystals[i] + "_lv", i + 1);
        PlayerPrefs.SetString("soldier_0_atk", "100");
        PlayerPrefs.SetString("boss_0", "1000000000");
        PlayerPrefs.Save();
        Start("game", seed);
        Host.Frame();
        Click(Bar + "gemPanelBtn");
    }

    /// <summary>
    /// Strips thousands separators before parsing, so "5,000" reads as 5000; a non-numeric text
    /// throws.
    /// </summary>
    static long Num(string path) => long.Parse(Text(path).Replace(",", ""));
    /// <summary>
    /// Returns nine totals indexed like Pays: the six crystals, then gold, gems and mini-game
    /// tokens. Per-frame differences of two snapshots show exactly what one frame paid.
    /// </summary>
    static long[] Held() => Crystals.Select(c => long.Parse(PlayerPrefs.GetString(c)))
        .Concat(new[] { Num("Canvas/topBar/gold/Text"), Num("Canvas/topBar/gem/Text"), PlayerPrefs.GetInt("mxb") }).ToArray();
    static Image Img(string path) => Host.Find(path).GetComponent<Image>();

    [Fact]
    public void GemAdPaysTenGemsThenWaitsFiveMinutesAcrossPauseAndRestart()
    {
        Start();
        Host.Frame();
        Click(Bar + "gemPanelBtn");
        Assert.Equal("看广告：+10宝石", Text(G + "/adsBtn/Text"));
        Click(G + "/adsBtn");
        Assert.Equal(("10", 1), (Text("Canvas/topBar/gem/Text"), PlayerPrefs.GetInt("ads")));
        // The cooldown is 300 s, so its label starts at 05:00; the refused click leaves the gem
        // count at 10.
        Assert.Equal("下次广告：05:00", Text(G + "/adsBtn/Text"));
        Assert.NotEqual("", Host.Click(G + "/adsBtn"));
        Host.Wait(100);
        Host.Pause();
        // After 100 s of the 300 s cooldown, pausing saves the remaining 200 s.
        Assert.Equal(200, PlayerPrefs.GetInt("adsRemainingTime"));
        Host.Resume();
        Restart();
        Host.Frame();
        Click(Bar + "gemPanelBtn");
        // Restarting resumes from the saved 200 s, which shows as 03:20 and not as a fresh 05:00.
        Assert.Equal("下次广告：03:20", Text(G + "/adsBtn/Text"));
        Host.Wait(199);
        Assert.Equal("下次广告：00:01", Text(G + "/adsBtn/Text"));
        // With one second left the button still refuses clicks; one more second makes it ready
        // again.
        Assert.NotEqual("", Host.Click(G + "/adsBtn"));
        Host.Wait(1);
        Assert.Equal("看广告：+10宝石", Text(G + "/adsBtn/Text"));
        Click(G + "/adsBtn");
        Assert.Equal(("20", 2), (Text("Canvas/topBar/gem/Text"), PlayerPrefs.GetInt("ads")));
    }

    [Theory]
    [InlineData("slots", "slots", 2)]
    [InlineData("turntable", "turntable/pointerBtn", 3)]
    [InlineData("fruit", "fruit/go", 5)]
    public void MiniGameTakesItsExactCostThenWithTooFewTokensTakesNoneAndDoesNotSpin(string game, string spin, int cost)
    {
        // Holds one token less than two spins: with slots at cost 2 there are 3 tokens, enough for
        // one spin but not a second.
        Open(0, 2 * cost - 1);
        Click(G + "/" + game + "Btn");
        Assert.True(Active(R + "/" + game));
        Click(R + "/" + spin);
        // The close button stays hidden while a spin runs; 12 s is enough for any of the three
        // games to finish.
        Assert.False(Active(R + "/closeBtn"));
        Host.Wait(12);
        Assert.True(Active(R + "/closeBtn"));
        // With cost - 1 tokens left, this spin is refused: the close button stays shown and no
        // tokens are taken.
        Click(R + "/" + spin);
        Assert.True(Active(R + "/closeBtn"));
        Assert.Equal(("小游戏币：" + (cost - 1), cost - 1), (Text(G + "/mxb/Text"), PlayerPrefs.GetInt("mxb")));
        Click(R + "/closeBtn");
        Assert.False(Active(R));
    }

    // Seeds picked so that each reward branch of the slot machine and the fruit machine is hit; -1: no prize.
    [Theory]
    [InlineData("slots", 7, 0)]
    [InlineData("slots", 3, 1)]
    [InlineData("slots", 8, 2)]
    [InlineData("slots", 13, 3)]
    [InlineData("slots", 32, 4)]
    [InlineData("slots", 4, 5)]
    [InlineData("slots", 0, 6)]
    [InlineData("slots", 10, 7)]
    [InlineData("slots", 1, -1)]
    [InlineData("fruit", 17, 0)]
    [InlineData("fruit", 8, 1)]
    [InlineData("fruit", 0, 2)]
    [InlineData("fruit", 32, 3)]
    [InlineData("fruit", 15, 4)]
    [InlineData("fruit", 44, 5)]
    [InlineData("fruit", 27, 6)]
    [InlineData("fruit", 49, 7)]
    [InlineData("fruit", 9, 8)]
    public void MiniGameTakesItsTokensAndPaysTheRewardItShows(string game, int seed, int icon)
    {
        int cost = game == "slots" ? 2 : 5;
        Open(seed, 10);
        Click(G + "/" + game + "Btn");
        string spin = R + (game == "slots" ? "/slots" : "/fruit/go");
        // The second click lands while the first spin runs, so only one cost is taken: 10 - 2 = 8
        // for slots, 10 - 5 = 5 for fruit.
        Click(spin);
        Click(spin);
        Assert.Equal("小游戏币：" + (10 - cost), Text(G + "/mxb/Text"));
        Assert.False(Active(R + "/closeBtn"));
        var steps = new List<long[]>();
        // Records each frame's change in the nine totals until the close button returns, which
        // marks the end of the spin; 1200 frames is the upper limit.
        for (int f = 0; f < 1200 && !Active(R + "/closeBtn"); f++)
        {
            var before = Held();
            Host.Frame();
            steps.Add(Held().Zip(before, (a, b) => a - b).ToArray());
        }
        Assert.True(Active(R + "/closeBtn"));
        var sprites = Host.Find(R).GetComponent<GameReward>().sprites;
        // Distinct sprites on the top row of the three reels: one sprite means the reels lined up.
        var reels = new[] { "left_up", "middle_up", "right_up" }.Select(r => Img(R + "/slots/content/" + r).sprite).Distinct();
        if (icon < 0)
        {
            Assert.False(Active(R + "/rewardBg"));
            // Only gems and tokens are required to stay flat on a losing spin; gold and crystal
            // changes are not checked.
            Assert.DoesNotContain(steps, d => d[7] != 0 || d[8] != 0);
            Assert.NotEqual(1, reels.Count());
            return;
        }
        Assert.True(Active(R + "/rewardBg"));
        Assert.Same(sprites[icon], Img(R + "/rewardBg/rewardImage").sprite);
        Assert.Equal("x " + Pays[icon], Text(R + "/rewardBg/rewardText").Replace(",", ""));
        var paid = new long[9];
        paid[icon] = Pays[icon];
        // Some single frame must pay exactly the shown amount and change nothing else, e.g. icon 6
        // is +1100 gold with the other eight entries at 0.
        Assert.Contains(steps, d => d.SequenceEqual(paid));
        if (game == "slots") Assert.Equal(new[] { sprites[icon] }, reels);
    }

    // The wheel's boost is the one under the pointer (0 atk, 1 aspd, 2 crystal, 3 resistance, -1 none); it shows its
    // icon, draining over 60 s, with a tooltip while pressed, and on expiry the icon and the effect go.
    [Theory]
    [InlineData(2, 0, "攻击+5%，持续60秒", "(+5)")]
    [InlineData(4, 1, "攻击间隔-0.25秒，持续60秒", "(-0.250)")]
    [InlineData(0, 2, "水晶产量提升，持续60秒", "2")]
    [InlineData(1, 3, "Boss抗性-5%，持续60秒", "-0.05")]
    [InlineData(5, -1, null, null)]
    [InlineData(8, -1, null, null)]
    public void WheelBoostLastsAMinuteWithItsTooltip(int seed, int boost, string tooltip, string on)
    {
        // Reads the on-screen or model value a boost changes, so each one can be compared before,
        // during and after it runs.
        string Effect(int i) => i switch
        {
            0 => Text(Soldier0 + "/gainAtkText"),
            1 => Text(Soldier0 + "/gainAspdText"),
            2 => Manager.instace.crystalPanel.PowerProduceRate.ToString(),
            _ => Manager.instace.boss.resistanceValue[0].ToString(),
        };
        // Three tokens are exactly one wheel spin, leaving the label at 0.
        Open(seed, 3);
        var off = Enumerable.Range(0, 4).Select(Effect).ToArray();
        Click(G + "/turntableBtn");
        Click(R + "/turntable/pointerBtn");
        Assert.Equal("小游戏币：0", Text(G + "/mxb/Text"));
        Assert.False(Active(R + "/closeBtn"));
        // With no boost the atk icon is watched; it never appears, so the loop runs the full 600
        // frames.
        string icon = "Canvas/buff/" + Boosts[System.Math.Max(boost, 0)] + "Image";
        for (int f = 0; f < 600 && !Active(icon); f++) Host.Frame();
        // While a boost flies to its slot, its copy under Canvas/buffAnim is shown.
        if (boost >= 0) Assert.True(Active("Canvas/buffAnim/" + Boosts[boost]));
        Host.Wait(2);
        Assert.True(Active(R + "/closeBtn"));
        Assert.False(Active("Canvas/buffAnim"));
        float z = Host.Find(R + "/turntable/rewardBg").transform.eulerAngles.z;
        // Maps the wheel's final angle to a 60-degree sector with a 30-degree offset, e.g. z = 95
        // gives (95 + 30) / 60 = 2.08, sector 2, aspd; sectors 1 and 4 hold no boost.
        Assert.Equal(boost, new[] { 0, -1, 1, 2, -1, 3 }[(int)((z + 30) % 360 / 60)]);
        for (int i = 0; i < 4; i++) Assert.Equal(i == boost, Active("Canvas/buff/" + Boosts[i] + "Image"));
        if (boost < 0) return;
        Assert.Equal(on, Effect(boost));
        string trigger = icon + "/buff_" + Boosts[boost];
        Assert.Equal("", Host.Press(trigger));
        Assert.Equal((true, tooltip), (Active("Canvas/buff/dialog"), Text("Canvas/buff/dialog/Text")));
        Assert.Equal("", Host.Release(trigger));
        Assert.False(Active("Canvas/buff/dialog"));
        Host.Wait(28);
        // About 30 s of the 60 s have passed since the icon appeared (2 + 28), so the fill is near
        // half.
        Assert.InRange(Img(icon).fillAmount, 0.45f, 0.52f);
        Host.Press(trigger);
        // With the tooltip held, 59.9 s in the icon is still shown; at 60 s both icon and tooltip
        // go, even while pressed.
        Host.Wait(29.9f);
        Assert.True(Active(icon));
        Host.Wait(0.1f);
        Assert.False(Active(icon));
        Assert.False(Active("Canvas/buff/dialog"));
        Assert.Equal(off[boost], Effect(boost));
    }

    [Fact]
    public void ASecondBoostWhileTheFirstFliesInLetsBothReachTheirSlots()
    {
        Start();
        var buff = Host.Find("Canvas/buff").GetComponent<Buff>();
        // Two boosts fly from the origin half a second apart. Atk lands by 1.2 s, but aspd is
        // still flying 0.7 s after it started, and lands by 1.2 s after it started.
        buff.SetBuffInfo(0, 60, Vector3.zero);
        Host.Wait(0.5f);
        buff.SetBuffInfo(1, 60, Vector3.zero);
        Host.Wait(0.7f);
        Assert.Equal((false, true), (Active("Canvas/buffAnim/atk"), Active("Canvas/buffAnim/aspd")));
        Assert.Equal(Host.Find("Canvas/buff/atkImage").transform.position, Host.Find("Canvas/buffAnim/atk").transform.position);
        Host.Wait(0.5f);
        Assert.False(Active("Canvas/buffAnim"));
        Assert.Equal(Host.Find("Canvas/buff/aspdImage").transform.position, Host.Find("Canvas/buffAnim/aspd").transform.position);
    }

    [Fact]
    public void BonusCreatureComesWithinAMinuteAndAHalfTalksAndPaysATokenWhenTapped()
    {
        Start();
        int s = 0;
        // Counts whole seconds until the creature exists; it must appear between 60 and 101 s
        // after start.
        for (; s < 110 && Host.Find(Creature) == null; s++) Host.Wait(1);
        Assert.InRange(s, 60, 101);
        // Waits frame by frame until the dialog is shown with non-empty text, which must come from
        // Manager.instace.dialog.
        for (int f = 0; f < 3000 && !(Active("Canvas/bg/dialog") && Text("Canvas/bg/dialog/Text") != ""); f++) Host.Frame();
        Assert.Contains(Text("Canvas/bg/dialog/Text"), Manager.instace.dialog);
        Click(Creature);
        // Within 0.2 s of the tap, the creature and its dialog are destroyed and a single token is
        // saved.
        Host.Wait(0.2f);
        Assert.Null(Host.Find(Creature));
        Assert.Null(Host.Find("Canvas/bg/dialog"));
        Assert.True(Active("Canvas/rewardMxbAnim(Clone)"));
        Assert.Equal(1, PlayerPrefs.GetInt("mxb"));
        Click(Bar + "gemPanelBtn");
        Assert.Equal("小游戏币：1", Text(G + "/mxb/Text"));
    }

    [Fact]
    public void DrawingPanelDrawsTheStrokeNearTheCentreThenClosesAndDropsIt()
    {
        Start();
        // A horizontal drag from the screen centre: the line keeps 9 points and ends at x = 908
        // instead of the drag's 1000, at depth 15.
        Host.Drag(540, 960, 1000, 960);
        var line = Host.Find("target(Clone)").GetComponent<LineRenderer>();
        Assert.Equal(9, line.positionCount);
        var last = line.GetPosition(8);
        Assert.Equal((908f, 960f, 15f), (last.x, last.y, last.z));
        // After 2.5 s the drawing panel closes and the stroke object is destroyed.
        Host.Wait(2.5f);
        Assert.False(Active("Canvas/drawPanel"));
        Assert.Null(Host.Find("target(Clone)"));
    }
}
