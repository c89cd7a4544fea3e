/*
 * Runs the main game screen as a scene singleton. Awake picks a background tint and boss table
 * from the saved transmigration level, seeds PlayerPrefs on first launch, loads the language and
 * soldier tables from Resources, wires the bottom-bar tab buttons and builds one list item per
 * owned soldier. PlayerPrefs is the shared store: InitData and DataSet write its defaults, Awake
 * reads gold, gem and flags back, and OnApplicationQuit and OnApplicationPause write live values
 * from Boss, GemPanel and CrystalPanel so that BackApp can later measure time away. Update ticks
 * crystal production and a random buff-boss countdown, while a coroutine pair keeps restarting the
 * background music.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Manager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is null for any reader that runs before this object's Awake.
    /// </summary>
    public static Manager instace;
    public bool memoryUp;
    /// <summary>
    /// Every line of the language-specific base file, with no header skipped; RaceShowSwitch reads
    /// the fixed rows 28 to 34.
    /// </summary>
    public string[] baseLanguage;
    public SkillDes[] skillDes;
    /// <summary>
    /// Unlike skillDes and soldierBaseValue, this keeps every line of its file, so soldierName[id]
    /// is file line id while soldierBaseValue[id] is file line id + 1.
    /// </summary>
    public string[] soldierName;
    public BaseValue_soldier[] soldierBaseValue;
    public string[] dialog;
    public string[] bossData;
    private Object obj_soldierInfoItem;
    /// <summary>
    /// Its length sets how many soldier ids Awake checks for ownership, and InsBattleSoldier
    /// indexes it by soldier id.
    /// </summary>
    public Object[] spriteArray_soldier;
    public List<SoldierInfoItem> soldierInfoItemList = new List<SoldierInfoItem>();
    private Transform operatePanel;
    private Transform battleSoldier;
    private Transform battleSoldierContent;
    public SoldierPanel soldierPanel;
    public CrystalPanel crystalPanel;
    public GiftPanel giftPanel;
    public GemPanel gemPanel;
    private Button battlePanelBtn;
    private Button goodsPanelBtn;
    private Button giftPanelBtn;
    private Button buyPanelBtn;
    private Button gemPanelBtn;
    private Button setPanelBtn;
    private Button switchBtn;
    private Image battlePanelBtnImage;
    private Image goodsPanelBtnImage;
    private Image giftPanelBtnImage;
    private Image buyPanelBtnImage;
    private Image gemPanelBtnImage;
    private Image setPanelBtnImage;
    /// <summary>
    /// Together with lastPanel, this records the selected tab. Each tab handler returns early when
    /// its own image is already stored here, so clicking the open tab does nothing.
    /// </summary>
    private Image lastPanelBtnImage;
    /// <summary>
    /// As the tab handlers use them, index 0 is the unselected tab look and index 1 the selected
    /// one.
    /// </summary>
    private Sprite[] panelBtnSprite = new Sprite[2];
    /// <summary>
    /// Starts as the battle list. The non-battle tab handlers never deactivate the battle list, so
    /// other panels open over it, and choosing the battle tab only closes whichever panel was on
    /// top.
    /// </summary>
    private GameObject lastPanel;
    private GameObject buyPanel;
    private GameObject battlePanel;
    private GameObject outlinePanel;
    private GameObject switchPanel;
    private GameObject setPanel;
    public OutlineListPanel outlineListPanel;
    public Text goldText;
    private long _gold;
    public long Gold
    {
        get
        {
            return _gold;
        }
        // Each assignment goes through here, so any value above LIM.longMax is capped and the
        // top-bar text is refreshed with comma grouping.
        set
        {
            if (value > LIM.longMax)
            {
                value = LIM.longMax;
            }
            this._gold = value;
            goldText.text = NumShow(_gold.ToString());
        }
    }
    public Text gemText;
    private long _gem;
    public long Gem
    {
        get
        {
            return _gem;
        }
        // Works like Gold but without the cap; each assignment rewrites the top-bar gem text.
        set
        {
            _gem = value;
            gemText.text = NumShow(_gem.ToString());
        }
    }
    public Boss boss;
    /// <summary>
    /// Set in Awake to 200 plus 100 per transmigration level, using the uncapped saved level. For
    /// example, level 4 gives 600 even though the boss table stops at boss_3.
    /// </summary>
    public int lvMax;
    public enum LanguageType { Chinese, English };
    public LanguageType languageType;
    private GameObject buffBoss;
    /// <summary>
    /// Seconds left until the next buff boss. Update counts it down and refills it from
    /// InsBuffBossGap.
    /// </summary>
    private float insBuffBossTimer;
    /// <summary>
    /// -1 means no track has played yet, so the first pick in PlayBgm accepts any index.
    /// </summary>
    private int lastBgm = -1;
    public AudioSource _audio;
    public Yomob yomob;
    private void Awake()
    {
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        instace = this;

        #region 背景
        Image bg = transform.Find("bg").GetComponent<Image>();
        // A missing key reads as 0. That leaves the default background and loads boss_0.
        int transmigration_lv = PlayerPrefs.GetInt("transmigration");
        if (transmigration_lv == 1)
        {
            bg.color = new Color(0.9f, 0.84f, 0.39f);
        }
        else if (transmigration_lv == 2)
        {
            bg.color = new Color(0.51f, 0.92f, 0.47f);
        }
        // Levels above 3 share the level-3 tint and boss file. The variable is clamped here, so
        // level 5 still loads boss_3.
        if (transmigration_lv >= 3)
        {
            transmigration_lv = 3;
            bg.color = new Color(0.62f, 0.23f, 0.64f);
        }
        #endregion
        // bossData must be loaded before InitData, because on first launch DataSet reads
        // bossData[1].
        bossData = Resources.Load("Data/boss_" + transmigration_lv, typeof(TextAsset)).ToString().Split(new char[] { '\n' });
        // Seeds defaults only on first launch. The Gold and Gem parsing further down depends on
        // the "gold" and "gem" strings written there.
        InitData();
        obj_soldierInfoItem = Resources.Load("Prefab/soldierInfoItem", typeof(Object));
        spriteArray_soldier = Resources.LoadAll("Texture/Soldier", typeof(Sprite));
        spriteArray_soldier.Initialize();
        operatePanel = transform.Find("operatePanel");
        battleSoldier = operatePanel.Find("battleSoldier");
        battleSoldierContent = battleSoldier.Find("content");
        battlePanelBtn = operatePanel.Find("bottomBar/battlePanelBtn").GetComponent<Button>();
        goodsPanelBtn = operatePanel.Find("bottomBar/goodsPanelBtn").GetComponent<Button>();
        giftPanelBtn = operatePanel.Find("bottomBar/giftPanelBtn").GetComponent<Button>();
        buyPanelBtn = operatePanel.Find("bottomBar/buyPanelBtn").GetComponent<Button>();
        gemPanelBtn = operatePanel.Find("bottomBar/gemPanelBtn").GetComponent<Button>();
        setPanelBtn = operatePanel.Find("bottomBar/setPanelBtn").GetComponent<Button>();
        battlePanelBtnImage = battlePanelBtn.GetComponent<Image>();
        goodsPanelBtnImage = goodsPanelBtn.GetComponent<Image>();
        giftPanelBtnImage = giftPanelBtn.GetComponent<Image>();
        buyPanelBtnImage = buyPanelBtn.GetComponent<Image>();
        gemPanelBtnImage = gemPanelBtn.GetComponent<Image>();
        setPanelBtnImage = setPanelBtn.GetComponent<Image>();
        // The battle tab starts selected, which matches lastPanel being set to the battle list
        // below.
        lastPanelBtnImage = battlePanelBtnImage;
        battlePanel = battleSoldier.gameObject;
        giftPanel = operatePanel.Find("giftPanel").GetComponent<GiftPanel>();
        gemPanel = operatePanel.Find("gemPanel").GetComponent<GemPanel>();
        setPanel = operatePanel.Find("setPanel").gameObject;
        buyPanel = operatePanel.Find("buyPanel").gameObject;
        lastPanel = battleSoldier.gameObject;
        outlineListPanel = transform.Find("outlineListPanel").GetComponent<OutlineListPanel>();
        battlePanelBtn.onClick.AddListener(OnBattlePanelClick);
        goodsPanelBtn.onClick.AddListener(OnCrystalPanelClick);
        giftPanelBtn.onClick.AddListener(OnGiftPanelClick);
        buyPanelBtn.onClick.AddListener(OnBuyPanelClick);
        gemPanelBtn.onClick.AddListener(OnGemPanelClick);
        setPanelBtn.onClick.AddListener(OnSetPanelClick);
        panelBtnSprite[0] = Resources.Load("Texture/功能按钮1", typeof(Sprite)) as Sprite;
        panelBtnSprite[1] = Resources.Load("Texture/功能按钮2", typeof(Sprite)) as Sprite;
        soldierPanel = operatePanel.Find("soldierPanel").GetComponent<SoldierPanel>();
        crystalPanel = operatePanel.Find("crystalPanel").GetComponent<CrystalPanel>();
        goldText = transform.Find("topBar/gold/Text").GetComponent<Text>();
        gemText = transform.Find("topBar/gem/Text").GetComponent<Text>();
        boss = transform.Find("bg").GetComponent<Boss>();
        outlinePanel = transform.Find("outlinePanel").gameObject;
        switchPanel = transform.Find("topBar/switchPanel").gameObject;
        switchBtn = transform.Find("topBar/switchBtn").GetComponent<Button>();
        switchBtn.onClick.AddListener(() =>
        {
            switchPanel.SetActive(true);
        });
        buffBoss = Resources.Load("Prefab/buffBoss", typeof(GameObject)) as GameObject;
        _audio = Camera.main.gameObject.GetComponent<AudioSource>();
        // The first buff boss appears 60 to 100 seconds after start.
        insBuffBossTimer = InsBuffBossGap();
        // LoadData must run before the loop below. InsBattleSoldier indexes soldierBaseValue and
        // soldierName, and those arrays are filled in LoadData.
        LoadData();
        // A soldier id counts as owned when its saved value is positive. The loop bound is the
        // sprite count, so ids without a sprite are never checked.
        for (int i = 0; i < spriteArray_soldier.Length; i++)
        {
            if (PlayerPrefs.GetInt("soldier_" + i) > 0)
            {
                InsBattleSoldier(i);
            }
        }
        // long.Parse throws on an empty or malformed string. InitData and DataSet make sure both
        // keys hold numbers on a fresh install.
        Gold = long.Parse(PlayerPrefs.GetString("gold"));
        Gem = long.Parse(PlayerPrefs.GetString("gem"));
        memoryUp = PlayerPrefs.GetInt("memory") == 0 ? false : true;
        lvMax = 200 + PlayerPrefs.GetInt("transmigration") * 100;
        // Until "rate" is saved as nonzero, the rating prompt is scheduled for 600 seconds into
        // the session. Invoke looks the method up by its name string, so renaming OpenRatePanel
        // stops the call without a compile error.
        if (PlayerPrefs.GetInt("rate") == 0)
        {
            Invoke("OpenRatePanel", 600);
        }
        // A GameObject tagged SDK must be in the scene. The Yomob component is added here in
        // Awake, before BackApp in Start uses yomob.
        GameObject sdkGo = GameObject.FindGameObjectWithTag("SDK");
        yomob = sdkGo.AddComponent<Yomob>();
    }
    void Start()
    {
        // Update runs only after Start, so these crystal panel setup calls always come before the
        // first ProduceCrystal.
        gemPanel.gameObject.SetActive(true);
        crystalPanel.GetComponent();
        crystalPanel.GetInfo();
        StartCoroutine(PlayBgm());
        // Checks time away on a cold start; OnApplicationPause covers returning from the
        // background.
        BackApp();
    }
    void Update()
    {
        crystalPanel.ProduceCrystal();
        insBuffBossTimer -= Time.deltaTime;
        // When the countdown passes zero, one buff boss spawns and a fresh gap is drawn. Any
        // leftover negative time is dropped rather than carried over.
        if (insBuffBossTimer < 0)
        {
            Summon();
            insBuffBossTimer = InsBuffBossGap();
        }
    }
    public void Summon()
    {
        // The buff boss is parented under the boss object. The integer Random.Range excludes its
        // upper bound, so the type index is 0 to 5.
        GameObject buffBoss_ins = Instantiate(buffBoss, boss.transform);
        buffBoss_ins.GetComponent<BuffBoss>().SetInfo((BuffBoss.Type)UnityEngine.Random.Range(0, 6), false);
    }
    private float InsBuffBossGap()
    {
        // Uses the integer overload, which returns whole seconds from 60 to 100 inclusive.
        return UnityEngine.Random.Range(60, 101);
    }
    public void InitData()
    {
        // DataSet writes soldier_0 as 1, so this key marks that first launch has already happened;
        // after that, no saved value here is overwritten.
        if (PlayerPrefs.GetInt("soldier_0") == 1) return;
        PlayerPrefs.SetString("gem", "0");
        PlayerPrefs.SetInt("mxb", 0);
        PlayerPrefs.SetInt("gift", 0);
        PlayerPrefs.SetInt("transmigration", 0);
        PlayerPrefs.SetInt("ads", 0);
        PlayerPrefs.SetInt("music", 1);
        PlayerPrefs.SetString("language", "Chinese");
        PlayerPrefs.SetInt("memory", 0);
        PlayerPrefs.SetInt("share", 0);
        PlayerPrefs.SetString("shareTime", string.Empty);
        PlayerPrefs.SetInt("rate", 0);
        // DataSet resets only progress keys. The settings written above, such as language, music
        // and rate, are left alone when DataSet is called by itself.
        DataSet();
    }
    public void DataSet()
    {
        PlayerPrefs.SetString("boss", "0");
        PlayerPrefs.SetString("boss_" + PlayerPrefs.GetString("boss"), bossData[1].Split(new char[] { ',' })[0]);
        PlayerPrefs.SetString("damagedMin", "1000");
        PlayerPrefs.SetString("gold", "0");
        // Writing 1 here is what makes InitData return early on later launches.
        PlayerPrefs.SetInt("soldier_0", 1);
        PlayerPrefs.SetInt("soldier_0_aspdLv", 0);
        PlayerPrefs.SetInt("soldier_0_atkLv", 0);
        PlayerPrefs.SetInt("soldier_0_openSkill", -1);
        PlayerPrefs.SetInt("giftUse", 0);
        PlayerPrefs.SetFloat("giftAtkPercent_0", 0);
        PlayerPrefs.SetFloat("giftAspd_0", 0);
        PlayerPrefs.SetString("power", "0");
        PlayerPrefs.SetString("spirit", "0");
        PlayerPrefs.SetString("reality", "0");
        PlayerPrefs.SetString("soul", "0");
        PlayerPrefs.SetString("time", "0");
        PlayerPrefs.SetString("space", "0");
        PlayerPrefs.SetFloat("powerTime", 3);
        PlayerPrefs.SetFloat("spiritTime", 4);
        PlayerPrefs.SetFloat("realityTime", 7);
        PlayerPrefs.SetFloat("soulTime", 8);
        PlayerPrefs.SetFloat("timeTime", 11);
        PlayerPrefs.SetFloat("spaceTime", 12);
        PlayerPrefs.SetInt("power_lv", 0);
        PlayerPrefs.SetInt("spirit_lv", 0);
        PlayerPrefs.SetInt("reality_lv", 0);
        PlayerPrefs.SetInt("soul_lv", 0);
        PlayerPrefs.SetInt("time_lv", 0);
        PlayerPrefs.SetInt("space_lv", 0);
        PlayerPrefs.SetInt("giftPower", 0);
        PlayerPrefs.SetInt("giftSpirit", 0);
        PlayerPrefs.SetInt("giftReality", 0);
        PlayerPrefs.SetInt("giftSoul", 0);
        PlayerPrefs.SetInt("giftTime", 0);
        PlayerPrefs.SetInt("giftSpace", 0);
        PlayerPrefs.SetInt("powerSkill", 0);
        PlayerPrefs.SetInt("spiritSkill", 0);
        PlayerPrefs.SetInt("realitySkill", 0);
        PlayerPrefs.SetInt("soulSkill", 0);
        PlayerPrefs.SetInt("timeSkill", 0);
        PlayerPrefs.SetInt("spaceSkill", 0);
        PlayerPrefs.SetInt("powerGiftLv", 1);
        PlayerPrefs.SetInt("spiritGiftLv", 1);
        PlayerPrefs.SetInt("realityGiftLv", 1);
        PlayerPrefs.SetInt("soulGiftLv", 1);
        PlayerPrefs.SetInt("timeGiftLv", 1);
        PlayerPrefs.SetInt("spaceGiftLv", 1);
        PlayerPrefs.SetString("soldier_0_atk", "0");
        PlayerPrefs.SetFloat("soldier_0_aspd", 0);
        PlayerPrefs.SetFloat("soldier_0_critProb", 0);
        PlayerPrefs.SetString("soldier_0_starAtk_0", "-1");
        PlayerPrefs.SetFloat("soldier_0_starAspd_0", -1);
    }
    /// <summary>
    /// Keeps the battle list in ascending soldier id order. The new item is appended last; if its
    /// id is smaller than the item before it, the loop walks back to the nearest child with a
    /// smaller id and moves the new item just after it.
    /// </summary>
    public void InsBattleSoldier(int id)
    {
        GameObject soldierInfoItem = Instantiate(obj_soldierInfoItem, battleSoldierContent) as GameObject;
        SoldierInfoItem soldierInfoItem_item = soldierInfoItem.GetComponent<SoldierInfoItem>();
        // The sprite and the name are indexed by id directly, but soldierBaseValue[id] comes from
        // data line id + 1. The three sources must stay aligned by that offset.
        soldierInfoItem_item.SetSoldierInfo(spriteArray_soldier[id] as Sprite, id, soldierBaseValue[id], soldierName[id]);
        // soldierInfoItemList keeps the order of insertion, not the sorted sibling order.
        soldierInfoItemList.Add(soldierInfoItem_item);
        if (battleSoldierContent.childCount > 1)
        {
            // Example: with children of ids 0, 2 and 5, a new id 3 makes childCount 4. Since 3 is
            // less than 5, the loop starts at i = 1, finds id 2 below 3 and sets sibling index 2,
            // giving 0, 2, 3, 5.
            if (id < battleSoldierContent.GetChild(battleSoldierContent.childCount - 2).GetComponent<SoldierInfoItem>().soldier.id)
            {
                for (int i = battleSoldierContent.childCount - 3; i >= 0; i--)
                {
                    if (id > battleSoldierContent.GetChild(i).GetComponent<SoldierInfoItem>().soldier.id)
                    {
                        soldierInfoItem.transform.SetSiblingIndex(i + 1);
                        break;
                    }
                }
            }
        }
    }
    public void LoadData()
    {
        baseLanguage = null;
        string[] baseSkillDes;
        string language_;
        // Any saved language other than exactly "Chinese", including a missing key, selects
        // English and the "e" files.
        if (PlayerPrefs.GetString("language") == "Chinese")
        {
            languageType = LanguageType.Chinese;
            language_ = "c";
        }
        else
        {
            languageType = LanguageType.English;
            language_ = "e";
        }
        baseLanguage = Resources.Load("Data/" + language_ + "_base", typeof(TextAsset)).ToString().Split(new char[] { '\n' });
        baseSkillDes = Resources.Load("Data/" + language_ + "_skillDes", typeof(TextAsset)).ToString().Split(new char[] { '\n' });
        skillDes = new SkillDes[baseSkillDes.Length - 1];
        for (int i = 1; i < baseSkillDes.Length; i++)
        {
            // The columns are name, unlock level and description. Only s[2] is kept, so a
            // description must not contain a comma, or the text after it is lost.
            string[] s = baseSkillDes[i].Split(new char[] { ',' });
            SkillDes sDes;
            sDes = new SkillDes();
            sDes.skillName = s[0];
            sDes.openLv = int.Parse(s[1]);
            sDes.skillDes = s[2];
            skillDes[i - 1] = sDes;
        }
        soldierName = Resources.Load("Data/" + language_ + "_soldierName", typeof(TextAsset)).ToString().Split(new char[] { '\n' });
        // Language texts are reloaded on every call, but the numeric table is parsed only while
        // soldierBaseValue is null, because it comes from one file shared by both languages.
        if (soldierBaseValue == null)
        {
            #region 基础数值
            string[] baseValue = Resources.Load("Data/soldierBaseValue", typeof(TextAsset)).ToString().Split(new char[] { '\n' });
            soldierBaseValue = new BaseValue_soldier[baseValue.Length - 1];
            for (int i = 1; i < baseValue.Length; i++)
            {
                string[] s = baseValue[i].Split(new char[] { ',' });
                BaseValue_soldier bValue_soldier;
                bValue_soldier = new BaseValue_soldier();
                // The file's column order differs from the struct's field order: column 8 is the
                // gold upgrade base, 9 the crystal upgrade base, 10 the buy price, 11 the currency
                // type and 12 the condition.
                bValue_soldier.race = (Race)int.Parse(s[0]);
                bValue_soldier.baseAtk = int.Parse(s[1]);
                bValue_soldier.atkDecay_1 = float.Parse(s[2]);
                bValue_soldier.atkDecay_2 = float.Parse(s[3]);
                bValue_soldier.baseAspd = float.Parse(s[4]);
                bValue_soldier.aspdDecay_0 = float.Parse(s[5]);
                bValue_soldier.aspdDecay_1 = float.Parse(s[6]);
                bValue_soldier.aspdDecay_2 = float.Parse(s[7]);
                bValue_soldier.upLvGoldBaseValue = long.Parse(s[8]);
                bValue_soldier.upLvCrystalBaseValue = int.Parse(s[9]);
                bValue_soldier.buyPrice = long.Parse(s[10]);
                bValue_soldier.currencyType = sbyte.Parse(s[11]);
                bValue_soldier.condition = int.Parse(s[12]);
                soldierBaseValue[i - 1] = bValue_soldier;
            }
            #endregion
        }
        dialog = null;
        dialog = Resources.Load("Data/" + language_ + "_dialog", typeof(TextAsset)).ToString().Split(new char[] { '\n' });
    }
    /// <summary>
    /// Swaps the tab sprites, then hides the previous panel without a check. That panel is never
    /// the battle list itself, because the early return catches a repeat click.
    /// </summary>
    private void OnBattlePanelClick()
    {
        if (lastPanelBtnImage == battlePanelBtnImage) return;
        battlePanelBtnImage.sprite = panelBtnSprite[1];
        lastPanelBtnImage.sprite = panelBtnSprite[0];
        lastPanelBtnImage = battlePanelBtnImage;
        lastPanel.SetActive(false);
        lastPanel = battleSoldier.gameObject;
        battleSoldier.gameObject.SetActive(true);
    }
    private void OnCrystalPanelClick()
    {
        if (lastPanelBtnImage == goodsPanelBtnImage) return;
        goodsPanelBtnImage.sprite = panelBtnSprite[1];
        lastPanelBtnImage.sprite = panelBtnSprite[0];
        lastPanelBtnImage = goodsPanelBtnImage;
        // The battle list stays active underneath, so only a previous non-battle panel is hidden.
        // The other non-battle tab handlers follow the same rule.
        if (lastPanel != battlePanel)
        {
            lastPanel.SetActive(false);
        }
        lastPanel = crystalPanel.gameObject;
        crystalPanel.gameObject.SetActive(true);
    }
    private void OnGiftPanelClick()
    {
        if (lastPanelBtnImage == giftPanelBtnImage) return;
        giftPanelBtnImage.sprite = panelBtnSprite[1];
        lastPanelBtnImage.sprite = panelBtnSprite[0];
        lastPanelBtnImage = giftPanelBtnImage;
        if (lastPanel != battlePanel)
        {
            lastPanel.SetActive(false);
        }
        lastPanel = giftPanel.gameObject;
        giftPanel.gameObject.SetActive(true);
    }
    private void OnBuyPanelClick()
    {
        if (lastPanelBtnImage == buyPanelBtnImage) return;
        buyPanelBtnImage.sprite = panelBtnSprite[1];
        lastPanelBtnImage.sprite = panelBtnSprite[0];
        lastPanelBtnImage = buyPanelBtnImage;
        if (lastPanel != battlePanel)
        {
            lastPanel.SetActive(false);
        }
        lastPanel = buyPanel;
        buyPanel.SetActive(true);
    }
    private void OnGemPanelClick()
    {
        if (lastPanelBtnImage == gemPanelBtnImage) return;
        gemPanelBtnImage.sprite = panelBtnSprite[1];
        lastPanelBtnImage.sprite = panelBtnSprite[0];
        lastPanelBtnImage = gemPanelBtnImage;
        if (lastPanel != battlePanel)
        {
            lastPanel.SetActive(false);
        }
        lastPanel = gemPanel.gameObject;
        gemPanel.gameObject.SetActive(true);
    }
    private void OnSetPanelClick()
    {
        if (lastPanelBtnImage == setPanelBtnImage) return;
        setPanelBtnImage.sprite = panelBtnSprite[1];
        lastPanelBtnImage.sprite = panelBtnSprite[0];
        lastPanelBtnImage = setPanelBtnImage;
        if (lastPanel != battlePanel)
        {
            lastPanel.SetActive(false);
        }
        lastPanel = setPanel;
        setPanel.SetActive(true);
    }
    /// <summary>
    /// Kills any running tween on the transform and resets its scale to 1 first, so repeated calls
    /// restart the pulse instead of stacking. Six yo-yo loops of 0.1 seconds go out, back, out,
    /// back, out and back, ending at scale 1 after 0.6 seconds.
    /// </summary>
    public void ScaleTween(Transform tsf, float scale)
    {
        tsf.DOKill();
        tsf.localScale = new Vector3(1, 1, 1);
        tsf.DOScale(scale, 0.1f).SetEase(Ease.InQuad).SetLoops(6, LoopType.Yoyo);
    }
    /// <summary>
    /// 大数字修改正常显示
    /// </summary>
    /// <param name="s">字符串,长度小于等于21</param>
    public string NumShow(string s)
    {
        if (s.Length < 4)
        {
            return s;
        }
        if (s.Length > 3 && s.Length <= 6)
        {
            return s.Insert(s.Length - 3, ",");
        }
        // Commas are inserted right to left, using positions from the original length. An insert
        // shifts only the characters to its right, so the positions further left stay valid.
        // Example: "1234567" has length 7; a comma goes in at 4 to give "1234,567", then at 1 to
        // give "1,234,567".
        if (s.Length > 6 && s.Length <= 9)
        {
            return s.Insert(s.Length - 3, ",").Insert(s.Length - 6, ",");
        }
        if (s.Length > 9 && s.Length <= 12)
        {
            return s.Insert(s.Length - 3, ",").Insert(s.Length - 6, ",").Insert(s.Length - 9, ",");
        }
        if (s.Length > 12 && s.Length <= 15)
        {
            return s.Insert(s.Length - 3, ",").Insert(s.Length - 6, ",").Insert(s.Length - 9, ",").Insert(s.Length - 12, ",");
        }
        if (s.Length > 15 && s.Length <= 18)
        {
            return s.Insert(s.Length - 3, ",").Insert(s.Length - 6, ",").Insert(s.Length - 9, ",").Insert(s.Length - 12, ",").Insert(s.Length - 15, ",");
        }
        if (s.Length > 18 && s.Length <= 21)
        {
            return s.Insert(s.Length - 3, ",").Insert(s.Length - 6, ",").Insert(s.Length - 9, ",").Insert(s.Length - 12, ",").Insert(s.Length - 15, ",").Insert(s.Length - 18, ",");
        }
        // A long prints as at most 20 characters, so the branches up to 21 cover every value
        // passed in from Gold and Gem.
        return s;
    }
    /// <summary>
    /// Maps each race to a fixed row of the base language file, rows 28 to 33, with row 34 for any
    /// other value. Adding lines above row 28 in either language file shifts every label.
    /// </summary>
    public string RaceShowSwitch(Race race)
    {
        switch (race)
        {
            case Race.Human:
                return baseLanguage[28];
            case Race.Ogre:
                return baseLanguage[29];
            case Race.Robot:
                return baseLanguage[30];
            case Race.Ghost:
                return baseLanguage[31];
            case Race.Ancient:
                return baseLanguage[32];
            case Race.Holy:
                return baseLanguage[33];
            default:
                return baseLanguage[34];
        }
    }
    /// <summary>
    /// One parsed row of the soldier base value table, filled only in LoadData.
    /// </summary>
    public struct BaseValue_soldier
    {
        public Race race;
        public int baseAtk;
        public float atkDecay_1;
        public float atkDecay_2;
        public float baseAspd;
        public float aspdDecay_0;
        public float aspdDecay_1;
        public float aspdDecay_2;
        public long buyPrice;
        public long upLvGoldBaseValue;
        public sbyte currencyType;
        public int condition;
        public int upLvCrystalBaseValue;
    }
    /// <summary>
    /// One parsed row of the skill description file: name, unlock level and description text.
    /// </summary>
    public struct SkillDes
    {
        public string skillName;
        public int openLv;
        public string skillDes;
    }
    #region 离线存储
    /// <summary>
    /// Also called from OnApplicationPause when the app goes to the background, so progress is
    /// written before the process may be killed there. "boss" is written first, so the boss_ key on
    /// the next line uses the current boss id.
    /// </summary>
    private void OnApplicationQuit()
    {
        PlayerPrefs.SetString("boss", boss.bossID);
        PlayerPrefs.SetString("boss_" + PlayerPrefs.GetString("boss"), boss.Hp.ToString());
        PlayerPrefs.SetString("gold", Gold.ToString());
        PlayerPrefs.SetString("gem", Gem.ToString());
        // Written with current-culture formatting and read back in BackApp by DateTime.Parse under
        // the same culture.
        PlayerPrefs.SetString("outlineTime", DateTime.Now.ToString());
        PlayerPrefs.SetInt("adsRemainingTime", gemPanel.remainingTime);
        PlayerPrefs.SetInt("giftPower", crystalPanel.powerGift);
        PlayerPrefs.SetInt("giftSpirit", crystalPanel.spiritGift);
        PlayerPrefs.SetInt("giftReality", crystalPanel.realityGift);
        PlayerPrefs.SetInt("giftSoul", crystalPanel.soulGift);
        PlayerPrefs.SetInt("giftTime", crystalPanel.timeGift);
        PlayerPrefs.SetInt("giftSpace", crystalPanel.spaceGift);
        PlayerPrefs.SetInt("powerSkill", crystalPanel.powerSkill);
        PlayerPrefs.SetInt("spiritSkill", crystalPanel.spiritSkill);
        PlayerPrefs.SetInt("realitySkill", crystalPanel.realitySkill);
        PlayerPrefs.SetInt("soulSkill", crystalPanel.soulSkill);
        PlayerPrefs.SetInt("timeSkill", crystalPanel.timeSkill);
        PlayerPrefs.SetInt("spaceSkill", crystalPanel.spaceSkill);
    }
    /// <summary>
    /// Unity passes true when the app goes to the background and false when it returns.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            gemPanel.StartGemAdsTimer();
            BackApp();
        }
        else
        {
            OnApplicationQuit();
        }
    }
    private void BackApp()
    {
        // Returns early when no quit time has ever been saved or the offline panel is already
        // showing, so a repeat call does not trigger yomob.BackGame again.
        if (!PlayerPrefs.HasKey("outlineTime") || outlinePanel.activeSelf) return;
        // More than 600 seconds away opens the panel: for example, 601 seconds opens it, and
        // exactly 600 does not.
        if ((DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("outlineTime"))).TotalSeconds > 600)
        {
            outlinePanel.SetActive(true);
            yomob.BackGame();
        }
    }
    #endregion
    /// <summary>
    /// Runs through Invoke from Awake; each time it fires, the prefab is created under this object.
    /// </summary>
    private void OpenRatePanel()
    {
        Object ratePanel = Resources.Load("Prefab/ratePanel", typeof(GameObject));
        Instantiate(ratePanel, transform);
    }
    public IEnumerator PlayBgm()
    {
        // The music setting is checked again before each track, so turning music off ends the
        // chain once the current clip finishes.
        if (PlayerPrefs.GetInt("music") == 0)
        {
            yield break;
        }
        yield return null;
        int index = 0;
        // Redraws until the index differs from the last track, so the same one of the five clips
        // never plays twice in a row. On the first call lastBgm is -1, so any draw is accepted.
        do
        {
            index = UnityEngine.Random.Range(0, 5);
        } while (index == lastBgm);
        AudioClip clip = Resources.Load("Bgm/bgm_" + index, typeof(AudioClip)) as AudioClip;
        _audio.clip = clip;
        _audio.Play();
        lastBgm = index;
        StartCoroutine(ChangeBgm(clip));
    }
    /// <summary>
    /// Waits for the clip's full length and then starts PlayBgm again, which starts another
    /// ChangeBgm, so tracks keep following one another.
    /// </summary>
    private IEnumerator ChangeBgm(AudioClip clip)
    {
        yield return new WaitForSeconds(clip.length);
        StartCoroutine(PlayBgm());
    }
}
