/*
 * Spinning reward wheel. Opening it sets up blinking lights and a random start speed. A click that
 * pays 3 from gemPanel.Mxb starts the spin, and Update slows it every frame. The final angle picks
 * one of four buffs or none. After a result, the close button returns one second later and
 * OnEnable is rerun to reset the wheel for another spin.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;


public class Turntable : MonoBehaviour
{
    private Transform rewardBg;                                 //奖励图片
    private Text miss_0, miss_1;                                //未中奖文本
    private Button pointerBtn, closeBtn;                        //旋转按钮,关闭按钮
    private List<Image> lightImages = new List<Image>();        //亮灯的集合
    private Sprite[] imageSprites = new Sprite[2];               //加载存放亮灯两种状态精灵的数组
    private Transform[] buff = new Transform[4];                //奖励图片的集合
    /// <summary>
    /// True from a paid click until the reset in OnEnable; while set, further clicks are ignored.
    /// </summary>
    private bool run;
    /// <summary>
    /// Degrees per second, decremented per frame until it reaches 0.
    /// </summary>
    private float speed;                                        //转盘转动速度
    private GameReward gameReward;

    private void OnEnable()
    {
        //首次打开加载相关图片和文本，并为按钮添加事件
        if (rewardBg == null)
        {
            // Setup runs only on the first enable, since rewardBg is assigned here and never
            // cleared.
            imageSprites[0] = Resources.Load("Texture/大转盘4", typeof(Sprite)) as Sprite;
            imageSprites[1] = Resources.Load("Texture/大转盘5", typeof(Sprite)) as Sprite;
            rewardBg = transform.Find("rewardBg");
            miss_0 = rewardBg.Find("miss_0").GetComponent<Text>();
            miss_1 = rewardBg.Find("miss_1").GetComponent<Text>();
            pointerBtn = transform.Find("pointerBtn").GetComponent<Button>();
            pointerBtn.onClick.AddListener(OnPointerClick);
            buff[0] = rewardBg.Find("atk");
            buff[1] = rewardBg.Find("aspd");
            buff[2] = rewardBg.Find("crystal");
            buff[3] = rewardBg.Find("resistance");
            gameReward = transform.parent.GetComponent<GameReward>();

            //添加亮灯
            for (sbyte i = 2; i < transform.childCount; i++)
            {
                // Children from index 2 onward are taken as lights; the first two children are
                // skipped.
                lightImages.Add(transform.GetChild(i).GetComponent<Image>());
            }
            closeBtn = transform.parent.Find("closeBtn").GetComponent<Button>();
            closeBtn.onClick.AddListener(delegate
            {
                if (!gameObject.activeSelf) return;
                gameObject.SetActive(false);
                gameReward.gameObject.SetActive(false);//关闭父物体
            });
        }
        miss_0.text = miss_1.text = Manager.instace.baseLanguage[79];

        // Stops the previous blink chains before starting new ones, so repeat enables, including
        // the call from ShowCloseBtn, do not stack them.
        StopAllCoroutines();
        //亮灯闪烁
        for (sbyte i = 0; i < lightImages.Count; i++)
        {
            // Neighbouring lights start on opposite sprites and switch in step, so they always
            // alternate.
            if (i % 2 == 0)
            {
                lightImages[i].sprite = imageSprites[1];
                //开启0.5秒一次切换亮灯样式
                StartCoroutine(SwitchSprite(lightImages[i], 0));
            }
            else
            {
                lightImages[i].sprite = imageSprites[0];
                StartCoroutine(SwitchSprite(lightImages[i], 1));
            }
        }
        // Integer overload, so the start speed is 1080 to 1439 inclusive.
        speed = Random.Range(1080, 1440);
        run = false;//开始是停止旋转转盘的, 但是每次打开转盘都给转盘赋默认值↑
    }

    private IEnumerator SwitchSprite(Image image, int index)
    {
        yield return new WaitForSeconds(0.5f);
        image.sprite = imageSprites[index];
        // Each step starts the next one with the other index, so a light flips every 0.5 s until
        // StopAllCoroutines.
        StartCoroutine(SwitchSprite(image, index == 0 ? 1 : 0));
    }

    private void OnPointerClick()//开始转盘
    {
        if (run) return;

        if (Manager.instace.gemPanel.Mxb < 3)
        {
            return;
        }
        run = true;

        //铭纹币数量大于等于3时扣除, 隐藏关闭按钮, 让转盘运动
        Manager.instace.gemPanel.Mxb -= 3;
        closeBtn.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (!run || speed == 0) return;
        rewardBg.Rotate(Vector3.back, speed * Time.deltaTime);
        // Slowing is per frame, not per second: at speed 1200 the wheel stops after 240 frames,
        // whatever the frame rate.
        speed -= 5;
        if (speed <= 0)
        {
            // Clamping to 0 lets the guard above skip later frames, so GetReward runs once per
            // spin.
            speed = 0;
            GetReward();
        }
    }

    private IEnumerator ShowCloseBtn()
    {
        yield return new WaitForSeconds(1);
        closeBtn.gameObject.SetActive(true);
        OnEnable();
    }
    void GetReward()
    {
        //在转盘顶端没转到图片上,因为顶端是铭纹币
        if (rewardBg.eulerAngles.z >= 30 && rewardBg.eulerAngles.z <= 90)
        {
        }
        else if (rewardBg.eulerAngles.z >= 90 && rewardBg.eulerAngles.z < 150)
        {
            // eulerAngles.z lies in [0, 360), and each branch covers 60 degrees. A stop at z = 100
            // lands here and grants buff 1 at the aspd image's position. Stops from 30 to 90 and
            // from 210 to 270 grant nothing, and 330 through 30 falls to the last branch.
            gameReward.buff.SetBuffInfo(1, GameReward.buffTime, buff[1].position);
        }
        else if (rewardBg.eulerAngles.z >= 150 && rewardBg.eulerAngles.z < 210)
        {
            gameReward.buff.SetBuffInfo(2, GameReward.buffTime, buff[2].position);
        }
        else if (rewardBg.eulerAngles.z >= 210 && rewardBg.eulerAngles.z < 270)
        {
        }
        else if (rewardBg.eulerAngles.z >= 270 && rewardBg.eulerAngles.z < 330)
        {
            gameReward.buff.SetBuffInfo(3, GameReward.buffTime, buff[3].position);
        }
        else
        {
            gameReward.buff.SetBuffInfo(0, GameReward.buffTime, buff[0].position);
        }
        StartCoroutine(ShowCloseBtn());
    }
}
