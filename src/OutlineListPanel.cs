/*
 * Runs a popup listing offline damage per soldier. Init deletes the old rows and restarts the
 * stripe colour. SetList instantiates a row prefab under content and alternates two background
 * colours. Enabling the panel scales it up from zero, and the close button shrinks it before
 * deactivating it. Init must run before SetList, because content is only looked up in Init.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OutlineListPanel : MonoBehaviour
{
    private Button closeBtn;
    private Text text;

    private Color[] colors = new Color[] { new Color(0.25f,0.25f,0.3f,1),new Color(0.3f, 0.3f, 0.4f, 1) };
    /// <summary>
    /// True picks colors[0]. It flips after each row, so the first, third and later odd rows get
    /// the darker colour.
    /// </summary>
    private bool whichColor = true;

    private Object _outlineGrid;
    private Transform content;

    private void Awake()
    {
        closeBtn = transform.Find("bg/closeBtn").GetComponent<Button>();
        text = transform.Find("bg/Text").GetComponent<Text>();

        closeBtn.onClick.AddListener(() =>
        {
            transform.DOScale(0, 0.3f).SetEase(Ease.InQuad).onComplete = () =>
            {
                gameObject.SetActive(false);
            };
        });
    }

    private void OnEnable()
    {
        text.text = Manager.instace.baseLanguage[51];
        transform.localScale = Vector3.zero;
        transform.DOScale(1, 0.3f).SetEase(Ease.OutQuad);
    }

    public void SetList(Sprite soldierSprite, string name, long damage)
    {
        if (_outlineGrid == null)
        {
            // The prefab is loaded from Resources once and reused for later rows.
            _outlineGrid = Resources.Load("Prefab/outlineGrid", typeof(Object));
        }
        GameObject pb =(GameObject)GameObject.Instantiate(_outlineGrid, content);
        OutlineGrid og= pb.GetComponent<OutlineGrid>();
        og.SetInfo(whichColor?colors[0]: colors[1],soldierSprite,name, damage);
        whichColor = !whichColor;
    }

    public void Init()
    {
        whichColor = true;
        if(content==null)
        {
            content = transform.Find("bg/view/content");
        }
        // Destroy takes effect at the end of the frame, so childCount does not shrink during this
        // loop and every index stays valid.
        for (int i = 0; i < content.childCount; i++)
        {
            Destroy(content.GetChild(i).gameObject);
        }
    }
}
