/*
 * Fills one soldier entry of a BuyPanel list from the id, name and sprite given by the caller. On
 * click it reports that id back to the panel and sets its own background to the panel's selected
 * sprite.
 */
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;

public class SoldierItem : MonoBehaviour
{
    public Image bg;
    private Image soldierImage;
    private Text nameText;
    private Button btn;
    int id;
    BuyPanel buyPanel;
    Soldier soldier;
    public void SetInfo(BuyPanel buyPanel,int id,string soldierName, Sprite sprite)
    {
        // btn doubles as a first-call flag, so the child lookups and the click listener are set up
        // only once.
        if (btn == null)
        {

            bg = transform.Find("bg").GetComponent<Image>();
            soldierImage = transform.Find("soldierImage").GetComponent<Image>();
            nameText = transform.Find("nameText").GetComponent<Text>();
            btn = gameObject.GetComponent<Button>();
            btn.onClick.AddListener(OnBtnClick);
        }
        this.id = id;
        nameText.text = soldierName;
        soldierImage.sprite = sprite;
        soldierImage.SetNativeSize();
        this.buyPanel = buyPanel;
    }
    void OnBtnClick()
    {
        buyPanel.SetItemInfo(id);
        bg.sprite = buyPanel.selectedSprite;
        
    }
}
