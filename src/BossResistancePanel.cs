using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a boss portrait and its resistance lines. Boss.CreateBoss calls ReceiveInfo each time a
/// boss is built, passing isShow true only for a newly reached boss. Child lookups and the close
/// listener are set up on the first call.
/// </summary>
public class BossResistancePanel : MonoBehaviour
{//Boss資訊面板
    private Image boss;
    private Button confirmBtn;
    private Text hintText;
    private Text resistanceText;
    private Text confirmBtnText;
    public void ReceiveInfo(Sprite sprite, List<Race> race, List<float> resistance, bool isShow = false)
    {
        if (boss == null)
        {
            boss = transform.Find("boss").GetComponent<Image>();
            confirmBtn = transform.Find("confirmBtn").GetComponent<Button>();
            hintText = transform.Find("hintText").GetComponent<Text>();
            resistanceText = transform.Find("resistanceText").GetComponent<Text>();
            confirmBtnText = confirmBtn.transform.Find("Text").GetComponent<Text>();
            confirmBtn.onClick.AddListener(delegate {
                gameObject.SetActive(false);
            });
        }
        boss.sprite = sprite;
        boss.SetNativeSize();
        // Wider sprites shrink more: native width 200 gives 0.65, 900 gives 0.45, and 2475 gives
        // 0.
        float scale = 0.65f - (boss.rectTransform.rect.width - 200) / 3500;
        boss.transform.localScale = new Vector3(scale, scale, 1);


        hintText.text = Manager.instace.baseLanguage[35];
        confirmBtnText.text = Manager.instace.baseLanguage[37];
        // A single zero resistance shows only the separate baseLanguage[38] line instead of a
        // list.
        if (resistance.Count == 1 && resistance[0] == 0)
        {
            resistanceText.text = "\n" + Manager.instace.baseLanguage[38];
        }
        else
        {
            for (sbyte i = 0; i < race.Count; i++)
            {
                // Each line fills [race] and [resistance] in the template; e.g. 0.3 shows "30%".
                string showResistance = Manager.instace.baseLanguage[36].Replace("[race]", Manager.instace.RaceShowSwitch(race[i])).Replace("[resistance]", (resistance[i] * 100).ToString() + "%");
                // The first line replaces the old text, so lines from a previous boss do not pile
                // up; with an empty race list the old text stays.
                if (i == 0)
                {
                    resistanceText.text = showResistance;
                }
                else
                {
                    resistanceText.text = resistanceText.text + "\n" + showResistance;
                }
            }
        }
        // The object is activated before StartCoroutine, since Unity cannot start a coroutine on
        // an inactive object; confirm stays disabled for 2 seconds so the panel is seen.
        if (isShow == true)
        {
            confirmBtn.interactable = false;
            gameObject.SetActive(true);
            StartCoroutine(EnableBtn());
        }
    }
    IEnumerator EnableBtn()
    {
        yield return new WaitForSeconds(2);
        confirmBtn.interactable = true;
    }
}
