/*
 * Exchange panel that trades a fixed amount of Gold for one Gem and back, at the rate held in
 * count. Awake caches the buttons and wires their listeners once. OnEnable runs on every show,
 * refreshes both button labels and grows the panel from zero scale. The close button shrinks the
 * panel and deactivates it once that tween ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class SwitchPanel : MonoBehaviour
{
    private Button switchBtn_0, switchBtn_1, closeBtn;
    private Text switchBtn_0_text, switchBtn_1_text;
    /// <summary>
    /// Gold per Gem in both directions; also printed into the two ratio labels, e.g. "10000 :1" and
    /// "1 :10000".
    /// </summary>
    private int count = 10000;

    private void Awake()
    {
        // Starts hidden at zero scale so the OnEnable tween has something to grow from.
        transform.localScale = Vector3.zero;

        switchBtn_0 = transform.Find("Image/switchBtn_0").GetComponent<Button>();
        switchBtn_1 = transform.Find("Image/switchBtn_1").GetComponent<Button>();
        switchBtn_0_text = switchBtn_0.transform.Find("Text").GetComponent<Text>();
        switchBtn_1_text = switchBtn_1.transform.Find("Text").GetComponent<Text>();
        transform.Find("Image/ratioText_0").GetComponent<Text>().text = count + " :1";
        transform.Find("Image/ratioText_1").GetComponent<Text>().text = "1 :" + count;
        switchBtn_0.onClick.AddListener(delegate
        {
            // With too little Gold nothing is spent; the Gold text's transform is passed to
            // ScaleTween instead.
            if (Manager.instace.Gold >= count)
            {
                Manager.instace.Gold -= count;
                Manager.instace.Gem++;//钻石加一
            }
            else
            {//缩放文字
                Manager.instace.ScaleTween(Manager.instace.goldText.transform, 1.5f);
            }
        });
        switchBtn_1.onClick.AddListener(delegate
        {
            if (Manager.instace.Gem >= 1)
            {
                Manager.instace.Gold += count;
                Manager.instace.Gem--;
            }
            else
            {//缩放文字
                Manager.instace.ScaleTween(Manager.instace.gemText.transform, 1.5f);
            }
        });

        closeBtn = transform.Find("Image/closeBtn").GetComponent<Button>();

        closeBtn.onClick.AddListener(delegate
        {
            // Deactivation waits for onComplete so the shrink plays out first; the next OnEnable
            // scales the panel back up.
            transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutQuad).onComplete = delegate
            {
                gameObject.SetActive(false);
            };
        });
    }

    private void OnEnable()
    {
        switchBtn_0_text.text = switchBtn_1_text.text = Manager.instace.baseLanguage[27];
        transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetEase(Ease.InQuad);
    }
}
