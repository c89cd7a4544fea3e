/*
 * A shop panel that builds one SoldierItem per soldier sprite in Manager, shows the selected
 * soldier's stats, price and unlock condition, and buys it. Awake finds the text fields, creates
 * the items and selects an initial entry; Start then spaces the grid columns to fill the scroll
 * view. SetItemInfo refills the texts and swaps the highlighted backgrounds using curSelectedID
 * and lastSelectedID. OnBuyClick checks the unlock condition and the currency icon that
 * SetItemInfo set, deducts the price, saves "soldier_<id>" as 1 in PlayerPrefs and asks Manager to
 * add the soldier.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BuyPanel : MonoBehaviour
{
    private Text atkText;//攻击文本
    private Text aspdText;//攻速文本
    private Text skill_0_Text;//技能0文本
    private Text skill_1_Text;//技能1文本
    private Text priceText;//价格文本
    private Text buyBtnText;//购买按钮的按钮文本
    private Text raceText;//种族文本
    private Text conditionText;//解锁条件文本
    private Button buyBtn;//购买按钮按钮组件

    private Object _soldierItem;//兽项预设体
    private Transform content;//content节点

    public Sprite selectedSprite;//选中的背景图
    public Sprite unselectedSprite;//非选中的背景图
    public int curSelectedID;//当前选中的ID
    private int lastSelectedID;//上次选中的ID
    /// <summary>
    /// Indexed by soldier ID, because Awake adds one item per sprite in ID order.
    /// </summary>
    private List<SoldierItem> soldierItemList=new List<SoldierItem>();//兽项列表，用于外部引用

    private GameObject gold;//金币图标节点
    private GameObject gem;//宝石图标节点

    private void Awake()
    {
        atkText = transform.Find("soldierInfo/atk").GetComponent<Text>();//找到子级atk查找到的组件赋值给atkText
        aspdText = transform.Find("soldierInfo/aspd").GetComponent<Text>();//找到子级aspd查找到的组件赋值给aspdText
        skill_0_Text = transform.Find("soldierInfo/skill_0").GetComponent<Text>();//找到子级skill_0查找到的组件赋值给skill_0_Text
        skill_1_Text = transform.Find("soldierInfo/skill_1").GetComponent<Text>();//找到子级skill_1查找到的组件赋值给skill_1_Text
        priceText = transform.Find("soldierInfo/price").GetComponent<Text>();//找到子级price查找到的组件赋值给priceText
        raceText = transform.Find("soldierInfo/race").GetComponent<Text>();//找到子级race查找到的组件赋值给raceText
        conditionText = transform.Find("soldierInfo/condition").GetComponent<Text>();//找到子级condition查找到的组件赋值给conditionText
        // Whichever of these two icons is active later decides which currency OnBuyClick charges.
        gold = priceText.transform.Find("gold").gameObject;//查找到金币图标节点
        gem = priceText.transform.Find("gem").gameObject;//查找到宝石图标节点
        buyBtn = transform.Find("soldierInfo/buyBtn").GetComponent<Button>();//找到子级buyBtn查找到的组件赋值给buyBtn
        buyBtnText = buyBtn.transform.Find("Text").GetComponent<Text>();//找到子级Text查找到的组件赋值给buyBtnText
        buyBtn.onClick.AddListener(OnBuyClick);//添加委托

        _soldierItem = Resources.Load("Prefab/soldierItem");//读取兽项预设体
        content = transform.Find("scroll/content");//找到content节点
        selectedSprite = Resources.Load("Texture/选中块", typeof(Sprite)) as Sprite;//读取选中状态的背景图片
        unselectedSprite = Resources.Load("Texture/未选中块", typeof(Sprite)) as Sprite;//读取非选中状态的背景图片

        for (int i = 0; i < Manager.instace.spriteArray_soldier.Length; i++)//遍历
        {
            SoldierItem si = (Instantiate(_soldierItem, content) as GameObject).GetComponent<SoldierItem>();//实例化兽项节点，获取兽项脚本
            si.SetInfo(this, i, Manager.instace.soldierName[i], Manager.instace.spriteArray_soldier[i] as Sprite);//以此兽项脚本设置参数，依赖本脚本，兽项ID，名字，图片
            soldierItemList.Add(si);//保存兽项脚本参数
        }

        // Starting at -1 keeps SetItemInfo's repeat guard from skipping the first call when the
        // selected ID is 0.
        curSelectedID = -1;
        bool selectFirst = true;//是否需要默认选中首个兽项
        for (int i = 0; i < Manager.instace.spriteArray_soldier.Length; i++)//遍历
        {
            // GetInt returns 0 for a missing key and a purchase saves 1, so this selects the first
            // soldier not yet bought.
            if (PlayerPrefs.GetInt("soldier_" + i) == 0)//判断兽项是否解锁，由存档记录，零为未解锁
            {
                // Making lastSelectedID equal the chosen ID skips SetItemInfo's highlight swap, so
                // the background is set by hand on the next line.
                lastSelectedID = i;//记录为上次选中的ID
                SetItemInfo(i);//设置当前选中兽项的提示文本参数
                soldierItemList[i].bg.sprite = selectedSprite;//设置此兽项背景为选中状态
                selectFirst = false;//已找到，无需默认选中
                break;
            }
        }
        // Every soldier is already bought, so soldier 0 is shown.
        if (selectFirst)
        {
            lastSelectedID = 0;
            SetItemInfo(0);
            soldierItemList[0].bg.sprite = selectedSprite;//设置此兽项背景为选中状态
        }
    }

    private void Start()
    {
        RectTransform parentRect = transform.Find("scroll").GetComponent<RectTransform>();//找到Scroll View，挂在其下的GridLayoutGroup组件以及rect
        GridLayoutGroup parentGridLayoutGroup = content.GetComponent<GridLayoutGroup>();
        Rect parentSize = parentRect.rect;//Scroll View的长宽大小
        // This needs at least one item under content; it runs in Start, after Awake has created
        // them.
        RectTransform itemRect = content.GetChild(0).GetComponent<RectTransform>();//content的首个子节点的rect
        Rect itemSize = itemRect.rect;//单个子节点的长款大小
        int count = Mathf.FloorToInt(parentSize.width / itemSize.width);//一行可容纳的子节点数量
        // The leftover width is split evenly: a 1000-wide view with 300-wide items fits 3 per row,
        // giving spacing of (1000 - 900) / 3 ≈ 33.3.
        parentGridLayoutGroup.spacing = new Vector2((parentSize.width - count * itemSize.width) / count, parentGridLayoutGroup.spacing.y);//设置两个子节点之间的间距
    }

    /// <summary>
    /// 根据已选兽项的设置兽项提示文本参数
    /// </summary>
    /// <param name="id"></param>
    public void SetItemInfo(int id)
    {
        if (id == curSelectedID)//防止重复点击当前选中的兽项
        {
            return;
        }
        curSelectedID = id;//赋值

        buyBtnText.text = Manager.instace.baseLanguage[8];//设置购买按钮
        atkText.text = Manager.instace.baseLanguage[1] + Manager.instace.NumShow(Manager.instace.soldierBaseValue[id].baseAtk.ToString());//根据选中兽项的id设置攻击文本
        aspdText.text = Manager.instace.baseLanguage[2] + Manager.instace.soldierBaseValue[id].baseAspd.ToString();//根据选中兽项的id设置攻速文本
        // skillDes holds two entries per soldier, so soldier 3 uses entries 6 and 7.
        skill_0_Text.text = Manager.instace.skillDes[id * 2].skillName;//根据选中兽项的id设置技能1文本
        skill_1_Text.text = Manager.instace.skillDes[id * 2 + 1].skillName;//根据选中兽项的id设置技能2文本

        if (id == 0)
        {
            // Soldier 0 shows no price.
            priceText.text = string.Empty;//当id为0时，设置为空
        }
        else
        {
            priceText.text = Manager.instace.NumShow(Manager.instace.soldierBaseValue[id].buyPrice.ToString());//根据选中兽项的id设置价格文本
        }

        raceText.text = Manager.instace.RaceShowSwitch(Manager.instace.soldierBaseValue[id].race);//根据选中兽项的id设置种族文本

        // condition holds the ID of a soldier that must be owned first; 0 means no requirement.
        // Otherwise the soldier's name replaces "[name]" in language entry 65.
        if (Manager.instace.soldierBaseValue[id].condition == 0)//根据选中兽项的id设置解锁条件文本
        {
            conditionText.text = string.Empty;//当解锁条件为0时，设置为空
        }
        else
        {
            conditionText.text = Manager.instace.baseLanguage[65].Replace("[name]", Manager.instace.soldierName[Manager.instace.soldierBaseValue[id].condition]);
        }

        // Any currencyType other than 0 or 1 leaves both icons as the previous selection left
        // them.
        if (Manager.instace.soldierBaseValue[id].currencyType == 0)//根据选中兽项的id设置货币图标
        {
            gold.SetActive(true);//显示金币
            gem.SetActive(false);//隐藏宝石
        }
        else if (Manager.instace.soldierBaseValue[id].currencyType == 1)
        {
            gold.SetActive(false);//隐藏金币
            gem.SetActive(true);//显示宝石
        }

        if (PlayerPrefs.GetInt("soldier_" + id) == 1)//设置购买按钮
        {
            buyBtn.gameObject.SetActive(false);//如果已经购买设置购买按钮为隐藏
        }
        else
        {
            buyBtn.gameObject.SetActive(true);//未购买设置购买按钮为显示
        }

        // Only differs on calls after Awake, where the old highlight has to be cleared.
        if(curSelectedID != lastSelectedID)
        {
            soldierItemList[curSelectedID].bg.sprite = selectedSprite;//将当前选中设置为选中背景状态
            soldierItemList[lastSelectedID].bg.sprite = unselectedSprite;//将上次选中设置为非选中背景状态
            lastSelectedID = curSelectedID;//刷新状态
        }
    }
    /// <summary>
    /// 购买按钮的点击委托
    /// </summary>
    private void OnBuyClick()
    {
        // This only checks that the required soldier's key exists, whatever its value. For
        // soldiers with condition 0, it checks soldier 0's key.
        if (!PlayerPrefs.HasKey("soldier_" + Manager.instace.soldierBaseValue[curSelectedID].condition))//判断兽项是否满足解锁条件,查找本地存储中是否已经解锁的数据
        {
            Manager.instace.ScaleTween(conditionText.transform, 1.1f);//放大提示解锁条件文本
            return;
        }
        
        // The gold icon's state, set by SetItemInfo for the current selection, picks the currency.
        if (gold.activeSelf)
        {
            if (Manager.instace.Gold < Manager.instace.soldierBaseValue[curSelectedID].buyPrice)
            {
                Manager.instace.ScaleTween(Manager.instace.goldText.transform, 1.5f);//执行，可终端提示扣费不足，前台提示放大金额字段
                return;
            }
            else
            {
                Manager.instace.Gold -= Manager.instace.soldierBaseValue[curSelectedID].buyPrice;//1扣费,赋值引起了数据变化，执行了set语句底下逻辑，刷新金额字段
            }
        }
        else
        {
            if (Manager.instace.Gem < Manager.instace.soldierBaseValue[curSelectedID].buyPrice)
            {
                Manager.instace.ScaleTween(Manager.instace.gemText.transform, 1.5f);//执行，可终端提示扣费不足，前台提示放大金额字段
                return;
            }
            else
            {
                Manager.instace.Gem -= Manager.instace.soldierBaseValue[curSelectedID].buyPrice;//1扣费,赋值引起了数据变化，执行了set语句底下逻辑，刷新金额字段
            }
        }

        // Saved before the Manager call, so a later SetItemInfo for this soldier hides the buy
        // button.
        PlayerPrefs.SetInt("soldier_" + curSelectedID, 1);//1本地记录该宠物购买
        Manager.instace.InsBattleSoldier(curSelectedID);//2插入新的阵型，参数为自身id
        buyBtn.gameObject.SetActive(false);//3隐藏购买按钮
    }
}
