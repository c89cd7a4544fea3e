/*
 * A clickable enemy that loses HP to taps and other attackers, pays each HP lost as gold, and
 * moves on to the next boss when HP runs out. Awake wires the click handler and restores the saved
 * boss through CreateBoss, and Start picks the default soldier and begins sampling damage per
 * minute. Each hit goes through Damaged, which applies resistances. It then assigns Hp, whose
 * setter pays gold, shows a floating number and, at zero or below, hands the ID to BossDeathReward
 * and builds the next boss. Damage texts and hack marks are pooled: each is taken from index 0 and
 * added back when its fade ends.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Boss : MonoBehaviour
{//敵人
    private long damagedMin;//每分鐘傷害值
    public string bossID;//魔物種類ID
    private Text hpText;//血量文字
    private Button btn;//本體 按鈕
    private Image bossImage;//魔王圖片
    private Image hackImage;//砍小圖
    private SoldierInfoItem defaultSoldier;
    private long _hp;//血量
    private Text damageText;//物件
    public BossResistancePanel bossResistancePanel;

    private List<Image> hackList = new List<Image>();//砍擊伏筆圖清單
    private List<Text> damageTextList = new List<Text>();//傷害文字清單
    /// <summary>
    /// Parallel lists rebuilt by CreateBoss: resistanceValue[i] is the damage reduction against
    /// resistanceRace[i].
    /// </summary>
    public List<Race> resistanceRace = new List<Race>();//抗性種族
    public List<float> resistanceValue = new List<float>();//抗性倍率

    public long Hp
    {
        get
        {
            return _hp;
        }
        set
        {
            // The HP lost is paid out as gold and shown; e.g. _hp 1000 set to 700 adds 300 gold
            // and shows "-300".
            if (value > 0)
            {
                long minus = _hp - value;
                Manager.instace.Gold += minus;
                DamageShow(minus.ToString());
                _hp = value;
                hpText.text = Manager.instace.NumShow(_hp.ToString());
            }
            else
            {
                // Only the HP that was left is paid, so overkill earns nothing; _hp is replaced
                // only when CreateBoss loads the next boss.
                Manager.instace.Gold += _hp;
                DamageShow(_hp.ToString());
                KillBossReward(bossID);
            }
        }
    }

    private void Awake()
    {
        bossImage = transform.Find("bossImage").GetComponent<Image>();
        hpText = transform.Find("hpText").GetComponent<Text>();
        btn = GetComponent<Button>();
        // Each click shows a hack mark, squashes the boss image briefly and deals the first battle
        // soldier's total attack; DORewind resets a squash still running so it restarts from full
        // size.
        btn.onClick.AddListener(delegate
        {
            ShowHack();
            bossImage.rectTransform.DORewind();
            bossImage.rectTransform.DOScale(0.98f, 0.1f).onComplete = delegate
            {
                bossImage.rectTransform.DOScale(1, 0.08f);
            };
            Damaged(defaultSoldier.TotalAtk, defaultSoldier.soldier.race);
        });
        damageText = transform.Find("damageText").GetComponent<Text>();
        hackImage = Instantiate(Resources.Load("Prefab/hack", typeof(Object)) as GameObject, transform).GetComponent<Image>();
        bossResistancePanel = Manager.instace.transform.Find("bossResistancePanel").GetComponent<BossResistancePanel>();//BOSS資訊面板


        // Restores the boss index saved under "boss" with its saved HP rather than full HP.
        CreateBoss(false, (int.Parse(PlayerPrefs.GetString("boss"))));//建造BOSS
    }
    private void Start()
    {
        defaultSoldier = Manager.instace.transform.Find("operatePanel/battleSoldier/content").GetChild(0).GetComponent<SoldierInfoItem>();
        damageTextList.Add(damageText);
        StartCoroutine(MeasureDamagedMin());//每秒測量秒傷
    }

    /// <summary>
    /// 擊殺Boss獎勵
    /// </summary>
    /// <param name="bossID"></param>
    private void KillBossReward(string bossID)
    {
        // Setting DeathBossID also activates the reward popup; the next ID is then built at full
        // HP.
        transform.parent.Find("bossDeathReward").GetComponent<BossDeathReward>().DeathBossID = int.Parse(bossID);
        CreateBoss(true, (int.Parse(bossID) + 1));
    }
    /// <summary>
    /// 創造Boss
    /// </summary>
    /// <param name="isNewBoss"></param>
    /// <param name="bossID"></param>
    private void CreateBoss(bool isNewBoss, int bossID)
    {
        this.bossID = bossID.ToString();
        Sprite sprite = (Resources.Load("Texture/Boss/boss_" + this.bossID, typeof(Sprite)) as Sprite);
        // With no sprite for this ID, transmigration starts and the previous boss's resistances
        // and HP stay as they were.
        if (sprite == null)
        {
            transform.parent.Find("bossDeathReward").GetComponent<BossDeathReward>().Transmigration();
            return;
        }
        bossImage.sprite = sprite;
        bossImage.SetNativeSize();

        // Row bossID + 1 holds HP, '|'-separated race numbers and matching '|'-separated
        // resistance values.
        string[] bossFields = Manager.instace.bossData[bossID + 1].Split(new char[] { ',' });//取得Boss資料
        string[] resistanceRaceArray = bossFields[1].Split(new char[] { '|' });//抗性種族
        string[] resistanceValueArray = bossFields[2].Split(new char[] { '|' });//抗性倍率
        resistanceRace.Clear();
        resistanceValue.Clear();
        // The loop runs over the race array, so the value array needs at least as many entries;
        // extra values are ignored.
        for (sbyte i = 0; i < resistanceRaceArray.Length; i++)
        {
            resistanceRace.Add((Race)int.Parse(resistanceRaceArray[i]));
            resistanceValue.Add(float.Parse(resistanceValueArray[i]));
        }
        if (isNewBoss)
        {
            _hp = long.Parse(bossFields[0]);
            bossResistancePanel.ReceiveInfo(bossImage.sprite, resistanceRace, resistanceValue, true);
        }
        else
        {
            _hp = long.Parse(PlayerPrefs.GetString("boss_" + this.bossID));
            bossResistancePanel.ReceiveInfo(bossImage.sprite, resistanceRace, resistanceValue);
        }
        hpText.text = Manager.instace.NumShow(_hp.ToString());
    }
    /// <summary>
    /// 傷害
    /// </summary>
    /// <param name="atkValue"></param>
    /// <param name="damagedFromRace"></param>
    public void Damaged(long atkValue, Race damagedFromRace)
    {
        if (Hp <= 0)//血量小於零就跳出函式
        {
            return;
        }
        sbyte resistanceIndex = ResistanceIndex(damagedFromRace);
        if (resistanceIndex > -1)
        {
            // Damage is scaled by 1 minus the resistance and truncated: attack 100 against 0.25
            // deals 75; a resistance of 1 deals 0.
            Hp = Hp - (long)(atkValue * (1 - resistanceValue[resistanceIndex]));
        }
        else
        {
            Hp = Hp - atkValue;
        }
    }
    /// <summary>
    /// 查找原本的穿刺傷害倍率
    /// </summary>
    /// <param name="race"></param>
    /// <returns></returns>
    public sbyte ResistanceIndex(Race race)
    {
        // Gives the first matching index, or -1 when none matches or the list is empty, and then
        // Damaged deals full damage.
        for (sbyte j = 0; j < resistanceRace.Count; j++)
        {
            // With exactly six resistance entries, any race numbered 6 or higher is sent to the
            // last index, 5.
            if ((int)race >= 6 && resistanceRace.Count == 6)//不管什麼種族都會扣
            {
                return 5;
            }
            if (race == resistanceRace[j])
            {
                return j;
            }
        }
        return -1;
    }
    /// <summary>
    /// Boss傷害文字
    /// </summary>
    /// <param name="damage"></param>
    private void DamageShow(string damage)
    {
        if (Manager.instace.memoryUp == true)
        {
            return;
        }
        if (damageTextList.Count > 0)
        {
            damageTextList[0].rectTransform.anchoredPosition = new Vector2(UnityEngine.Random.Range(-350, 350), UnityEngine.Random.Range(-150, 300));
            damageTextList[0].color = new Color(1, 1, 1, 1);
            damageTextList[0].text = "-" + damage;
            damageTextList[0].rectTransform.DOAnchorPosY(damageTextList[0].rectTransform.anchoredPosition.y + 50, 1);
            // The text is kept in temp because index 0 holds another item by the time the fade
            // ends; removing it now stops the next hit from reusing it mid-animation.
            Text temp = damageTextList[0];
            damageTextList[0].DOFade(0, 1).SetEase(Ease.InExpo).onComplete = delegate
            {
                damageTextList.Add(temp);
            };
            damageTextList.Remove(damageTextList[0]);
        }
        else
        {
            // With an empty pool, a clone is added and the recursive call uses it through the
            // branch above.
            Text showDamage = Instantiate(damageText, transform);
            damageTextList.Add(showDamage);
            DamageShow(damage);
        }
    }
    /// <summary>
    /// 展示Boss擊打效果
    /// </summary>
    private void ShowHack()
    {
        if (hackList.Count == 0)
        {
            Image tempHack = Instantiate(hackImage.transform, transform).GetComponent<Image>();
            hackList.Add(tempHack);
        }
        // Marks land within half the boss width of centre and from y -200 up to -200 plus its
        // height; e.g. height 500 gives y in [-200, 300).
        float maxY = -200 + (bossImage.rectTransform.rect.height);
        float halfWidth = (bossImage.rectTransform.rect.width) * .5f;
        Image hack = hackList[0];
        hackList.RemoveAt(0);
        hack.rectTransform.anchoredPosition = new Vector2(Random.Range(-halfWidth, halfWidth), Random.Range(-200, maxY));

        float angle;//0~30 or 90~120
        // Integer Random.Range excludes its max, so the angle is a whole number in 0–29 or 90–119,
        // each picked half the time.
        if (Random.Range(0, 2) == 0)
        {
            angle = Random.Range(0, 30);
        }
        else
        {
            angle = Random.Range(90, 120);
        }
        hack.transform.eulerAngles = new Vector3(0f, 0f, angle);
        hack.color = new Color(1, 1, 1, 1);
        hack.DOFade(0, 0.3f).onComplete = delegate
        {
            hackList.Add(hack);
        };
    }
    /// <summary>
    /// 每分鐘傷害值
    /// </summary>
    /// <returns></returns>
    private IEnumerator MeasureDamagedMin()
    {
        // A drop from 5000 to 3200 over the minute records 1800, saved only if above the stored
        // best; each run starts a fresh coroutine.
        long noteHp = Hp;
        yield return new WaitForSeconds(60);
        // If HP went up, a new boss came in during the minute; nothing is recorded and sampling
        // starts again.
        if (noteHp < Hp)
        {
            StartCoroutine(MeasureDamagedMin());
            yield break;
        }
        damagedMin = noteHp - Hp;
        if (damagedMin > long.Parse (PlayerPrefs.GetString("damagedMin")))
        {
            PlayerPrefs.SetString("damagedMin", damagedMin.ToString());
        }
        StartCoroutine(MeasureDamagedMin());
    }
}
