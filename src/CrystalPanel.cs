/*
 * Keeps six crystal stockpiles (power, spirit, reality, soul, time, space), produces each on its
 * own countdown, and lets the player buy production levels with gold plus the crystal one step
 * earlier in that order. GetComponent must run first, because it caches every Text, Button and
 * Image the later code writes to. GetInfo then loads saved amounts and levels, and ProduceCrystal
 * must be called repeatedly, since it reads Time.deltaTime, to drive production. Every amount and
 * level change goes through a property setter that writes PlayerPrefs, and the amount setters also
 * refresh the on-screen total. The crystal buttons set curSelectedBtn and the cost icon,
 * UpdateShowExpend turns that choice into two prices, and OnUpClick spends them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class CrystalPanel : MonoBehaviour 
{
    /// <summary>
    /// Public, but GetComponent replaces it with a new array of six loaded sprites, so anything
    /// assigned before that call is discarded.
    /// </summary>
    public Sprite[] crystalSprite;


    /// <summary>
    /// On-screen stockpile totals; each amount setter writes here, so they must be found before any
    /// setter runs.
    /// </summary>
    private Text powerText, spiritText, realityText, soulText, timeText, spaceText;
    /// <summary>
    /// Button labels, filled from baseLanguage in OnEnable; desText embeds the selected one.
    /// </summary>
    private Text powerBtnText, spiritBtnText, realityBtnText, soulBtnText, timeBtnText, spaceBtnText;


    private Text desText, outputText, goldExpendText, goodsExpendText, upBtnText,lvText;


    /// <summary>
    /// Floating "+N" labels, each a child of the matching total text, positioned and faded by
    /// AddTextTween.
    /// </summary>
    private Text powerAddText, spiritAddText, realityAddText, soulAddText, timeAddText, spaceAddText;

    /// <summary>
    /// After GetComponent, curSelectedBtn always holds one of the six crystal buttons, starting
    /// with powerBtn; UpdateShowExpend and OnUpClick branch on it by reference.
    /// </summary>
    private Button powerBtn, spiritBtn, realityBtn, soulBtn, timeBtn, spaceBtn, curSelectedBtn,upBtn;


    /// <summary>
    /// Next-level prices for the selected crystal, written by UpdateShowExpend and read by
    /// OnUpClick, so they are stale until UpdateShowExpend runs after a selection or level change.
    /// </summary>
    private long upLvGoldPrice, upLvCrystalPrice;

    /// <summary>
    /// Gold price at level 0, indexed in crystal order from power to space; at level n it is
    /// multiplied by LIM.upLvAltarGold to the power n.
    /// </summary>
    private int[] goldBaseExpend = new int[] { 500, 1000, 3000, 8000, 24000, 70000 };

    // 生产字段
    private float timer_power, timer_spirit, timer_reality, timer_soul, timer_time, timer_space;
    /// <summary>
    /// Seconds between productions for each crystal, loaded from PlayerPrefs, where a missing key
    /// reads as 0; the private timer_* fields count down from these.
    /// </summary>
    public float powerTime, spiritTime, realityTime, soulTime, timeTime, spaceTime;

    //crystal表
    private int[] crystalExpend = new int[] { 0, 5, 10, 20, 40, 70 };

    /// <summary>
    /// goodsImage shows which crystal the next upgrade costs, and OnUpClick also reads its sprite
    /// to decide which stockpile to charge.
    /// </summary>
    private Image goodsImage,powerBtnBg, spiritBtnBg, realityBtnBg, soulBtnBg, timeBtnBg, spaceBtnBg;

    /// <summary>
    /// Index 0 goes to a button when it loses the selection, and index 1 goes to the newly selected
    /// one.
    /// </summary>
    private Sprite[] btnBg = new Sprite[2];

    //存档

    private long power;
    /// <summary>
    /// Like the other five amount properties, the setter stores the value as a decimal string under
    /// its own key and reformats the total text via NumShow, so assigning before GetComponent has
    /// found powerText throws NullReferenceException.
    /// </summary>
    public long Power
    {
        get { return power; }
        set
        {
            power = value;
            PlayerPrefs.SetString("power", value.ToString());
            powerText.text = Manager.instace.NumShow(value.ToString());
        }
    }



    private long spirit;
    public long Spirit
    {
        get { return spirit; }
        set
        {
            spirit = value;
            PlayerPrefs.SetString("spirit", value.ToString());
            spiritText.text = Manager.instace.NumShow(value.ToString());
        }
    }

    private long reality;

    public long Reality
    {
        get { return reality; }
        set
        {
            reality = value;
            PlayerPrefs.SetString("reality", value.ToString());
            realityText.text = Manager.instace.NumShow(value.ToString());
        }
    }

    private long soul;

    public long Soul

    {
        get { return soul; }
        set
        {
            soul = value;
            PlayerPrefs.SetString("soul", value.ToString());
            soulText.text = Manager.instace.NumShow(value.ToString());
        }
    }

    private long time;

    public long _Time

    {
        get { return time; }
        set
        {
            time = value;
            PlayerPrefs.SetString("time", value.ToString());
            timeText.text = Manager.instace.NumShow(value.ToString());
        }
    }
    private long space;

    public long Space
    {
        get { return space; }
        set
        {
            space = value;
            PlayerPrefs.SetString("space", value.ToString());
            spaceText.text = Manager.instace.NumShow(value.ToString());
        }
    }

    private int power_lv;

    /// <summary>
    /// Level setters persist under keys such as "power_lv"; GetInfo writes the backing fields
    /// directly, so loading does not rewrite PlayerPrefs.
    /// </summary>
    public int Power_lv
    {
        get { return power_lv; }
        set { power_lv = value;
            PlayerPrefs.SetInt("power_lv", value);
        }
    }

    private int spirit_lv;

    private int Spirit_lv
    {
        get { return spirit_lv; }
        set
        {
            spirit_lv = value;
            PlayerPrefs.SetInt("spirit_lv", value);
        }
    }

    private int reality_lv;

    public int Reality_lv
    {
        get { return reality_lv; }
        set
        {
            reality_lv = value;
            PlayerPrefs.SetInt("reality_lv", value);
        }
    }

    private int soul_lv;

    public int Soul_lv
    {
        get { return soul_lv; }
        set
        {
            soul_lv = value;
            PlayerPrefs.SetInt("soul_lv", value);
        }
    }

    private int time_lv;

    private int Time_lv
    {
        get { return time_lv; }
        set
        {
            time_lv = value;
            PlayerPrefs.SetInt("time_lv", value);
        }
    }

    private int space_lv;

    private int Space_lv
    {
        get { return space_lv; }
        set
        {
            space_lv = value;
            PlayerPrefs.SetInt("space_lv", value);
        }
    }

    //这里的光环暂时只有增加产量
    public int PowerProduceRate
    {
        // Amount added per production cycle: level plus the gift, skill and buff bonuses. Example:
        // level 3, gift 1, skill 0 and buff 2 give 6. At level 0 with no bonuses the rate is 0 and
        // the Product methods skip that crystal. The *Buff fields are not read from PlayerPrefs in
        // this class and stay 0 unless assigned from outside.
        get { return Power_lv + powerGift + powerSkill + powerBuff; }
    }

    public int SpiritProduceRate
    {
        get { return Spirit_lv + spiritGift + spiritSkill + spiritBuff; }
    }

    public int RealityProduceRate
    {
        get { return Reality_lv + realityGift + realitySkill + realityBuff; }
    }

    public int SoulProduceRate
    {
        get { return Soul_lv + soulGift + soulSkill + soulBuff; }
    }

    public int TimeProduceRate
    {
        get { return Time_lv + timeGift + timeSkill + timeBuff; }
    }

    public int SpaceProduceRate
    {
        get { return Space_lv + spaceGift + spaceSkill + spaceBuff; }
    }

    //天赋在这里读取

    public int powerGift, spiritGift, realityGift, soulGift, timeGift, spaceGift;

    //技能在这里读取

    public int powerSkill, spiritSkill, realitySkill, soulSkill, timeSkill, spaceSkill;

    //Buff技能在这里读取

    public int powerBuff, spiritBuff, realityBuff, soulBuff, timeBuff, spaceBuff;



    /// <summary>
    /// Must run once before OnEnable, GetInfo or any amount setter. It caches every UI reference
    /// those use, loads the gift and skill bonuses and production intervals from PlayerPrefs, and
    /// wires the button listeners; calling it twice would add each listener again.
    /// </summary>
    public void GetComponent()
    {
        //天赋 buff 技能
        powerGift = PlayerPrefs.GetInt("giftPower");
        spiritGift = PlayerPrefs.GetInt("giftSpirit");
        realityGift = PlayerPrefs.GetInt("giftReality");
        soulGift = PlayerPrefs.GetInt("giftSoul");
        timeGift = PlayerPrefs.GetInt("giftTime");
        spaceGift = PlayerPrefs.GetInt("giftSpace");

        powerSkill = PlayerPrefs.GetInt("powerSkill");
        spiritSkill = PlayerPrefs.GetInt("spiritSkill");
        realitySkill = PlayerPrefs.GetInt("realitySkill");
        soulSkill = PlayerPrefs.GetInt("soulSkill");
        timeSkill = PlayerPrefs.GetInt("timeSkill");
        spaceSkill = PlayerPrefs.GetInt("spaceSkill");

        //生产计时

        powerTime = timer_power = PlayerPrefs.GetFloat("powerTime");
        // Each countdown starts at the full interval, so a crystal's first production comes one
        // interval after loading, not immediately.
        spiritTime = timer_spirit = PlayerPrefs.GetFloat("spiritTime");
        realityTime = timer_reality = PlayerPrefs.GetFloat("realityTime");
        soulTime = timer_soul = PlayerPrefs.GetFloat("soulTime");
        timeTime =  timer_time = PlayerPrefs.GetFloat("timeTime");
        spaceTime = timer_space = PlayerPrefs.GetFloat("spaceTime");

        //宝石图集

        crystalSprite = new Sprite[6];
        // This index order (power, spirit, reality, soul, time, space) is what the click handlers
        // rely on when setting goodsImage.sprite, and what OnUpClick matches against.
        crystalSprite[0] = Resources.Load("Texture/力量宝石", typeof(Sprite)) as Sprite;
        crystalSprite[1] = Resources.Load("Texture/心灵宝石", typeof(Sprite)) as Sprite;
        crystalSprite[2] = Resources.Load("Texture/现实宝石", typeof(Sprite)) as Sprite;
        crystalSprite[3] = Resources.Load("Texture/灵魂宝石", typeof(Sprite)) as Sprite;
        crystalSprite[4] = Resources.Load("Texture/时间宝石", typeof(Sprite)) as Sprite;
        crystalSprite[5] = Resources.Load("Texture/空间宝石", typeof(Sprite)) as Sprite;

        //按钮Button
        powerBtn = transform.Find("goodsBar/powerBtn").GetComponent<Button>();
        spiritBtn = transform.Find("goodsBar/spiritBtn").GetComponent<Button>();
        realityBtn = transform.Find("goodsBar/realityBtn").GetComponent<Button>();
        soulBtn = transform.Find("goodsBar/soulBtn").GetComponent<Button>();
        timeBtn = transform.Find("goodsBar/timeBtn").GetComponent<Button>();
        spaceBtn = transform.Find("goodsBar/spaceBtn").GetComponent<Button>();
        upBtn = transform.Find("upBar/upBtn").GetComponent<Button>();

        //按钮文本Text
        powerBtnText = powerBtn.transform.Find("Text").GetComponent<Text>();
        spiritBtnText = spiritBtn.transform.Find("Text").GetComponent<Text>();
        realityBtnText = realityBtn.transform.Find("Text").GetComponent<Text>();
        soulBtnText = soulBtn.transform.Find("Text").GetComponent<Text>();
        timeBtnText = timeBtn.transform.Find("Text").GetComponent<Text>();
        spaceBtnText = spaceBtn.transform.Find("Text").GetComponent<Text>();

        //宝石数量文本Text
        powerText = transform.Find("goodsTotal/powerText").GetComponent<Text>();
        spiritText = transform.Find("goodsTotal/spiritText").GetComponent<Text>();
        realityText = transform.Find("goodsTotal/realityText").GetComponent<Text>();
        soulText = transform.Find("goodsTotal/soulText").GetComponent<Text>();
        timeText = transform.Find("goodsTotal/timeText").GetComponent<Text>();
        spaceText = transform.Find("goodsTotal/spaceText").GetComponent<Text>();

        //右边文本介绍
        desText = transform.Find("upBar/desText").GetComponent<Text>();
        outputText = transform.Find("upBar/outputText").GetComponent<Text>();
        goldExpendText = transform.Find("upBar/goldExpendText").GetComponent<Text>();
        goodsExpendText = transform.Find("upBar/goodsExpendText").GetComponent<Text>();
        upBtnText = upBtn.transform.Find("Text").GetComponent<Text>();
        lvText = transform.Find("upBar/lvText").GetComponent<Text>();

        //宝石增加值显示
        powerAddText = powerText.transform.Find("Text").GetComponent<Text>();
        spiritAddText = spiritText.transform.Find("Text").GetComponent<Text>();
        realityAddText = realityText.transform.Find("Text").GetComponent<Text>();
        soulAddText = soulText.transform.Find("Text").GetComponent<Text>();
        timeAddText = timeText.transform.Find("Text").GetComponent<Text>();
        spaceAddText = spaceText.transform.Find("Text").GetComponent<Text>();

        //宝石图标
        goodsImage = goodsExpendText.transform.Find("goodsImage").GetComponent<Image>();

        //按钮Image
        powerBtnBg = powerBtn.GetComponent<Image>();
        spiritBtnBg = spiritBtn.GetComponent<Image>();
        realityBtnBg = realityBtn.GetComponent<Image>();
        soulBtnBg = soulBtn.GetComponent<Image>();
        timeBtnBg = timeBtn.GetComponent<Image>();
        spaceBtnBg = spaceBtn.GetComponent<Image>();

        btnBg[0] = Resources.Load("Texture/未选中框", typeof(Sprite)) as Sprite;
        btnBg[1] = Resources.Load("Texture/选中框", typeof(Sprite)) as Sprite;

        //监听
        powerBtn.onClick.AddListener(OnPowerClick);
        spiritBtn.onClick.AddListener(OnSpiritClick);
        realityBtn.onClick.AddListener(OnRealityClick);
        soulBtn.onClick.AddListener(OnSoulClick);
        timeBtn.onClick.AddListener(OnTimeClick);
        spaceBtn.onClick.AddListener(OnSpaceClick);

        upBtn.onClick.AddListener(OnUpClick);

        // Seeds the selection so the first click handler has a previous button whose background it
        // can reset.
        curSelectedBtn = powerBtn;
    }

    /// <summary>
    /// Unity calls this whenever the panel is enabled; it writes outputText, so GetComponent must
    /// already have run. Button labels come from baseLanguage entries 21 to 26, and OnPowerClick
    /// then reselects power and rewrites outputText and desText with the localised label.
    /// </summary>
    private void OnEnable()
    {
        outputText.text = Manager.instace.baseLanguage[19].Replace("[time]", powerTime.ToString()).Replace("[count]", PowerProduceRate.ToString());
        desText.text = Manager.instace.baseLanguage[20].Replace("[name]", powerBtnText.text);
        powerBtnText.text = Manager.instace.baseLanguage[21];
        spiritBtnText.text = Manager.instace.baseLanguage[22];
        realityBtnText.text = Manager.instace.baseLanguage[23];
        soulBtnText.text = Manager.instace.baseLanguage[24];
        timeBtnText.text = Manager.instace.baseLanguage[25];
        spaceBtnText.text = Manager.instace.baseLanguage[26];

        OnPowerClick();
    }
    public void GetInfo()
    {
        // These lines go through the setters, so each total text shows the saved amount from the
        // start. Each saved string must parse as a long, otherwise Int64.Parse throws.
        Power = Int64.Parse(PlayerPrefs.GetString("power"));
        Spirit = Int64.Parse(PlayerPrefs.GetString("spirit"));
        Reality = Int64.Parse(PlayerPrefs.GetString("reality"));
        Soul = Int64.Parse(PlayerPrefs.GetString("soul"));
        _Time = Int64.Parse(PlayerPrefs.GetString("time"));
        Space = Int64.Parse(PlayerPrefs.GetString("space"));

        // A missing key reads as 0, which leaves that crystal unbought.
        power_lv = PlayerPrefs.GetInt("power_lv");
        spirit_lv = PlayerPrefs.GetInt("spirit_lv");
        reality_lv = PlayerPrefs.GetInt("reality_lv");
        soul_lv = PlayerPrefs.GetInt("soul_lv");
        time_lv = PlayerPrefs.GetInt("time_lv");
        space_lv = PlayerPrefs.GetInt("space_lv");

        // Refreshes the upgrade area so its level text and prices match the levels just loaded.
        OnPowerClick();
    }

    /// <summary>
    /// Advances all six countdowns by the frame time and fires at most one production per crystal
    /// per call. A countdown at or below zero is reset to the full interval, so any overshoot is
    /// dropped. With an interval of 2 and frames of 0.6 s, the timer goes 1.4, 0.8, 0.2, -0.4,
    /// producing on the fourth call and restarting at 2. With an interval of 0 the crystal is
    /// produced on every call.
    /// </summary>
    public void ProduceCrystal()
    {
       timer_power -= Time.deltaTime;
       timer_spirit -= Time.deltaTime;
       timer_reality -= Time.deltaTime;
       timer_soul -= Time.deltaTime;
       timer_time -= Time.deltaTime;
        timer_space -= Time.deltaTime;

        if (timer_power <= 0)
       {
            timer_power = powerTime;
            ProductPower();
       }

       if(timer_spirit <= 0)
       {
            timer_spirit = spiritTime;
            ProductSpirit();
       }

       if(timer_reality <= 0)
       {
            timer_reality = realityTime;
            ProductReality();
       }
       
       if(timer_soul <= 0)
       {
            timer_soul = soulTime;
            ProductSoul();
       }

       if(timer_time <= 0)
       {
            timer_time = timeTime;
            ProductTime();
       }

       if(timer_space <= 0)
       {
            timer_space = spaceTime;
            ProductSpace();
       }
        
    }

    /// <summary>
    /// Adds one cycle's output through the setter, which saves and redisplays the total, then
    /// animates "+rate" beside it. The setter runs first, so powerText.text already holds the new
    /// total used to place the label.
    /// </summary>
    public void ProductPower()
    {
        // A rate of 0 skips both the change and the animation; the other five Product methods
        // follow the same pattern.
        if (PowerProduceRate == 0)
            return;
        Power += PowerProduceRate;
        AddTextTween(powerAddText, PowerProduceRate.ToString(), powerText.text);
    }

    public void ProductSpirit()
    {
        if (SpiritProduceRate == 0)
            return;
        Spirit += SpiritProduceRate;
        AddTextTween(spiritAddText, SpiritProduceRate.ToString(), spiritText.text);
    }

    public void ProductReality()
    {

        if (RealityProduceRate == 0)
            return;
        Reality += RealityProduceRate;
        AddTextTween(realityAddText, RealityProduceRate.ToString(), realityText.text);
    }

    public void ProductSoul()
    {
        if (SoulProduceRate == 0)
            return;
        Soul += SoulProduceRate;
        AddTextTween(soulAddText, SoulProduceRate.ToString(), soulText.text);

    }

    public void ProductTime()
    {
        if (TimeProduceRate == 0)
            return;
        _Time += TimeProduceRate;
        AddTextTween(timeAddText, TimeProduceRate.ToString(), timeText.text);
    }

    public void ProductSpace()
    {
        if (SpaceProduceRate == 0)
            return;
        Space += SpaceProduceRate;
        AddTextTween(spaceAddText, SpaceProduceRate.ToString(), spaceText.text);

    }

    /// <summary>
    /// 产量刷新
    /// </summary>
    /// <param name="text">Text组件</param>
    /// <param name="add">增量</param>
    /// <param name="total">总数量</param>
    private void AddTextTween(Text text,string add,string total)
    {
        // Only the panel's own active flag is checked; while it is inactive, the amount has
        // already changed but no label animates.
        if (!this.gameObject.activeSelf)
            return;
        text.text = "+" + add;
        // Restores full opacity, because the previous fade left alpha at 0.
        text.color = new Color(1f, 1f, 1f, 1f);
        // x = 50 + 27 per character of the total text, which puts the label past the end of the
        // number; a three-character total places it at 131. y restarts at 0 on every call.
        text.rectTransform.anchoredPosition = new Vector2(50+total.Length * 27, 0);   
        // Over one second the label rises to y 30 while its alpha fades to 0; the InExpo ease
        // keeps it mostly visible until near the end.
        text.rectTransform.DOAnchorPosY(30, 1f);
        text.DOFade(0f, 1).SetEase(Ease.InExpo);
    }

    /// <summary>
    /// Selects power in the upgrade area. A level above 0 shows baseLanguage[18] and "Lv.N"; level
    /// 0 shows baseLanguage[62] and no level text, which OnUpClick switches after the first
    /// purchase.
    /// </summary>
    private void OnPowerClick()
    {
        if(Power_lv>0)
        {
            upBtnText.text = Manager.instace.baseLanguage[18];
            lvText.text = "Lv."+Power_lv;
        }
        else
        {
            upBtnText.text = Manager.instace.baseLanguage[62];
            lvText.text = string.Empty;
        }
        outputText.text = Manager.instace.baseLanguage[19].Replace("[time]", powerTime.ToString()).Replace("[count]", PowerProduceRate.ToString());
        desText.text = Manager.instace.baseLanguage[20].Replace("[name]", powerBtnText.text);
        // Power upgrades cost no crystal, so the crystal cost line is hidden. goodsImage keeps its
        // previous sprite, so OnUpClick may enter a crystal branch, but the price it compares and
        // subtracts is 0.
        goodsExpendText.text = "0";
        goodsExpendText.gameObject.SetActive(false);

        // The old button's background is reset before the new one is marked, so clicking the
        // selected button again still leaves it marked selected.
        curSelectedBtn.GetComponent<Image>().sprite = btnBg[0];
        powerBtnBg.sprite = btnBg[1];
        curSelectedBtn = powerBtn;


        // Prices must be recomputed after curSelectedBtn changes, since UpdateShowExpend branches
        // on it.
        UpdateShowExpend();
    }
    private void OnSpiritClick()
    {
        if (Spirit_lv > 0)
        {
            upBtnText.text = Manager.instace.baseLanguage[18];
            lvText.text = "Lv."+Spirit_lv;
        }
        else
        {
            upBtnText.text = Manager.instace.baseLanguage[62];
            lvText.text = string.Empty;
        }
        outputText.text = Manager.instace.baseLanguage[19].Replace("[time]", spiritTime.ToString()).Replace("[count]", SpiritProduceRate.ToString());
        desText.text = Manager.instace.baseLanguage[20].Replace("[name]", spiritBtnText.text);
        // goodsExpendText may have been hidden by OnPowerClick; the activeSelf checks only call
        // SetActive when a line is actually off.
        if(!goldExpendText.gameObject.activeSelf)
        {
            goldExpendText.gameObject.SetActive(true);
        }


        curSelectedBtn.GetComponent<Image>().sprite = btnBg[0];
        spiritBtnBg.sprite = btnBg[1];
        // Spirit upgrades are paid in power crystals: each crystal's cost icon is the sprite one
        // step earlier in crystalSprite, and OnUpClick charges the stockpile whose sprite this
        // matches.
        goodsImage.sprite = crystalSprite[0];
        if (!goodsExpendText.gameObject.activeSelf)
        {
            goodsExpendText.gameObject.SetActive(true);
        }

        curSelectedBtn = spiritBtn;
        UpdateShowExpend();
    }
    private void OnRealityClick()
    {
        if (Reality_lv > 0)
        {
            upBtnText.text = Manager.instace.baseLanguage[18];
            lvText.text = "Lv."+Reality_lv;
        }
        else
        {
            upBtnText.text = Manager.instace.baseLanguage[62];
            lvText.text =string.Empty;
        }
        outputText.text = Manager.instace.baseLanguage[19].Replace("[time]", realityTime.ToString()).Replace("[count]", RealityProduceRate.ToString());
        desText.text = Manager.instace.baseLanguage[20].Replace("[name]", realityBtnText.text);
        if (!goldExpendText.gameObject.activeSelf)
        {
            goldExpendText.gameObject.SetActive(true);
        }

        curSelectedBtn.GetComponent<Image>().sprite = btnBg[0];
        realityBtnBg.sprite = btnBg[1];
        // Reality upgrades are paid in spirit crystals.
        goodsImage.sprite = crystalSprite[1];
        if (!goodsExpendText.gameObject.activeSelf)
        {
            goodsExpendText.gameObject.SetActive(true);
        }

        curSelectedBtn = realityBtn;
        UpdateShowExpend();
    }
    private void OnSoulClick()
    {
        if (Soul_lv > 0)
        {
            upBtnText.text = Manager.instace.baseLanguage[18];
            lvText.text = "Lv." + Soul_lv;
        }
        else
        {
            upBtnText.text = Manager.instace.baseLanguage[62];
            lvText.text = string.Empty;
        }
        outputText.text = Manager.instace.baseLanguage[19].Replace("[time]", soulTime.ToString()).Replace("[count]", SoulProduceRate.ToString());
        desText.text = Manager.instace.baseLanguage[20].Replace("[name]", soulBtnText.text);
        if (!goldExpendText.gameObject.activeSelf)
        {
            goldExpendText.gameObject.SetActive(true);
        }

        curSelectedBtn.GetComponent<Image>().sprite = btnBg[0];
        soulBtnBg.sprite = btnBg[1];
        // Soul upgrades are paid in reality crystals.
        goodsImage.sprite = crystalSprite[2];
        if (!goodsExpendText.gameObject.activeSelf)
        {
            goodsExpendText.gameObject.SetActive(true);
        }

        curSelectedBtn = soulBtn;
        UpdateShowExpend();
    }
    private void OnTimeClick()
    {
        if (Time_lv > 0)
        {
            upBtnText.text = Manager.instace.baseLanguage[18];
            lvText.text = "Lv." + Time_lv;
        }
        else
        {
            upBtnText.text = Manager.instace.baseLanguage[62];
            lvText.text = string.Empty;
        }
        outputText.text = Manager.instace.baseLanguage[19].Replace("[time]", timeTime.ToString()).Replace("[count]", TimeProduceRate.ToString());
        desText.text = Manager.instace.baseLanguage[20].Replace("[name]", timeBtnText.text);
        if (!goldExpendText.gameObject.activeSelf)
        {
            goldExpendText.gameObject.SetActive(true);
        }

        curSelectedBtn.GetComponent<Image>().sprite = btnBg[0];
        timeBtnBg.sprite = btnBg[1];
        // Time upgrades are paid in soul crystals.
        goodsImage.sprite = crystalSprite[3];
        if (!goodsExpendText.gameObject.activeSelf)
        {
            goodsExpendText.gameObject.SetActive(true);
        }

        curSelectedBtn = timeBtn;
        UpdateShowExpend();
    }
    private void OnSpaceClick()
    {
        if (Space_lv > 0)
        {
            upBtnText.text = Manager.instace.baseLanguage[18];
            lvText.text = "Lv." + Space_lv;
        }
        else
        {
            upBtnText.text = Manager.instace.baseLanguage[62];
            lvText.text = string.Empty;
        }
        outputText.text = Manager.instace.baseLanguage[19].Replace("[time]", spaceTime.ToString()).Replace("[count]", SpaceProduceRate.ToString());
        desText.text = Manager.instace.baseLanguage[20].Replace("[name]", spaceBtnText.text);
        if (!goldExpendText.gameObject.activeSelf)
        {
            goldExpendText.gameObject.SetActive(true);
        }

        curSelectedBtn.GetComponent<Image>().sprite = btnBg[0];
        spaceBtnBg.sprite = btnBg[1];
        // Space upgrades are paid in time crystals.
        goodsImage.sprite = crystalSprite[4];
        if (!goodsExpendText.gameObject.activeSelf)
        {
            goodsExpendText.gameObject.SetActive(true);
        }

        curSelectedBtn = spaceBtn;
        UpdateShowExpend();
    }

    /// <summary>
    /// Computes the selected crystal's next-level prices as base times factor to the power of the
    /// level, truncated to long. At level 0 the power is 1, so selecting spirit shows 1000 gold and
    /// 5 power crystals; at level n its gold price is 1000 * LIM.upLvAltarGold^n. Mathf.Pow works
    /// in float, so large results carry float rounding before the cast.
    /// </summary>
    private void UpdateShowExpend()
    {
        if(curSelectedBtn == powerBtn)
        {
            upLvGoldPrice = (long)(goldBaseExpend[0] * Mathf.Pow(LIM.upLvAltarGold, Power_lv));
            // goodsExpendText keeps the "0" that OnPowerClick set and stays hidden.
            upLvCrystalPrice = 0;

            

            goldExpendText.text = Manager.instace.NumShow(upLvGoldPrice.ToString());
        }
        else if(curSelectedBtn == spiritBtn)
        {
            upLvGoldPrice = (long)(goldBaseExpend[1] * Mathf.Pow(LIM.upLvAltarGold,Spirit_lv));
            upLvCrystalPrice = (long)(crystalExpend[1] * Mathf.Pow(LIM.upLvAltarCrystal, Spirit_lv));
            goldExpendText.text = Manager.instace.NumShow(upLvGoldPrice.ToString());
            goodsExpendText.text = Manager.instace.NumShow(upLvCrystalPrice.ToString());
        }
        else     if(curSelectedBtn == realityBtn)
        {
            upLvGoldPrice = (long)(goldBaseExpend[2] * Mathf.Pow(LIM.upLvAltarGold,Reality_lv));
            upLvCrystalPrice = (long)(crystalExpend[2] * Mathf.Pow(LIM.upLvAltarCrystal, Reality_lv));
            goldExpendText.text = Manager.instace.NumShow(upLvGoldPrice.ToString());
            goodsExpendText.text = Manager.instace.NumShow(upLvCrystalPrice.ToString());
        }
        else     if(curSelectedBtn == soulBtn)
        {
            upLvGoldPrice = (long)(goldBaseExpend[3] * Mathf.Pow(LIM.upLvAltarGold,Soul_lv));
            upLvCrystalPrice = (long)(crystalExpend[3] * Mathf.Pow(LIM.upLvAltarCrystal, Soul_lv));
            goldExpendText.text = Manager.instace.NumShow(upLvGoldPrice.ToString());
            goodsExpendText.text = Manager.instace.NumShow(upLvCrystalPrice.ToString());
        }
        else     if(curSelectedBtn == timeBtn)
        {
            upLvGoldPrice = (long)(goldBaseExpend[4] * Mathf.Pow(LIM.upLvAltarGold,Time_lv));
            upLvCrystalPrice = (long)(crystalExpend[4] * Mathf.Pow(LIM.upLvAltarCrystal, Time_lv));
            goldExpendText.text = Manager.instace.NumShow(upLvGoldPrice.ToString());
            goodsExpendText.text = Manager.instace.NumShow(upLvCrystalPrice.ToString());
        }
        else     if(curSelectedBtn == spaceBtn)
        {
            // Space costs 70000 gold and 70 time crystals at level 0.
            upLvGoldPrice = (long)(goldBaseExpend[5] * Mathf.Pow(LIM.upLvAltarGold,Space_lv));
            upLvCrystalPrice = (long)(crystalExpend[5] * Mathf.Pow(LIM.upLvAltarCrystal, Space_lv));
            goldExpendText.text = Manager.instace.NumShow(upLvGoldPrice.ToString());
            goodsExpendText.text = Manager.instace.NumShow(upLvCrystalPrice.ToString());
        }
    }

    /// <summary>
    /// 升级按键
    /// </summary>
    private void OnUpClick()
    {
        // Gold is checked here but deducted only after the crystal check passes, so a failed
        // crystal check spends nothing; on a shortfall the gold display pulses instead.
        if(Manager.instace.Gold<upLvGoldPrice)
        {
            Manager.instace.ScaleTween(Manager.instace.goldText.transform, 1.5f);
            return;
        }
        // The paying stockpile is chosen by the cost icon, not by curSelectedBtn; crystalSprite[0]
        // here means a spirit upgrade paid in power.
        if(goodsImage.sprite == crystalSprite[0])
        {
            if(Power<upLvCrystalPrice)
            {
                Manager.instace.ScaleTween(powerText.transform,1.5f);
                return;
            }
            Power-= upLvCrystalPrice;
        }
        else if (goodsImage.sprite == crystalSprite[1])
        {
            if (Spirit < upLvCrystalPrice)
            {
                Manager.instace.ScaleTween(spiritText.transform, 1.5f);
                return;
            }
            Spirit -= upLvCrystalPrice;
        }
        else if (goodsImage.sprite == crystalSprite[2])
        {
            if (Reality < upLvCrystalPrice)
            {
                Manager.instace.ScaleTween(realityText.transform, 1.5f);
                return;
            }
            Reality -= upLvCrystalPrice;
        }
        else if (goodsImage.sprite == crystalSprite[3])
        {
            if (Soul < upLvCrystalPrice)
            {
                Manager.instace.ScaleTween(soulText.transform, 1.5f);
                return;
            }
            Soul -= upLvCrystalPrice;

        }
        else if (goodsImage.sprite == crystalSprite[4])
        {
            if (_Time < upLvCrystalPrice)
            {
                Manager.instace.ScaleTween(timeText.transform, 1.5f);
                return;
            }
            _Time-= upLvCrystalPrice;

        }


        // Both checks have passed, so gold is charged now.
        Manager.instace.Gold -= upLvGoldPrice;





        // Each branch increments the selected level through its setter, which saves it, and keeps
        // the new value in newLv. The output line is rebuilt because the rate includes the level.
        int newLv = 1;
        if(curSelectedBtn == powerBtn)
        {
            newLv = ++Power_lv;
            outputText.text = Manager.instace.baseLanguage[19].Replace("[time]", powerTime.ToString()).Replace("[count]", PowerProduceRate.ToString());
        }
        else if(curSelectedBtn == spiritBtn)
        {
            newLv = ++Spirit_lv;
            outputText.text = Manager.instace.baseLanguage[19].Replace("[time]", spiritTime.ToString()).Replace("[count]", SpiritProduceRate.ToString());
        }
        else if (curSelectedBtn == realityBtn)
        {
            newLv = ++Reality_lv;
            outputText.text = Manager.instace.baseLanguage[19].Replace("[time]", realityTime.ToString()).Replace("[count]", RealityProduceRate.ToString());
        }
        else if (curSelectedBtn == soulBtn)
        {
            newLv = ++Soul_lv;
            outputText.text = Manager.instace.baseLanguage[19].Replace("[time]", soulTime.ToString()).Replace("[count]", SoulProduceRate.ToString());
        }
        else if (curSelectedBtn == timeBtn)
        {
            newLv = ++Time_lv;
            outputText.text = Manager.instace.baseLanguage[19].Replace("[time]", timeTime.ToString()).Replace("[count]", TimeProduceRate.ToString());
        }
        else if (curSelectedBtn == spaceBtn)
        {
            newLv = ++Space_lv;
            outputText.text = Manager.instace.baseLanguage[19].Replace("[time]", spaceTime.ToString()).Replace("[count]", SpaceProduceRate.ToString());
        }
        // A new level of 1 means this was the first purchase, so the label changes from
        // baseLanguage[62] to baseLanguage[18], matching what the click handlers show for levels
        // above 0.
        if (newLv == 1)
        { 
            upBtnText.text = Manager.instace.baseLanguage[18];
        }
        lvText.text = "Lv." + newLv.ToString();
        // Recomputes prices for the following level; after spirit goes from 0 to 1, it costs 1000
        // * LIM.upLvAltarGold gold and 5 * LIM.upLvAltarCrystal power crystals.
        UpdateShowExpend();
    }
}
