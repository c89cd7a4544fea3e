/*
 * Runs four timed buffs (attack, attack speed, crystal production and boss resistance) from the
 * moment SetBuffInfo applies one until Update counts its timer down and reverts it. Applying a
 * buff shows its icon, packs the active icons into fixed slots, starts a fly-in through BuffAnim
 * and changes values on the Manager singleton's soldiers, crystal panel or boss. On expiry,
 * exactly those changes are undone from amounts remembered when the buff was applied. Each icon's
 * fill shows the time left, and holding an icon shows one shared dialog with that buff's value and
 * duration until release or expiry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Buff : MonoBehaviour
{
    /// <summary>
    /// Icon order is 0 attack, 1 attack speed, 2 crystal, 3 resistance; this index is the buffIndex
    /// used by every method here and by BuffAnim.
    /// </summary>
    private Image[] images = new Image[4];
    /// <summary>
    /// Slot positions read from the icons' layout in Awake; BuffSort moves active icons into these
    /// slots in the order they were activated.
    /// </summary>
    private Vector2[] buffPos = new Vector2[4];
    /// <summary>
    /// Fraction of each soldier's PanelAtk given as bonus attack, shown multiplied by 100 as a
    /// percentage in the dialog.
    /// </summary>
    private const float atkPercent = 0.05f;
    /// <summary>
    /// Flat amount added to each soldier's BuffAspd; the dialog shows it unscaled.
    /// </summary>
    private const float aspd = 0.25f;
    /// <summary>
    /// Amount taken off every boss resistance value while the buff runs, shown as a percentage.
    /// </summary>
    private const float resistance = 0.05f;
    private EventTrigger atkTrigger;
    private EventTrigger aspdTrigger;
    private EventTrigger resistanceTrigger;
    private EventTrigger crystalTrigger;

    private RectTransform dialogRect;
    /// <summary>
    /// Added to the pressed icon's anchored position to place the shared dialog next to it.
    /// </summary>
    private Vector2 dialogOffset = new Vector2(180, 79);
    private Text text;

    /// <summary>
    /// Full duration of the latest application; divisor for the fill fraction and the value shown
    /// in the dialog.
    /// </summary>
    private float atk_time;
    private float aspd_time;
    private float crystal_time;
    private float resistance_time;
    /// <summary>
    /// Seconds remaining; a buff counts as running only while this is above zero.
    /// </summary>
    private float atk_timer;
    private float aspd_timer;
    private float crystal_timer;
    private float resistance_timer;

    /// <summary>
    /// True while the pointer is held on that icon, so expiry can close the dialog that icon
    /// opened.
    /// </summary>
    private bool atkPress;
    private bool aspdPress;
    private bool crystalPress;
    private bool resistancePress;



    /// <summary>
    /// Active icons in activation order; an icon's index here picks its slot in buffPos.
    /// </summary>
    private List<RectTransform> buffList = new List<RectTransform>();

    /// <summary>
    /// Soldiers given the attack bonus, with atkBuffValueList holding at the same index the amount
    /// each got, so expiry subtracts exactly that even if PanelAtk has changed meanwhile.
    /// </summary>
    List<SoldierInfoItem> atkBuffList = new List<SoldierInfoItem>();
    List<long> atkBuffValueList = new List<long>();

    /// <summary>
    /// Soldiers already given the speed bonus, so a refresh doesn't stack it on them.
    /// </summary>
    List<SoldierInfoItem> aspdBuffList = new List<SoldierInfoItem>();

    private BuffAnim buffAnim;

    /// <summary>
    /// 炼金增益制造倍率缓存（6个）
    /// </summary>
    private List<int> crystalBuff = new List<int>();
    /// <summary>
    /// Keeps the crystal bonus from being added again while a refresh only restarts the timer.
    /// </summary>
    private bool existCrystalBuff;

    /// <summary>
    /// Keeps the resistance cut from being applied twice during one run.
    /// </summary>
    private bool existResistanceBuff;

    private void Awake()
    {
        #region BuffIcon
        images[0] = transform.Find("atkImage").GetComponent<Image>();
        images[1] = transform.Find("aspdImage").GetComponent<Image>();
        images[2] = transform.Find("crystalImage").GetComponent<Image>();
        images[3] = transform.Find("resistanceImage").GetComponent<Image>();
        #endregion

        atkTrigger = images[0].transform.Find("buff_atk").GetComponent<EventTrigger>();
        aspdTrigger = images[1].transform.Find("buff_aspd").GetComponent<EventTrigger>();
        crystalTrigger = images[2].transform.Find("buff_crystal").GetComponent<EventTrigger>();
        resistanceTrigger = images[3].transform.Find("buff_resistance").GetComponent<EventTrigger>();

        dialogRect = transform.Find("dialog").GetComponent<RectTransform>();
        text = dialogRect.Find("Text").GetComponent<Text>();

        // BuffAnim is a sibling under this object's parent, not a child.
        buffAnim = transform.parent.Find("buffAnim").GetComponent<BuffAnim>();

        // Captures the slots before any icon is moved, so slot order follows the icons' layout
        // order.
        for (sbyte i = 0; i < images.Length; i++)
        {
            buffPos[i] = images[i].rectTransform.anchoredPosition;
        }

        // Each icon gets its own down and up entry; Entry is a reference object, so listeners
        // added after the entry is already in the triggers list, as for speed, still fire.
        EventTrigger.Entry onDown = new EventTrigger.Entry();
        EventTrigger.Entry onUp = new EventTrigger.Entry();
        EventTrigger.Entry onDown1 = new EventTrigger.Entry();
        EventTrigger.Entry onUp1 = new EventTrigger.Entry();
        EventTrigger.Entry onDown2 = new EventTrigger.Entry();
        EventTrigger.Entry onUp2 = new EventTrigger.Entry();
        EventTrigger.Entry onDown3 = new EventTrigger.Entry();
        EventTrigger.Entry onUp3 = new EventTrigger.Entry();
        onDown.eventID = EventTriggerType.PointerDown;
        onUp.eventID = EventTriggerType.PointerUp;
        onDown1.eventID = EventTriggerType.PointerDown;
        onUp1.eventID = EventTriggerType.PointerUp;
        onDown2.eventID = EventTriggerType.PointerDown;
        onUp2.eventID = EventTriggerType.PointerUp;
        onDown3.eventID = EventTriggerType.PointerDown;
        onUp3.eventID = EventTriggerType.PointerUp;
        onDown.callback.AddListener(OnAtkDown);
        onUp.callback.AddListener(OnAtkUp);
        atkTrigger.triggers.Add(onDown);
        atkTrigger.triggers.Add(onUp);
        aspdTrigger.triggers.Add(onDown1);
        aspdTrigger.triggers.Add(onUp1);
        onUp1.callback.AddListener(OnAspdUp);
        onDown1.callback.AddListener(OnAspdDown);
        crystalTrigger.triggers.Add(onDown2);
        crystalTrigger.triggers.Add(onUp2);
        onDown2.callback.AddListener(OnCrystalDown);
        onUp2.callback.AddListener(OnCrystalUp);
        resistanceTrigger.triggers.Add(onDown3);
        resistanceTrigger.triggers.Add(onUp3);
        onDown3.callback.AddListener(OnResistanceDown);
        onUp3.callback.AddListener(OnResistanceUp);
    }

    #region Show buff
    /// <summary>
    /// Fills language entry 52, putting the percentage at [value] and the full duration, not the
    /// time left, at [time].
    /// </summary>
    private void OnAtkDown(BaseEventData baseEventData)
    {
        text.text = Manager.instace.baseLanguage[52].Replace("[value]", (atkPercent * 100).ToString() + "%").Replace("[time]", atk_time.ToString());
        dialogRect.anchoredPosition = images[0].rectTransform.anchoredPosition + dialogOffset;
        dialogRect.gameObject.SetActive(true);

        atkPress = true;
    }
    /// <summary>
    /// Releasing hides the shared dialog and clears the flag Update checks on expiry.
    /// </summary>
    private void OnAtkUp(BaseEventData baseEventData)
    {
        dialogRect.gameObject.SetActive(false);
        atkPress = false;
    }
    /// <summary>
    /// The speed text puts the raw flat amount at [value], not a percentage.
    /// </summary>
    private void OnAspdDown(BaseEventData baseEventData)
    {
        text.text = Manager.instace.baseLanguage[53].Replace("[value]", aspd.ToString()).Replace("[time]", aspd_time.ToString());
        dialogRect.anchoredPosition = images[1].rectTransform.anchoredPosition + dialogOffset;
        dialogRect.gameObject.SetActive(true);

        aspdPress = true;
    }
    private void OnAspdUp(BaseEventData baseEventData)
    {
        dialogRect.gameObject.SetActive(false);
        aspdPress = false;
    }
    /// <summary>
    /// The crystal text takes only the duration.
    /// </summary>
    private void OnCrystalDown(BaseEventData baseEventData)
    {
        text.text = Manager.instace.baseLanguage[54].Replace("[time]", crystal_time.ToString());
        dialogRect.anchoredPosition = images[2].rectTransform.anchoredPosition + dialogOffset;
        dialogRect.gameObject.SetActive(true);

        crystalPress = true;
    }
    private void OnCrystalUp(BaseEventData baseEventData)
    {
        dialogRect.gameObject.SetActive(false);
        crystalPress = false;
    }
    /// <summary>
    /// Same layout as the attack text, using language entry 55 and the resistance percentage.
    /// </summary>
    private void OnResistanceDown(BaseEventData baseEventData)
    {
        text.text = Manager.instace.baseLanguage[55].Replace("[value]", (resistance * 100).ToString() + "%").Replace("[time]", resistance_time.ToString());
        dialogRect.anchoredPosition = images[3].rectTransform.anchoredPosition + dialogOffset;
        dialogRect.gameObject.SetActive(true);

        resistancePress = true;
    }
    private void OnResistanceUp(BaseEventData baseEventData)
    {
        dialogRect.gameObject.SetActive(false);
        resistancePress = false;
    }
    #endregion

    /// <summary>
    /// Shows or hides one icon, keeps buffList in activation order and repacks every active icon
    /// into the slots. Example: attack then crystal occupy slots 0 and 1; when attack hides,
    /// crystal moves to slot 0.
    /// </summary>
    void BuffSort(int buffIndex, bool isShow, Vector3 rewardImagePos)  // 排序
    {
        if (isShow)
        {
            // An icon already visible means a refresh, so this returns before the relayout and the
            // animation: no second fly-in and no duplicate in buffList.
            if (images[buffIndex].gameObject.activeSelf)
            {
                // 没播完不加
                return;
            }

            // 显示
            images[buffIndex].gameObject.SetActive(true);
            buffList.Add(images[buffIndex].rectTransform);
        }
        else
        {
            // 隐藏
            images[buffIndex].gameObject.SetActive(false);
            buffList.Remove(images[buffIndex].rectTransform);
        }

        // Repacking runs on both show and hide so no gap is left between active icons.
        for (sbyte i = 0; i < buffList.Count; i++)
        {
            buffList[i].anchoredPosition = buffPos[i];
        }

        // 播放buff飞入动画
        if (isShow)
        {
            // The new icon is last in buffList and has just been moved to its slot, so its world
            // position is the fly-in target.
            buffAnim.PlayAnim(
                buffIndex,
                rewardImagePos,
                buffList[buffList.Count - 1].position
                );
        }
    }

    // 置入增益
    public void SetBuffInfo(int buffIndex, float keepTime, Vector3 rewardImagePos)
    {
        // A refresh restarts the timer at the new keepTime without stacking; attack and speed are
        // given only to soldiers not yet in their lists, such as ones added since the last
        // application.
        if (buffIndex == 0)
        {
            // atk
            atk_timer = atk_time = keepTime;
            BuffSort(0, true, rewardImagePos);

            for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
            {
                if (!atkBuffList.Contains(Manager.instace.soldierInfoItemList[i]))
                {
                    // Truncated to a whole number: PanelAtk 1234 times 0.05 is 61.7, so 61 is
                    // added and remembered.
                    long buffValue = (long)(Manager.instace.soldierInfoItemList[i].PanelAtk * atkPercent);
                    Manager.instace.soldierInfoItemList[i].BuffAtk += buffValue;
                    atkBuffList.Add(Manager.instace.soldierInfoItemList[i]);
                    atkBuffValueList.Add(buffValue);
                }
            }
        }
        else if (buffIndex == 1)
        {
            // aspd
            aspd_timer = aspd_time = keepTime;
            BuffSort(1, true, rewardImagePos);

            for (int i = 0; i < Manager.instace.soldierInfoItemList.Count; i++)
            {
                if (!aspdBuffList.Contains(Manager.instace.soldierInfoItemList[i]))
                {
                    Manager.instace.soldierInfoItemList[i].BuffAspd += aspd;
                    aspdBuffList.Add(Manager.instace.soldierInfoItemList[i]);
                }
            }
        }
        else if (buffIndex == 2)
        {
            // 炼金硬币
            crystal_timer = crystal_time = keepTime;
            BuffSort(2, true, rewardImagePos);

            if (!existCrystalBuff)
            {
                // Snapshots the six production rates in this order; indices 0 to 5 are added now
                // and the same amounts subtracted on expiry.
                crystalBuff.Add(Manager.instace.crystalPanel.PowerProduceRate);
                crystalBuff.Add(Manager.instace.crystalPanel.SpiritProduceRate);
                crystalBuff.Add(Manager.instace.crystalPanel.RealityProduceRate);
                crystalBuff.Add(Manager.instace.crystalPanel.SoulProduceRate);
                crystalBuff.Add(Manager.instace.crystalPanel.TimeProduceRate);
                crystalBuff.Add(Manager.instace.crystalPanel.SpaceProduceRate);

                Manager.instace.crystalPanel.powerBuff += crystalBuff[0];
                Manager.instace.crystalPanel.spiritBuff += crystalBuff[1];
                Manager.instace.crystalPanel.realityBuff += crystalBuff[2];
                Manager.instace.crystalPanel.soulBuff += crystalBuff[3];
                Manager.instace.crystalPanel.timeBuff += crystalBuff[4];
                Manager.instace.crystalPanel.spaceBuff += crystalBuff[5];

                existCrystalBuff = true;
            }
        }
        else if (buffIndex == 3)
        {
            // 抗性
            resistance_timer = resistance_time = keepTime;
            BuffSort(3, true, rewardImagePos);

            if (!existResistanceBuff)
            {
                // 抗性
                for (sbyte i = 0; i < Manager.instace.boss.resistanceValue.Count; i++)
                {
                    // Update adds the same amount back to every entry when the buff ends.
                    Manager.instace.boss.resistanceValue[i] -= resistance;
                }

                existResistanceBuff = true;
            }
        }
    }


    /// <summary>
    /// Each buff counts down on its own. Image.fillAmount is clamped to 0..1, so once the timer
    /// reaches zero or below, the fill reads 0, which triggers expiry, and the timer check stops
    /// further updates. Example: keepTime 10 after 4 seconds gives timer 6 and fill 0.6.
    /// </summary>
    private void Update()
    {
        if (atk_timer > 0)
        {
            atk_timer -= Time.deltaTime;
            images[0].fillAmount = atk_timer / atk_time;

            // Expiry: hide and repack first, then undo the stat changes.
            if (images[0].fillAmount == 0)
            {
                BuffSort(0, false, Vector3.zero);

                for (int i = 0; i < atkBuffList.Count; i++)
                {
                    atkBuffList[i].BuffAtk -= atkBuffValueList[i];
                }

                // Both lists are cleared together to stay index-aligned for the next application.
                atkBuffList.Clear();
                atkBuffValueList.Clear();

                // The dialog is shared, so it is closed only when this icon is the one held,
                // leaving no text about a buff that has ended.
                if (atkPress)
                {
                    dialogRect.gameObject.SetActive(false);
                }
            }
        }

        if (aspd_timer > 0)
        {
            aspd_timer -= Time.deltaTime;
            images[1].fillAmount = aspd_timer / aspd_time;

            if (images[1].fillAmount == 0)
            {
                BuffSort(1, false, Vector3.zero);

                for (int i = 0; i < aspdBuffList.Count; i++)
                {
                    aspdBuffList[i].BuffAspd -= aspd;
                }

                aspdBuffList.Clear();

                if (aspdPress)
                {
                    dialogRect.gameObject.SetActive(false);
                }
            }
        }

        if (crystal_timer > 0)
        {
            crystal_timer -= Time.deltaTime;
            images[2].fillAmount = crystal_timer / crystal_time;

            if (images[2].fillAmount == 0)
            {
                BuffSort(2, false, Vector3.zero);

                // Subtracts the same snapshot added in SetBuffInfo, not the current rates.
                Manager.instace.crystalPanel.powerBuff -= crystalBuff[0];
                Manager.instace.crystalPanel.spiritBuff -= crystalBuff[1];
                Manager.instace.crystalPanel.realityBuff -= crystalBuff[2];
                Manager.instace.crystalPanel.soulBuff -= crystalBuff[3];
                Manager.instace.crystalPanel.timeBuff -= crystalBuff[4];
                Manager.instace.crystalPanel.spaceBuff -= crystalBuff[5];

                // Clearing lets the next application snapshot fresh rates.
                crystalBuff.Clear();
                existCrystalBuff = false;

                if (crystalPress)
                {
                    dialogRect.gameObject.SetActive(false);
                }
            }

        }

        if (resistance_timer > 0)
        {
            resistance_timer -= Time.deltaTime;
            images[3].fillAmount = resistance_timer / resistance_time;

            if (images[3].fillAmount == 0)
            {
                BuffSort(3, false, Vector3.zero);

                // 反向抗性
                for (sbyte i = 0; i < Manager.instace.boss.resistanceValue.Count; i++)
                {
                    // Adds back what SetBuffInfo took off each entry.
                    Manager.instace.boss.resistanceValue[i] += resistance;
                }

                existResistanceBuff = false;

                if (resistancePress)
                {
                    dialogRect.gameObject.SetActive(false);
                }
            }
        }
    }
}
