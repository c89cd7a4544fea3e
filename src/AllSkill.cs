/*
 * Runs one hero's skills. Each skill first checks that the hero's level has reached the skill's
 * openLv in Manager.instace.skillDes and that the hero's skillIDList holds the skill's number. It
 * then changes shared state on Manager.instace: the boss, the crystal panel, gold, gems, or other
 * heroes' SoldierInfoItem values. InitCall starts the timed skills as coroutines that restart
 * themselves and applies three one-time buffs. AttackingCall rolls the on-attack skills once per
 * attack, and UpLvCall, UpAtkLvCall and UpAspdLvCall apply the skills tied to upgrades. Bool run
 * flags stop a timed skill or buff from running twice at once, which matters because UpLvCall
 * calls InitCall again on every level-up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/************************
 *  英雄技能添加类
 *  添加英雄
 * ***********************/
public class AllSkill : MonoBehaviour
{
    // 英雄
    private SoldierInfoItem soldierInfoItem;

    // 防止冲突调用
    bool DuellingSwordRun;
    bool PassExpRun;
    /// <summary>
    /// BreakRun, LimitBreakRun and WishRun are set once and never cleared anywhere in this class,
    /// so those flat buffs land at most once per component instance.
    /// </summary>
    bool BreakRun;
    bool LimitBreakRun;
    bool PracticePowerRun;
    bool CreateRun;
    bool ThornWhipRun;
    /// <summary>
    /// Set while a LimAspd slow is active and cleared only by CancelLimAspd, so only one slow, and
    /// one saved speed, exists at a time.
    /// </summary>
    bool isLimAspd;
    bool PracticeSpiritRun;
    bool RageRun;
    bool FlurryRun;
    bool LaserGunRun;
    bool EnergyFillingRun;
    bool RealityImmoRun;
    bool PulseDrillRun;
    bool DeathStaringRun;
    bool GhostCombineRun;
    bool GhostCloneRun;
    bool DeathPowerRun;
    bool SoulBulletRun;
    bool SoulRebirthRun;
    bool SoulCallingRun;
    bool CurtainOfNightRun;
    bool BigSacrificeRun;
    bool PurificationRun;
    bool BigBoomRun;
    bool WishRun;
    bool TitanRun;
    bool SummonRun;
    bool EvilScytheRun;
    bool JudgeRun;
    bool CordialRun;
    bool LovesPraiseRun;
    bool MeteorShowerRun;
    bool WriteAngleRun;
    /// <summary>
    /// powerControl, spiritMotivate and realityBefall guard on-attack buffs through their 10-second
    /// windows; each is cleared only by its own cancel coroutine.
    /// </summary>
    bool powerControl;
    bool RescueRun;
    bool spiritMotivate;
    bool realityBefall;
    bool AlmightyOmniscientRun;

    private void Awake()
    {
        // Every skill reads and writes this hero's SoldierInfoItem, so that component must sit on
        // the same GameObject, and the public entry points rely on Awake having run first.
        soldierInfoItem = GetComponent<SoldierInfoItem>();
    }

    #region 初始化技能
    /// <summary>
    /// Starts every timed skill loop. Calling it again does not start a second loop for a skill
    /// already running, because each coroutine exits at once while its run flag is set. Calling it
    /// again is also how skills whose openLv has just been reached get started.
    /// </summary>
    public void InitCall()
    {
        StartCoroutine(DuellingSword());
        StartCoroutine(PassExp());
        StartCoroutine(PracticePower());
        StartCoroutine(Create());
        StartCoroutine(ThornWhip());
        StartCoroutine(PracticeSpirit());
        StartCoroutine(Rage());
        StartCoroutine(Flurry());
        StartCoroutine(LaserGun());
        StartCoroutine(RealityImmo());
        StartCoroutine(EnergyFilling());
        StartCoroutine(PulseDrill());
        StartCoroutine(DeathStaring());
        StartCoroutine(GhostCombine());
        StartCoroutine(GhostClone());
        StartCoroutine(DeathPower());
        StartCoroutine(SoulBullet());
        StartCoroutine(SoulRebirth());
        StartCoroutine(SoulCalling());
        StartCoroutine(CurtainOfNight());
        StartCoroutine(BigSacrifice());
        StartCoroutine(Purification());
        StartCoroutine(BigBoom());
        StartCoroutine(Titan());
        StartCoroutine(Summon());
        StartCoroutine(EvilScythe());
        StartCoroutine(Judge());
        StartCoroutine(MeteorShower());
        StartCoroutine(WriteAngle());
        StartCoroutine(Rescue());
        StartCoroutine(AlmightyOmniscient());
        StartCoroutine(Cordial());
        StartCoroutine(LovesPraise());

        // These three run synchronously. Their flags stay set, so they add their flat bonus only
        // the first time the hero qualifies, and later InitCall calls, such as one from a
        // level-up, return straight away.
        Break();
        LimitBreak();
        Wish();
    }
    #endregion

    // 英雄攻击时触发
    public void AttackingCall()
    {
        // Rolls each on-attack skill in this order once per attack. Each method returns early
        // unless this hero owns and has unlocked it, so calling all of them picks out the hero's
        // own subset.
        GrowUp();
        MarksmanPower();
        CriticalHits();
        EagleEye();
        BurstFire();
        BlockAttack();
        FirePawPrint();
        LimAspd();
        NoGapAttack();
        SpiritStrength();
        ColossalMight();
        Salvo();
        Evolution();
        Share();
        Unite();
        Combine();
        Absorb();
        EtherParticles();
        HeatMissile();
        SoulDevour();
        SoulSpeed();
        SoulSlash();
        StopTime();
        Flash();
        Seer();
        Hope();
        SpaceWarps();
        DevilCry();
        IceDown();
        Revolution();
        Gift();
        PowerControl();
        SpiritMotivate();
        RealityBefall();
        DestroyDay();
    }

    // 升级所有英雄升级
    public void UpLvCall()
    {
        // Running InitCall again here lets timed skills whose openLv this level-up reaches begin
        // their loops.
        InitCall();

        // MisleadTime, DevoutFollower and SpeechAndWrite add permanent gains each time they pass
        // their checks, so their totals grow with every level-up.
        MisleadTime();
        DevoutFollower();
        SpeechAndWrite();
    }

    // 升级所有英雄攻击升级
    public void UpAtkLvCall()
    {
        PowerAbsorb();
    }

    // 升级所有英雄攻速升级
    public void UpAspdLvCall()
    {
        // Each of these four adds its permanent change every time this method is called.
        AspdUpanishad();
        Synchronous();
        TimeShrink();
        Relevance();
    }

    // 成长
    private void GrowUp()
    {
        // The same two gates open every skill below: the hero's level must reach the skill's
        // openLv, and the skill id must be in the hero's skillIDList.
        int skillID = 1;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        int prob = 25;
        // Random.Range(0, 100) with int arguments returns 0 to 99, and the skill goes on unless
        // the roll exceeds 25, so 26 rolls in 100 trigger it. The same '> prob' test in later
        // skills fires on prob + 1 rolls in 100.
        if (UnityEngine.Random.Range(0, 100) > prob)
            return;

        // Integer division floors the level to a multiple of ten: level 37 gives 37 / 10 * 10 =
        // 30, so the gain is 40.
        int addAtk = 10 + (soldierInfoItem.soldier.lv / 10 * 10);
        soldierInfoItem.SkillAtk += addAtk;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, addAtk);
    }

    // 剑舞
    IEnumerator DuellingSword()
    {
        int skillID = 2;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        // The shared loop pattern: check the run flag, set it, wait, apply the effect, clear it,
        // then start a fresh copy. The fresh copy rechecks both gates, so the loop stops once they
        // fail.
        if (DuellingSwordRun) yield break;

        DuellingSwordRun = true;

        int time = 65;
        yield return new WaitForSeconds(time);
        // Integer math: level 20 with atkLv 15 gives 1 + 300 / 100 = 4 permanent attack every 65
        // seconds.
        int addAtk = 1 + soldierInfoItem.soldier.lv * soldierInfoItem.soldier.atkLv / 100;
        soldierInfoItem.SkillAtk += addAtk;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, addAtk);

        DuellingSwordRun = false;

        // The flag was cleared just above, so the fresh copy passes its guard and keeps exactly
        // one chain alive.
        StartCoroutine(DuellingSword());
    }

    // 传承经验
    IEnumerator PassExp()
    {
        int skillID = 3;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (PassExpRun) yield break;

        PassExpRun = true;

        int time = 80;
        yield return new WaitForSeconds(time);
        // One percent of this hero's PanelAtk, truncated and capped at 10,000: 250,000 PanelAtk
        // gives 2,500.
        int addAtk = (int)(soldierInfoItem.PanelAtk * 0.01f);
        if (addAtk > 10000) addAtk = 10000;
        for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
        {
            // Heroes whose race value is below 6 gain only if they share this hero's race, this
            // hero included. Heroes whose race value is 6 or more always gain.
            if ((int)Manager.instace.soldierInfoItemList[i].soldier.race < 6)
            {
                if (Manager.instace.soldierInfoItemList[i].soldier.race == soldierInfoItem.soldier.race)
                {
                    Manager.instace.soldierInfoItemList[i].SkillAtk += addAtk;
                }
            }
            else
            {
                Manager.instace.soldierInfoItemList[i].SkillAtk += addAtk;
            }
        }
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);

        PassExpRun = false;

        StartCoroutine(PassExp());
    }

    // 神射力量
    private void MarksmanPower()
    {
        int skillID = 4;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        int prob = 70;
        // Fires on rolls 0 to 70, 71 in 100.
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        // Level plays no part: atkLv 5 and aspdLv 4 give 10 * 5 * 4 = 200 damage.
        int atk = 10 * soldierInfoItem.soldier.atkLv * soldierInfoItem.soldier.aspdLv;

        Manager.instace.boss.Damaged(atk, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, atk);
    }

    // 致命一击
    private void CriticalHits()
    {
        int skillID = 5;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        int prob = 15;
        // 16 rolls in 100 fire.
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        // Level 30, atkLv 5 and aspdLv 4 give 30 * 5 * 4 = 600 damage, multiplied in int before
        // being passed on.
        int atk = soldierInfoItem.soldier.lv * soldierInfoItem.soldier.atkLv * soldierInfoItem.soldier.aspdLv;

        Manager.instace.boss.Damaged(atk, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, atk);
    }

    // 无畏冲撞
    private void Break()
    {
        int skillID = 6;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;
        if (BreakRun) return;

        BreakRun = true;

        // A flat 50,000 of temporary attack that nothing in this class later subtracts.
        soldierInfoItem.SkillTempAtk += 50000;
    }

    // 极限冲撞
    private void LimitBreak()
    {
        int skillID = 7;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;
        if (LimitBreakRun) return;

        LimitBreakRun = true;

        // When both are owned, this 500,000 stacks on top of Break's 50,000.
        soldierInfoItem.SkillTempAtk += 500000;
    }

    // 鹰眼
    private void EagleEye()
    {
        int skillID = 8;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        int prob = 30;
        // 31 rolls in 100 deal twice TotalAtk.
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        long atk = soldierInfoItem.TotalAtk * 2;

        Manager.instace.boss.Damaged(atk, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, atk);
    }

    // 点射
    private void BurstFire()
    {
        int skillID = 9;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        int prob = 15;
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        // Scales from PanelAtk rather than TotalAtk; 16 rolls in 100 deal three times it.
        long atk = soldierInfoItem.PanelAtk * 3;

        Manager.instace.boss.Damaged(atk, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, atk);
    }

    // 练气
    IEnumerator PracticePower()
    {
        int skillID = 10;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (PracticePowerRun) yield break;

        PracticePowerRun = true;

        int time = 10;
        yield return new WaitForSeconds(time);
        // Every 10 seconds adds twice the hero's level to Power: a level-40 hero gives 80.
        int power = soldierInfoItem.soldier.lv * 2;
        Manager.instace.crystalPanel.Power += power;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, power);

        PracticePowerRun = false;

        StartCoroutine(PracticePower());
    }

    // 创造
    IEnumerator Create()
    {
        int skillID = 11;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (CreateRun) yield break;

        CreateRun = true;

        int time = 15;
        yield return new WaitForSeconds(time);
        // Three per level go into each of the six crystal pools every 15 seconds: level 10 gives
        // 30 of each, 180 in all.
        int crystal = soldierInfoItem.soldier.lv * 3;
        Manager.instace.crystalPanel.Power += crystal;
        Manager.instace.crystalPanel.Spirit += crystal;
        Manager.instace.crystalPanel.Reality += crystal;
        Manager.instace.crystalPanel.Soul += crystal;
        Manager.instace.crystalPanel._Time += crystal;
        Manager.instace.crystalPanel.Space += crystal;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);

        CreateRun = false;

        StartCoroutine(Create());
    }

    // 荆棘鞭撻
    IEnumerator ThornWhip()
    {
        int skillID = 12;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (ThornWhipRun) yield break;

        ThornWhipRun = true;
        int time = 2;
        yield return new WaitForSeconds(time);

        // The shortest loop here, at 2 seconds. An aspdLv of 12 deals 12,000 per tick, multiplied
        // in int before widening to long.
        long damage = soldierInfoItem.soldier.aspdLv * 1000;
        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);

        ThornWhipRun = false;

        StartCoroutine(ThornWhip());
    }

    // 格挡反击
    private void BlockAttack()
    {
        int skillID = 13;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        float prob = 20f;
        // This test uses '>=', so it fires on rolls 0 to 19, exactly 20 in 100.
        if (UnityEngine.Random.Range(0, 100) >= prob)
            return;

        // 对全体兽族触发反击
        for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
        {
            // 如果是兽族
            if (Manager.instace.soldierInfoItemList[i].soldier.race == Race.Ogre && Manager.instace.soldierInfoItemList[i] != soldierInfoItem)
            {
                // Each other Ogre hero makes an attack with its own TotalAtk; the reference check
                // skips the owner itself.
                Manager.instace.soldierInfoItemList[i].Attacking(Manager.instace.soldierInfoItemList[i].TotalAtk);
            }
        }

        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
    }

    // 兽蹄踏
    private void FirePawPrint()
    {
        int skillID = 14;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        // No roll, so this fires on every attack. aspdLv 10, Aspd 2 and level 20 give 10 / 2 * 20
        // * 10 = 1,000, cast to int before widening to long.
        long atk = (int)(soldierInfoItem.soldier.aspdLv / soldierInfoItem.Aspd * soldierInfoItem.soldier.lv * 10f);

        Manager.instace.boss.Damaged(atk, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, atk);
    }

    // 减速
    private void LimAspd()
    {
        int skillID = 15;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;
        // While a slow runs, a second proc returns here before saving anything, so the speed saved
        // for CancelLimAspd is never replaced.
        if (isLimAspd) return;

        float prob = 10f;
        // 11 rolls in 100 fire.
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        isLimAspd = true;

        float time = 5f;
        // The prior temporary speed is kept so CancelLimAspd can put it back after 5 seconds.
        float aspd = soldierInfoItem.SkillTempAspd;
        // For 5 seconds SkillTempAspd is replaced, not added to: it becomes the base soldier.aspd
        // minus LIM.aspd.
        soldierInfoItem.SkillTempAspd = soldierInfoItem.soldier.aspd - LIM.aspd;

        StartCoroutine(CancelLimAspd(time, aspd));
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
    }

    // 减速
    IEnumerator CancelLimAspd(float time, float aspd)
    {
        yield return new WaitForSeconds(time);
        // Writes back the value saved when the slow began, then lets LimAspd fire again.
        soldierInfoItem.SkillTempAspd = aspd;
        isLimAspd = false;
    }

    // 练神
    IEnumerator PracticeSpirit()
    {
        int skillID = 16;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (PracticeSpiritRun) yield break;

        PracticeSpiritRun = true;

        int time = 20;
        yield return new WaitForSeconds(time);
        // Random.Range(10, 101) excludes its upper bound, so each 20-second tick adds 10 to 100
        // Spirit.
        int spirit = UnityEngine.Random.Range(10, 101);
        Manager.instace.crystalPanel.Spirit += spirit;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, spirit);

        PracticeSpiritRun = false;

        StartCoroutine(PracticeSpirit());
    }

    // 精神力量
    private void SpiritStrength()
    {
        int skillID = 17;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        int prob = 20;
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        int spirit = UnityEngine.Random.Range(10, 21);
        // The cost of 10 to 20 Spirit is rolled before the balance check. If Spirit is short, the
        // skill does nothing and spends nothing.
        if (Manager.instace.crystalPanel.Spirit < spirit) return;

        Manager.instace.crystalPanel.Spirit -= spirit;
        // Damage grows with the Spirit spent: level 20, aspdLv 5, Aspd 2 and 15 Spirit give 10 *
        // 20 * 5 / 2 * 15 = 7,500.
        long damage = (long)(10 * soldierInfoItem.soldier.lv * soldierInfoItem.soldier.aspdLv / soldierInfoItem.Aspd * spirit);

        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);
    }

    // 攻速奥义
    private void AspdUpanishad()
    {
        int skillID = 18;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        float addAspd = 0.005f;
        soldierInfoItem.SkillAspd += addAspd;
        // Adds 0.005 to SkillAspd on each speed upgrade and passes the amount negated to the
        // display.
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, -addAspd);
    }

    // 无界
    private void NoGapAttack()
    {
        int skillID = 19;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        float prob = 50f;
        // 51 rolls in 100 deal one extra TotalAtk. TotalAtk is read once for the damage and again
        // for the display.
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        Manager.instace.boss.Damaged(soldierInfoItem.TotalAtk, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, soldierInfoItem.TotalAtk);
    }

    // 共振
    private void Synchronous()
    {
        int skillID = 20;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        // aspdLv squared over base aspd, times atkLv, truncated to int: aspdLv 10, aspd 2 and
        // atkLv 5 give 100 / 2 * 5 = 250 permanent attack per speed upgrade.
        int addAtk = (int)(soldierInfoItem.soldier.aspdLv * soldierInfoItem.soldier.aspdLv / soldierInfoItem.soldier.aspd * soldierInfoItem.soldier.atkLv);
        soldierInfoItem.SkillAtk += addAtk;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, addAtk);
    }

    // 神威
    IEnumerator Rage()
    {
        int skillID = 21;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (RageRun) yield break;

        RageRun = true;
        float time = 30f;
        yield return new WaitForSeconds(time);

        // TotalAtk is read after the 30-second wait, so the fourfold hit reflects the current
        // attack.
        long damage = soldierInfoItem.TotalAtk * 4;
        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);

        RageRun = false;

        StartCoroutine(Rage());
    }

    // 魔神
    private void ColossalMight()
    {
        int skillID = 22;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        int prob = 5;
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        // 6 rolls in 100 fire. The cast covers only the sum, which is then tripled: TotalAtk
        // 1,000, aspdLv 10 and Aspd 2 give (1,000 + 5) * 3 = 3,015.
        long damage = (long)(soldierInfoItem.TotalAtk + soldierInfoItem.soldier.aspdLv / soldierInfoItem.Aspd) * 3;

        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);
    }

    // 急速射击
    IEnumerator Flurry()
    {
        int skillID = 23;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (FlurryRun) yield break;

        FlurryRun = true;

        float time = 60f;
        yield return new WaitForSeconds(time);

        // Range(2, 6) gives 2 to 5 extra Attacking calls at full TotalAtk. The figure shown is
        // five times TotalAtk whatever count was rolled.
        int hits = UnityEngine.Random.Range(2, 6);
        for (sbyte i = 0; i < hits; i++)
        {
            soldierInfoItem.Attacking(soldierInfoItem.TotalAtk);
        }
        long damage = soldierInfoItem.TotalAtk * 5;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);

        FlurryRun = false;

        StartCoroutine(Flurry());
    }

    // 激光炮
    IEnumerator LaserGun()
    {
        int skillID = 24;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (LaserGunRun) yield break;

        LaserGunRun = true;

        float time = 25f;
        yield return new WaitForSeconds(time);

        // Every 25 seconds the hit is twice TotalAtk.
        long damage = soldierInfoItem.TotalAtk * 2;

        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);

        LaserGunRun = false;

        StartCoroutine(LaserGun());
    }

    // 齐射
    private void Salvo()
    {
        int skillID = 25;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        int prob = 20;
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        long damage = soldierInfoItem.TotalAtk * 2 * 2;

        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);
    }

    // 储能
    IEnumerator EnergyFilling()
    {
        int skillID = 26;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (EnergyFillingRun) yield break;

        EnergyFillingRun = true;

        float time = 20f;
        yield return new WaitForSeconds(time);

        // Adds one point of temporary crit chance every 20 seconds and shows no result.
        soldierInfoItem.SkillTempCritProb++;

        EnergyFillingRun = false;

        StartCoroutine(EnergyFilling());
    }

    // 现实灭绝
    IEnumerator RealityImmo()
    {
        int skillID = 27;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (RealityImmoRun) yield break;

        RealityImmoRun = true;

        float time = 30f;
        yield return new WaitForSeconds(time);

        // Half the current Reality pool, by integer division, deals damage every 30 seconds
        // without spending it: 9,001 Reality gives 4,500.
        long damage = Manager.instace.crystalPanel.Reality / 2;

        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);

        RealityImmoRun = false;

        StartCoroutine(RealityImmo());
    }

    // 进化
    private void Evolution()
    {
        int skillID = 28;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        int prob = 5;
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        // 6 rolls in 100 add one point of permanent CritProb.
        soldierInfoItem.CritProb++;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
    }

    // 共享
    private void Share()
    {
        int skillID = 29;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        int prob = 5;
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        // This hero's TotalCritProb is skipped when zero and capped at 20. It goes as temporary
        // crit to one random hero, who may be this hero.
        float crit = soldierInfoItem.TotalCritProb;
        if (crit == 0) return;
        if (crit > 20) crit = 20f;

        Manager.instace.soldierInfoItemList[UnityEngine.Random.Range(0, Manager.instace.soldierInfoItemList.Count)].SkillTempCritProb += crit;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
    }

    // 联合
    private void Unite()
    {
        int skillID = 30;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        int prob = 10;
        if (UnityEngine.Random.Range(0, 100) > prob) return;
        if (soldierInfoItem.TotalCritProb >= 100f) return;
        // Needs crit below 100 and at least 1,000 Reality but spends only 50. The reward is one
        // crit point plus aspdLv * atkLv permanent attack.
        if (Manager.instace.crystalPanel.Reality < 1000) return;

        Manager.instace.crystalPanel.Reality -= 50;
        soldierInfoItem.CritProb++;
        soldierInfoItem.SkillAtk += soldierInfoItem.soldier.aspdLv * soldierInfoItem.soldier.atkLv;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
    }

    // 结合
    private void Combine()
    {
        int skillID = 31;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        // Fires on every attack: this hero's TotalAtk plus that of a random hero from the list.
        // The random pick can be this hero, doubling its own attack.
        long damage = soldierInfoItem.TotalAtk + Manager.instace.soldierInfoItemList[UnityEngine.Random.Range(0, Manager.instace.soldierInfoItemList.Count)].TotalAtk;

        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);
    }

    // 灵质粒子
    private void EtherParticles()
    {
        int skillID = 32;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        float prob = 10f;
        if (UnityEngine.Random.Range(0, 100) > prob) return;
        // 11 rolls in 100 spend 200 Reality for five times TotalAtk; with less than 200 Reality
        // the skill does nothing.
        if (Manager.instace.crystalPanel.Reality < 200) return;

        Manager.instace.crystalPanel.Reality -= 200;
        long damage = soldierInfoItem.TotalAtk * 5;

        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);
    }

    // 吸收
    private void Absorb()
    {
        int skillID = 33;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        // Every attack yields gold worth 1.5 times TotalAtk, truncated.
        long gold = (long)(soldierInfoItem.TotalAtk * 1.5f);

        Manager.instace.Gold += gold;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, gold);
    }

    // 脉冲钻
    IEnumerator PulseDrill()
    {
        int skillID = 34;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (PulseDrillRun) yield break;

        PulseDrillRun = true;

        int time = 10;
        yield return new WaitForSeconds(time);
        // A Reality_lv below 1 counts as 1, so the divisor is never zero: Reality 5,000 and
        // Reality_lv 4 give 100 * 5,000 / 4 = 125,000.
        long damage = 100 * Manager.instace.crystalPanel.Reality / (Manager.instace.crystalPanel.Reality_lv < 1 ? 1 : Manager.instace.crystalPanel.Reality_lv);

        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);

        PulseDrillRun = false;

        StartCoroutine(PulseDrill());
    }

    // 高热导弹
    private void HeatMissile()
    {
        int skillID = 35;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        float doubleChance = 20f;
        float fiveTimesChance = 10f;
        // One roll picks the tier: 0 to 19 doubles TotalAtk, 20 to 29 multiplies it by five, and
        // 30 to 99 return with no hit.
        float roll = UnityEngine.Random.Range(0, 100);
        long damage = 0;
        if (roll < doubleChance)
        {
            damage = soldierInfoItem.TotalAtk * 2;
        }
        else if (roll < (doubleChance + fiveTimesChance))
        {
            damage = soldierInfoItem.TotalAtk * 5;
        }
        else
        {
            return;
        }

        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);
    }

    // 灵质吞食
    private void SoulDevour()
    {
        int skillID = 36;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        int prob = 2;
        // 3 rolls in 100 fire.
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        int soul = 20;
        Manager.instace.crystalPanel.Soul -= soul;
        // 20 Soul is charged, and the gain is half a percent of PanelAtk: 100,000 gives 500
        // permanent attack.
        long addAtk = (long)(soldierInfoItem.PanelAtk * 0.005f);
        soldierInfoItem.SkillAtk += addAtk;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, addAtk);
    }

    // 灵质兴奋
    private void SoulSpeed()
    {
        int skillID = 37;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        // Rolls only while Aspd is above LIM.aspd. 11 rolls in 100 then spend 20 Soul and add
        // 0.001 to SkillAspd, shown negated as in AspdUpanishad.
        if (soldierInfoItem.Aspd <= LIM.aspd) return;

        int prob = 10;
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        int soul = 20;
        float addAspd = 0.001f;

        Manager.instace.crystalPanel.Soul -= soul;
        soldierInfoItem.SkillAspd += addAspd;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, -addAspd);
    }

    // 死凝
    IEnumerator DeathStaring()
    {
        int skillID = 38;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (DeathStaringRun) yield break;

        DeathStaringRun = true;

        int time = 8;
        yield return new WaitForSeconds(time);

        // Every 8 seconds deals one percent of Soul times Soul_lv, truncated: Soul 2,000 and
        // Soul_lv 3 give 60.
        long damage = (long)(Manager.instace.crystalPanel.Soul * Manager.instace.crystalPanel.Soul_lv * 0.01f);
        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);

        DeathStaringRun = false;

        StartCoroutine(DeathStaring());
    }

    // 召唤亡灵体
    IEnumerator GhostCombine()
    {
        int skillID = 39;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (GhostCombineRun) yield break;

        GhostCombineRun = true;
        int time = 60;
        yield return new WaitForSeconds(time);

        for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
        {
            // Every 60 seconds each Ghost-race hero, this one included if it is a Ghost, makes an
            // extra attack with its own TotalAtk.
            if (Manager.instace.soldierInfoItemList[i].soldier.race == Race.Ghost)
                Manager.instace.soldierInfoItemList[i].Attacking(Manager.instace.soldierInfoItemList[i].TotalAtk);
        }
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);

        GhostCombineRun = false;

        StartCoroutine(GhostCombine());
    }

    // 灵质斩击
    private void SoulSlash()
    {
        int skillID = 40;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        // Goes on for rolls 0 to 45, 46 in 100.
        if (UnityEngine.Random.Range(0, 100) > 45) return;

        int soul = 10;
        if (Manager.instace.crystalPanel.Soul < soul) return;

        Manager.instace.crystalPanel.Soul -= soul;
        // Needs at least 10 Soul. The hit is TotalAtk times 1 to 3, from Range(1, 4).
        long damage = soldierInfoItem.TotalAtk * UnityEngine.Random.Range(1, 4);

        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);
    }

    // 幽魂分身
    IEnumerator GhostClone()
    {
        int skillID = 41;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (GhostCloneRun) yield break;

        GhostCloneRun = true;

        float time = 120f;
        yield return new WaitForSeconds(time);

        // Every 120 seconds the hit is six times TotalAtk.
        long damage = soldierInfoItem.TotalAtk * 6;

        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);

        GhostCloneRun = false;

        StartCoroutine(GhostClone());
    }

    // 死神召唤
    IEnumerator DeathPower()
    {
        int skillID = 42;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (DeathPowerRun) yield break;

        DeathPowerRun = true;

        int time = 10;
        yield return new WaitForSeconds(time);
        // The same 10-second rhythm as PracticePower, but three Power per level: level 40 gives
        // 120.
        int power = soldierInfoItem.soldier.lv * 3;
        Manager.instace.crystalPanel.Power += power;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, power);

        DeathPowerRun = false;

        StartCoroutine(DeathPower());
    }

    // 灵质子弹
    IEnumerator SoulBullet()
    {
        int skillID = 43;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (SoulBulletRun) yield break;

        SoulBulletRun = true;

        int time = 15;
        yield return new WaitForSeconds(time);
        // This one feeds the Spirit pool, not Soul: three per level every 15 seconds.
        int spirit = soldierInfoItem.soldier.lv * 3;
        Manager.instace.crystalPanel.Spirit += spirit;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, spirit);

        SoulBulletRun = false;

        StartCoroutine(SoulBullet());
    }

    // 灵质再生
    IEnumerator SoulRebirth()
    {
        int skillID = 44;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (SoulRebirthRun) yield break;

        SoulRebirthRun = true;

        int time = 20;
        yield return new WaitForSeconds(time);
        // Four Reality per level every 20 seconds.
        int reality = soldierInfoItem.soldier.lv * 4;
        Manager.instace.crystalPanel.Reality += reality;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, reality);

        SoulRebirthRun = false;

        StartCoroutine(SoulRebirth());
    }

    // 灵质召唤
    IEnumerator SoulCalling()
    {
        int skillID = 45;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (SoulCallingRun) yield break;

        SoulCallingRun = true;

        int time = 25;
        yield return new WaitForSeconds(time);
        // Four Soul per level every 25 seconds.
        int soul = soldierInfoItem.soldier.lv * 4;
        Manager.instace.crystalPanel.Soul += soul;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, soul);

        SoulCallingRun = false;

        StartCoroutine(SoulCalling());
    }

    // 夜晚帷幕
    IEnumerator CurtainOfNight()
    {
        int skillID = 46;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (CurtainOfNightRun) yield break;

        CurtainOfNightRun = true;

        int time = 25;
        yield return new WaitForSeconds(time);
        // Five Time per level every 25 seconds.
        int timeCrystal = soldierInfoItem.soldier.lv * 5;
        Manager.instace.crystalPanel._Time += timeCrystal;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, timeCrystal);

        CurtainOfNightRun = false;

        StartCoroutine(CurtainOfNight());
    }

    // 重力感应
    IEnumerator BigSacrifice()
    {
        int skillID = 47;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (BigSacrificeRun) yield break;

        BigSacrificeRun = true;

        int time = 25;
        yield return new WaitForSeconds(time);
        // Five Space per level every 25 seconds.
        int space = soldierInfoItem.soldier.lv * 5;
        Manager.instace.crystalPanel.Space += space;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, space);

        BigSacrificeRun = false;

        StartCoroutine(BigSacrifice());
    }

    // 时间停止
    private void StopTime()
    {
        int skillID = 48;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        sbyte prob = 30;
        // 31 rolls in 100 fire.
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        sbyte hits = 5;
        // Five separate Damaged calls of TotalAtk each, rather than one summed hit.
        for (sbyte i = 0; i < hits; i++)
        {
            Manager.instace.boss.Damaged(soldierInfoItem.TotalAtk, soldierInfoItem.soldier.race);
        }
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
    }

    // 弧光一闪
    private void Flash()
    {
        int skillID = 49;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        sbyte prob = 20;
        // A strict '<' test, so 20 rolls in 100 grant one extra Attacking call at TotalAtk.
        if (UnityEngine.Random.Range(0, 100) < prob)
        {
            soldierInfoItem.Attacking(soldierInfoItem.TotalAtk);
            soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
        }
    }

    // 先知
    private void Seer()
    {
        int skillID = 50;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        float prob = 10f;
        // 10 rolls in 100 run one production step for each of the six pools. The first call here
        // is ProduceCrystal, where Gift calls ProductPower.
        if (UnityEngine.Random.Range(0, 100) < prob)
        {
            Manager.instace.crystalPanel.ProduceCrystal();
            Manager.instace.crystalPanel.ProductSpirit();
            Manager.instace.crystalPanel.ProductReality();
            Manager.instace.crystalPanel.ProductSoul();
            Manager.instace.crystalPanel.ProductTime();
            Manager.instace.crystalPanel.ProductSpace();

            soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
        }
    }

    // 时间缩放
    private void TimeShrink()
    {
        int skillID = 51;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        float addAspd = 0.005f;
        // Subtracts 0.005 from SkillAspd on each speed upgrade, the opposite direction to
        // AspdUpanishad, and then refreshes the shown speed.
        soldierInfoItem.SkillAspd -= addAspd;
        soldierInfoItem.UpdateShowAspd();
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, -addAspd);
    }

    // 短时误差
    private void MisleadTime()
    {
        int skillID = 52;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        // lv / 10 is zero only for levels under ten, so this 10% PanelAtk bonus applies only on
        // those level-ups.
        if (soldierInfoItem.soldier.lv / 10 != 0) return;

        long addAtk = (long)(soldierInfoItem.PanelAtk * 0.1f);

        soldierInfoItem.SkillAtk += addAtk;
        soldierInfoItem.UpdateShowAtk();
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, addAtk);
    }

    // 隔离
    IEnumerator Purification()
    {
        int skillID = 53;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (PurificationRun) yield break;

        PurificationRun = true;

        float time = 90f;
        // Runs every 100 seconds in all: a 90-second wait here plus the 10-second restore delay.
        yield return new WaitForSeconds(time);

        float keep = 10f;
        // The boss's resistanceRace list is copied before being cleared, so the copy survives for
        // the restore. The boss id is captured with it.
        StartCoroutine(CancelPurification(keep, Manager.instace.boss.bossID, new List<Race>(Manager.instace.boss.resistanceRace)));
        Manager.instace.boss.resistanceRace.Clear();
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
    }

    /// <summary>
    /// Runs 10 seconds after Purification, holding the boss id and the resistance copy taken then.
    /// </summary>
    IEnumerator CancelPurification(float keep, string bossID, List<Race> race)
    {
        yield return new WaitForSeconds(keep);
        // Restores the saved resistances only if the same boss is still current; a new boss keeps
        // its own list.
        if (Manager.instace.boss.bossID == bossID)
            Manager.instace.boss.resistanceRace = race;

        // The run flag is cleared here rather than in Purification, so no second clear-and-restore
        // cycle can overlap.
        PurificationRun = false;

        StartCoroutine(Purification());
    }

    // 希望
    private void Hope()
    {
        int skillID = 54;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        int prob = 5;
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        long damage = 0;
        // 6 rolls in 100 deal the sum of every hero's TotalAtk, this hero included: heroes at
        // 1,000, 2,000 and 3,000 give 6,000.
        for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
        {
            damage += Manager.instace.soldierInfoItemList[i].TotalAtk;
        }
        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);
    }

    // 大爆炸
    IEnumerator BigBoom()
    {
        int skillID = 55;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (BigBoomRun) yield break;

        BigBoomRun = true;

        float time = 120f;
        yield return new WaitForSeconds(time);
        // Every 120 seconds deals damage equal to the sum of all six crystal pools, none of which
        // is spent.
        long damage = Manager.instace.crystalPanel.Power + Manager.instace.crystalPanel.Spirit + Manager.instace.crystalPanel.Soul + Manager.instace.crystalPanel.Reality + Manager.instace.crystalPanel._Time + Manager.instace.crystalPanel.Space;

        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);

        BigBoomRun = false;

        StartCoroutine(BigBoom());
    }

    // 期许
    private void Wish()
    {
        int skillID = 56;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;
        if (WishRun) return;

        WishRun = true;

        float addAspd = 0.1f;
        // Adds 0.1 temporary speed only to heroes in the list at that moment; heroes added later
        // do not receive it.
        for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
        {
            Manager.instace.soldierInfoItemList[i].SkillTempAspd += addAspd;
            Manager.instace.soldierInfoItemList[i].UpdateShowAspd();
        }
    }

    // 泰坦
    IEnumerator Titan()
    {
        int skillID = 57;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (TitanRun) yield break;

        TitanRun = true;

        float time = 60f;
        float keepTime = 20f;
        yield return new WaitForSeconds(time);
        // Every 60 seconds adds twice PanelAtk as temporary attack for 20 seconds: PanelAtk 3,000
        // gives 6,000. One full cycle takes 80 seconds.
        long result = soldierInfoItem.PanelAtk * 2;
        soldierInfoItem.SkillTempAtk += result;
        StartCoroutine(CancelTitan(keepTime, result));
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, result);
    }

    /// <summary>
    /// Takes back the stored amount rather than recomputing it, since PanelAtk may have changed.
    /// TitanRun stays set until here, so two Titan boosts never overlap.
    /// </summary>
    IEnumerator CancelTitan(float keepTime, long result)
    {
        yield return new WaitForSeconds(keepTime);
        soldierInfoItem.SkillTempAtk -= result;

        TitanRun = false;

        StartCoroutine(Titan());
    }

    // 空间扭曲
    private void SpaceWarps()
    {
        int skillID = 58;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        // On every attack, TotalAtk divided by TotalAspd: 10,000 over 2 gives 5,000.
        long damage = (long)(soldierInfoItem.TotalAtk / soldierInfoItem.TotalAspd);

        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);
    }

    // 恶魔召唤
    IEnumerator Summon()
    {
        int skillID = 59;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (SummonRun) yield break;

        SummonRun = true;

        yield return new WaitForSeconds(15f);

        int prob = 50;
        // Every 15 seconds, a roll below 50 (50 rolls in 100) calls Manager.instace.Summon.
        if (UnityEngine.Random.Range(0, 100) < prob)
        {
            Manager.instace.Summon();
            soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
        }

        SummonRun = false;

        StartCoroutine(Summon());
    }

    // 死神降临
    IEnumerator EvilScythe()
    {
        int skillID = 60;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (EvilScytheRun) yield break;

        EvilScytheRun = true;

        int time = 90;
        yield return new WaitForSeconds(time);
        // Every 90 seconds, a random hero's SoldierInfoItem component is disabled for 10 seconds.
        // The random hero may be this one.
        SoldierInfoItem deathSoldier = Manager.instace.soldierInfoItemList[UnityEngine.Random.Range(0, Manager.instace.soldierInfoItemList.Count)];
        deathSoldier.enabled = false;
        int keepTime = 10;
        // The flag is cleared before the revival chain finishes, so the next 90-second wait starts
        // at once.
        EvilScytheRun = false;

        StartCoroutine(SoldierRelive(keepTime, deathSoldier));
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);

        StartCoroutine(EvilScythe());
    }

    /// <summary>
    /// After 10 seconds the hero is re-enabled and gets temporary attack equal to five times its
    /// panel attack for another 10 seconds. For example, 2,000 panel attack gives 10,000.
    /// </summary>
    IEnumerator SoldierRelive(int keepTime, SoldierInfoItem deathSoldier)
    {
        yield return new WaitForSeconds(keepTime);
        deathSoldier.enabled = true;
        long tempAtk = deathSoldier.PanelAtk * 5;
        deathSoldier.SkillTempAtk += tempAtk;
        // The same 10 seconds is reused as the length of the attack bonus.
        StartCoroutine(SoldierRecover(keepTime, deathSoldier, tempAtk));
    }

    /// <summary>
    /// Removes exactly the amount SoldierRelive added.
    /// </summary>
    IEnumerator SoldierRecover(int keepTime, SoldierInfoItem deathSoldier, long tempAtk)
    {
        yield return new WaitForSeconds(keepTime);
        deathSoldier.SkillTempAtk -= tempAtk;
    }

    // 恶魔咆哮
    private void DevilCry()
    {
        int skillID = 61;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        int prob = 0;
        // prob is 0, so only a roll of 0 goes on, 1 in 100.
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        // The boss with id "0" is skipped.
        if (Manager.instace.boss.bossID == "0") return;
        // 1% of the previous boss's HP: boss N's row is bossData[N + 1], so the previous one is bossData[bossID].
        long damage = (long)(long.Parse(Manager.instace.bossData[int.Parse(Manager.instace.boss.bossID)].Split(',')[0]) * 0.01f);
        // Subtracts straight from boss.Hp instead of calling Damaged, so the race argument other
        // skills pass plays no part.
        Manager.instace.boss.Hp -= damage;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);
    }

    // 关联
    private void Relevance()
    {
        int skillID = 62;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        // atkLv * aspdLv * lv * 100 per speed upgrade: 10, 10 and 50 give 500,000 permanent
        // attack.
        long addAtk = soldierInfoItem.soldier.atkLv * soldierInfoItem.soldier.aspdLv * soldierInfoItem.soldier.lv * 100;
        soldierInfoItem.SkillAtk += addAtk;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, addAtk);
    }

    // 审判
    IEnumerator Judge()
    {
        int skillID = 63;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (JudgeRun) yield break;

        JudgeRun = true;

        float time = 100f;
        yield return new WaitForSeconds(time);

        // Range(0, 11) multiplies TotalAtk by 0 to 10, so a 100-second cycle can deal nothing.
        long damage = soldierInfoItem.TotalAtk * UnityEngine.Random.Range(0, 11);

        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);

        JudgeRun = false;

        StartCoroutine(Judge());
    }

    // 慰藉
    IEnumerator Cordial()
    {
        int skillID = 64;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (CordialRun) yield break;

        CordialRun = true;

        int time = 60;
        yield return new WaitForSeconds(time);
        // Integer division: level 50 and aspdLv 20 give 50 * 10,000 / 20 = 25,000 temporary attack
        // to every hero.
        int atkAdd = soldierInfoItem.soldier.lv * 10000 / soldierInfoItem.soldier.aspdLv;
        List<SoldierInfoItem> tempSoldier = new List<SoldierInfoItem>();
        for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
        {
            Manager.instace.soldierInfoItemList[i].SkillTempAtk += atkAdd;
            // The snapshot records exactly which heroes received the bonus.
            tempSoldier.Add(Manager.instace.soldierInfoItemList[i]);
        }
        int keepTime = 10;
        StartCoroutine(CancelCordial(atkAdd, tempSoldier, keepTime));
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
    }

    /// <summary>
    /// Removes the bonus from the snapshot, not the live list, after 10 seconds, then restarts the
    /// 60-second wait, so a cycle takes 70 seconds.
    /// </summary>
    IEnumerator CancelCordial(int atkAdd, List<SoldierInfoItem> tempSoldier, int keepTime)
    {
        yield return new WaitForSeconds(keepTime);
        for (int i = 0; i < tempSoldier.Count; i++)
        {
            tempSoldier[i].SkillTempAtk -= atkAdd;
        }

        CordialRun = false;

        StartCoroutine(Cordial());
    }

    // 爱的赞美
    IEnumerator LovesPraise()
    {
        int skillID = 65;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (LovesPraiseRun) yield break;

        LovesPraiseRun = true;

        int time = 60;
        yield return new WaitForSeconds(time);
        float aspd = 0.2f;
        List<SoldierInfoItem> tempSoldier = new List<SoldierInfoItem>();
        for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
        {
            Manager.instace.soldierInfoItemList[i].SkillTempAspd += aspd;
            // Every 60 seconds each current hero gains 0.2 temporary speed for 10 seconds, and the
            // snapshot records who got it.
            tempSoldier.Add(Manager.instace.soldierInfoItemList[i]);
        }
        int keepTime = 10;
        StartCoroutine(CancelLovesPraise(aspd, tempSoldier, keepTime));
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
    }

    /// <summary>
    /// Mirrors CancelCordial: takes back the 0.2 temporary speed from the snapshot, then restarts the
    /// 60-second loop.
    /// </summary>
    IEnumerator CancelLovesPraise(float aspd, List<SoldierInfoItem> tempSoldier, int keepTime)
    {
        yield return new WaitForSeconds(keepTime);
        for (int i = 0; i < tempSoldier.Count; i++)
        {
            tempSoldier[i].SkillTempAspd -= aspd;
        }

        LovesPraiseRun = false;

        StartCoroutine(LovesPraise());
    }

    // 冰封
    private void IceDown()
    {
        int skillID = 66;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        // On every attack deals one percent of atkLv times Power, truncated, without spending
        // Power: atkLv 8 and Power 5,000 give 400.
        long damage = (long)(soldierInfoItem.soldier.atkLv * Manager.instace.crystalPanel.Power * 0.01f);

        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);
    }

    // 公转
    private void Revolution()
    {
        int skillID = 67;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        float prob = 1f;
        // prob 1 lets rolls 0 and 1 through, 2 in 100.
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        float hpPercent = 0.01f;
        // One percent of the boss's current HP, truncated to int, is removed straight from Hp.
        int damage = (int)(Manager.instace.boss.Hp * hpPercent);
        Manager.instace.boss.Hp -= damage;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, damage);
    }

    // 虔诚信徒
    private void DevoutFollower()
    {
        int skillID = 68;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        // One percent of PowerProduceRate, truncated to int, is added to powerSkill on every
        // level-up: a rate of 1,250 adds 12.
        int skill = (int)(Manager.instace.crystalPanel.PowerProduceRate * 0.01f);
        Manager.instace.crystalPanel.powerSkill += skill;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, skill);
    }

    // 攻击虹吸
    private void PowerAbsorb()
    {
        int skillID = 69;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        // Ten percent of NextLvAtkGain, truncated, on each attack upgrade: 455 gives 45.
        int addAtk = (int)(soldierInfoItem.NextLvAtkGain * 0.1f);
        soldierInfoItem.SkillAtk += addAtk;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, addAtk);
    }

    // 馈赠
    private void Gift()
    {
        int skillID = 70;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        int prob = 5;
        // 6 rolls in 100 run one production step for each of the six pools.
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        Manager.instace.crystalPanel.ProductPower();
        Manager.instace.crystalPanel.ProductSpirit();
        Manager.instace.crystalPanel.ProductReality();
        Manager.instace.crystalPanel.ProductSoul();
        Manager.instace.crystalPanel.ProductTime();
        Manager.instace.crystalPanel.ProductSpace();

        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
    }

    // 流星
    IEnumerator MeteorShower()
    {
        int skillID = 71;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (MeteorShowerRun) yield break;

        MeteorShowerRun = true;

        float gapTime = 60f;
        yield return new WaitForSeconds(gapTime);
        int keepTime = 5;
        // Starts the five hits: the first with no delay, each later one a second after the
        // previous.
        StartCoroutine(MeteorShowerHit(0f, keepTime));
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
    }
    /// <summary>
    /// keepTime counts the hits left, including this one.
    /// </summary>
    IEnumerator MeteorShowerHit(float time, int keepTime)
    {
        yield return new WaitForSeconds(time);
        // Power plus Time, reread on every hit and not spent.
        long damage = Manager.instace.crystalPanel.Power + Manager.instace.crystalPanel._Time;

        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);
        keepTime -= 1;
        // When the count reaches 0 the flag is cleared and the 60-second wait starts again, so one
        // cycle lasts about 64 seconds.
        if (keepTime > 0)
        {
            StartCoroutine(MeteorShowerHit(1f, keepTime));
        }
        else if (keepTime == 0)
        {
            MeteorShowerRun = false;

            StartCoroutine(MeteorShower());
        }
    }

    // 吟绘神话
    IEnumerator WriteAngle()
    {
        int skillID = 72;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (WriteAngleRun) yield break;

        WriteAngleRun = true;

        int time = 100;
        yield return new WaitForSeconds(time);
        int prob = 10;
        // After each 100-second wait only rolls 0 to 9 go on; the rest clear the flag and restart
        // straight away.
        if (UnityEngine.Random.Range(0, 100) >= prob)
        {
            WriteAngleRun = false;
            StartCoroutine(WriteAngle());
            yield break;
        }

        float resistance = 0.01f;
        for (sbyte i = 0; i < Manager.instace.boss.resistanceValue.Count; i++)
        {
            // Lowers every entry of the boss's resistanceValue list by 0.01 with no timed restore.
            Manager.instace.boss.resistanceValue[i] = Manager.instace.boss.resistanceValue[i] - resistance;
        }
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);

        WriteAngleRun = false;

        StartCoroutine(WriteAngle());
    }

    // 力量控制
    private void PowerControl()
    {
        int skillID = 73;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;
        if (powerControl) return;

        int prob = 10;
        // 11 rolls in 100 fire.
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        int space = 100;
        int power = 100;
        // Spends 100 Power and 100 Space and deals twice TotalAtk.
        long damage = soldierInfoItem.TotalAtk * 2;
        Manager.instace.crystalPanel.Power -= power;
        Manager.instace.crystalPanel.Space -= space;
        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);

        // Every hero gets 10% of this hero's PanelAtk as temporary attack for 10 seconds: PanelAtk
        // 20,000 gives 2,000 each.
        int addAtk = (int)(soldierInfoItem.PanelAtk * 0.1f);
        List<SoldierInfoItem> tempList = new List<SoldierInfoItem>();
        for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
        {
            Manager.instace.soldierInfoItemList[i].SkillTempAtk += addAtk;
            tempList.Add(Manager.instace.soldierInfoItemList[i]);
        }
        float time = 10f;
        StartCoroutine(CancelPowerControl(time, tempList, addAtk));

        // While set, the skill cannot fire again, so at most one 10% attack buff from this hero is
        // active at a time. It is cleared by CancelPowerControl.
        powerControl = true;

        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
    }

    /// <summary>
    /// Takes the bonus back only from the heroes saved when it was granted, then lets PowerControl
    /// fire again.
    /// </summary>
    IEnumerator CancelPowerControl(float time, List<SoldierInfoItem> tempList, int addAtk)
    {
        yield return new WaitForSeconds(time);
        for (int i = 0; i < tempList.Count; i++)
        {
            tempList[i].SkillTempAtk -= addAtk;
        }

        powerControl = false;
    }

    // 拯救
    IEnumerator Rescue()
    {
        int skillID = 74;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (RescueRun) yield break;

        RescueRun = true;

        float time = 60f;
        yield return new WaitForSeconds(time);
        // Always boosts the hero at index 0 of the list, whichever hero owns the skill: level 30
        // and Power_lv 5 give 150 permanent attack.
        int addAtk = Manager.instace.soldierInfoItemList[0].soldier.lv * Manager.instace.crystalPanel.Power_lv;

        Manager.instace.soldierInfoItemList[0].SkillAtk += addAtk;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, addAtk);

        RescueRun = false;

        StartCoroutine(Rescue());
    }

    // 精神激励
    private void SpiritMotivate()
    {
        int skillID = 75;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;
        if (spiritMotivate) return;

        int prob = 10;
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        int space = 100;
        int spirit = 100;
        // Spends 100 Spirit and 100 Space, deals twice TotalAtk, then gives every hero 0.5
        // temporary speed for 10 seconds.
        long damage = soldierInfoItem.TotalAtk * 2;
        Manager.instace.crystalPanel.Spirit -= spirit;
        Manager.instace.crystalPanel.Space -= space;
        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);

        float addAspd = 0.5f;
        List<SoldierInfoItem> tempList = new List<SoldierInfoItem>();
        for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
        {
            Manager.instace.soldierInfoItemList[i].SkillTempAspd += addAspd;
            tempList.Add(Manager.instace.soldierInfoItemList[i]);
        }
        float time = 10f;
        StartCoroutine(CancelSpiritMotivate(time, tempList, addAspd));

        // Blocks re-triggering until CancelSpiritMotivate removes the 0.5 speed and clears
        // it.
        spiritMotivate = true;

        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
    }

    /// <summary>
    /// Removes the 0.5 speed from the saved heroes only.
    /// </summary>
    IEnumerator CancelSpiritMotivate(float keepTime, List<SoldierInfoItem> tempList, float aspd)
    {
        yield return new WaitForSeconds(keepTime);
        for (int i = 0; i < tempList.Count; i++)
        {
            tempList[i].SkillTempAspd -= aspd;
        }

        spiritMotivate = false;
    }

    // 口诛笔伐
    private void SpeechAndWrite()
    {
        int skillID = 76;
        // An owner only shows the skill name. Every other hero gains lv * 50 attack from each
        // owner that has reached openLv: owners at levels 20 and 30 give 1,000 + 1,500 = 2,500,
        // added again on each level-up.
        if (soldierInfoItem.skillIDList.Contains(skillID))
        {
            soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
        }
        else
        {
            int addAtk = 0;
            for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
            {
                if (Manager.instace.soldierInfoItemList[i].skillIDList.Contains(skillID) && Manager.instace.skillDes[skillID].openLv <= Manager.instace.soldierInfoItemList[i].soldier.lv)
                {
                    addAtk += Manager.instace.soldierInfoItemList[i].soldier.lv * 50;
                }
            }
            soldierInfoItem.SkillAtk += addAtk;
        }
    }

    // 现实降临
    private void RealityBefall()
    {
        int skillID = 77;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;
        if (realityBefall) return;

        int prob = 10;
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        int space = 100;
        int reality = 100;
        // Spends 100 Reality and 100 Space, deals twice TotalAtk, then adds 20 temporary crit to
        // every hero for 10 seconds.
        long damage = soldierInfoItem.TotalAtk * 2;
        Manager.instace.crystalPanel.Reality -= reality;
        Manager.instace.crystalPanel.Space -= space;
        Manager.instace.boss.Damaged(damage, soldierInfoItem.soldier.race);

        float crit = 20f;
        List<SoldierInfoItem> tempList = new List<SoldierInfoItem>();
        for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
        {
            Manager.instace.soldierInfoItemList[i].SkillTempCritProb += crit;
            tempList.Add(Manager.instace.soldierInfoItemList[i]);
        }
        float time = 10f;
        StartCoroutine(CancelRealityBefall(time, tempList, crit));

        // Blocks re-triggering until CancelRealityBefall removes the 20 crit and clears it.
        realityBefall = true;

        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
    }

    /// <summary>
    /// Removes the 20 crit from the saved heroes only.
    /// </summary>
    IEnumerator CancelRealityBefall(float time, List<SoldierInfoItem> tempList, float crit)
    {
        yield return new WaitForSeconds(time);
        for (int i = 0; i < tempList.Count; i++)
        {
            tempList[i].SkillTempCritProb -= crit;
        }

        realityBefall = false;
    }

    // 毁灭日
    private void DestroyDay()
    {
        int skillID = 78;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv)
            return;
        if (!soldierInfoItem.skillIDList.Contains(skillID))
            return;

        int prob = 5;
        // 6 rolls in 100 fire.
        if (UnityEngine.Random.Range(0, 100) > prob) return;

        for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
        {
            // For each hero in turn, PanelAtk and 100 crit are added, one attack is made at the
            // raised TotalAtk, and both are removed before moving on. The boost lasts only for
            // that one Attacking call.
            Manager.instace.soldierInfoItemList[i].SkillTempAtk += Manager.instace.soldierInfoItemList[i].PanelAtk;
            Manager.instace.soldierInfoItemList[i].SkillTempCritProb += 100f;
            Manager.instace.soldierInfoItemList[i].Attacking(Manager.instace.soldierInfoItemList[i].TotalAtk);
            Manager.instace.soldierInfoItemList[i].SkillTempAtk -= Manager.instace.soldierInfoItemList[i].PanelAtk;
            Manager.instace.soldierInfoItemList[i].SkillTempCritProb -= 100f;
        }
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName);
    }

    // 全知全能
    IEnumerator AlmightyOmniscient()
    {
        int skillID = 79;
        if (Manager.instace.skillDes[skillID].openLv > soldierInfoItem.soldier.lv) yield break;
        if (!soldierInfoItem.skillIDList.Contains(skillID)) yield break;
        if (AlmightyOmniscientRun) yield break;

        AlmightyOmniscientRun = true;

        float time = 300f;
        yield return new WaitForSeconds(time);

        int prob = 5;
        // Every 300 seconds, rolls 0 to 5 (6 in 100) add 5 Gem; any other roll clears the flag and
        // starts the wait again.
        if (UnityEngine.Random.Range(0, 100) > prob)
        {
            AlmightyOmniscientRun = false;
            StartCoroutine(AlmightyOmniscient());
            yield break;
        }

        int gem = 5;
        Manager.instace.Gem += gem;
        soldierInfoItem.ShowSkillResult(Manager.instace.skillDes[skillID].skillName, gem);

        AlmightyOmniscientRun = false;

        StartCoroutine(AlmightyOmniscient());
    }
}
