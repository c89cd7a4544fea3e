/*
 * Fills one row of the offline list with a background colour, the soldier sprite at native size, a
 * name, and the damage formatted by Manager.instace.NumShow. The first call caches the components,
 * using a null bg as the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutlineGrid : MonoBehaviour
{
    private Image bg;
    private Image soldierImage;
    private Text nameText;
    private Text damageText;

    public void SetInfo(Color bgColor,Sprite soldierSprite,string name,long damage)
    {
        if(bg==null)
        {
            bg= GetComponent<Image>();
            soldierImage = transform.Find("soldierImage").GetComponent<Image>();
            nameText = transform.Find("nameText").GetComponent<Text>();
            damageText = transform.Find("damageText").GetComponent<Text>();
        }
        bg.color = bgColor;
        soldierImage.sprite = soldierSprite;
        soldierImage.SetNativeSize();
        nameText.text = name;
        // NumShow receives the damage as its decimal string.
        damageText.text = Manager.instace.NumShow(damage.ToString());
    }
}
