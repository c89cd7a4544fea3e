/*
 * Runs one soldier's card in the soldier list and makes that soldier attack the boss on its own.
 * SetSoldierInfo must run first. Its first call caches the card's child UI elements, adds the
 * skill components and builds the attack curve. For a soldier with no saved speed level, it also
 * writes the PlayerPrefs keys that the stat properties later parse. Level curves plus saved skill
 * and star bonuses give the panel values, and temporary skill, buff and race gift bonuses on top
 * give TotalAtk and TotalAspd. Update calls Attacking each time the summed frame time reaches
 * TotalAspd, and the setters refresh the card text and, when it is open, the SoldierPanel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SoldierInfoItem : MonoBehaviour
{
    /// <summary>
    /// Set from the first SetSoldierInfo call only; later calls keep it, and SetAtkBands reads it
    /// once to fix the attack curve.
    /// </summary>
    public Manager.BaseValue_soldier baseValue;
    //士兵信息界面
    public SoldierPanel soldierPanel;
    private Button btn;
    public Image soldierImage;
    private Text nameText;
    private Text lvText;
    private Text atkText;
    private Text aspdText;
    private Text skill_0_text;
    private Text skill_1_text;

    private Text skillresultText;

    private Text gainAtkText;
    private Text gainAspdText;
    private Text sliderText;
    private Text critText;

    private Slider slider;

    public Soldier soldier;

    /// <summary>
    /// One star image per entry of starLightLv, filled by SetSoldierInfo from the children star_0
    /// to star_4 and shown or hidden by StarShow.
    /// </summary>
    private GameObject[] stars = new GameObject[5];
    public Skill_0 skill_0;
    public Skill_1 skill_1;

    /// <summary>
    /// Soldier levels at which each of the five stars lights; UpStarReward and StarShow both index
    /// this array in step with the stars and the per-star PlayerPrefs slots.
    /// </summary>
    private int[] starLightLv = new int[] { 30, 60, 90, 120, 150 };

    /// <summary>
    /// 该士兵对应的技能列表
    /// </summary>
    public List<int> skillIDList = new List<int>();

    /// <summary>
    /// 士兵所有技能组件
    /// </summary>
    public AllSkill allSkill;

    #region 伤害
    /// <summary>
    /// Intercepts of the attack curve, one per 30-level cycle, paired with slopes a0, a1 and a2;
    /// SetAtkBands fills them so that adjoining bands meet.
    /// </summary>
    private float[] b0 = new float[5] { 0, 0, 0, 0, 0 };
    private float[] b1 = new float[5] { 0, 0, 0, 0, 0 };
    private float[] b2 = new float[5] { 0, 0, 0, 0, 0 };

    public float DPS
    {
        get
        {
            // Aspd is an interval in seconds between attacks, so the race gift is subtracted to
            // shorten it, and the result is floored at LIM.aspd.
            float interval = Aspd - GiftAspd;
            if (interval < LIM.aspd)
            {
                interval = LIM.aspd;
            }
            // An index above -1 means the boss resists this soldier's race, and the boosted attack
            // per second is scaled down by that resistance fraction.
            sbyte resistanceIndex = Manager.instace.boss.ResistanceIndex(this.soldier.race);
            if(resistanceIndex > -1)
            {
                return (PanelAtk+GiftAtkPercent*PanelAtk) / interval * (1-Manager.instace.boss.resistanceValue[resistanceIndex]);
            }
            return (PanelAtk + GiftAtkPercent * PanelAtk) / a2;
        }
    }

    //技能增加暴击率
    private float skillTempCritProb;
    public float SkillTempCritProb
    {
        get { return skillTempCritProb; }
        set { skillTempCritProb = value;UpdateShowCritProb(); }
    }

    public float CritProb
    {
        get { return PlayerPrefs.GetFloat("soldier_" + soldier.id + "_critProb"); }
        // Assigning adds the value to the stored chance instead of replacing it, caps the sum at
        // 100 and saves it; for example, a stored 40 with 70 assigned stores 100.
        set { float critPro = CritProb + value;if(critPro > 100) { critPro = 100; }   PlayerPrefs.SetFloat("soldier_" + soldier.id + "_critProb", critPro);UpdateShowCritProb(); }
    }

    public float TotalCritProb
    {
        get
        {
            // The temporary skill bonus has no cap of its own, so this sum can pass 100;
            // UpdateShowCritProb only caps the displayed text.
            return SkillTempCritProb + CritProb;
        }
    }
    /// <summary>
    /// Temporary skill bonus kept in memory only, unlike SkillAtk, which is saved.
    /// </summary>
    private long skillTempAtk;
    /// <summary>
    /// 技能增加攻击
    /// </summary>
    public long SkillTempAtk
    {
        get { return skillTempAtk; }
        set { skillTempAtk = value; UpdateShowGainAtk(); }
    }
    private long buffAtk;

    public long BuffAtk
    {
        get { return buffAtk; }
        set { buffAtk = value; UpdateShowGainAtk(); }
    }


    public long SkillAtk
    {
        // Saved as a string because PlayerPrefs has no long type; SetSoldierInfo writes "0" on a
        // soldier's first setup so this parse has a value.
        get { return long.Parse(PlayerPrefs.GetString("soldier_" + soldier.id + "_atk")); }
        set { PlayerPrefs.SetString("soldier_" + soldier.id + "_atk", value.ToString());UpdateShowAtk(); }
    }

    /// <summary>
    /// Slopes of the attack curve: a0 is baseAtk and a1 and a2 are baseAtk scaled by atkDecay_1 and
    /// atkDecay_2, all set by SetAtkBands.
    /// </summary>
    private float a0;
    private float a1;
    private float a2;

    /// <summary>
    /// 当前等级攻击
    /// </summary>
    public long Atk
    {
        // Attack rises linearly with atkLv in 10-level bands that cycle slopes a0, a1, a2 every 30
        // levels, with band k of each slope using intercept b?[k]; levels above 140 stay in the
        // last a2 band.
        get
        {
            if (soldier.atkLv <= 10)
            {
                return (long)(a0 * soldier.atkLv + b0[0]);
            }
            else if (soldier.atkLv > 10 && soldier.atkLv <= 20)
            {
                return (long)(a1 * soldier.atkLv + b1[0]);
            }
            else if (soldier.atkLv > 20 && soldier.atkLv <= 30)
            {
                return (long)(a2 * soldier.atkLv + b2[0]);
            }
            else if (soldier.atkLv > 30 && soldier.atkLv <= 40)
            {
                return (long)(a0 * soldier.atkLv + b0[1]);
            }
            else if (soldier.atkLv > 40 && soldier.atkLv <= 50)
            {
                return (long)(a1 * soldier.atkLv + b1[1]);
            }
            else if (soldier.atkLv > 50 && soldier.atkLv <= 60)
            {
                return (long)(a2 * soldier.atkLv + b2[1]);
            }
            else if (soldier.atkLv > 60 && soldier.atkLv <= 70)
            {
                return (long)(a0 * soldier.atkLv + b0[2]);
            }
            else if (soldier.atkLv > 70 && soldier.atkLv <= 80)
            {
                return (long)(a1 * soldier.atkLv + b1[2]);
            }
            else if (soldier.atkLv > 80 && soldier.atkLv <= 90)
            {
                return (long)(a2 * soldier.atkLv + b2[2]);
            }
            else if (soldier.atkLv > 90 && soldier.atkLv <= 100)
            {
                return (long)(a0 * soldier.atkLv + b0[3]);
            }
            else if (soldier.atkLv > 100 && soldier.atkLv <= 110)
            {
                return (long)(a1 * soldier.atkLv + b1[3]);
            }
            else if (soldier.atkLv > 110 && soldier.atkLv <= 120)
            {
                return (long)(a2 * soldier.atkLv + b2[3]);
            }
            else if (soldier.atkLv > 120 && soldier.atkLv <= 130)
            {
                return (long)(a0 * soldier.atkLv + b0[4]);
            }
            else if (soldier.atkLv > 130 && soldier.atkLv <= 140)
            {
                return (long)(a1 * soldier.atkLv + b1[4]);
            }
            else
            {
                return (long)(a2 * soldier.atkLv + b2[4]);
            }
        }
    }

    /// <summary>
    /// Same banded curve as Atk, evaluated at atkLv + 1, so NextLvAtkGain can subtract the two.
    /// </summary>
    private long NextLvAtk
    {
        get
        {
            if (soldier.atkLv + 1 <= 10)
            {
                return (long)(a0 * (soldier.atkLv + 1) + b0[0]);
            }
            else if (soldier.atkLv + 1 > 10 && soldier.atkLv + 1 <= 20)
            {
                return (long)(a1 * (soldier.atkLv + 1) + b1[0]);
            }
            else if (soldier.atkLv + 1 > 20 && soldier.atkLv + 1 <= 30)
            {
                return (long)(a2 * (soldier.atkLv + 1) + b2[0]);
            }
            else if (soldier.atkLv + 1 > 30 && soldier.atkLv + 1 <= 40)
            {
                return (long)(a0 * (soldier.atkLv + 1) + b0[1]);
            }
            else if (soldier.atkLv + 1 > 40 && soldier.atkLv + 1 <= 50)
            {
                return (long)(a1 * (soldier.atkLv + 1) + b1[1]);
            }
            else if (soldier.atkLv + 1 > 50 && soldier.atkLv + 1 <= 60)
            {
                return (long)(a2 * (soldier.atkLv + 1) + b2[1]);
            }
            else if (soldier.atkLv + 1 > 60 && soldier.atkLv + 1 <= 70)
            {
                return (long)(a0 * (soldier.atkLv + 1) + b0[2]);
            }
            else if (soldier.atkLv + 1 > 70 && soldier.atkLv + 1 <= 80)
            {
                return (long)(a1 * (soldier.atkLv + 1) + b1[2]);
            }
            else if (soldier.atkLv + 1 > 80 && soldier.atkLv + 1 <= 90)
            {
                return (long)(a2 * (soldier.atkLv + 1) + b2[2]);
            }
            else if (soldier.atkLv + 1 > 90 && soldier.atkLv + 1 <= 100)
            {
                return (long)(a0 * (soldier.atkLv + 1) + b0[3]);
            }
            else if (soldier.atkLv + 1 > 100 && soldier.atkLv + 1 <= 110)
            {
                return (long)(a1 * (soldier.atkLv + 1) + b1[3]);
            }
            else if (soldier.atkLv + 1 > 110 && soldier.atkLv + 1 <= 120)
            {
                return (long)(a2 * (soldier.atkLv + 1) + b2[3]);
            }
            else if (soldier.atkLv + 1 > 120 && soldier.atkLv + 1 <= 130)
            {
                return (long)(a0 * (soldier.atkLv + 1) + b0[4]);
            }
            else if (soldier.atkLv + 1 > 130 && soldier.atkLv + 1 <= 140)
            {
                return (long)(a1 * (soldier.atkLv + 1) + b1[4]);
            }
            else
            {
                return (long)(a2 * (soldier.atkLv + 1) + b2[4]);
            }
        }
    }

    public long NextLvAtkGain
    {
        get
        {
            // Example with a0 = 100, a1 = 50, b1[0] = 500: at atkLv 10 Atk is 1000 and the next
            // level gives 50 × 11 + 500 = 1050, so the gain is 50.
            return NextLvAtk - Atk;
        }
    }

    private long StarAtk
    {
        get
        {
            // Each of the five star slots holds -1 until that star's reward is claimed;
            // SetSoldierInfo writes these keys on a soldier's first setup, which the parses need.
            long temp0 = long.Parse(PlayerPrefs.GetString("soldier_" + this.soldier.id + "_starAtk_" + 0));
            long temp1 = long.Parse(PlayerPrefs.GetString("soldier_" + this.soldier.id + "_starAtk_" + 1));
            long temp2 = long.Parse(PlayerPrefs.GetString("soldier_" + this.soldier.id + "_starAtk_" + 2));
            long temp3 = long.Parse(PlayerPrefs.GetString("soldier_" + this.soldier.id + "_starAtk_" + 3));
            long temp4 = long.Parse(PlayerPrefs.GetString("soldier_" + this.soldier.id + "_starAtk_" + 4));
            // Unclaimed slots hold -1, so they are counted as 0 here.
            if (temp0 < 0) { temp0 = 0; }
            if (temp1 < 0) { temp1 = 0; }
            if (temp2 < 0) { temp2 = 0; }
            if (temp3 < 0) { temp3 = 0; }
            if (temp4 < 0) { temp4 = 0; }
            return temp0 + temp1 + temp2 + temp3 + temp4;
        }
    }

    public long PanelAtk
    {
        get
        {
            // Permanent attack shown on the card: level curve plus claimed star rewards plus saved
            // skill attack.
            return Atk + StarAtk + SkillAtk;
        }
    }

    public float GiftAtkPercent
    {
        // A fraction per race, read from PlayerPrefs and 0 when unset; it scales PanelAtk in
        // GainAtk and in DPS.
        get { return PlayerPrefs.GetFloat("giftAtkPercent_" + (int)soldier.race); }
    }
    private long GainAtk
    {
        // Temporary part of the attack: skill and buff bonuses plus the race gift fraction of
        // PanelAtk, truncated to a whole number.
        get { return SkillTempAtk + BuffAtk + (long)(GiftAtkPercent * PanelAtk); }
    }
    public long TotalAtk
    {
        get
        {
            return PanelAtk + GainAtk;
        }
    }
    #endregion

    #region 攻速
    private float skillTempAspd;
    /// <summary>
    /// 技能增加攻速
    /// </summary>
    public float SkillTempAspd
    {
        get { return skillTempAspd; }
        // After storing, if the total interval now sits at the floor, the bonus is replaced by
        // Aspd minus LIM.aspd, the largest cut Aspd allows; the exact float comparison works
        // because TotalAspd returns LIM.aspd itself when it clamps.
        set { skillTempAspd = value; if (TotalAspd == LIM.aspd) { skillTempAspd = Aspd - LIM.aspd; } UpdateShowGainAspd(); }
    }
    private float buffAspd;

    public float BuffAspd
    {
        get { return buffAspd; }
        set { buffAspd = value; UpdateShowGainAspd(); }
    }

    public float SkillAspd
    {
        // Saved skill reduction of the attack interval; 0 when the key is unset.
        get { return PlayerPrefs.GetFloat("soldier_" + this.soldier.id + "_aspd"); }
        set { PlayerPrefs.SetFloat("soldier_" + this.soldier.id + "_aspd", value);UpdateShowAspd(); }
    }
    public float Aspd
    {
        get
        {
            // Soldier.aspd is the base interval; saved skill and star cuts come off first, then
            // the level cuts.
            float aspd = soldier.aspd - SkillAspd - StarAspd;
            // Each level above 1 takes off the decay of its own 10-level band, with bands cycling
            // aspdDecay_0, _1, _2 every 30 levels, so each branch adds the full cuts of all
            // earlier bands. Example: base 2 and aspdDecay_0 = 0.01 at level 5 give 2 − 0.04 =
            // 1.96.
            if (soldier.aspdLv <= 10)
            {
                aspd -= baseValue.aspdDecay_0 * (soldier.aspdLv - 1);
            }
            else if (soldier.aspdLv > 10 && soldier.aspdLv <= 20)
            {
                aspd -= baseValue.aspdDecay_1 * (soldier.aspdLv - 10) + baseValue.aspdDecay_0 * 9;
            }
            else if (soldier.aspdLv > 20 && soldier.aspdLv <= 30)
            {
                aspd -= baseValue.aspdDecay_2 * (soldier.aspdLv - 20) + baseValue.aspdDecay_1 * 10 + baseValue.aspdDecay_0 * 9;
            }
            else if (soldier.aspdLv > 30 && soldier.aspdLv <= 40)
            {
                aspd -= baseValue.aspdDecay_0 * (soldier.aspdLv - 30) + baseValue.aspdDecay_2 * 10 + baseValue.aspdDecay_1 * 10 + baseValue.aspdDecay_0 * 9;
            }
            else if (soldier.aspdLv > 40 && soldier.aspdLv <= 50)
            {
                aspd -= baseValue.aspdDecay_1 * (soldier.aspdLv - 40) + baseValue.aspdDecay_2 * 10 + baseValue.aspdDecay_1 * 10 + baseValue.aspdDecay_0 * 19;
            }
            else if (soldier.aspdLv > 50 && soldier.aspdLv <= 60)
            {
                aspd -= baseValue.aspdDecay_2 * (soldier.aspdLv - 50) + baseValue.aspdDecay_2 * 10 + baseValue.aspdDecay_1 * 20 + baseValue.aspdDecay_0 * 19;
            }
            else if (soldier.aspdLv > 60 && soldier.aspdLv <= 70)
            {
                aspd -= baseValue.aspdDecay_0 * (soldier.aspdLv - 60) + baseValue.aspdDecay_2 * 20 + baseValue.aspdDecay_1 * 20 + baseValue.aspdDecay_0 * 19;
            }
            else if (soldier.aspdLv > 70 && soldier.aspdLv <= 80)
            {
                aspd -= baseValue.aspdDecay_1 * (soldier.aspdLv - 70) + baseValue.aspdDecay_2 * 20 + baseValue.aspdDecay_1 * 20 + baseValue.aspdDecay_0 * 29;
            }
            else if (soldier.aspdLv > 80 && soldier.aspdLv <= 90)
            {
                aspd -= baseValue.aspdDecay_2 * (soldier.aspdLv - 80) + baseValue.aspdDecay_2 * 20 + baseValue.aspdDecay_1 * 30 + baseValue.aspdDecay_0 * 29;
            }
            else if (soldier.aspdLv > 90 && soldier.aspdLv <= 100)
            {
                aspd -= baseValue.aspdDecay_0 * (soldier.aspdLv - 90) + baseValue.aspdDecay_2 * 30 + baseValue.aspdDecay_1 * 30 + baseValue.aspdDecay_0 * 29;
            }
            else if (soldier.aspdLv > 100 && soldier.aspdLv <= 110)
            {
                aspd -= baseValue.aspdDecay_1 * (soldier.aspdLv - 100) + baseValue.aspdDecay_2 * 30 + baseValue.aspdDecay_1 * 30 + baseValue.aspdDecay_0 * 39;
            }
            else if (soldier.aspdLv > 110 && soldier.aspdLv <= 120)
            {
                aspd -= baseValue.aspdDecay_2 * (soldier.aspdLv - 110) + baseValue.aspdDecay_2 * 30 + baseValue.aspdDecay_1 * 40 + baseValue.aspdDecay_0 * 39;
            }
            else if (soldier.aspdLv > 120 && soldier.aspdLv <= 130)
            {
                aspd -= baseValue.aspdDecay_0 * (soldier.aspdLv - 120) + baseValue.aspdDecay_2 * 40 + baseValue.aspdDecay_1 * 40 + baseValue.aspdDecay_0 * 39;
            }
            else if (soldier.aspdLv > 130 && soldier.aspdLv <= 140)
            {
                aspd -= baseValue.aspdDecay_1 * (soldier.aspdLv - 130) + baseValue.aspdDecay_2 * 40 + baseValue.aspdDecay_1 * 40 + baseValue.aspdDecay_0 * 49;
            }
            else
            {
                aspd -= baseValue.aspdDecay_2 * (soldier.aspdLv - 140) + baseValue.aspdDecay_2 * 40 + baseValue.aspdDecay_1 * 50 + baseValue.aspdDecay_0 * 49;
            }
            // The interval never drops below LIM.aspd, however many cuts pile up.
            if (aspd < LIM.aspd)
            {
                aspd = LIM.aspd;
            }
            return aspd;
        }
    }

    //距离下一级升级提升的攻速（为正数）
    public float NextLvAspdGain
    {
        get
        {
            // Picks the decay of the band that level aspdLv + 1 falls in, using the same band
            // cycle as Aspd.
            float decay = 0;
            if (soldier.aspdLv + 1 <= 10
                || (soldier.aspdLv + 1 > 30 && soldier.aspdLv + 1 <= 40)
                || (soldier.aspdLv + 1 > 60 && soldier.aspdLv + 1 <= 70)
                || (soldier.aspdLv + 1 > 90 && soldier.aspdLv + 1 <= 100)
                || (soldier.aspdLv + 1 > 120 && soldier.aspdLv + 1 <= 130)
                )
            {
                decay = baseValue.aspdDecay_0;
            }
            else if (
                (soldier.aspdLv + 1 > 10 && soldier.aspdLv + 1 <= 20)
                || (soldier.aspdLv + 1 > 40 && soldier.aspdLv + 1 <= 50)
                || (soldier.aspdLv + 1 > 70 && soldier.aspdLv + 1 <= 80)
                || (soldier.aspdLv + 1 > 100 && soldier.aspdLv + 1 <= 110)
                || (soldier.aspdLv + 1 > 130 && soldier.aspdLv + 1 <= 140)
                )
            {
                decay = baseValue.aspdDecay_1;
            }
            else
            {
                decay = baseValue.aspdDecay_2;
            }
            // Near the floor only the remaining gap to LIM.aspd is returned, so the displayed gain
            // never claims more than the next level can give.
            if (Aspd - decay < LIM.aspd)
            {
                return Aspd - LIM.aspd;
            }
            return decay;
        }
    }

    private float StarAspd
    {
        get
        {
            // Star speed slots hold -1 until claimed, like the attack slots, and are clamped to 0
            // before summing.
            float temp0 = PlayerPrefs.GetFloat("soldier_" + this.soldier.id + "_starAspd_" + 0);
            float temp1 = PlayerPrefs.GetFloat("soldier_" + this.soldier.id + "_starAspd_" + 1);
            float temp2 = PlayerPrefs.GetFloat("soldier_" + this.soldier.id + "_starAspd_" + 2);
            float temp3 = PlayerPrefs.GetFloat("soldier_" + this.soldier.id + "_starAspd_" + 3);
            float temp4 = PlayerPrefs.GetFloat("soldier_" + this.soldier.id + "_starAspd_" + 4);
            if (temp0 < 0) { temp0 = 0; }
            if (temp1 < 0) { temp1 = 0; }
            if (temp2 < 0) { temp2 = 0; }
            if (temp3 < 0) { temp3 = 0; }
            if (temp4 < 0) { temp4 = 0; }
            return temp0 + temp1 + temp2 + temp3 + temp4;
        }
    }
    public float GiftAspd
    {
        get { return PlayerPrefs.GetFloat("giftAspd_" + (int)soldier.race); }
    }
    private float GainAspd
    {
        // Every term here shortens the interval, so TotalAspd subtracts this sum from Aspd.
        get { return SkillTempAspd + GiftAspd + BuffAspd; }
    }
    public float TotalAspd
    {
        get
        {
            // The attack interval Update waits for, after all temporary cuts and floored at
            // LIM.aspd.
            float aspd = Aspd - GainAspd;
            if (aspd < LIM.aspd) { aspd = LIM.aspd; }
            return aspd;
        }
    }
    #endregion

    /// <summary>
    /// Seconds gathered since the last attack; Update resets it to 0 on each attack.
    /// </summary>
    private float timer = 0;

    /// <summary>
    /// Builds intercepts so that each band starts where the previous one ends: b1[0] = a0·10 −
    /// a1·10 makes a1·10 + b1[0] equal a0·10. Example: a0 = 100, a1 = 50, a2 = 25 give b1[0] = 500,
    /// b2[0] = 1000, b0[1] = −1250, so levels 10, 20 and 30 give 1000, 1500 and 1750.
    /// </summary>
    private void SetAtkBands()
    {
        a0 = baseValue.baseAtk;
        a1 = a0 * baseValue.atkDecay_1;
        a2 = a0 * baseValue.atkDecay_2;
        b0[0] = 0;
        b1[0] = (a0 * 10 + b0[0] - a1 * 10);
        b2[0] = ((a1 * 20) + b1[0] - (a2 * 20));
        b0[1] = ((a2 * 30) + b2[0] - (a0 * 30));
        b1[1] = ((a0 * 40) + b0[1] - (a1 * 40));
        b2[1] = ((a1 * 50) + b1[1] - (a2 * 50));
        b0[2] = ((a2 * 60) + b2[1] - (a0 * 60));
        b1[2] = ((a0 * 70) + b0[2] - (a1 * 70));
        b2[2] = ((a1 * 80) + b1[2] - (a2 * 80));
        b0[3] = ((a2 * 90) + b2[2] - (a0 * 90));
        b1[3] = ((a0 * 100) + b0[3] - (a1 * 100));
        b2[3] = ((a1 * 110) + b1[3] - (a2 * 110));
        b0[4] = ((a2 * 120) + b2[3] - (a0 * 120));
        b1[4] = ((a0 * 130) + b0[4] - (a1 * 130));
        b2[4] = ((a1 * 140) + b1[4] - (a2 * 140));
    }

    public void SetSoldierInfo(Sprite sprite, int id, Manager.BaseValue_soldier baseValue_Soldier,string soldierName)
    {
        // The first call is detected by the uncached button; it caches the UI, adds the components
        // and builds the curve, and later calls only refresh the soldier's data.
        if (btn == null)
        {
            baseValue = baseValue_Soldier;
            btn = GetComponent<Button>();
            btn.onClick.AddListener(this.OnBtnClick);
            soldierImage = transform.Find("soldier").GetComponent<Image>();
            nameText = transform.Find("name").GetComponent<Text>();
            lvText = transform.Find("lv").GetComponent<Text>();
            atkText = transform.Find("atk").GetComponent<Text>();
            aspdText = transform.Find("aspd").GetComponent<Text>();
            gainAtkText = transform.Find("gainAtkText").GetComponent<Text>();
            gainAspdText = transform.Find("gainAspdText").GetComponent<Text>();
            skillresultText = transform.Find("skillresultText").GetComponent<Text>();
            skillresultText.enabled = false;
            slider = transform.Find("slider").GetComponent<Slider>();

            stars[0] = transform.Find("star_0/Image").gameObject;
            stars[1] = transform.Find("star_1/Image").gameObject;
            stars[2] = transform.Find("star_2/Image").gameObject;
            stars[3] = transform.Find("star_3/Image").gameObject;
            stars[4] = transform.Find("star_4/Image").gameObject;
            sliderText = slider.transform.Find("Text").GetComponent<Text>();
            critText = transform.Find("CritText").GetComponent<Text>();
            soldier = new Soldier();

            skill_0 = gameObject.AddComponent<Skill_0>();
            skill_1 = gameObject.AddComponent<Skill_1>();
            // Each soldier owns two skills with IDs id·2 and id·2 + 1, which index
            // Manager.instace.skillDes below.
            skillIDList.Add(id * 2);
            skillIDList.Add(id * 2 + 1);
            allSkill = gameObject.AddComponent<AllSkill>();
            SetAtkBands();
        }
        soldier.name = soldierName;
        soldier.id = id;
        soldierImage.sprite = sprite;
        soldierImage.SetNativeSize();
        soldier.race = baseValue_Soldier.race;
        soldier.atk = baseValue_Soldier.baseAtk;
        soldier.aspd = baseValue_Soldier.baseAspd;

        // PlayerPrefs.GetInt returns 0 for a missing key, and saved levels start at 1, so 0 marks
        // a soldier with no saved data and the defaults below are written.
        soldier.aspdLv = PlayerPrefs.GetInt("soldier_" + id + "_aspdLv");
        if (soldier.aspdLv == 0)
        {
            soldier.aspdLv = 1;
            PlayerPrefs.SetInt("soldier_" + id + "_aspdLv", this.soldier.aspdLv);
            PlayerPrefs.SetString("soldier_" + this.soldier.id + "_atk", "0");
            for (sbyte i = 0; i < this.starLightLv.Length; i++)
            {
                // -1 marks each star reward as unclaimed; UpStarReward only writes a slot that
                // still holds -1.
                PlayerPrefs.SetString("soldier_" + this.soldier.id + "_starAtk_" + i, "-1");
                PlayerPrefs.SetFloat("soldier_" + this.soldier.id + "_starAspd_" + i, -1);
            }
            // -1 means no third skill has been opened; the check below adds one only when this is
            // above -1.
            PlayerPrefs.SetInt("soldier_" + this.soldier.id + "_openSkill", -1);
        }
        this.soldier.atkLv = PlayerPrefs.GetInt("soldier_" + id + "_atkLv");
        if (this.soldier.atkLv == 0)
        {
            this.soldier.atkLv = 1;
            PlayerPrefs.SetInt("soldier_" + id + "_atkLv", this.soldier.atkLv);
        }
        // A third skill bought in an earlier session joins the skill list again.
        if (skillIDList.Count == 2 && PlayerPrefs.GetInt("soldier_" + id + "_openSkill") > -1) skillIDList.Add(PlayerPrefs.GetInt("soldier_" + id + "_openSkill"));

        skill_0.skill.SkillName = Manager.instace.skillDes[skillIDList[0]].skillName;
        skill_0.skill.Des = Manager.instace.skillDes[skillIDList[0]].skillDes;
        skill_0.skill.OpenLv = Manager.instace.skillDes[skillIDList[0]].openLv;

        skill_1.skill.SkillName = Manager.instace.skillDes[skillIDList[1]].skillName;
        skill_1.skill.Des = Manager.instace.skillDes[skillIDList[1]].skillDes;
        skill_1.skill.OpenLv = Manager.instace.skillDes[skillIDList[1]].openLv;


        // These four calls fill every card text from the data loaded above.
        UpdateShow();
        UpdateShowGainAtk();
        UpdateShowGainAspd();
        UpdateShowCritProb();
    }
    void Start()
    {
        // allSkill is added in SetSoldierInfo, so that call must happen before Unity runs Start.
        allSkill.InitCall();
    }
    /// <summary>
    /// 更新展示
    /// </summary>
    public void UpdateShow()
    {
        UpdateShowAtk();
        UpdateShowAspd();
        nameText.text = this.soldier.name;
        // Shows soldier.lv, the level that the star thresholds are compared with, not atkLv or
        // aspdLv.
        lvText.text = Manager.instace.baseLanguage[0] + soldier.lv.ToString();
        StarShow(stars, slider, sliderText);
    }

    /// <summary>
    /// 升星相关展示
    /// </summary>
    public void UpStarReward(Text atkText, Text aspdText,bool isAtk = true)
    {
        // When the level is one below a star threshold, the rewards for the next level are
        // previewed. At a threshold, the chosen reward is saved in that star's slot. At any other
        // level, both texts are cleared.
        for (sbyte i = 0; i < starLightLv.Length; i++)
        {
            if (this.soldier.lv == starLightLv[i] - 1)
            {
                // The reward is a fixed fraction of next-level attack plus saved skill and star
                // attack; the speed option is computed by UpStarAspdAdd.
                long temp = (long)((NextLvAtk + SkillAtk + StarAtk) * LIM.starRewardAtkPercent);
                atkText.text = "(+" + Manager.instace.NumShow(temp.ToString()) + ")";
                aspdText.text = "(-" + UpStarAspdAdd(temp) + ")";
                break;
            }
            else if (this.soldier.lv == starLightLv[i])
            {
                long temp = (long)((NextLvAtk + SkillAtk + StarAtk) * LIM.starRewardAtkPercent);
                if (isAtk)
                {
                    // The slot is written only while it holds -1, so each star's reward is saved
                    // once; the other slot of the pair gets 0, which also marks the star as
                    // claimed.
                    if (long.Parse(PlayerPrefs.GetString("soldier_" + soldier.id + "_starAtk_" + i)) == -1)
                    {
                        PlayerPrefs.SetString("soldier_" + soldier.id + "_starAtk_" + i, temp.ToString());
                        PlayerPrefs.SetFloat("soldier_" + soldier.id + "_starAspd_" + i, 0);
                    }
                }
                else
                {
                    if (PlayerPrefs.GetFloat("soldier_" + soldier.id + "_starAspd_" + i) == -1)
                    {
                        PlayerPrefs.SetFloat("soldier_" + soldier.id + "_starAspd_" + i, UpStarAspdAdd(temp));
                        PlayerPrefs.SetString("soldier_" + soldier.id + "_starAtk_" + i, "0");
                    }
                }
                atkText.text = aspdText.text = String.Empty;
                break;
            }
            else
            {
                atkText.text = aspdText.text = String.Empty;
            }
        }
    }

    /// <summary>
    /// 该等级该星级升星后获得的aspd奖励数据
    /// </summary>
    private float UpStarAspdAdd(long atk)
    {
        float temp = 0.69f / 2;
        // Rounds to three decimals by formatting and parsing back, so the saved reward matches the
        // "f3" text shown elsewhere.
        return float.Parse((Aspd * temp).ToString("f3"));
    }
    /// <summary>
    /// 星级满足解锁后，显示
    /// </summary>
    public void StarShow(GameObject[] stars, Slider slider, Text sliderText)
    {
        // Ends as the index of the highest star already lit, or -1 when none is lit.
        int sliderNextLvIndex = -1;//用于判断下一级星级的
        for (sbyte i = 0; i < this.starLightLv.Length; i++)
        {
            // Example: level 75 lights stars 0 and 1 (30 and 60), so the index ends at 1 and the
            // bar shows 15/30 toward 90.
            if (this.soldier.lv >= this.starLightLv[i])
            {
                sliderNextLvIndex = i;
                stars[i].SetActive(true);
            }
            else
            {
                stars[i].SetActive(false);
            }
        }

        int sliderLv = 0;
        int sliderNextStarLv = 1;
        // Before the first star the bar counts raw levels toward 30; for example, level 10 shows
        // 10/30.
        if (sliderNextLvIndex < 0)
        {
            sliderLv = this.soldier.lv;
            sliderNextStarLv = this.starLightLv[0];
        }
        else if (sliderNextLvIndex < this.starLightLv.Length - 1)
        {
            sliderLv = this.soldier.lv - this.starLightLv[sliderNextLvIndex];//等级 - （当前刷新星级等级）
            sliderNextStarLv = this.starLightLv[sliderNextLvIndex + 1] - starLightLv[sliderNextLvIndex];//（下一星级等级） - （当前刷新星级等级）
        }
        else//达到最高级第150级则关闭slider
        {
            // With the last star lit, the defaults 0 and 1 stay, so the value below is 0 on a
            // hidden bar.
            slider.gameObject.SetActive(false);
        }

        slider.value = (float)sliderLv / (float)sliderNextStarLv;
        sliderText.text = sliderLv.ToString() + "/" + sliderNextStarLv;
    }
    /// <summary>
    /// 更新攻击展示
    /// </summary>
    public void UpdateShowAtk()
    {
        atkText.text = Manager.instace.baseLanguage[1] + Manager.instace.NumShow(this.PanelAtk.ToString());
        // The open panel is refreshed only when it is showing this card.
        if (soldierPanel != null && soldierPanel.soldierInfoItem == this && soldierPanel.gameObject.activeSelf)
        {
            soldierPanel.UpdateAtkText();
        }
    }
    /// <summary>
    /// 更新攻速展示
    /// </summary>
    public void UpdateShowAspd()
    {
        aspdText.text = Manager.instace.baseLanguage[2] + Aspd.ToString();
        if (soldierPanel != null && soldierPanel.soldierInfoItem == this && soldierPanel.gameObject.activeSelf)
        {
            soldierPanel.UpdateAspdText();
        }
    }
    public void UpdateShowGainAtk()
    {
        // Temporary attack is shown only when positive.
        if (GainAtk > 0)
        {
            gainAtkText.text = "(+" + Manager.instace.NumShow(GainAtk.ToString()) + ")";
        }
        else
        {
            gainAtkText.text = String.Empty;
        }
        if (soldierPanel != null && soldierPanel.gameObject.activeSelf)
        {
            soldierPanel.UpdateShowSoldierUI(gainAtkText.text, gainAspdText.text,critText.text);
        }
    }
    public void UpdateShowGainAspd()
    {
        if (GainAspd > 0)
        {
            // Shown with a minus sign because the gain shortens the attack interval.
            gainAspdText.text = "(-" + GainAspd.ToString("f3") + ")";
        }
        else
        {
            gainAspdText.text = String.Empty;
        }
        if (soldierPanel != null && soldierPanel.gameObject.activeSelf)
        {
            soldierPanel.UpdateShowSoldierUI(gainAtkText.text, gainAspdText.text, critText.text);
        }
    }

    private void UpdateShowCritProb()
    {
        // A zero total hides the crit line; totals above 100 display as 100% because the sum can
        // exceed the cap of CritProb.
        if (this.TotalCritProb == 0)
        {
            critText.text = string.Empty;
        }
        else if (this.TotalCritProb > 100)
        {
            critText.text = Manager.instace.baseLanguage[40] + "100%";
        }
        else
        {
            critText.text = Manager.instace.baseLanguage[40] + this.TotalCritProb + "%";
        }
        
        if(soldierPanel!= null&&soldierPanel.gameObject.activeSelf)
        {
            soldierPanel.UpdateShowSoldierUI(gainAtkText.text, gainAspdText.text, critText.text);
        }
    }

    private void OnBtnClick()
    {
        // Points the shared panel at this card, then pushes the current gain and crit texts into
        // it.
        Manager.instace.soldierPanel.ShowInfo(this);
        soldierPanel.UpdateShowSoldierUI(gainAtkText.text, gainAspdText.text, critText.text);
    }





    #region 战斗机攻击与技能
    /// <summary>
    /// 触发攻击
    /// </summary>
    public void Attacking(long atk)
    {
        //暴击
        if (UnityEngine.Random.Range(0, 100) < TotalCritProb)
        {
            atk = atk * LIM.crit;
        }
        // Damage goes to the boss first, then the skills get their per-attack hook, so skills
        // react after each hit.
        Manager.instace.boss.Damaged(atk, soldier.race);
        allSkill.AttackingCall();
    }

    /// <summary>
    /// 技能结果数值显示
    /// </summary>
    public void ShowSkillResult(string skillName, long value)
    {
        // Skill result popups are skipped while Manager.instace.memoryUp is set.
        if (Manager.instace.memoryUp)
        {
            return;
        }
        // Fills the language template's [skillName] and [result] placeholders.
        skillresultText.text = Manager.instace.baseLanguage[39].Replace("[skillName]", skillName).Replace("[result]", value.ToString());
        SkillTextTween();
    }
    public void ShowSkillResult(string skillName, float value)
    {
        if (Manager.instace.memoryUp)
        {
            return;
        }
        skillresultText.text = Manager.instace.baseLanguage[39].Replace("[skillName]", skillName).Replace("[result]", value.ToString());
        SkillTextTween();
    }
    public void ShowSkillResult(string skillName)
    {
        if (Manager.instace.memoryUp)
        {
            return;
        }
        // With no value, the name placeholder is replaced together with the full-width colon after
        // it, and the result placeholder is emptied.
        skillresultText.text = Manager.instace.baseLanguage[39].Replace("[skillName]：", skillName).Replace("[result]", string.Empty);
        SkillTextTween();
    }

    private void SkillTextTween()
    {
        if (Manager.instace.memoryUp)
        {
            return;
        }

        // Resets the text to y = 60 before each popup, so a popup that starts before the last one
        // ends begins from the start again.
        skillresultText.rectTransform.anchoredPosition = new Vector2(skillresultText.rectTransform.anchoredPosition.x, 60);
        skillresultText.DORestart();
        skillresultText.enabled = true;
        // Moves the text up to y = 90 over 0.75 seconds and hides it when the tween completes.
        skillresultText.rectTransform.DOAnchorPosY(90, 0.75f).onComplete = delegate () {
            skillresultText.enabled = false;
        };
    }


    #endregion

    void Update()
    {
        this.timer += Time.deltaTime;

        // The interval is read fresh each frame, so bonuses apply to the wait already under way.
        // Example: with 0.5 s and 0.2 s frames the timer reads 0.2, 0.4, 0.6, and the attack fires
        // on the third frame.
        if (timer >= TotalAspd)
        {
            Attacking(TotalAtk);
            // Resetting to 0 rather than subtracting the interval drops the part of the last frame
            // that ran past it.
            timer = 0;
        }
    }
}
