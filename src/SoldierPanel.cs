/*
 * Drives the soldier detail panel. ShowInfo binds a SoldierInfoItem, caches the child widgets on
 * first use, and fills in name, stats, skills and star progress. UpdateInfo works out the two
 * upgrade costs, upLvGold and upLvCrystal, from the soldier's level and race. It stores them in
 * fields that the attack and attack-speed click handlers read later, so UpdateInfo must run before
 * either button acts. Each handler checks the price currency, then checks and spends the race
 * crystal, then spends the price, raises and saves the level and refreshes the panel. The third
 * skill slot comes from PlayerPrefs and is opened through the child OpenSkillPanel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SoldierPanel : MonoBehaviour
{
    Button soldierInfoItemBtn;
    Button atkUpBtn;
    Button aspdUpBtn;

    Button openSkillBtn;

    Image soldierImage;
    Text nameText;
    Text lvText;
    Text atkText;
    Text aspdText;
    Text atkLvText;
    Text atkGainText;
    Text atkPriceText;
    Text atkCrystalText;
    Text aspdLvText;
    Text aspdGainText;
    Text aspdPriceText;
    Text aspdCrystalText;
    Text skill_0_NameText;
    Text skill_1_NameText;
    Text skill_0_DesText;
    Text skill_1_DesText;
    Text skill_2_NameText;
    Text skill_2_DesText;
    Text skill_0_openLvText;
    Text skill_1_openLvText;
    Text skill_2_openLvText;
    Text openSkillText;
    Text atkUpBtnText;
    Text aspdUpBtnText;
    Text sliderText;
    Text gainAtkText;
    Text gainAspdText;
    Text CritText;
    Text upStarAtkText;
    Text upStarAspdText;


    Slider slider;

    GameObject atk_crystal;
    GameObject aspd_crystal;
    GameObject atk_gold;
    GameObject aspd_gold;
    Image atkCrystalImage;
    Image aspdCrystalImage;


    /// <summary>
    /// Five star images, indexed 0 to 4 to match the star_0 to star_4 children, filled in
    /// GetComponent and passed to StarShow.
    /// </summary>
    GameObject[] stars = new GameObject[5];
    /// <summary>
    /// Scroll content. ShowInfo resets its anchoredPosition to zero, so each soldier opens scrolled
    /// to the start.
    /// </summary>
    RectTransform content;

    /// <summary>
    /// Looks up each child by a fixed hierarchy path and wires the button listeners. ShowInfo calls
    /// it only while soldierInfoItemBtn is null, so the listeners are added once. If a child is
    /// renamed, Find returns null and the GetComponent call after it throws.
    /// </summary>
    private void GetComponent()
    {
        slider = transform.Find("soldierInfoItem/slider").GetComponent<Slider>();
        stars[0] = transform.Find("soldierInfoItem/star_0/Image").gameObject;
        stars[1] = transform.Find("soldierInfoItem/star_1/Image").gameObject;
        stars[2] = transform.Find("soldierInfoItem/star_2/Image").gameObject;
        stars[3] = transform.Find("soldierInfoItem/star_3/Image").gameObject;
        stars[4] = transform.Find("soldierInfoItem/star_4/Image").gameObject;
        gainAtkText = transform.Find("soldierInfoItem/gainAtkText").GetComponent<Text>();
        gainAspdText = transform.Find("soldierInfoItem/gainAspdText").GetComponent<Text>();
        CritText = transform.Find("soldierInfoItem/CritText").GetComponent<Text>();
        // Looked up under the slider's own transform, not under the panel root.
        sliderText = slider.transform.Find("Text").GetComponent<Text>();
        upStarAtkText=transform.Find("scroll/content/_atk/upStarAtkText").GetComponent<Text>();
        upStarAspdText=transform.Find("scroll/content/_aspd/upStarAspdText").GetComponent<Text>();
        
        soldierInfoItemBtn = transform.Find("soldierInfoItem").GetComponent<Button>();
        atkUpBtn = transform.Find("scroll/content/_atk/upBtn").GetComponent<Button>();
        aspdUpBtn = transform.Find("scroll/content/_aspd/upBtn").GetComponent<Button>();
        soldierImage = transform.Find("soldierInfoItem/soldier").GetComponent<Image>();
        nameText = transform.Find("soldierInfoItem/name").GetComponent<Text>();
        lvText = transform.Find("soldierInfoItem/lv").GetComponent<Text>();
        atkText = transform.Find("soldierInfoItem/atk").GetComponent<Text>();
        aspdText = transform.Find("soldierInfoItem/aspd").GetComponent<Text>();
        atkLvText = transform.Find("scroll/content/_atk/lvText").GetComponent<Text>();
        atkGainText = transform.Find("scroll/content/_atk/gainText").GetComponent<Text>();
        atkPriceText = transform.Find("scroll/content/_atk/priceText").GetComponent<Text>();
        atkCrystalText = transform.Find("scroll/content/_atk/crystalText").GetComponent<Text>();
        aspdLvText = transform.Find("scroll/content/_aspd/lvText").GetComponent<Text>();
        aspdGainText = transform.Find("scroll/content/_aspd/gainText").GetComponent<Text>();
        aspdPriceText = transform.Find("scroll/content/_aspd/priceText").GetComponent<Text>();
        aspdCrystalText = transform.Find("scroll/content/_aspd/crystalText").GetComponent<Text>();
        skill_0_DesText = transform.Find("scroll/content/_skill_0/desText").GetComponent<Text>();
        skill_1_DesText = transform.Find("scroll/content/_skill_1/desText").GetComponent<Text>();
        skill_0_NameText = transform.Find("scroll/content/_skill_0/nameText").GetComponent<Text>();
        skill_1_NameText = transform.Find("scroll/content/_skill_1/nameText").GetComponent<Text>();

        openSkillBtn = transform.Find("scroll/content/_skill_2/openSkillBtn").GetComponent<Button>();
        // Reads the Text component on the button object itself, not on a child. UpdateSkill_2
        // writes the unlock prompt into it.
        openSkillText = openSkillBtn.GetComponent<Text>();

        skill_2_NameText = transform.Find("scroll/content/_skill_2/nameText").GetComponent<Text>();
        skill_2_DesText = transform.Find("scroll/content/_skill_2/desText").GetComponent<Text>();

        skill_0_openLvText = transform.Find("scroll/content/_skill_0/openLvText").GetComponent<Text>();
        skill_1_openLvText = transform.Find("scroll/content/_skill_1/openLvText").GetComponent<Text>();
        skill_2_openLvText = transform.Find("scroll/content/_skill_2/openLvText").GetComponent<Text>();

        atkUpBtnText = atkUpBtn.transform.Find("Text").GetComponent<Text>();
        aspdUpBtnText = aspdUpBtn.transform.Find("Text").GetComponent<Text>();
        // Gold and crystal icons beside each price. UpdateInfo shows one pair or the other,
        // depending on the race group.
        atk_crystal = gameObject.transform.Find("scroll/content/_atk/priceText/_crystal").gameObject;
        aspd_crystal = gameObject.transform.Find("scroll/content/_aspd/priceText/_crystal").gameObject;
        atk_gold = gameObject.transform.Find("scroll/content/_atk/priceText/gold").gameObject;
        aspd_gold = gameObject.transform.Find("scroll/content/_aspd/priceText/gold").gameObject;

        atkCrystalImage = gameObject.transform.Find("scroll/content/_atk/crystalText/crystalImage").GetComponent<Image>();
        aspdCrystalImage = gameObject.transform.Find("scroll/content/_aspd/crystalText/crystalImage").GetComponent<Image>();

        openSkillBtn.onClick.AddListener(OnOpenSkillClick);

        content = transform.Find("scroll/content").GetComponent<RectTransform>();

        // Clicking the info card hides this panel and refreshes the bound item. The lambda reads
        // the soldierInfoItem field when clicked, so it follows whichever soldier ShowInfo bound
        // last.
        soldierInfoItemBtn.onClick.AddListener(() => { gameObject.SetActive(false); soldierInfoItem.UpdateShow(); });
        atkUpBtn.onClick.AddListener(OnAtkUpClick);
        aspdUpBtn.onClick.AddListener(OnAspdUpClick);

        // The skill-choice panel is a child of this one; OnOpenSkillClick passes it the current
        // soldier.
        openSkillPanel = transform.Find("openSkillPanel").GetComponent<OpenSkillPanel>();

    }

    /// <summary>
    /// Only assigns the three strings; formatting is left to the caller.
    /// </summary>
    public void UpdateShowSoldierUI(string gainAtk,string gainAspd,string crit)
    {
        gainAtkText.text = gainAtk;
        CritText.text = crit;
        gainAspdText.text = gainAspd;
    }

    /// <summary>
    /// Order matters here: widgets are cached first, then the item is bound both ways, then
    /// UpdateInfo computes prices. The skill texts and slot 2 are filled before the panel is
    /// activated.
    /// </summary>
    public void ShowInfo(SoldierInfoItem soldierInfoItem)
    {
        
        if (soldierInfoItemBtn==null)
        {
            GetComponent();
        }

        // Gives the item a reference back to this panel.
        soldierInfoItem.soldierPanel = this;
        this.soldierInfoItem = soldierInfoItem;
        soldierImage.sprite = soldierInfoItem.soldierImage.sprite;
 

        soldierImage.SetNativeSize();
        nameText.text = soldierInfoItem.soldier.name;
        // Both upgrade buttons share one label, baseLanguage entry 5.
        atkUpBtnText.text = aspdUpBtnText.text= Manager.instace.baseLanguage[5];
        soldierInfoItem.UpStarReward(upStarAtkText, upStarAspdText,true);
        UpdateInfo();
        skill_0_DesText.text = soldierInfoItem.skill_0.skill.Des;
        skill_1_DesText.text = soldierInfoItem.skill_1.skill.Des;
        skill_0_NameText.text = soldierInfoItem.skill_0.skill.SkillName;
        skill_1_NameText.text = soldierInfoItem.skill_1.skill.SkillName;

        // A still-locked skill shows the baseLanguage[50] template with [value] replaced by its
        // unlock level. For example, at level 3 with OpenLv 5 the prompt carries 5; at level 5 the
        // text is cleared.
        if (soldierInfoItem.soldier.lv<soldierInfoItem.skill_0.skill.OpenLv)
        {
            skill_0_openLvText.text = Manager.instace.baseLanguage[50].Replace("[value]", soldierInfoItem.skill_0.skill.OpenLv.ToString());       
        }
        else
        {

            skill_0_openLvText.text = string.Empty;
        }


        if (soldierInfoItem.soldier.lv < soldierInfoItem.skill_1.skill.OpenLv)
        {
            skill_1_openLvText.text = Manager.instace.baseLanguage[50].Replace("[value]", soldierInfoItem.skill_1.skill.OpenLv.ToString());
        }
        else
        {
            skill_1_openLvText.text = string.Empty;

        }

        UpdateSkill_2();
        content.anchoredPosition = Vector2.zero;

        gameObject.SetActive(true);
    }


    /// <summary>
    /// Slot 2 holds a skill chosen per soldier and saved under soldier_&lt;id&gt;_openSkill; the
    /// stored number indexes Manager.instace.skillDes. PlayerPrefs.GetInt returns 0 for a missing
    /// key, so only a stored negative value leaves the slot showing the unlock prompt.
    /// </summary>
    public void UpdateSkill_2()
    {
        openSkillID = PlayerPrefs.GetInt("soldier_" + soldierInfoItem.soldier.id + "_openSkill");
        if (openSkillID > -1)
        {
            skill_2_NameText.text = Manager.instace.skillDes[openSkillID].skillName;
            skill_2_DesText.text = Manager.instace.skillDes[openSkillID].skillDes;

            if (soldierInfoItem.soldier.lv < Manager.instace.skillDes[openSkillID].openLv)
            {

                skill_2_openLvText.text = Manager.instace.baseLanguage[50].Replace("[value]", Manager.instace.skillDes[openSkillID].openLv.ToString());
            }
            else
            {
                skill_2_openLvText.text = string.Empty;
            }

            // With a skill chosen, the button's own text is cleared and the three detail texts are
            // shown; the else branch does the reverse.
            openSkillText.text = string.Empty;
            skill_2_DesText.gameObject.SetActive(true);
            skill_2_NameText.gameObject.SetActive(true);
            skill_2_openLvText.gameObject.SetActive(true);

        }
        else
        {
            openSkillText.text = Manager.instace.baseLanguage[63];
            skill_2_DesText.gameObject.SetActive(false);
            skill_2_NameText.gameObject.SetActive(false);
            skill_2_openLvText.gameObject.SetActive(false);
        }
    }

    public void UpdateAtkText()
    {
        // PanelAtk is turned into a string first, so NumShow formats the string form.
        atkText.text = Manager.instace.baseLanguage[1] + Manager.instace.NumShow(soldierInfoItem.PanelAtk.ToString());
    }

    public  void UpdateAspdText()
    {
        string value = soldierInfoItem.Aspd.ToString();
        // Cuts the string form of Aspd to its first five characters without rounding. For example,
        // 0.8333333 shows as 0.833, while 1.25 stays unchanged.
        if(value.Length > 5)
        {
            value = value.Substring(0,5);
        }
        aspdText.text = Manager.instace.baseLanguage[2] + value;

    }

    /// <summary>
    /// 设置单个士兵显示的信息
    /// </summary>
    private void UpdateInfo()
    {
        // Recomputes everything an upgrade can change; called from ShowInfo and after each
        // successful upgrade click.
        lvText.text = Manager.instace.baseLanguage[0] + soldierInfoItem.soldier.lv;
        atkLvText.text = Manager.instace.baseLanguage[3] + soldierInfoItem.soldier.atkLv;

        UpdateAtkText();
        UpdateAspdText();

        atkGainText.text = Manager.instace.baseLanguage[4] +  Manager.instace.NumShow(soldierInfoItem.NextLvAtkGain.ToString());
        // Next-level price is the base value times a growth factor raised to the current level,
        // truncated to long. For races numbered 6 and up, the gold and crystal factors swap
        // places. For example, base 100, factor 1.1 and level 3 give 100 × 1.331 = 133.1, stored
        // as 133. Both buttons show this one price.
        upLvGold = (long)(soldierInfoItem.baseValue.upLvGoldBaseValue * Mathf.Pow((int)soldierInfoItem.soldier.race>=6?LIM.upLvCrystal:LIM.upLvGold, soldierInfoItem.soldier.lv));
        atkPriceText.text = aspdPriceText.text = Manager.instace.NumShow(upLvGold.ToString());

        // Same formula for the crystal cost, with the factor choice mirrored from upLvGold.
        upLvCrystal = (long)( soldierInfoItem.baseValue.upLvCrystalBaseValue * Mathf.Pow((int)soldierInfoItem.soldier.race >= 6?LIM.upLvGold:LIM.upLvCrystal, soldierInfoItem.soldier.lv));
        atkCrystalText.text = aspdCrystalText.text = Manager.instace.NumShow( upLvCrystal.ToString());
       

        aspdLvText.text = Manager.instace.baseLanguage[6] + soldierInfoItem.soldier.aspdLv;
        aspdGainText.text = Manager.instace.baseLanguage[7] + soldierInfoItem.NextLvAspdGain;

        // At or above lvMax both buttons are locked. Below it, the speed button stays locked while
        // Aspd is at or under LIM.aspd, and the attack button is enabled again.
        if (soldierInfoItem.soldier.lv >= Manager.instace.lvMax)
        {
            atkUpBtn.interactable = false;
            aspdUpBtn.interactable = false;
        }
        else
        {
            if (soldierInfoItem.Aspd<=LIM.aspd)
            {
                aspdUpBtn.interactable = false;
            }
            else
            {
                aspdUpBtn.interactable = true;

            }

            if (!atkUpBtn.interactable)
            {
                atkUpBtn.interactable = true;
            }
        }

        // Races below 6 pay the price in gold and the others in Space crystal. This matches the
        // checks in both click handlers, so the icons shown here stay in step with what is
        // charged.
        if((int)soldierInfoItem.soldier.race<6)
        {
            atk_gold.SetActive(true);
            aspd_gold.SetActive(true);
            atk_crystal.SetActive(false);
            aspd_crystal.SetActive(false);
        }
        else
        {
            atk_gold.SetActive(false);
            aspd_gold.SetActive(false);
            atk_crystal.SetActive(true);
            aspd_crystal.SetActive(true);
        }

        // A zero crystal cost hides the crystal cost rows. The crystal checks in the click
        // handlers then pass and subtract nothing.
        if (upLvCrystal == 0)
        {
            atkCrystalText.gameObject.SetActive(false);
        }
        else if (atkCrystalText.gameObject.activeSelf==false)
        {
            atkCrystalText.gameObject.SetActive(true);
        }

        if (upLvCrystal==0)
        {
            aspdCrystalText.gameObject.SetActive(false);
        }
        else if(aspdCrystalText.gameObject.activeSelf==false)
        {
            aspdCrystalText.gameObject.SetActive(true);
        }

        // Each race pair maps to one crystal sprite index, in the same order as the currencies
        // spent in OnAtkUpClick and OnAspdUpClick. Human joins the first pair; Holy has no pair.
        if (soldierInfoItem.soldier.race == Race.Human || soldierInfoItem.soldier.race == Race.Cycle || soldierInfoItem.soldier.race == Race.Comb_0)
        {
            atkCrystalImage.sprite = aspdCrystalImage.sprite = Manager.instace.crystalPanel.crystalSprite[0];
        }
        else if (soldierInfoItem.soldier.race == Race.Ogre || soldierInfoItem.soldier.race == Race.Comb_1)
        {
            atkCrystalImage.sprite = aspdCrystalImage.sprite = Manager.instace.crystalPanel.crystalSprite[1];
        }
        else if (soldierInfoItem.soldier.race == Race.Robot || soldierInfoItem.soldier.race == Race.Comb_2)
        {
            atkCrystalImage.sprite = aspdCrystalImage.sprite = Manager.instace.crystalPanel.crystalSprite[2];
        }
        else if (soldierInfoItem.soldier.race == Race.Ghost || soldierInfoItem.soldier.race == Race.Comb_3)
        {
            atkCrystalImage.sprite = aspdCrystalImage.sprite = Manager.instace.crystalPanel.crystalSprite[3];
        }
        else if (soldierInfoItem.soldier.race == Race.Ancient || soldierInfoItem.soldier.race == Race.Comb_4)
        {
            atkCrystalImage.sprite = aspdCrystalImage.sprite = Manager.instace.crystalPanel.crystalSprite[4];
        }
        else if(soldierInfoItem.soldier.race == Race.Holy)
        {
            atkCrystalImage.sprite = aspdCrystalImage.sprite = Manager.instace.crystalPanel.crystalSprite[5];

        }

        // After a level change, skills that are now unlocked lose their lock prompt. openSkillID
        // holds the value from the last UpdateSkill_2 call, and the -1 test keeps skillDes from
        // being indexed with it.
        if (soldierInfoItem.soldier.lv>=soldierInfoItem.skill_0.skill.OpenLv)
        {
            skill_0_openLvText.text = string.Empty;
        }

        if (soldierInfoItem.soldier.lv >= soldierInfoItem.skill_1.skill.OpenLv)
        {
            skill_1_openLvText.text = string.Empty;
        }
        if (openSkillID>-1&& soldierInfoItem.soldier.lv >= Manager.instace.skillDes[openSkillID].openLv)
        {
            skill_2_openLvText.text = string.Empty;
        }

        // Notifies the skill set and redraws the stars and slider once the texts are current.
        soldierInfoItem.allSkill.UpLvCall();
        soldierInfoItem.StarShow(stars,slider,sliderText);
    }
    /// <summary>
    /// Shared price for both upgrades, written by UpdateInfo and read by the click handlers.
    /// UpdateInfo has to run after any level change, before the next click.
    /// </summary>
    long upLvGold;

    //下次升级花费平台币
    long upLvCrystal;
    OpenSkillPanel openSkillPanel;
    public SoldierInfoItem soldierInfoItem;
    /// <summary>
    /// Starts at -1, so the slot-2 test in UpdateInfo fails until UpdateSkill_2 has read
    /// PlayerPrefs.
    /// </summary>
    int openSkillID = -1;
    /// <summary>
    /// 攻击力升级按钮
    /// </summary>
    private void OnAtkUpClick()
    {

   

        // Three stages, each returning early with a scale pulse on the resource that falls short.
        // The price currency is only checked here; the race crystal is checked and spent next; the
        // price is spent last. Example: a race below 6 with 500 gold, price 400 and enough crystal
        // spends the crystal, drops gold to 100 and raises atkLv by one.
        if ((int)soldierInfoItem.soldier.race < 6)
        {
            if (Manager.instace.Gold < upLvGold)
            {
                Manager.instace.ScaleTween(Manager.instace.goldText.transform, 1.2f); return;
            }
        }
        else
        {
            // Races 6 and up are checked against Space for the price; Space also pays the Holy
            // crystal cost in the branch below.
            if (Manager.instace.crystalPanel.Space < upLvGold)
            {
                Manager.instace.ScaleTween(atkPriceText.transform, 1.2f); return;
            }
        }
      

        // Races matching no branch spend no crystal.
        if (soldierInfoItem.soldier.race == Race.Human || soldierInfoItem.soldier.race == Race.Cycle || soldierInfoItem.soldier.race == Race.Comb_0)
        {
            if (Manager.instace.crystalPanel.Power < upLvCrystal)
            {
                Manager.instace.ScaleTween(atkCrystalText.transform, 1.2f); return;

            }
            else
            {
                Manager.instace.crystalPanel.Power -= upLvCrystal;
            }
        }
        else if (soldierInfoItem.soldier.race == Race.Ogre || soldierInfoItem.soldier.race == Race.Comb_1)
        {
            if (Manager.instace.crystalPanel.Spirit < upLvCrystal)
            {
                Manager.instace.ScaleTween(atkCrystalText.transform, 1.2f); return;

            }
            else
            {
                Manager.instace.crystalPanel.Spirit -= upLvCrystal;
            }
        }
        else if (soldierInfoItem.soldier.race == Race.Robot || soldierInfoItem.soldier.race == Race.Comb_2)
        {
            if (Manager.instace.crystalPanel.Reality < upLvCrystal)
            {
                Manager.instace.ScaleTween(atkCrystalText.transform, 1.2f); return;
            }
            else
            {
                Manager.instace.crystalPanel.Reality -= upLvCrystal;
            }

        }
        else if (soldierInfoItem.soldier.race == Race.Ghost || soldierInfoItem.soldier.race == Race.Comb_3)
        {
            if (Manager.instace.crystalPanel.Soul < upLvCrystal)
            {
                Manager.instace.ScaleTween(atkCrystalText.transform, 1.2f); return;
            }
            else
            {
                Manager.instace.crystalPanel.Soul -= upLvCrystal;
            }

        }
        else if (soldierInfoItem.soldier.race == Race.Ancient || soldierInfoItem.soldier.race == Race.Comb_4)
        {
            if (Manager.instace.crystalPanel._Time < upLvCrystal)
            {
                Manager.instace.ScaleTween(atkCrystalText.transform, 1.2f); return;
            }
            else
            {
                Manager.instace.crystalPanel._Time -= upLvCrystal;
            }

        }
        else if (soldierInfoItem.soldier.race == Race.Holy)
        {
            if (Manager.instace.crystalPanel.Space < upLvCrystal)
            {
                Manager.instace.ScaleTween(atkCrystalText.transform, 1.2f); return;
            }
            else
            {
                Manager.instace.crystalPanel.Space -= upLvCrystal;
            }
        }



        // 价格在两种检查都通过后才扣: 种族6及以上付空间水晶, 其余付金币
        if ((int)soldierInfoItem.soldier.race < 6)
        {
            Manager.instace.Gold -= upLvGold;
        }
        else
        {
            Manager.instace.crystalPanel.Space -= upLvGold;
        }
            // The new level is saved under soldier_<id>_atkLv right away. UpdateInfo then
            // refreshes the texts and the stored prices for the next click.
            soldierInfoItem.soldier.atkLv++;
        PlayerPrefs.SetInt("soldier_" + soldierInfoItem.soldier.id + "_atkLv", soldierInfoItem.soldier.atkLv);
        soldierInfoItem.UpStarReward(upStarAtkText, upStarAspdText,true);
        UpdateInfo();
        soldierInfoItem.UpdateShowGainAtk();
        soldierInfoItem.allSkill.UpAtkLvCall();

    }

    /// <summary>
    ///  攻击速度升级按钮
    /// </summary>
    private void OnAspdUpClick()
    {


        // Mirrors OnAtkUpClick for aspdLv. Differences: the gold-shortfall pulse uses scale 1.5
        // instead of 1.2, and UpStarReward receives false.
        if ((int)soldierInfoItem.soldier.race < 6)
        {
            if (Manager.instace.Gold < upLvGold)
            {
                Manager.instace.ScaleTween(Manager.instace.goldText.transform, 1.5f); return;
            }
        }
        else
        {
            if (Manager.instace.crystalPanel.Space < upLvGold)
            {
                Manager.instace.ScaleTween(aspdPriceText.transform, 1.2f); return;
            }
        }

        if (soldierInfoItem.soldier.race == Race.Human || soldierInfoItem.soldier.race == Race.Cycle || soldierInfoItem.soldier.race == Race.Comb_0)
        {
            if (Manager.instace.crystalPanel.Power < upLvCrystal)
            {
                Manager.instace.ScaleTween(aspdCrystalText.transform, 1.2f); return;
            }
            else
            {
                Manager.instace.crystalPanel.Power -= upLvCrystal;
            }
        }
        else if (soldierInfoItem.soldier.race == Race.Ogre || soldierInfoItem.soldier.race == Race.Comb_1)
        {
            if (Manager.instace.crystalPanel.Spirit < upLvCrystal)
            {
                Manager.instace.ScaleTween(aspdCrystalText.transform, 1.2f); return;
            }
            else
            {
                Manager.instace.crystalPanel.Spirit -= upLvCrystal;
            }
        }
        else if (soldierInfoItem.soldier.race == Race.Robot || soldierInfoItem.soldier.race == Race.Comb_2)
        {
            if (Manager.instace.crystalPanel.Reality < upLvCrystal)
            {
                Manager.instace.ScaleTween(aspdCrystalText.transform, 1.2f); return;
            }
            else
            {
                Manager.instace.crystalPanel.Reality -= upLvCrystal;
            }

        }
        else if (soldierInfoItem.soldier.race == Race.Ghost || soldierInfoItem.soldier.race == Race.Comb_3)
        {
            if (Manager.instace.crystalPanel.Soul < upLvCrystal)
            {
                Manager.instace.ScaleTween(aspdCrystalText.transform, 1.2f); return;
            }
            else
            {
                Manager.instace.crystalPanel.Soul -= upLvCrystal;
            }

        }
        else if (soldierInfoItem.soldier.race == Race.Ancient || soldierInfoItem.soldier.race == Race.Comb_4)
        {
            if (Manager.instace.crystalPanel._Time < upLvCrystal)
            {
                Manager.instace.ScaleTween(aspdCrystalText.transform, 1.2f); return;
            }
            else
            {
                Manager.instace.crystalPanel._Time -= upLvCrystal;
            }

        }
        else if (soldierInfoItem.soldier.race == Race.Holy)
        {
            if (Manager.instace.crystalPanel.Space < upLvCrystal)
            {
                Manager.instace.ScaleTween(aspdCrystalText.transform, 1.2f); return;
            }
            else
            {
                Manager.instace.crystalPanel.Space -= upLvCrystal;
            }
        }


        // 价格在两种检查都通过后才扣: 种族6及以上付空间水晶, 其余付金币
        if ((int)soldierInfoItem.soldier.race < 6)
        {
            Manager.instace.Gold -= upLvGold;
        }
        else
        {
            Manager.instace.crystalPanel.Space -= upLvGold;
        }
        // Saved under soldier_<id>_aspdLv. The calls after it refresh the panel, the item's
        // speed-gain display and the skill set.
        soldierInfoItem.soldier.aspdLv++;
        PlayerPrefs.SetInt("soldier_" + soldierInfoItem.soldier.id + "_aspdLv", soldierInfoItem.soldier.aspdLv);
        soldierInfoItem.UpStarReward(upStarAtkText, upStarAspdText,false);
        UpdateInfo();
        soldierInfoItem.UpdateShowGainAspd();
        soldierInfoItem.allSkill.UpAspdLvCall();
    }

    /// <summary>
    /// 开启技能按钮
    /// </summary>
    void OnOpenSkillClick()
    {

        // Hands the bound soldier to the child OpenSkillPanel. The slot-2 texts are redrawn by the
        // public UpdateSkill_2.
        openSkillPanel.SetInfo(soldierInfoItem);

    }

}
