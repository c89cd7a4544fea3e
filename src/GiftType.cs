/*
 * Runs one six-row upgrade panel. Each click spends one gift point from the owning GiftPanel and
 * raises a per-row bonus kept in PlayerPrefs. The panel works in one of three modes chosen at
 * setup: attack percent per race, attack speed per race, or crystal gain per crystal kind.
 * GetComponent must run first: it caches the row widgets, wires each row button to a handler that
 * forwards that row's keys to OnBtnClick, then has ShowText redraw every label. OnBtnClick updates
 * the stored value and the shared Manager state, then calls ShowText again, which also disables
 * rows that have reached the cap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GiftType : MonoBehaviour
{
    /// <summary>
    /// Owner of the Gift and GiftUse counters; each click subtracts one from Gift and adds one to
    /// GiftUse.
    /// </summary>
    GiftPanel giftPanel;
    Image bg;
    /// <summary>
    /// Row slots 0 to 5 stand for Human, Ogre, Robot, Ghost, Ancient and Holy in the two race
    /// modes. In crystal mode they stand for power, spirit, reality, soul, time and space, as the
    /// click handlers pass them.
    /// </summary>
    Transform gift_0;
    Transform gift_1;
    Transform gift_2;
    Transform gift_3;
    Transform gift_4;
    Transform gift_5;
    Text text_0;
    Text text_1;
    Text text_2;
    Text text_3;
    Text text_4;
    Text text_5;
    Button btn_0;
    Button btn_1;
    Button btn_2;
    Button btn_3;
    Button btn_4;
    Button btn_5;
    /// <summary>
    /// Mode is set by the first GetComponent call only; later calls keep it even if they pass a
    /// different value.
    /// </summary>
    Type type;
    /// <summary>
    /// Selects which stored values a row reads and raises: attack percent, attack speed, or crystal
    /// gain.
    /// </summary>
    public enum Type { Atk, Aspd, Crystal }

    /// <summary>
    /// Filled with soldier indices by RaceClassify and emptied by ClearRaceList.
    /// </summary>
    List<int> race_0 = new List<int>();
    List<int> race_1 = new List<int>();
    List<int> race_2 = new List<int>();
    List<int> race_3 = new List<int>();
    List<int> race_4 = new List<int>();
    List<int> race_5 = new List<int>();

    /// <summary>
    /// A custom overload, not Unity's generic component lookup; it takes the owning panel and the
    /// mode, and can be called each time the panel is shown.
    /// </summary>
    public void GetComponent(GiftPanel giftPanel, Type type)
    {
        // The bg null check makes the lookups and listener wiring happen once. Without it, each
        // call would add another listener per button, so a single click would spend several gifts.
        if (bg == null)
        {
            this.type = type;
            this.giftPanel = giftPanel;
            bg = GetComponent<Image>();
            gift_0 = transform.Find("gift_0");
            gift_1 = transform.Find("gift_1");
            gift_2 = transform.Find("gift_2");
            gift_3 = transform.Find("gift_3");
            gift_4 = transform.Find("gift_4");
            gift_5 = transform.Find("gift_5");
            // Each gift row needs children named Text and addBtn; otherwise Find returns null and
            // the chained GetComponent throws.
            text_0 = gift_0.Find("Text").GetComponent<Text>();
            text_1 = gift_1.Find("Text").GetComponent<Text>();
            text_2 = gift_2.Find("Text").GetComponent<Text>();
            text_3 = gift_3.Find("Text").GetComponent<Text>();
            text_4 = gift_4.Find("Text").GetComponent<Text>();
            text_5 = gift_5.Find("Text").GetComponent<Text>();
            btn_0 = gift_0.Find("addBtn").GetComponent<Button>();
            btn_0.onClick.AddListener(OnBtn_0_Click);
            btn_1 = gift_1.Find("addBtn").GetComponent<Button>();
            btn_1.onClick.AddListener(OnBtn_1_Click);
            btn_2 = gift_2.Find("addBtn").GetComponent<Button>();
            btn_2.onClick.AddListener(OnBtn_2_Click);
            btn_3 = gift_3.Find("addBtn").GetComponent<Button>();
            btn_3.onClick.AddListener(OnBtn_3_Click);
            btn_4 = gift_4.Find("addBtn").GetComponent<Button>();
            btn_4.onClick.AddListener(OnBtn_4_Click);
            btn_5 = gift_5.Find("addBtn").GetComponent<Button>();
            btn_5.onClick.AddListener(OnBtn_5_Click);
            RaceClassify();
        }
        // Runs on every call, so showing the panel again displays values saved since the last
        // visit.
        ShowText();
    }

    /// <summary>
    /// Rebuilds all six labels from PlayerPrefs and turns off any row whose value has reached the
    /// cap; nothing here turns a button back on.
    /// </summary>
    void ShowText()
    {
        switch (type)
        {
            //atk
            case Type.Atk:
                // The value is stored as a fraction and shown as a whole percent: 0.37 becomes
                // "37". Because "f0" rounds, float drift after many 0.01 steps, such as 0.9999,
                // still reads 100.
                string atkPercent_0 = (PlayerPrefs.GetFloat("giftAtkPercent_0") * 100).ToString("f0");
                string atkPercent_1 = (PlayerPrefs.GetFloat("giftAtkPercent_1") * 100).ToString("f0");
                string atkPercent_2 = (PlayerPrefs.GetFloat("giftAtkPercent_2") * 100).ToString("f0");
                string atkPercent_3 = (PlayerPrefs.GetFloat("giftAtkPercent_3") * 100).ToString("f0");
                string atkPercent_4 = (PlayerPrefs.GetFloat("giftAtkPercent_4") * 100).ToString("f0");
                string atkPercent_5 = (PlayerPrefs.GetFloat("giftAtkPercent_5") * 100).ToString("f0");

                // The rounded percent is compared with giftLimit, so a row stops at 100%, which is
                // 100 clicks of 1%.
                if (int.Parse(atkPercent_0) >= LIM.giftLimit && btn_0.interactable)
                {
                    btn_0.interactable = false;
                }
                if (int.Parse(atkPercent_1) >= LIM.giftLimit && btn_1.interactable)
                {
                    btn_1.interactable = false;
                }
                if (int.Parse(atkPercent_2) >= LIM.giftLimit && btn_2.interactable)
                {
                    btn_2.interactable = false;
                }
                if (int.Parse(atkPercent_3) >= LIM.giftLimit && btn_3.interactable)
                {
                    btn_3.interactable = false;
                }
                if (int.Parse(atkPercent_4) >= LIM.giftLimit && btn_4.interactable)
                {
                    btn_4.interactable = false;
                }
                if (int.Parse(atkPercent_5) >= LIM.giftLimit && btn_5.interactable)
                {
                    btn_5.interactable = false;
                }
                // Per-click step text: 0.01 times 100 gives the 1% shown in each label.
                string giftAtkPercent = (LIM.giftAtkPercent * 100).ToString() + "%";
                // Template 41 gets the race name and the step inserted, and then the row's current
                // total is appended, for example followed by "37%".
                text_0.text = Manager.instace.baseLanguage[41].Replace("[race]", Manager.instace.RaceShowSwitch(Race.Human)).Replace("[value]", giftAtkPercent) + atkPercent_0 + "%";
                text_1.text = Manager.instace.baseLanguage[41].Replace("[race]", Manager.instace.RaceShowSwitch(Race.Ogre)).Replace("[value]", giftAtkPercent) + atkPercent_1 + "%";
                text_2.text = Manager.instace.baseLanguage[41].Replace("[race]", Manager.instace.RaceShowSwitch(Race.Robot)).Replace("[value]", giftAtkPercent) + atkPercent_2 + "%";
                text_3.text = Manager.instace.baseLanguage[41].Replace("[race]", Manager.instace.RaceShowSwitch(Race.Ghost)).Replace("[value]", giftAtkPercent) + atkPercent_3 + "%";
                text_4.text = Manager.instace.baseLanguage[41].Replace("[race]", Manager.instace.RaceShowSwitch(Race.Ancient)).Replace("[value]", giftAtkPercent) + atkPercent_4 + "%";
                text_5.text = Manager.instace.baseLanguage[41].Replace("[race]", Manager.instace.RaceShowSwitch(Race.Holy)).Replace("[value]", giftAtkPercent) + atkPercent_5 + "%";
                break;
            //aspd
            case Type.Aspd:
                // Kept to three decimals so the comparison below uses the rounded value, which
                // absorbs small drift from repeated 0.02 additions.
                string gainAspd_0 = (PlayerPrefs.GetFloat("giftAspd_0")).ToString("f3");
                string gainAspd_1 = (PlayerPrefs.GetFloat("giftAspd_1")).ToString("f3");
                string gainAspd_2 = (PlayerPrefs.GetFloat("giftAspd_2")).ToString("f3");
                string gainAspd_3 = (PlayerPrefs.GetFloat("giftAspd_3")).ToString("f3");
                string gainAspd_4 = (PlayerPrefs.GetFloat("giftAspd_4")).ToString("f3");
                string gainAspd_5 = (PlayerPrefs.GetFloat("giftAspd_5")).ToString("f3");
                // The cap is giftLimit times the step, 100 × 0.02 = 2.0, so a row stops after 100
                // clicks.
                if (float.Parse(gainAspd_0) >= LIM.giftLimit * LIM.giftAspd && btn_0.interactable)
                {
                    btn_0.interactable = false;
                }
                if (float.Parse(gainAspd_1) >= LIM.giftLimit * LIM.giftAspd && btn_1.interactable)
                {
                    btn_1.interactable = false;
                }
                if (float.Parse(gainAspd_2) >= LIM.giftLimit * LIM.giftAspd && btn_2.interactable)
                {
                    btn_2.interactable = false;
                }
                if (float.Parse(gainAspd_3) >= LIM.giftLimit * LIM.giftAspd && btn_3.interactable)
                {
                    btn_3.interactable = false;
                }
                if (float.Parse(gainAspd_4) >= LIM.giftLimit * LIM.giftAspd && btn_4.interactable)
                {
                    btn_4.interactable = false;
                }
                if (float.Parse(gainAspd_5) >= LIM.giftLimit * LIM.giftAspd && btn_5.interactable)
                {
                    btn_5.interactable = false;
                }
                // Template 42 shows the 0.02 step followed by the raw total, for example 0.460
                // after 23 clicks.
                text_0.text = Manager.instace.baseLanguage[42].Replace("[race]", Manager.instace.RaceShowSwitch(Race.Human)).Replace("[value]", LIM.giftAspd.ToString()) + gainAspd_0;
                text_1.text = Manager.instace.baseLanguage[42].Replace("[race]", Manager.instace.RaceShowSwitch(Race.Ogre)).Replace("[value]", LIM.giftAspd.ToString()) + gainAspd_1;
                text_2.text = Manager.instace.baseLanguage[42].Replace("[race]", Manager.instace.RaceShowSwitch(Race.Robot)).Replace("[value]", LIM.giftAspd.ToString()) + gainAspd_2;
                text_3.text = Manager.instace.baseLanguage[42].Replace("[race]", Manager.instace.RaceShowSwitch(Race.Ghost)).Replace("[value]", LIM.giftAspd.ToString()) + gainAspd_3;
                text_4.text = Manager.instace.baseLanguage[42].Replace("[race]", Manager.instace.RaceShowSwitch(Race.Ancient)).Replace("[value]", LIM.giftAspd.ToString()) + gainAspd_4;
                text_5.text = Manager.instace.baseLanguage[42].Replace("[race]", Manager.instace.RaceShowSwitch(Race.Holy)).Replace("[value]", LIM.giftAspd.ToString()) + gainAspd_5;
                break;
            //crystal
            case Type.Crystal:
                // Crystal rows compare the stored click level, not a bonus, and disable only once
                // that level is above giftLimit, from level 101.
                if (PlayerPrefs.GetInt("powerGiftLv") > LIM.giftLimit && btn_0.interactable)
                {
                    btn_0.interactable = false;
                }
                if (PlayerPrefs.GetInt("spiritGiftLv") > LIM.giftLimit && btn_1.interactable)
                {
                    btn_1.interactable = false;
                }
                if (PlayerPrefs.GetInt("realityGiftLv") > LIM.giftLimit && btn_2.interactable)
                {
                    btn_2.interactable = false;
                }
                if (PlayerPrefs.GetInt("soulGiftLv") > LIM.giftLimit && btn_3.interactable)
                {
                    btn_3.interactable = false;
                }
                if (PlayerPrefs.GetInt("timeGiftLv") > LIM.giftLimit && btn_4.interactable)
                {
                    btn_4.interactable = false;
                }
                if (PlayerPrefs.GetInt("spaceGiftLv") > LIM.giftLimit && btn_5.interactable)
                {
                    btn_5.interactable = false;
                }
                // Shows the gain the next click will add, computed with integer division from the
                // current level. At power level 3, 6 × 3 / 8 = 2, plus 1 gives 3. The running
                // total from crystalPanel is appended.
                text_0.text = Manager.instace.baseLanguage[43].Replace("[name]", Manager.instace.baseLanguage[21]).Replace("[value]", ((LIM.giftPowerCrystal * PlayerPrefs.GetInt("powerGiftLv") / 8) + 1).ToString()) + Manager.instace.crystalPanel.powerGift;
                text_1.text = Manager.instace.baseLanguage[43].Replace("[name]", Manager.instace.baseLanguage[22]).Replace("[value]", ((LIM.giftSpiritCrystal * PlayerPrefs.GetInt("spiritGiftLv") / 8) + 1).ToString()) + Manager.instace.crystalPanel.spiritGift;
                text_2.text = Manager.instace.baseLanguage[43].Replace("[name]", Manager.instace.baseLanguage[23]).Replace("[value]", ((LIM.giftRealityCrystal * PlayerPrefs.GetInt("realityGiftLv") / 8) + 1).ToString()) + Manager.instace.crystalPanel.realityGift;
                text_3.text = Manager.instace.baseLanguage[43].Replace("[name]", Manager.instace.baseLanguage[24]).Replace("[value]", ((LIM.giftSoulCrystal * PlayerPrefs.GetInt("soulGiftLv") / 8) + 1).ToString()) + Manager.instace.crystalPanel.soulGift;
                text_4.text = Manager.instace.baseLanguage[43].Replace("[name]", Manager.instace.baseLanguage[25]).Replace("[value]", ((LIM.giftTimeCrystal * PlayerPrefs.GetInt("timeGiftLv") / 8) + 1).ToString()) + Manager.instace.crystalPanel.timeGift;
                text_5.text = Manager.instace.baseLanguage[43].Replace("[name]", Manager.instace.baseLanguage[26]).Replace("[value]", ((PlayerPrefs.GetInt("spaceGiftLv") / 8) + 1).ToString()) + Manager.instace.crystalPanel.spaceGift;
                break;
        }
    }

    /// <summary>
    /// Shared click handler. Each row passes all its keys, and only the ones for the current mode
    /// are used; for example, giftAspd_Num is ignored in Atk mode and whichCrystal only matters in
    /// Crystal mode.
    /// </summary>
    void OnBtnClick(Text text, string giftAtkPercent_Num, Race race, string giftAspd_Num, sbyte whichCrystal)
    {
        // With no gifts left nothing is stored; the gift counter on the owning panel pulses to 1.2
        // scale instead.
        if (giftPanel.Gift <= 0)
        {
            Manager.instace.ScaleTween(giftPanel.giftText.transform, 1.2f);
        }
        else
        {
            // The gift is spent before the mode-specific update. The cap is enforced only through
            // the button that ShowText disables.
            giftPanel.Gift--;
            giftPanel.GiftUse++;
            ScaleTween(text.transform);
            switch (type)
            {
                case Type.Atk:
                    // Adds one 0.01 step to the row's stored fraction.
                    PlayerPrefs.SetFloat(giftAtkPercent_Num, PlayerPrefs.GetFloat(giftAtkPercent_Num) + LIM.giftAtkPercent);
                    // Only soldier info items of the row's race refresh their attack display; the
                    // others keep their current text.
                    for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
                    {
                        if (Manager.instace.soldierInfoItemList[i].soldier.race == race)
                        {
                            Manager.instace.soldierInfoItemList[i].UpdateShowGainAtk();
                        }
                    }
                    break;
                case Type.Aspd:
                    // Adds one 0.02 step to the row's stored attack-speed total.
                    PlayerPrefs.SetFloat(giftAspd_Num, PlayerPrefs.GetFloat(giftAspd_Num) + LIM.giftAspd);
                    for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
                    {
                        if (Manager.instace.soldierInfoItemList[i].soldier.race == race)
                        {
                            Manager.instace.soldierInfoItemList[i].UpdateShowGainAspd();
                        }
                    }
                    break;
                case Type.Crystal:
                    switch (whichCrystal)
                    {
                        //power
                        case 0:
                            // The gain uses the level before this click: level 0 adds 6 × 0 / 8 +
                            // 1 = 1, and level 8 adds 6 × 8 / 8 + 1 = 7. The raised level is
                            // stored afterwards.
                            int powerLv = PlayerPrefs.GetInt("powerGiftLv");
                            Manager.instace.crystalPanel.powerGift = (LIM.giftPowerCrystal * powerLv / 8) + 1 + Manager.instace.crystalPanel.powerGift;
                            // Stores level + 1, so the ShowText call below displays the gain of
                            // the following click.
                            PlayerPrefs.SetInt("powerGiftLv", powerLv += 1);
                            break;
                        //spirit
                        case 1:
                            int spiritLv = PlayerPrefs.GetInt("spiritGiftLv");
                            Manager.instace.crystalPanel.spiritGift = (LIM.giftSpiritCrystal * spiritLv / 8) + 1 + Manager.instace.crystalPanel.spiritGift;
                            PlayerPrefs.SetInt("spiritGiftLv", spiritLv += 1);
                            break;
                        //reality
                        case 2:
                            int realityLv = PlayerPrefs.GetInt("realityGiftLv");
                            Manager.instace.crystalPanel.realityGift = (LIM.giftRealityCrystal * realityLv / 8) + 1 + Manager.instace.crystalPanel.realityGift;
                            PlayerPrefs.SetInt("realityGiftLv", realityLv += 1);
                            break;
                        //soul
                        case 3:
                            int soulLv = PlayerPrefs.GetInt("soulGiftLv");
                            Manager.instace.crystalPanel.soulGift = (LIM.giftSoulCrystal * soulLv / 8) + 1 + Manager.instace.crystalPanel.soulGift;
                            PlayerPrefs.SetInt("soulGiftLv", soulLv += 1);
                            break;
                        //time
                        case 4:
                            int timeLv = PlayerPrefs.GetInt("timeGiftLv");
                            Manager.instace.crystalPanel.timeGift = (LIM.giftTimeCrystal * timeLv / 8) + 1 + Manager.instace.crystalPanel.timeGift;
                            PlayerPrefs.SetInt("timeGiftLv", timeLv += 1);
                            break;
                        //space
                        case 5:
                            int spaceLv = PlayerPrefs.GetInt("spaceGiftLv");
                            Manager.instace.crystalPanel.spaceGift = (LIM.giftSpaceCrystal * spaceLv / 8) + 1 + Manager.instace.crystalPanel.spaceGift;
                            PlayerPrefs.SetInt("spaceGiftLv", spaceLv += 1);
                            break;
                    }
                    break;
            }
            // Redraws last, so labels show the new totals and a row that just reached the cap is
            // disabled.
            ShowText();
        }
    }

    void OnBtn_0_Click()
    {
        // The trailing 0 selects the power case in OnBtnClick; the other handlers pass 1 to 5 for
        // their rows.
        OnBtnClick(text_0, "giftAtkPercent_0", Race.Human, "giftAspd_0", 0);
    }

    void OnBtn_1_Click()
    {
        OnBtnClick(text_1, "giftAtkPercent_1", Race.Ogre, "giftAspd_1", 1);
    }

    void OnBtn_2_Click()
    {
        OnBtnClick(text_2, "giftAtkPercent_2", Race.Robot, "giftAspd_2", 2);
    }

    void OnBtn_3_Click()
    {
        OnBtnClick(text_3, "giftAtkPercent_3", Race.Ghost, "giftAspd_3", 3);
    }

    void OnBtn_4_Click()
    {
        OnBtnClick(text_4, "giftAtkPercent_4", Race.Ancient, "giftAspd_4", 4);
    }

    void OnBtn_5_Click()
    {
        OnBtnClick(text_5, "giftAtkPercent_5", Race.Holy, "giftAspd_5", 5);
    }

    /// <summary>
    /// Builds the index list once: the Count check makes repeat calls do nothing until
    /// ClearRaceList empties race_0.
    /// </summary>
    void RaceClassify()
    {
        if (race_0.Count > 0)
        {
            return;
        }
        // Each soldierBaseValue index whose race is one of the six listed is appended to race_0,
        // in array order.
        for (int i = 0; i < Manager.instace.soldierBaseValue.Length; i++)
        {
            switch (Manager.instace.soldierBaseValue[i].race)
            {
                case Race.Human:
                    race_0.Add(i);
                    break;
                case Race.Ogre:
                    race_0.Add(i);
                    break;
                case Race.Robot:
                    race_0.Add(i);
                    break;
                case Race.Ghost:
                    race_0.Add(i);
                    break;
                case Race.Ancient:
                    race_0.Add(i);
                    break;
                case Race.Holy:
                    race_0.Add(i);
                    break;
            }
        }
    }

    /// <summary>
    /// Gives a label a short bounce to confirm a click.
    /// </summary>
    void ScaleTween(Transform t)
    {
        // Stopping the running tween and resetting the scale first keeps rapid clicks from
        // stacking bounces and leaving the label enlarged.
        t.DOKill();
        t.localScale = new Vector3(1, 1, 1);
        // Two yoyo loops grow the label to 1.05 in 0.05 s and shrink it back, ending at scale 1
        // after 0.1 s.
        t.DOScale(1.05f, 0.05f).SetLoops(2, DG.Tweening.LoopType.Yoyo);
    }

    /// <summary>
    /// Empties all six lists so the next RaceClassify call rebuilds them.
    /// </summary>
    void ClearRaceList()
    {
        race_0.Clear();
        race_1.Clear();
        race_2.Clear();
        race_3.Clear();
        race_4.Clear();
        race_5.Clear();
    }
}
