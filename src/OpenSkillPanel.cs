/*
 * Runs a confirmation popup that spends gems to give a soldier one random extra skill index, and
 * saves that index in PlayerPrefs. SetInfo caches the child widgets on its first call and fills
 * every text from Manager.instace.baseLanguage. It then grows the panel from zero scale with a
 * tween that is kept alive. Confirm checks and deducts the price, picks and stores an index, puts
 * it into the soldier's skill list and asks the parent SoldierPanel to refresh. Both buttons close
 * by playing that tween backwards, so SetInfo must run before any click.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OpenSkillPanel : MonoBehaviour
{
    private Image soldierImage;
    private Text desText,expendText;
    private Text confirmText;
    private Text cancelText;
    private Button confirmBtn, cancelBtn;
    private SoldierInfoItem soldierInfoItem;
    private Tweener tweener;

    /// <summary>
    /// Gem cost of one confirm; it is also shown in the expense text through the [value]
    /// placeholder.
    /// </summary>
    private int price = 100;

    /// <summary>
    /// Looks up child widgets by fixed paths and adds the button listeners. It runs only once,
    /// because listeners added again would fire twice per click.
    /// </summary>
    private void GetComponent()
    {
        soldierImage= transform.Find("soldierImage").GetComponent<Image>();
        desText = transform.Find("desText").GetComponent<Text>();
        expendText = transform.Find("expendText").GetComponent<Text>();
        confirmBtn = transform.Find("confirmBtn").GetComponent<Button>();
        cancelBtn = transform.Find("cancelBtn").GetComponent<Button>();
        confirmText = confirmBtn.transform.Find("Text").GetComponent<Text>();
        cancelText = cancelBtn.transform.Find("Text").GetComponent<Text>();

        confirmBtn.onClick.AddListener(OnConfirmClick);
        cancelBtn.onClick.AddListener(OnCancelClick);
    }

    public void SetInfo(SoldierInfoItem soldierInfoItem)
    {
        // A null soldierImage marks that the widgets have not been looked up yet.
        if (soldierImage == null)
        {
            GetComponent();
        }
        this.soldierInfoItem = soldierInfoItem;
        soldierImage.sprite= Manager.instace.spriteArray_soldier[soldierInfoItem.soldier.id] as Sprite;
        soldierImage.SetNativeSize();
        // PlayerPrefs.GetInt returns 0 for a missing key, so only a stored -1 selects text 14; a
        // missing key falls to text 64.
        if (PlayerPrefs.GetInt("soldier_" + soldierInfoItem.soldier.id + "_openSkill") == -1)
        {
            desText.text = Manager.instace.baseLanguage[14].Replace("[name]", Manager.instace.soldierName[soldierInfoItem.soldier.id]);
        }
        else
        {
            desText.text = Manager.instace.baseLanguage[64];
        }
        expendText.text = Manager.instace.baseLanguage[15].Replace("[value]", price.ToString());
        confirmText.text = Manager.instace.baseLanguage[16];
        cancelText.text = Manager.instace.baseLanguage[17];
        transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
        // SetAutoKill(false) keeps the tweener after it completes, so OnCancelClick can replay it
        // backwards to shrink the panel.
        tweener = transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetEase(Ease.InQuad).SetAutoKill(false);
    }

    private void OnConfirmClick()
    {
        // Without enough gems, the gem counter is pulsed and nothing is charged.
        if(Manager.instace.Gem < price)
        {
            Manager.instace.ScaleTween(Manager.instace.gemText.transform,1.5f);
            return;
        }

        Manager.instace.Gem -= price;

        int index = -1;
        // Random.Range with ints excludes the maximum, so index runs from 1 to skillDes.Length -
        // 1. It rerolls while it hits the soldier's own pair; for soldier id 3 those are 6 and 7.
        do
        {
            index = Random.Range(1, Manager.instace.skillDes.Length);
        } while (index == soldierInfoItem.soldier.id * 2 || index == soldierInfoItem.soldier.id * 2 + 1);

        PlayerPrefs.SetInt("soldier_" + soldierInfoItem.soldier.id + "_openSkill", index);

        // The list holds at most three entries. A third entry is replaced rather than a fourth
        // added, so a count of 3 stays 3, and shorter lists just grow by one.
        if (soldierInfoItem.skillIDList.Count == 3)
        {
            soldierInfoItem.skillIDList.RemoveAt(2);
        }
        soldierInfoItem.skillIDList.Add(index);
        // Assumes the parent carries a SoldierPanel.
        transform.parent.GetComponent<SoldierPanel>().UpdateSkill_2();

        OnCancelClick();
    }

    private void OnCancelClick()
    {
        // The coroutine waits the same 0.3 s as the tween before hiding the object.
        tweener.PlayBackwards();
        StartCoroutine(ClosePanel());
    }

    IEnumerator ClosePanel()
    {
        yield return new WaitForSeconds(0.3f);
        gameObject.SetActive(false);
    }
}
