/*
 * Owns the reward popup and the prize amounts shared by the games under it. Awake finds the popup
 * parts and loads nine reward sprites in the order listed below. It also finds the rain and buff
 * objects under the first Canvas found, which Fruit reaches through this component. ReceiveInfo
 * fills in the popup and scales it in, and CloseRewardBg scales it out and hides it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameReward : MonoBehaviour
{
    public const float buffTime = 60f;
    private Image rewardImage;
    RectTransform rewardBg;
    Text titleText;
    Text rewardText;
    Text confirmText;
    Button confirmBtn;
    public Rain rain;
    /// <summary>
    /// Multiplier that turns a production rate into a prize. GoldReward uses the same factor of 10
    /// as a literal.
    /// </summary>
    private const int rewardMultiple = 10;
    public Sprite[] sprites;

    public const int gemReward = 10;
    // 0-力量 1-心灵 2-现实 3-灵魂 4-时间 5-空间 6-金币 7-宝石 8-游戏币
    public Buff buff;
    void Awake()
    {
        rewardBg = transform.Find("rewardBg").GetComponent<RectTransform>();
        titleText = rewardBg.Find("titleText").GetComponent<Text>();
        rewardText = rewardBg.Find("rewardText").GetComponent<Text>();
        confirmBtn = rewardBg.Find("confirmBtn").GetComponent<Button>();
        confirmText = confirmBtn.transform.Find("Text").GetComponent<Text>();
        rewardImage = rewardBg.Find("rewardImage").GetComponent<Image>();
        confirmBtn.onClick.AddListener(CloseRewardBg);
        rain = FindObjectOfType<Canvas>().transform.Find("rain").GetComponent<Rain>();
        sprites = new Sprite[9];
        sprites[0] = Resources.Load("Texture/力量宝石", typeof(Sprite)) as Sprite;
        sprites[1] = Resources.Load("Texture/心灵宝石", typeof(Sprite)) as Sprite;
        sprites[2] = Resources.Load("Texture/现实宝石", typeof(Sprite)) as Sprite;
        sprites[3] = Resources.Load("Texture/灵魂宝石", typeof(Sprite)) as Sprite;
        sprites[4] = Resources.Load("Texture/时间宝石", typeof(Sprite)) as Sprite;
        sprites[5] = Resources.Load("Texture/空间宝石", typeof(Sprite)) as Sprite;
        sprites[6] = Resources.Load("Texture/金币", typeof(Sprite)) as Sprite;
        sprites[7] = Resources.Load("Texture/宝石", typeof(Sprite)) as Sprite;
        sprites[8] = Resources.Load("Texture/游戏币", typeof(Sprite)) as Sprite;
        buff = FindObjectOfType<Canvas>().transform.Find("buff").GetComponent<Buff>();
    }

    GameObject openGame;
    public void ReceiveInfo(int indexSprite,long rewardCount,GameObject openGame)
    {
        this.openGame = openGame;
        titleText.text = Manager.instace.baseLanguage[58];
        confirmText.text = Manager.instace.baseLanguage[16];
        rewardImage.sprite = sprites[indexSprite];
        rewardImage.SetNativeSize();
        rewardText.text = "x " + Manager.instace.NumShow(rewardCount.ToString());
        rewardBg.gameObject.SetActive(true);
        // Restart from scale zero, killing a close still running, so the popup grows in every time
        // it is shown.
        rewardBg.DOKill();
        rewardBg.localScale = Vector3.zero;
        rewardBg.DOScale(1, 0.15f);
    }

    public long CrystalReward(int produceRate)
    {
        // A zero rate still gives 10, and otherwise the rate times 10, so a rate of 7 gives 70.
        // The cast to long keeps large rates from overflowing int.
        if (produceRate == 0)
        {
            return rewardMultiple;
        }
        else
        {
            return (long)produceRate * rewardMultiple;
        }
    }

    public long GoldReward()
    {
        
        long reward = 0;
        // Adds up PanelAtk across all entries in soldierInfoItemList. A total of 150 gives 1500
        // gold.
        for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
        {
            reward += Manager.instace.soldierInfoItemList[i].PanelAtk;
        }

        reward *= 10;
        // A negative total after the multiply is replaced with LIM.longMax.
        if (reward<0)
        {
            reward = LIM.longMax;
        }

        return reward;
    }

    public void CloseRewardBg()
    {
        // Fruit calls this at the start of every spin, so an already hidden popup just returns
        // without starting a tween.
        if (!rewardBg.gameObject.activeSelf)
        {
            return;
        }

        // The popup is deactivated only once the shrink completes. ReceiveInfo kills this tween if
        // the popup is shown again before then.
        rewardBg.DOScale(0, 0.15f).onComplete = () => { rewardBg.gameObject.SetActive(false); };
    }
}
