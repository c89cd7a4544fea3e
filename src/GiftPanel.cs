using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gift-point panel: three GiftType pages (atk, aspd, crystal) behind tab buttons. The points live
/// in PlayerPrefs, so Gift works before the panel has ever been opened.
/// </summary>
public class GiftPanel : MonoBehaviour
{
    #region 页面组件
    public Text giftText;
    private Text titleText;
    private GiftType atk, aspd, crystal;
    private Button atkBtn, aspdBtn, crystalBtn;
    private Text atkBtnText, aspdBtnText, crystalBtnText;
    #endregion

    #region 礼品点数
    /// <summary>
    /// Points left to spend, saved at once; the label is refreshed only once Awake has found it.
    /// </summary>
    public int Gift
    {
        get { return PlayerPrefs.GetInt("gift"); }
        set
        {
            PlayerPrefs.SetInt("gift", value);
            if (giftText != null)
            {
                giftText.text = Manager.instace.baseLanguage[44].Replace("[count]", value.ToString());
            }
        }
    }

    /// <summary>
    /// Points spent so far, saved at once.
    /// </summary>
    public int GiftUse
    {
        get { return PlayerPrefs.GetInt("giftUse"); }
        set { PlayerPrefs.SetInt("giftUse", value); }
    }
    #endregion

    void Awake()
    {
        giftText = transform.Find("giftText").GetComponent<Text>();
        titleText = transform.Find("titleText").GetComponent<Text>();
        atk = transform.Find("atk").GetComponent<GiftType>();
        aspd = transform.Find("aspd").GetComponent<GiftType>();
        crystal = transform.Find("crystal").GetComponent<GiftType>();
        atkBtn = transform.Find("atkBtn").GetComponent<Button>();
        aspdBtn = transform.Find("aspdBtn").GetComponent<Button>();
        crystalBtn = transform.Find("crystalBtn").GetComponent<Button>();
        atkBtnText = atkBtn.transform.Find("Text").GetComponent<Text>();
        aspdBtnText = aspdBtn.transform.Find("Text").GetComponent<Text>();
        crystalBtnText = crystalBtn.transform.Find("Text").GetComponent<Text>();

        atkBtn.onClick.AddListener(() => { OpenPage(atk, GiftType.Type.Atk); });
        aspdBtn.onClick.AddListener(() => { OpenPage(aspd, GiftType.Type.Aspd); });
        crystalBtn.onClick.AddListener(() => { OpenPage(crystal, GiftType.Type.Crystal); });
    }

    /// <summary>
    /// Texts are set on every opening so a language change shows; the panel always opens on atk.
    /// </summary>
    void OnEnable()
    {
        titleText.text = Manager.instace.baseLanguage[59];
        atkBtnText.text = Manager.instace.baseLanguage[66];
        aspdBtnText.text = Manager.instace.baseLanguage[67];
        crystalBtnText.text = Manager.instace.baseLanguage[68];
        Gift = Gift;
        OpenPage(atk, GiftType.Type.Atk);
    }

    /// <summary>
    /// Shows one page and hides the others; GiftType wires itself on its first call and refreshes
    /// its rows on every call.
    /// </summary>
    private void OpenPage(GiftType page, GiftType.Type type)
    {
        atk.gameObject.SetActive(page == atk);
        aspd.gameObject.SetActive(page == aspd);
        crystal.gameObject.SetActive(page == crystal);
        page.GetComponent(this, type);
    }
}
