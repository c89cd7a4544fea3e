using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gem panel: the gem ad with its wait, the token (Mxb) count, and the buttons that open the three
/// mini-games under gameReward.
/// </summary>
public class GemPanel : MonoBehaviour
{
    #region 页面组件
    private Text mxbText;
    private Button adsBtn, slotsBtn, turntableBtn, fruitBtn;
    private Text adsBtnText, slotsBtnText, turntableBtnText, fruitBtnText;
    private GameReward gameReward;
    private GameObject slots, turntable, fruit;
    #endregion

    #region 广告计时
    /// <summary>
    /// Seconds until the next gem ad; Manager saves it as "adsRemainingTime".
    /// </summary>
    public int remainingTime;
    /// <summary>
    /// Wait after a paid gem ad: five minutes, half the 600 s away that brings the offline panel.
    /// </summary>
    private const int adsWaitTime = 300;
    private IEnumerator gemAdsTimer;
    #endregion

    #region 铭纹币
    /// <summary>
    /// Tokens spent in the mini-games, saved at once; the label is refreshed only once Awake has
    /// found it.
    /// </summary>
    public int Mxb
    {
        get { return PlayerPrefs.GetInt("mxb"); }
        set
        {
            PlayerPrefs.SetInt("mxb", value);
            if (mxbText != null)
            {
                mxbText.text = Manager.instace.baseLanguage[57].Replace("[count]", value.ToString());
            }
        }
    }
    #endregion

    void Awake()
    {
        mxbText = transform.Find("mxb/Text").GetComponent<Text>();
        adsBtn = transform.Find("adsBtn").GetComponent<Button>();
        slotsBtn = transform.Find("slotsBtn").GetComponent<Button>();
        turntableBtn = transform.Find("turntableBtn").GetComponent<Button>();
        fruitBtn = transform.Find("fruitBtn").GetComponent<Button>();
        adsBtnText = adsBtn.transform.Find("Text").GetComponent<Text>();
        slotsBtnText = slotsBtn.transform.Find("Text").GetComponent<Text>();
        turntableBtnText = turntableBtn.transform.Find("Text").GetComponent<Text>();
        fruitBtnText = fruitBtn.transform.Find("Text").GetComponent<Text>();
        gameReward = transform.Find("gameReward").GetComponent<GameReward>();
        slots = gameReward.transform.Find("slots").gameObject;
        turntable = gameReward.transform.Find("turntable").gameObject;
        fruit = gameReward.transform.Find("fruit").gameObject;

        adsBtn.onClick.AddListener(OnAdsClick);
        slotsBtn.onClick.AddListener(() => { OpenGame(slots); });
        turntableBtn.onClick.AddListener(() => { OpenGame(turntable); });
        fruitBtn.onClick.AddListener(() => { OpenGame(fruit); });

        remainingTime = PlayerPrefs.GetInt("adsRemainingTime");
        StartGemAdsTimer();
    }

    /// <summary>
    /// Manager.Start shows the panel once so Awake runs; it is hidden again here so the battle list
    /// stays the current tab.
    /// </summary>
    void Start()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        slotsBtnText.text = Manager.instace.baseLanguage[69];
        turntableBtnText.text = Manager.instace.baseLanguage[70];
        fruitBtnText.text = Manager.instace.baseLanguage[71];
        Mxb = Mxb;
        ShowAdsBtn();
    }

    #region 宝石广告
    /// <summary>
    /// (Re)starts the one countdown. It runs on the Manager's object, so it goes on while this panel
    /// is hidden.
    /// </summary>
    public void StartGemAdsTimer()
    {
        if (gemAdsTimer != null)
        {
            Manager.instace.StopCoroutine(gemAdsTimer);
        }
        gemAdsTimer = GemAdsTimer();
        Manager.instace.StartCoroutine(gemAdsTimer);
    }

    private IEnumerator GemAdsTimer()
    {
        while (remainingTime > 0)
        {
            ShowAdsBtn();
            yield return new WaitForSeconds(1);
            remainingTime--;
        }
        ShowAdsBtn();
        gemAdsTimer = null;
    }

    /// <summary>
    /// At 0 the button can be pressed and shows the gems an ad pays; before that it shows the wait.
    /// </summary>
    private void ShowAdsBtn()
    {
        adsBtn.interactable = remainingTime <= 0;
        if (remainingTime <= 0)
        {
            adsBtnText.text = Manager.instace.baseLanguage[45].Replace("[count]", GameReward.gemReward.ToString());
        }
        else
        {
            string time = (remainingTime / 60).ToString("00") + ":" + (remainingTime % 60).ToString("00");
            adsBtnText.text = Manager.instace.baseLanguage[56].Replace("[time]", time);
        }
    }

    private void OnAdsClick()
    {
        if (remainingTime > 0) return;
        Manager.instace.yomob.ShowAds(Yomob.AdsType.Gem);
    }

    /// <summary>
    /// Called by Yomob once a gem ad was watched to the end.
    /// </summary>
    public void AdsReward()
    {
        Manager.instace.Gem += GameReward.gemReward;
        PlayerPrefs.SetInt("ads", PlayerPrefs.GetInt("ads") + 1);
        remainingTime = adsWaitTime;
        StartGemAdsTimer();
    }
    #endregion

    #region 小游戏
    /// <summary>
    /// gameReward wakes first, then the chosen game, whose close button hides both again. While a
    /// game is open it covers these buttons, so a second one is not opened.
    /// </summary>
    private void OpenGame(GameObject game)
    {
        if (gameReward.gameObject.activeSelf) return;
        gameReward.gameObject.SetActive(true);
        game.SetActive(true);
    }
    #endregion
}
