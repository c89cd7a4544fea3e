/*
 * Shows offline earnings. OnEnable clears the running totals and shows an animated title while the
 * list is hidden. The public AdLoadSucceed and AdLoadFailed both lay out the buttons and call
 * ShowOutlineEarnings. That method turns the time since the saved "outlineTime" into damage per
 * soldier and six crystal amounts. The totals stay in fields until AdsReward applies them in full
 * or OnCancelClick applies the lossRate fraction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OutlinePanel : MonoBehaviour
{
    #region 页面组件
    private Transform listBg;
    private Transform title;
    private Text titleText;
    private Text desText;
    private Text adsBtnText;
    private Text cancelBtnText;
    private Text goldText;
    private Text powerText;
    private Text spiritText;
    private Text realityText;
    private Text soulText;
    private Text timeText;
    private Text spaceText;

    private Button adsBtn;
    private Button cancelBtn;
    private Button outlineListBtn;

    /// <summary>
    /// Fraction of the offline earnings granted when the player cancels instead of watching the ad.
    /// </summary>
    private float lossRate = 0.2f;

    private Image mark;
    #endregion

    #region 离线收益
    /// <summary>
    /// Filled by ShowOutlineEarnings and read by AdsReward and OnCancelClick; OnEnable zeroes them
    /// for each showing.
    /// </summary>
    private long outlineDamage = 0;
    private int outlinePower = 0, outlineSpirit = 0, outlineReality = 0, outlineSoul = 0, outlineTime = 0, outlineSpace = 0;
    #endregion

    void Awake()
    {
        listBg = transform.Find("listBg");
        title = transform.Find("title");
        mark = GetComponent<Image>();

        adsBtn = listBg.Find("adsBtn").GetComponent<Button>();
        cancelBtn = listBg.Find("cancelBtn").GetComponent<Button>();
        titleText = title.Find("Text").GetComponent<Text>();
        desText = listBg.Find("desText").GetComponent<Text>();
        adsBtnText = adsBtn.transform.Find("Text").GetComponent<Text>();
        cancelBtnText = cancelBtn.transform.Find("Text").GetComponent<Text>();
        goldText = listBg.Find("gold/Text").GetComponent<Text>();
        powerText = listBg.Find("power/Text").GetComponent<Text>();
        spiritText = listBg.Find("spirit/Text").GetComponent<Text>();
        realityText = listBg.Find("reality/Text").GetComponent<Text>();
        soulText = listBg.Find("soul/Text").GetComponent<Text>();
        timeText = listBg.Find("time/Text").GetComponent<Text>();
        spaceText = listBg.Find("space/Text").GetComponent<Text>();
        outlineListBtn = listBg.Find("outlineListBtn").GetComponent<Button>();

        adsBtn.onClick.AddListener(OnAdsClick);
        cancelBtn.onClick.AddListener(OnCancelClick);
        outlineListBtn.onClick.AddListener(OnOutlineListClick);
    }

    private void OnEnable()
    {
        outlineDamage = 0;
        outlinePower = 0; outlineSpirit = 0; outlineReality = 0; outlineSoul = 0; outlineTime = 0; outlineSpace = 0;

        listBg.gameObject.SetActive(false);
        title.gameObject.SetActive(true);
        mark.enabled = false;

        // Chinese text uses size 50; every other language uses 35.
        if (Manager.instace.languageType == Manager.LanguageType.Chinese)
        {
            titleText.fontSize = desText.fontSize = adsBtnText.fontSize = cancelBtnText.fontSize = 50;
        }
        else
        {
            titleText.fontSize = desText.fontSize = adsBtnText.fontSize = cancelBtnText.fontSize =35;
        }
        titleText.text = Manager.instace.baseLanguage[9];
        // The language strings hold a literal backslash-n, which is turned into a real line break
        // here.
        desText.text = Manager.instace.baseLanguage[10].Replace("\\n","\n");
        adsBtnText.text = Manager.instace.baseLanguage[11].Replace("\\n", "\n");
        cancelBtnText.text = Manager.instace.baseLanguage[12].Replace("\\n", "\n");

        TitleTween();
    }

    private void OnAdsClick()
    {
        // The panel hides straight away; the earnings are added by AdsReward, not here.
        Manager.instace.yomob.ShowAds(Yomob.AdsType.Outline);
        gameObject.SetActive(false);
    }

    public void AdsReward()
    {
        Manager.instace.boss.Hp -= outlineDamage;

        Manager.instace.crystalPanel.Power += outlinePower;
        Manager.instace.crystalPanel.Spirit += outlineSpirit;
        Manager.instace.crystalPanel.Reality += outlineReality;
        Manager.instace.crystalPanel.Soul += outlineSoul;
        Manager.instace.crystalPanel._Time += outlineTime;
        Manager.instace.crystalPanel.Space += outlineSpace;
    }

    private void OnCancelClick()
    {
        // Each amount is scaled and truncated. With outlineDamage 1000 the boss loses 200 HP; with
        // outlinePower 7, 7 * 0.2 = 1.4 truncates to 1.
        Manager.instace.boss.Hp -= (long)(outlineDamage * lossRate);

        Manager.instace.crystalPanel.Power += (int)(outlinePower * lossRate);
        Manager.instace.crystalPanel.Spirit += (int)(outlineSpirit * lossRate);
        Manager.instace.crystalPanel.Reality += (int)(outlineReality * lossRate);
        Manager.instace.crystalPanel.Soul += (int)(outlineSoul * lossRate);
        Manager.instace.crystalPanel._Time += (int)(outlineTime * lossRate);
        Manager.instace.crystalPanel.Space += (int)(outlineSpace * lossRate);

        gameObject.SetActive(false);
    }

    private void TitleTween()
    {
        RectTransform titleTextRect = titleText.GetComponent<RectTransform>();
        // The title text starts one screen width to the left. After the background fades to half
        // alpha, it slides back to x 0 over one second.
        titleTextRect.anchoredPosition = new Vector2(-Screen.width, titleTextRect.anchoredPosition.y);
        title.GetComponent<Image>().DOFade(0.5f, 0.3f).onComplete = () =>
        {
            titleTextRect.DOAnchorPos(new Vector2(0, titleTextRect.anchoredPosition.y), 1f).SetEase(Ease.InQuad);
        };
    }

    public void AdLoadSucceed()
    {
        title.gameObject.SetActive(false);
        adsBtn.gameObject.SetActive(true);
        RectTransform adsRect = adsBtn.GetComponent<RectTransform>();
        RectTransform cancelRect = cancelBtn.GetComponent<RectTransform>();
        // With an ad available the two buttons sit side by side at -200 and 200. AdLoadFailed
        // instead centres the lone cancel button.
        adsRect.anchoredPosition = new Vector2(-200f, adsRect.anchoredPosition.y);
        cancelRect.anchoredPosition = new Vector2(200f, cancelRect.anchoredPosition.y);
        ShowOutlineEarnings();
    }

    public void AdLoadFailed()
    {
        titleText.text = Manager.instace.baseLanguage[13];
        adsBtn.gameObject.SetActive(false);
        RectTransform cancelRect = cancelBtn.GetComponent<RectTransform>();
        cancelRect.anchoredPosition = new Vector2(0f, cancelRect.anchoredPosition.y);
        ShowOutlineEarnings();
    }

    private void ShowOutlineEarnings()
    {
        // Clears rows from any earlier showing before the new rows are added.
        Manager.instace.outlineListPanel.Init();

        DateTime time1 = DateTime.Now;
        // DateTime.Parse uses the current culture, so the stored string must be in a format that
        // culture can parse.
        DateTime time2 = DateTime.Parse(PlayerPrefs.GetString("outlineTime"));
        TimeSpan ts = time1 - time2;
        int seconds = (int)ts.TotalSeconds;
        // Caps the elapsed time at 28800 seconds, which is eight hours.
        if (seconds > 28800) seconds = 28800;

        for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
        {
            // Each soldier's damage is DPS times seconds, truncated to long; for example, DPS 12.5
            // over 100 s gives 1250.
            long temp = (long)(Manager.instace.soldierInfoItemList[i].DPS * seconds);
            outlineDamage += temp;
            Manager.instace.outlineListPanel.SetList(
                Manager.instace.soldierInfoItemList[i].soldierImage.sprite,
                Manager.instace.soldierInfoItemList[i].soldier.name,
                temp);
        }

        mark.enabled = true;
        listBg.gameObject.SetActive(true);
        goldText.text = Manager.instace.NumShow(outlineDamage.ToString());

        // Each crystal amount is its production rate divided by its cycle time, multiplied by the
        // elapsed seconds, then truncated to int.
        outlinePower = (int)(Manager.instace.crystalPanel.PowerProduceRate / Manager.instace.crystalPanel.powerTime * seconds);
        outlineSpirit = (int)(Manager.instace.crystalPanel.SpiritProduceRate / Manager.instace.crystalPanel.spiritTime * seconds);
        outlineReality = (int)(Manager.instace.crystalPanel.RealityProduceRate / Manager.instace.crystalPanel.realityTime * seconds);
        outlineSoul = (int)(Manager.instace.crystalPanel.SoulProduceRate / Manager.instace.crystalPanel.soulTime * seconds);
        outlineTime = (int)(Manager.instace.crystalPanel.TimeProduceRate / Manager.instace.crystalPanel.timeTime * seconds);
        outlineSpace = (int)(Manager.instace.crystalPanel.SpaceProduceRate / Manager.instace.crystalPanel.spaceTime * seconds);

        powerText.text = Manager.instace.NumShow(outlinePower.ToString());
        spiritText.text = Manager.instace.NumShow(outlineSpirit.ToString());
        realityText.text = Manager.instace.NumShow(outlineReality.ToString());
        soulText.text = Manager.instace.NumShow(outlineSoul.ToString());
        timeText.text = Manager.instace.NumShow(outlineTime.ToString());
        spaceText.text = Manager.instace.NumShow(outlineSpace.ToString());
    }

    private void OnOutlineListClick()
    {
        Manager.instace.outlineListPanel.gameObject.SetActive(true);
    }
}
