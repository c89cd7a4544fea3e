/*
 * Shows a reward popup after a boss dies and runs the switch to transmigration. Setting
 * DeathBossID activates the object, and OnEnable then adds gift points tiered by that ID and fills
 * the texts. Confirm shrinks and hides the popup, then opens the transmigration panel if
 * Transmigration has created one. Boss sets DeathBossID before building the next boss, so the
 * panel already exists by the time confirm can be pressed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BossDeathReward : MonoBehaviour
{//魔王死亡獎勵
    private Text hintText;
    private Text giftText;
    private Text confirmBtnText;
    private Button confirmBtn;
    private int deathBossID;
    private Transmigration transmigration;
    public int DeathBossID
    {
        get
        {
            return deathBossID;
        }
        set
        {
            deathBossID = value;
            gameObject.SetActive(true);
        }
    }
    private void OnEnable()
    {
        // Lookups and the listener are set up only on the first enable, so the click handler is
        // added once.
        if (hintText == null)
        {
            hintText = transform.Find("hintText").GetComponent<Text>();
            giftText = transform.Find("giftText").GetComponent<Text>();
            confirmBtnText = transform.Find("confirmBtn/Text").GetComponent<Text>();
            confirmBtn = transform.Find("confirmBtn").GetComponent<Button>();
            confirmBtn.onClick.AddListener(delegate
            {
                transform.DOScale(0, 0.15f).onComplete = delegate
                {
                    gameObject.SetActive(false);
                    if (transmigration != null)
                    {
                        transmigration.Open();
                    }
                };
            });
        }
        // The closing tween leaves scale at 0, so it is reset on each show.
        transform.localScale = new Vector3(1, 1, 1);
        Manager.instace.giftPanel.Gift += RewardGiftPoint();
        hintText.text = Manager.instace.baseLanguage[60];
        giftText.text = Manager.instace.baseLanguage[61].Replace("[value]", RewardGiftPoint().ToString());
        confirmBtnText.text = Manager.instace.baseLanguage[16];
    }

    /// <summary>
    /// Tiers: ID 0 gives 5, IDs up to 6 give 7, up to 12 give 10, and anything higher gives 15.
    /// </summary>
    private int RewardGiftPoint()
    {
        if (DeathBossID == 0)
        {
            return 5;
        }
        if (DeathBossID < 7)
        {
            return 7;
        }
        if (DeathBossID < 13)
        {
            return 10;
        }
        return 15;
    }
    public void Transmigration()
    {
        // Strips the soldier and skill components from each soldier entry before the
        // transmigration panel is created.
        for (sbyte i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
        {
            Destroy(Manager.instace.soldierInfoItemList[i].GetComponent<SoldierInfoItem>());
            Destroy(Manager.instace.soldierInfoItemList[i].GetComponent<AllSkill>());
        }
        transmigration = (Instantiate(Resources.Load("Prefab/transmigrationPanel", typeof(GameObject)), Manager.instace.transform) as GameObject).GetComponent<Transmigration>();
    }
}
