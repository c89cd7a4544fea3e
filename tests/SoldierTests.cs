/*
 * Checks soldier upgrades, star rewards, crystal prices, skills and purchases through the soldier,
 * battle and buy panels. Every test writes a save in StartWith and relaunches, then clicks UI
 * paths and compares texts and prefs. A refused action is detected by nothing changing: level,
 * gold, gems and crystals keep their values.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoldierTests : GameTest
{
    const string Item = "Canvas/operatePanel/battleSoldier/content/soldierInfoItem(Clone)";
    const string Panel = "Canvas/operatePanel/soldierPanel";
    const string Atk = Panel + "/scroll/content/_atk", Aspd = Panel + "/scroll/content/_aspd";
    const string Skill2 = Panel + "/scroll/content/_skill_2", OpenSkill = Panel + "/openSkillPanel";
    const string Buy = "Canvas/operatePanel/buyPanel", Gold = "Canvas/topBar/gold/Text", Gem = "Canvas/topBar/gem/Text";

    /// <summary>
    /// Starts once, then restarts with the save action applied, so the battle starts from those
    /// prefs.
    /// </summary>
    void StartWith(System.Action save) { Start(); Restart(save); }

    [Fact]
    public void UpgradesPayGoldAndTheFirstStarRewardsAttack()
    {
        StartWith(() => { PlayerPrefs.SetString("gold", "1000"); PlayerPrefs.SetInt("soldier_0_atkLv", 29); });
        Click(Item);
        Assert.Equal("等级：29", Text(Panel + "/soldierInfoItem/lv"));
        // At attack level 29 the panel previews the reward of the first star, which the next
        // attack level unlocks.
        Assert.Equal("(+120)", Text(Atk + "/upStarAtkText"));
        Assert.Equal("(-0.345)", Text(Aspd + "/upStarAspdText"));
        Assert.False(Active(Panel + "/soldierInfoItem/star_0/Image"));

        Click(Atk + "/upBtn");
        Assert.Equal("等级：30", Text(Panel + "/soldierInfoItem/lv"));
        Assert.Equal("攻击：365", Text(Panel + "/soldierInfoItem/atk"));
        Assert.True(Active(Panel + "/soldierInfoItem/star_0/Image"));
        Assert.Equal("", Text(Atk + "/upStarAtkText"));
        // The level 30 attack upgrade costs 102 gold (1000 to 898); the star is saved as a bonus
        // attack of 125.
        Assert.Equal("898", Text(Gold));
        Assert.Equal("125", PlayerPrefs.GetString("soldier_0_starAtk_0"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("soldier_0_starAspd_0"));

        Click(Aspd + "/upBtn");
        Assert.Equal("攻击间隔：0.994", Text(Panel + "/soldierInfoItem/aspd"));
        // The first speed upgrade costs 110 gold (898 to 788); speed level starts at 1, so it
        // becomes 2.
        Assert.Equal("788", Text(Gold));
        Assert.Equal(30, PlayerPrefs.GetInt("soldier_0_atkLv"));
        Assert.Equal(2, PlayerPrefs.GetInt("soldier_0_aspdLv"));
        // Clicking the panel's own item closes the panel; the battle item shows the new attack.
        Click(Panel + "/soldierInfoItem");
        Assert.False(Active(Panel));
        Assert.Equal("攻击：365", Text(Item + "/atk"));
    }

    [Fact]
    public void HumanUpgradeNeedsAndTakesPowerCrystals()
    {
        // No Human row of soldierBaseValue.txt has a crystal price, so soldier 0 is given one.
        StartWith(() => { PlayerPrefs.SetString("gold", "100"); PlayerPrefs.SetString("power", "3"); });
        Manager.instace.soldierInfoItemList[0].baseValue.upLvCrystalBaseValue = 5;
        Click(Item);
        Assert.Equal("5", Text(Atk + "/crystalText"));
        Assert.True(Active(Atk + "/crystalText"));
        Assert.Same(Manager.instace.crystalPanel.crystalSprite[0], Host.Find(Aspd + "/crystalText/crystalImage").GetComponent<Image>().sprite);

        // Power 3 is below the price of 5, so the upgrade is refused and neither gold nor power is
        // taken.
        Click(Atk + "/upBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("soldier_0_atkLv"));
        Assert.Equal("100", Text(Gold));
        Assert.Equal("3", PlayerPrefs.GetString("power"));

        Manager.instace.crystalPanel.Power = 13;
        Click(Atk + "/upBtn");
        Click(Aspd + "/upBtn");
        Assert.Equal(2, PlayerPrefs.GetInt("soldier_0_atkLv"));
        Assert.Equal(2, PlayerPrefs.GetInt("soldier_0_aspdLv"));
        Assert.Equal("79", Text(Gold));
        // With 13 power, two upgrades of 5 each leave 3, and gold falls by 21 in all (100 to 79).
        Assert.Equal("3", PlayerPrefs.GetString("power"));
    }

    [Fact]
    public void CrystalRaceUpgradePaysSpaceAndItsPairCrystalButNoGold()
    {
        // Soldier 34 is a Cycle: its price of 2 is paid in Space, its crystal price of 1 in Power.
        StartWith(() => { PlayerPrefs.SetInt("soldier_34", 1); PlayerPrefs.SetString("space", "10"); PlayerPrefs.SetString("power", "1"); });
        Click(Item + "#1");
        Click(Atk + "/upBtn");
        // The attack upgrade takes 2 space and 1 power, leaving 8 and 0, and the gold shown stays
        // 0.
        Assert.Equal((2, "0", "8", "0"), (PlayerPrefs.GetInt("soldier_34_atkLv"), Text(Gold), PlayerPrefs.GetString("space"), PlayerPrefs.GetString("power")));
        Click(Aspd + "/upBtn");
        // With no power left the speed upgrade is refused, so speed level stays 1 and space stays
        // 8.
        Assert.Equal((1, "8"), (PlayerPrefs.GetInt("soldier_34_aspdLv"), PlayerPrefs.GetString("space")));
    }

    [Fact]
    public void AttackGainIsTheBandSlopeAtEveryLevel()
    {
        // Soldier 0: baseAtk 10, decays 0.8 and 0.6, so the bands of ten levels climb by 10, 8, 6 in turn.
        StartWith(() => PlayerPrefs.SetString("gold", "1000000000"));
        Click(Item);
        for (int lv = 1; lv <= 145; lv++)
        {
            // The band index cycles every ten levels: levels 1 to 9 gain 10, 10 to 19 gain 8, 20
            // to 29 gain 6, and 30 to 39 gain 10 again; from 140 up the gain is held at 6.
            int slope = lv >= 140 ? 6 : new[] { 10, 8, 6 }[lv / 10 % 3];
            // The label and gain texts are joined with a space, so one comparison checks both.
            Assert.Equal("攻击等级：" + lv + " 下一级：+" + slope, Text(Atk + "/lvText") + " " + Text(Atk + "/gainText"));
            Click(Atk + "/upBtn");
        }
    }

    [Fact]
    public void AttackIntervalNeverGoesBelowTheFloor()
    {
        StartWith(() => { PlayerPrefs.SetFloat("soldier_0_aspd", 5); PlayerPrefs.SetFloat("giftAspd_0", 5); });
        Click(Item);
        // A saved speed of 5 plus a gift of 5 would go past the floor, so the interval shows 0.2
        // and the upgrade button is disabled.
        Assert.Equal("攻击间隔：0.2", Text(Panel + "/soldierInfoItem/aspd"));
        Assert.Equal(Aspd + "/upBtn is not interactable", Host.Click(Aspd + "/upBtn"));
        long gold = Manager.instace.Gold;
        Host.Wait(6);
        // 10 attack five times a second for 6 s is at most 300 gold.
        Assert.InRange(Manager.instace.Gold - gold, 250, 300); // 10 attack at most 5 times a second
    }

    [Fact]
    public void ThirdSkillIsBoughtForGems()
    {
        StartWith(() => PlayerPrefs.SetString("gem", "150"));
        Click(Item);
        Assert.Equal("开启技能", Text(Skill2 + "/openSkillBtn"));
        Assert.False(Active(Skill2 + "/nameText"));
        Click(Skill2 + "/openSkillBtn");
        Assert.Equal("花费宝石为见习剑士随机开启一个额外技能", Text(OpenSkill + "/desText"));
        Assert.Equal("花费：100宝石", Text(OpenSkill + "/expendText"));

        Click(OpenSkill + "/confirmBtn");
        int skill = PlayerPrefs.GetInt("soldier_0_openSkill");
        Assert.InRange(skill, 2, Manager.instace.skillDes.Length - 1);
        // Opening the skill costs 100 of 150 gems; the picked index is never 0 or 1, the two base
        // skills.
        Assert.Equal("50", Text(Gem));
        Assert.Equal("", Text(Skill2 + "/openSkillBtn"));
        Assert.Equal(Manager.instace.skillDes[skill].skillName, Text(Skill2 + "/nameText"));
        int openLv = Manager.instace.skillDes[skill].openLv;
        Assert.Equal(openLv > 1 ? openLv + "级开启" : "", Text(Skill2 + "/openLvText"));
        Host.Wait(0.5f);
        Assert.False(Active(OpenSkill));

        Click(Skill2 + "/openSkillBtn");
        Assert.Equal("花费宝石将额外技能随机更换为另一个", Text(OpenSkill + "/desText"));
        // Rerolling also costs 100, but only 50 gems are left, so it is refused: gems, saved skill
        // and the open panel stay as they were.
        Click(OpenSkill + "/confirmBtn");
        Assert.Equal("50", Text(Gem));
        Assert.Equal(skill, PlayerPrefs.GetInt("soldier_0_openSkill"));
        Assert.True(Active(OpenSkill));
    }

    [Fact]
    public void SavedThirdSkillFiresOnceItsLevelIsReached()
    {
        // Skill 18 (speed secret, open at level 20) takes 0.005 s more off the interval at each speed upgrade.
        StartWith(() =>
        {
            PlayerPrefs.SetString("gold", "100000");
            PlayerPrefs.SetInt("soldier_0_openSkill", 18);
            PlayerPrefs.SetInt("soldier_0_atkLv", 19);
        });
        Click(Item);
        Assert.Equal("20级开启", Text(Skill2 + "/openLvText"));
        // From attack level 19, one speed upgrade reaches level 20 and unlocks the skill. The
        // skill's 0.005 s comes on top of the upgrade: 0.994 - 0.005 = 0.989.
        Click(Aspd + "/upBtn");
        Assert.Equal("", Text(Skill2 + "/openLvText"));
        Assert.True(Host.Find(Item + "/skillresultText").GetComponent<Text>().enabled);
        Assert.Equal("攻速奥义：-0.005", Text(Item + "/skillresultText"));
        Assert.Equal("攻击间隔：0.989", Text(Panel + "/soldierInfoItem/aspd"));
        Assert.Equal(0.005f, PlayerPrefs.GetFloat("soldier_0_aspd"));
        Host.Wait(1);
        // The skill result text hides again after one second.
        Assert.False(Host.Find(Item + "/skillresultText").GetComponent<Text>().enabled);
    }

    [Fact]
    public void DeathScytheStopsAHeroForTenSecondsThenBoostsItForTenEveryNinetySeconds()
    {
        // Skill 60 (open at level 45) as the only soldier's third skill: it is always the one picked.
        StartWith(() => { PlayerPrefs.SetInt("soldier_0_openSkill", 60); PlayerPrefs.SetInt("soldier_0_atkLv", 45); });
        var hero = Manager.instace.soldierInfoItemList[0];
        for (int cycle = 0; cycle < 2; cycle++)
        {
            // The first trigger is at 90 s. The second wait of 70 s brings the total to 90.1 + 10
            // + 10 + 70 = 180.1, just past the next trigger at 180 s.
            Host.Wait(cycle == 0 ? 90.1f : 70);
            // For the first 10 s of each cycle the hero is disabled; for the next 10 it carries
            // the attack bonus.
            Assert.False(hero.enabled);
            Host.Wait(10);
            Assert.True(hero.enabled);
            Assert.StartsWith("(+", Text(Item + "/gainAtkText")); // five times its panel attack
            Host.Wait(10);
            Assert.Equal("", Text(Item + "/gainAtkText"));
        }
    }

    [Fact]
    public void BuyingASoldierPaysGoldAndAddsItToTheBattle()
    {
        StartWith(() => PlayerPrefs.SetString("gold", "1000"));
        Click("Canvas/operatePanel/bottomBar/buyPanelBtn");
        Assert.Equal("660", Text(Buy + "/soldierInfo/price"));
        Assert.Equal("攻击：19", Text(Buy + "/soldierInfo/atk"));
        Assert.True(Active(Buy + "/soldierInfo/price/gold"));
        Click(Buy + "/soldierInfo/buyBtn");
        // The second soldier costs 660 gold, leaving 340; it joins the battle list as the second
        // item.
        Assert.Equal("340", Text(Gold));
        Assert.Equal(1, PlayerPrefs.GetInt("soldier_1"));
        Assert.False(Active(Buy + "/soldierInfo/buyBtn"));
        Assert.Equal("剑舞者", Text(Item + "#1/name"));
        Assert.Equal(2, Manager.instace.soldierInfoItemList.Count);
    }

    [Fact]
    public void BuyNeedsTheConditionSoldierAndEnoughMoney()
    {
        StartWith(() =>
        {
            PlayerPrefs.SetString("gold", "5000"); PlayerPrefs.SetString("gem", "60");
            PlayerPrefs.SetInt("soldier_4", 1); PlayerPrefs.SetInt("soldier_6", 1); PlayerPrefs.SetInt("soldier_10", 1);
        });
        Click("Canvas/operatePanel/bottomBar/buyPanelBtn");
        // 3200 gold but soldier 2 not owned; soldier 6 owned but 75,000 gold; soldier 10 owned but 100 gems
        foreach (int id in new[] { 3, 7, 11 })
        {
            // Each target is selected and then bought; the purchase must be refused, with no pref
            // written and the buy button still shown.
            Click(Buy + "/scroll/content/soldierItem(Clone)#" + id);
            Click(Buy + "/soldierInfo/buyBtn");
            Assert.False(PlayerPrefs.HasKey("soldier_" + id));
            Assert.True(Active(Buy + "/soldierInfo/buyBtn"));
        }
        // The condition line is for the last soldier selected, 11, whose requirement is soldier
        // 10.
        Assert.Equal("需要先拥有" + Manager.instace.soldierName[10], Text(Buy + "/soldierInfo/condition"));
        Assert.Equal("5,000", Text(Gold));
        Assert.Equal("60", Text(Gem));

        Click(Buy + "/scroll/content/soldierItem(Clone)#5"); // 50 gems, soldier 4 owned
        // A gem-priced soldier shows the gem icon instead of the gold one, and buying it takes 50
        // of 60 gems but no gold.
        Assert.True(Active(Buy + "/soldierInfo/price/gem"));
        Assert.False(Active(Buy + "/soldierInfo/price/gold"));
        Click(Buy + "/soldierInfo/buyBtn");
        Assert.Equal("10", Text(Gem));
        Assert.Equal("5,000", Text(Gold));
        Assert.Equal(1, PlayerPrefs.GetInt("soldier_5"));
        Assert.Equal(Manager.instace.soldierName[5], Text(Item + "#2/name"));
    }
}
