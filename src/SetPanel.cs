/*
 * Drives the settings panel. Awake restores the music, memory and share-reward visuals from
 * PlayerPrefs, and OnEnable writes the localized labels. The music, language and memory buttons
 * each flip a setting and save it to PlayerPrefs right away. A share click starts three coroutines
 * together: the once-a-day payout, the Share component's screen capture, and a logo overlay that
 * hides this panel for the captured frame. The payout amounts are written into label text in Awake
 * and parsed back from those labels in ShareReward, so both must keep the same format.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 最上层和主场景 设置 界面
/// </summary>
public class SetPanel : MonoBehaviour
{
    /// <summary>
    /// Each pair holds the off or unselected sprite at index 0 and the on or selected one at index
    /// 1, so a stored 0 or 1 PlayerPrefs value can index it directly.
    /// </summary>
    Sprite[] musicSprite = new Sprite[2];
    Sprite[] cSprite = new Sprite[2];
    Sprite[] eSprite = new Sprite[2];
    Sprite[] memorySprite = new Sprite[2];

    Button musicBtn, languageBtn, outlineListBtn, bossBtn, memoryBtn, shareBtn;
    Text musicText, languageText, outlineText, bossBtnText, memoryBtnText, shareBtnText, reward_0_Text, reward_1_Text;
    Image musicImage, cImage, eImage, memoryImage, reward_1_Image;
    bool gettingReward;
    /// <summary>
    /// Counts share payouts so far and reads 0 before the first one. Writes are capped at 7, so
    /// setting 8 stores 7, and 10000 × 10^7 is the largest gold label Awake can build.
    /// </summary>
    int ShareCount
    {
        get
        {
            return PlayerPrefs.GetInt("share");
        }
        set
        {
            PlayerPrefs.SetInt("share", value > 7 ? 7 : value);
        }
    }

    void Awake()
    {
        musicSprite[0] = Resources.Load("Texture/声音关", typeof(Sprite)) as Sprite;
        musicSprite[1] = Resources.Load("Texture/声音开", typeof(Sprite)) as Sprite;
        cSprite[0] = Resources.Load("Texture/中文未选", typeof(Sprite)) as Sprite;
        cSprite[1] = Resources.Load("Texture/中文已选", typeof(Sprite)) as Sprite;
        eSprite[0] = Resources.Load("Texture/英语未选", typeof(Sprite)) as Sprite;
        eSprite[1] = Resources.Load("Texture/英语选中", typeof(Sprite)) as Sprite;
        memorySprite[0] = Resources.Load("Texture/性能图标0", typeof(Sprite)) as Sprite;
        memorySprite[1] = Resources.Load("Texture/性能图标1", typeof(Sprite)) as Sprite;

        // 初始化按钮
        musicBtn = transform.Find("Image/musicBtn").GetComponent<Button>();
        languageBtn = transform.Find("Image/languageBtn").GetComponent<Button>();
        outlineListBtn = transform.Find("Image/outlineListBtn").GetComponent<Button>();
        musicText = musicBtn.transform.Find("Text").GetComponent<Text>();
        languageText = languageBtn.transform.Find("Text").GetComponent<Text>();
        outlineText = outlineListBtn.transform.Find("Text").GetComponent<Text>();
        musicImage = musicBtn.transform.Find("Image").GetComponent<Image>();
        cImage = languageBtn.transform.Find("cImage").GetComponent<Image>();
        eImage = languageBtn.transform.Find("eImage").GetComponent<Image>();

        bossBtn = transform.Find("Image/bossBtn").GetComponent<Button>();
        bossBtnText = bossBtn.transform.Find("Text").GetComponent<Text>();

        memoryBtn = transform.Find("Image/memoryBtn").GetComponent<Button>();
        shareBtn = transform.Find("Image/shareBtn").GetComponent<Button>();
        memoryBtnText = memoryBtn.transform.Find("Text").GetComponent<Text>();
        shareBtnText = shareBtn.transform.Find("Text").GetComponent<Text>();
        memoryImage = memoryBtn.transform.Find("Image").GetComponent<Image>();

        reward_0_Text = shareBtn.transform.Find("reward_0_Text").GetComponent<Text>();
        reward_1_Text = shareBtn.transform.Find("reward_1_Text").GetComponent<Text>();
        reward_1_Image = reward_1_Text.transform.Find("Image").GetComponent<Image>();

        // 绑定监听事件
        musicBtn.onClick.AddListener(OnMusicClick);
        languageBtn.onClick.AddListener(OnLanguageClick);
        outlineListBtn.onClick.AddListener(OnOutlineListClick);
        bossBtn.onClick.AddListener(OnBossClick);
        memoryBtn.onClick.AddListener(OnMemoryClick);
        shareBtn.onClick.AddListener(OnShareClick);

        // Only OnMemoryClick writes this key, always with 0 or 1, which keeps the index inside the
        // two-element array.
        memoryImage.sprite = memorySprite[PlayerPrefs.GetInt("memory")];

        // 初始化图片
        musicImage.sprite = musicSprite[PlayerPrefs.GetInt("music")];

        // Both this line and ShareReward use ToShortDateString, so a match means today's payout
        // was already taken and both reward labels stay hidden.
        if (DateTime.Today.ToShortDateString() == PlayerPrefs.GetString("shareTime"))
        {
            reward_0_Text.gameObject.SetActive(false);
            reward_1_Text.gameObject.SetActive(false);
        }
        else
        {
            // The icon matches the currency ShareReward pays: the first payout (count 0) goes to
            // Manager.instace.Gem, and later ones go to gemPanel.Mxb.
            if (ShareCount == 0)
            {
                reward_1_Image.sprite = Resources.Load("Texture/宝石", typeof(Sprite)) as Sprite;
            }
            else
            {
                reward_1_Image.sprite = Resources.Load("Texture/游戏币", typeof(Sprite)) as Sprite;
            }
            // Gold grows tenfold per past payout: count 0 gives "+10000" and count 2 gives
            // "+1000000".
            reward_0_Text.text = "+" + 10000L * (long)Mathf.Pow(10, ShareCount);
            // Count 0 gives 5 and count 1 gives 15.
            int v = 5 + 10 * ShareCount;  //55 65 75 
            reward_1_Text.text = v.ToString();
        }
    }

    private void OnEnable()
    {
        // OnLanguageClick calls this method again after reloading, so the labels follow the new
        // language.
        musicText.text = Manager.instace.baseLanguage[46];
        languageText.text = Manager.instace.baseLanguage[48];
        outlineText.text = Manager.instace.baseLanguage[49];
        shareBtnText.text = Manager.instace.baseLanguage[47];
        memoryBtnText.text = Manager.instace.baseLanguage[72];
        bossBtnText.text = Manager.instace.baseLanguage[75];
    }

    /// <summary>
    /// 音乐开关
    /// </summary>
    void OnMusicClick()
    {
        // Any stored value other than 0 counts as on, so a click from that state turns music off.
        if (PlayerPrefs.GetInt("music") == 0)
        {
            PlayerPrefs.SetInt("music", 1);  //1开0关
            musicImage.sprite = musicSprite[1];
            StartCoroutine(Manager.instace.PlayBgm());
        }
        else
        {
            PlayerPrefs.SetInt("music", 0);
            musicImage.sprite = musicSprite[0];
            Manager.instace._audio.clip = null;
        }
    }

    /// <summary>
    /// 语言切换
    /// </summary>
    void OnLanguageClick()
    {
        // Any stored value other than "Chinese" switches to Chinese. SetNativeSize follows each
        // swap because the selected and unselected sprites can differ in size.
        if (PlayerPrefs.GetString("language") == "Chinese")
        {
            PlayerPrefs.SetString("language", "English");
            cImage.sprite = cSprite[0];
            eImage.sprite = eSprite[1];
            cImage.SetNativeSize();
            eImage.SetNativeSize();
        }
        else
        {
            PlayerPrefs.SetString("language", "Chinese");
            cImage.sprite = cSprite[1];
            eImage.sprite = eSprite[0];
            cImage.SetNativeSize();
            eImage.SetNativeSize();
        }

        // Reloads the language tables, then the labels in the newly chosen language.
        Manager.instace.LoadData();
        OnEnable();
    }

    /// <summary>
    /// 迭代器界面
    /// </summary>
    void OnOutlineListClick()
    {
        Manager.instace.outlineListPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// 异界抵抗面板
    /// </summary>
    void OnBossClick()
    {
        Manager.instace.boss.bossResistancePanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// 性能优先方式呢
    /// </summary>
    void OnMemoryClick()
    {
        // The flag on Manager decides the new state. PlayerPrefs "memory" is only written to match
        // it, for Awake to pick the icon next time.
        if (Manager.instace.memoryUp)
        {
            Manager.instace.memoryUp = false;
            PlayerPrefs.SetInt("memory", 0);
            memoryImage.sprite = memorySprite[0];
        }
        else
        {
            Manager.instace.memoryUp = true;
            PlayerPrefs.SetInt("memory", 1);
            memoryImage.sprite = memorySprite[1];
        }
    }

    /// <summary>
    /// 分享
    /// </summary>
    void OnShareClick()
    {
        // gettingReward blocks repeat clicks during the five-second wait from starting a second
        // payout; the share itself still runs on every click.
        if (reward_0_Text.gameObject.activeSelf && !gettingReward)
        {
            StartCoroutine(ShareReward());
        }
        // Both coroutines start in the same frame, so ShowLogo has hidden this panel and placed
        // the logo before the frame that ShareContent captures.
        StartCoroutine(GetComponent<Share>().ShareContent());
        StartCoroutine(ShowLogo());
    }

    /// <summary>
    /// 分享奖励
    /// </summary>
    /// <returns></returns>
    public IEnumerator ShareReward()
    {
        // Once the payout is made, the hidden reward label is what keeps OnShareClick from
        // starting this again.
        gettingReward = true;
        yield return new WaitForSeconds(5);
        // With ShareCount 2 this pays 1000000 gold here and 25 to gemPanel.Mxb below.
        Manager.instace.Gold += long.Parse(reward_0_Text.text.Replace("+", string.Empty));
        // ShareCount still holds its value from before the increment, so the currency matches the
        // icon Awake chose.
        if (ShareCount == 0)
        {
            Manager.instace.Gem += int.Parse(reward_1_Text.text.Replace("+", string.Empty));
        }
        else
        {
            Manager.instace.gemPanel.Mxb += int.Parse(reward_1_Text.text.Replace("+", string.Empty));
        }
        reward_0_Text.gameObject.SetActive(false);
        reward_1_Text.gameObject.SetActive(false);
        // The stored date makes later Awake calls hide the labels until the day changes.
        // ShareCount++ then raises the next payout, up to count 7.
        PlayerPrefs.SetString("shareTime", DateTime.Today.ToShortDateString());
        ShareCount++;
    }

    /// <summary>
    /// 显示logo
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowLogo()
    {
        // The first child and the background Image are hidden, so only the logo under Manager's
        // transform shows in the captured frame. Both come back after that frame ends, and the
        // logo is destroyed 0.1 seconds later.
        Transform child = transform.GetChild(0);
        child.gameObject.SetActive(false);
        Image bg = GetComponent<Image>();
        bg.enabled = false;
        Image logo = (Instantiate(Resources.Load("Prefab/shareLogo", typeof(GameObject)), Manager.instace.transform)as GameObject).GetComponent<Image>();
        logo.transform.localScale = new Vector3(0.65f, 0.65f);
        logo.sprite = PlayerPrefs.GetString("language") == "Chinese" ? Resources.Load("Texture/c_logo", typeof(Sprite)) as Sprite : Resources.Load("Texture/e_logo", typeof(Sprite)) as Sprite;
        logo.SetNativeSize();
        yield return new WaitForEndOfFrame();
        bg.enabled = true;
        child.gameObject.SetActive(true);
        Destroy(logo.gameObject, .1f);
    }
}
