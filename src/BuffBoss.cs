/*
 * A clickable UI creature that appears just past the right edge of the screen, moves left in the
 * motion pattern chosen by SetInfo, and destroys itself once Update sees its anchored x pass
 * bound. SetInfo must run right after creation, because it fetches the RectTransform, Button and
 * Image that Update and every motion routine use. Each motion coroutine queues its next round from
 * a DOTween completion callback, so movement repeats until the object is gone. A click pays a
 * reward through Reward; a Cloned creature instead splits into copies and pays only when the last
 * member of its cloneList is clicked. An optional dialog bubble, detached from the creature,
 * follows it at a fixed offset.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BuffBoss : MonoBehaviour
{
    public enum Type
    {
        Jump,//跳动
        Wriggle,//左右扭动
        Flash,//闪现
        Drift,//飘动
        Cloned,//分身
        Fish,//飞鱼
    }
    private Type type;//逻辑类型
    public List<GameObject> cloneList = new List<GameObject>();//逻辑类型：分身
    private RectTransform rt;//自身的rect组件
    private Button btn;//按钮组件
    private Image image;//Imgae组件
    public GameObject parent;//分身父级，普通为自身
    public Vector2 parentPos;//父节点坐标，仅分身使用
    private float bound;//界限坐标，即到达此位置兽会被销毁
    private Transform dialog;//文本节点
    private Vector3 dialogOffset;//文本节点出现时，自身节点与文本节点的坐标偏移量
    private Text dialogText;//文本节点的文本框
    private bool isShowDialog;//是否应该随机文本
    private int dialogPosx;//文本节点将在此随机x坐标出现
    private bool isClone;//是否是分身逻辑

    /// <summary>
    /// 自身创建时对自身参数进行初始化
    /// </summary>
    public void SetInfo(Type type, bool isClone = false)
    {
        // Screen.width / 2 is integer division; with a 1080-pixel-wide screen bound is -640, which
        // is 100 units past the left half-width.
        bound = -Screen.width / 2 - 100;
        rt = GetComponent<RectTransform>();
        btn = GetComponent<Button>();
        image = GetComponent<Image>();

        // Copies made by a split skip this, so their dialog stays null; that keeps isShowDialog
        // false and makes Update skip the bubble for them.
        if (!isClone)
        {
            dialog = transform.Find("dialog");//查找文本节点
            // Detaching keeps the creature's stretch and squash scale tweens from distorting the
            // bubble. Update then places the bubble by hand each frame, using the offset measured
            // just below.
            dialog.SetParent(transform.parent);//将文本节点暂时独立出自身节点
            dialogOffset = transform.position - dialog.position;//计算偏移量
            dialogText = dialog.Find("Text").GetComponent<Text>();//文本
            dialog.gameObject.SetActive(false);//隐藏状态
        }
        

        // Each call adds another listener, so SetInfo should be called once per object.
        btn.onClick.AddListener(OnBtnClick);//对自身节点注册点击委托
        this.type = type;//设置逻辑类型
        this.isClone = isClone;
        // Random.Range(0, 10) returns 0 to 9, so 9 of the 10 values give a 90% chance of a bubble.
        // Fish never get one.
        if (Random.Range(0, 10) < 9 && type != Type.Fish && dialog != null)
        {
            isShowDialog = true;//设置显示文本
            dialog.localScale = Vector3.zero;//设置文本初始缩放
            // The bubble pops up when the creature's anchored x first drops below this value,
            // which lies between -250 and 249.
            dialogPosx = Random.Range(-250, 250);//文本节点将在此随机x坐标出现
        }
        // This places the creature one rect width beyond the right half-screen edge; for example,
        // a 1080 screen and a 200-wide rect give (740, -200).
        rt.anchoredPosition = new Vector2(Screen.width / 2 + rt.rect.width, -200);//设置初始位置

        switch (type)
        {
            case Type.Jump:
                {
                    image.sprite = Resources.Load("Texture/BuffBoss/大眼头", typeof(Sprite)) as Sprite;//读取图像
                    StartCoroutine(MoveY(0));//开启Y轴运动协程
                    StartCoroutine(MoveX(0));//开启X轴运动协程
                    break;
                }
            case Type.Wriggle:
                {
                    image.sprite = Resources.Load("Texture/BuffBoss/蘑菇", typeof(Sprite)) as Sprite;//读取图像
                    StartCoroutine(Wriggle(0));//开启扭动运动协程
                    break;
                }
            case Type.Flash:
                {
                    image.sprite = Resources.Load("Texture/BuffBoss/蘑菇", typeof(Sprite)) as Sprite;//读取图像
                    StartCoroutine(Flash(0));//开启闪现运动协程
                    break;
                }
            case Type.Drift:
                {
                    image.sprite = Resources.Load("Texture/BuffBoss/幽灵", typeof(Sprite)) as Sprite;//读取图像
                    rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 0);//重设位置y轴坐标
                    StartCoroutine(Drift(0));//开启飘动运动协程
                    break;
                }
            case Type.Cloned:
                {
                    image.sprite = Resources.Load("Texture/BuffBoss/幽灵", typeof(Sprite)) as Sprite;//读取图像
                    if (!isClone)
                    {
                        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 0);//当此灵魂兽为本体时 重设其y轴坐标
                    }
                    else
                    {
                        // This overrides the off-screen start set above, so the copy begins at the
                        // main creature's recorded position. The spread tween started by
                        // OnBtnClick then carries it outward.
                        rt.anchoredPosition = parent.GetComponent<BuffBoss>().parentPos;//当此灵魂兽为分身时 其坐标设置为父节点坐标
                    }
                    // The 0.3 s delay matches the 0.3 s spread tween, so drifting starts only
                    // after the copy reaches its offset.
                    StartCoroutine(Drift(0.3f));//开启飘动运动协程
                    break;
                }
            case Type.Fish:
                {
                    image.sprite = Resources.Load("Texture/BuffBoss/飞鱼", typeof(Sprite)) as Sprite;//读取图像
                    Fish();//执行飞鱼方法
                    break;
                }
        }
        image.SetNativeSize();//适应图像原始长宽
    }

    /// <summary>
    /// 添加的点击委托
    /// </summary>
    private void OnBtnClick()
    {
        if (type == Type.Cloned)
        {
            // This is the first click on an unsplit creature. Setting isClone makes later clicks
            // on it take the removal branch below, and adding itself to cloneList means it must be
            // clicked too.
            if (!isClone)
            {                
                isClone = true;
                cloneList.Add(gameObject);//添加本体的列表
                parent = gameObject;//设置父类

                // The integer overload excludes the maximum, so num is 3 or 4.
                int num = Random.Range(3, 5);//创建3或4个分身
                Vector2[] posArray = new Vector2[num];//分身坐标偏移表
                for (sbyte k = 0; k < num; k++)
                { 
                    //根据本次循环当前下标计算基础坐标
                    posArray[k] = Quaternion.Euler(new Vector3(0, 0, (360 / (num - k)))) * rt.anchoredPosition * -0.5f;
                    // The target is parentPos minus the offset, so an x below -400 would throw the
                    // copy far to the right. Flipping the sign sends it that far to the left
                    // instead.
                    if (posArray[k].x < -400)
                    {
                        posArray[k] = new Vector2(-posArray[k].x, posArray[k].y);
                    }
                }
                for (sbyte k = 0; k < num; k++)
                {
                    // Recorded before Instantiate so the copy carries this value, which SetInfo
                    // reads when it places the copy.
                    parentPos = image.rectTransform.anchoredPosition;//记录父节点坐标
                    GameObject clone = Instantiate(gameObject, transform.parent);//以本体节点为蓝本复制出分身节点
                    clone.transform.localScale = Vector2.zero;//设置分身初始缩放xy为0
                    clone.transform.DOScale(1, 0.2f);//设置时长0.2秒的缩放
                    clone.GetComponent<RectTransform>().DOAnchorPos(parentPos - posArray[k], 0.3f);//设置当前下标的移动
                    BuffBoss cloneBoss = clone.GetComponent<BuffBoss>();//调出脚本
                    cloneBoss.SetInfo(Type.Cloned, true);//设置类型
                    cloneList.Add(clone);//添加到本体的列表中
                    // This is set after SetInfo, so clicks on the copy report back to this main
                    // creature's cloneList.
                    cloneBoss.parent = gameObject;//设置父节点
                }
            }
            else
            {
                // This branch handles a copy, or the main creature once it has split. It shrinks
                // over 0.1 s, and the callback below does the bookkeeping.
                transform.DOScale(0, 0.1f).onComplete = delegate ()//缩小后执行当前委托
                {
                    BuffBoss _parent = parent.GetComponent<BuffBoss>();//本体脚本
                    _parent.cloneList.Remove(gameObject);//先从本体的列表中移除
                    // When the list empties, the main creature's Reward handles the payout and
                    // destroys the main creature.
                    if (_parent.cloneList.Count == 0)//如果移除后已经没有分身
                    {
                        _parent.Reward();//从本体调用领取奖
                    }
                    else if(_parent.parent != gameObject)
                    {
                        Destroy(gameObject);//删除自身
                    }
                    if (dialog != null && dialog.gameObject.activeSelf)//如果有显示当前的文本时
                    {
                        dialog.gameObject.SetActive(false);//隐藏此文本
                    }
                };
            }
        }
        else
        {
            Reward();//其他类型直接领取奖励
        }
    }
    /// <summary>
    /// 领取奖励方法，由按钮和分裂类型进入：领取奖励方法
    /// </summary>
    public void Reward()
    {
        // Everything runs after a 0.1 s shrink. Destroy takes effect at the end of the frame, so
        // transform.position is still readable below.
        transform.DOScale(0, 0.1f).onComplete = delegate ()//创建一个委托
        {
            if (dialog != null)//如果有文本
            {
                // Reparenting the bubble makes it get destroyed along with the creature.
                dialog.SetParent(transform);//设置文本为自身的子级
            }
            Destroy(gameObject);//删除自身

            GameObject reward = Instantiate(Resources.Load("Prefab/rewardMxbAnim", typeof(GameObject)) as GameObject,
                FindObjectOfType<Canvas>().transform);//获取预设体实例化到场景中
            reward.transform.position = transform.position;//将奖励动画节点移动到自身节点的位置
            reward.SetActive(true);//显示奖励动画节点
            // Each call adds exactly one to Mxb.
            Manager.instace.gemPanel.Mxb++;//领取奖励
        };
    }
    /// <summary>
    /// X轴的运动协程
    /// </summary>
    private IEnumerator MoveX(float time)
    {
        yield return new WaitForSeconds(time);//time的等待时间
        // The 100-unit move is relative to the x at the moment the tween is created. The move
        // lasts 1 s and the next call waits 1 s, so the cycle is 2 s.
        rt.DOAnchorPosX(rt.anchoredPosition.x - 100, 1).onComplete = delegate ()//当前节点以X坐标位移-100，时间一秒
        {
            StartCoroutine(MoveX(1));//自动调用一次当前协程，时间为1秒
        };
    }
    /// <summary>
    /// Y轴的运动协程
    /// </summary>
    private IEnumerator MoveY(float time)
    {
        yield return new WaitForSeconds(time);//time的等待时间
        //伸展动画
        rt.DOScaleY(1.15f, 0.5f).SetEase(Ease.OutCubic);//y轴方向拉伸动画
        // The hop is 0.5 s up and 0.5 s down followed by a 1 s wait, a 2 s cycle that keeps it in
        // step with MoveX, which starts at the same time.
        rt.DOAnchorPosY(rt.anchoredPosition.y + 50, 0.5f).SetEase(Ease.OutCubic).onComplete = delegate ()//当前节点以Y坐标位移50，时间0.5秒
        {
            //压缩动画
            rt.DOScaleY(0.9f, 0.5f).SetEase(Ease.InQuad);//y轴方向的压缩动画
            rt.DOAnchorPosY(rt.anchoredPosition.y - 50, 0.5f).SetEase(Ease.InQuad).onComplete = delegate ()//当前节点以Y坐标位移-50，时间0.5秒
            {
                //回正动画
                rt.DOScaleY(1, 0.5f).SetEase(Ease.OutCubic);//y轴方向的回弹动画
                StartCoroutine(MoveY(1));//自动调用一次当前协程，时间为1秒
            };
        };
    }
    /// <summary>
    /// 扭动运动协程
    /// </summary>
    private IEnumerator Wriggle(float time)
    {
        yield return new WaitForSeconds(time);//time的等待时间
        //伸展
        rt.DOAnchorPosX(rt.anchoredPosition.x - 20, 0.5f);//节点以X坐标位移-20，时间0.5秒
        // Each cycle moves 20 + 70 = 70 units left in total (20 then 50) over 1 s, then waits 1 s.
        rt.DOScale(new Vector2(1.5f, 0.5f), 0.5f).onComplete = delegate ()//节点缩放为x1.5 y0.5，时间0.5秒
        {
            //回弹
            rt.DOAnchorPosX(rt.anchoredPosition.x - 50, 0.5f);//节点以X坐标位移-50，时间0.5秒
            rt.DOScale(new Vector2(1f, 1f), 0.5f).onComplete = delegate ()//节点缩放为x1 y1，时间0.5秒
            {
                StartCoroutine(Wriggle(1));//自动调用一次当前协程，时间为1秒
            };
        };
    }
    /// <summary>
    /// 闪现协程
    /// </summary>
    private IEnumerator Flash(float time)
    {
        // The time != 0 check skips the first round. The blink takes 0.4 s and starts before the 1
        // s wait, so it ends before the stretch scale tween begins.
        if (Random.Range(0, 10) < 3 && time != 0)//非首次循环（time不为0）时，随机3成可能发生
        {
            rt.DOScale(Vector3.zero, 0.2f).onComplete = delegate ()//节点缩放为xyz0，时间0.2秒
            {
                //以给定的X坐标随机负数偏移量，设置节点的x坐标
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x - Random.Range(100, 200), rt.anchoredPosition.y);
                rt.DOScale(new Vector3(1, 1, 1), 0.2f);//节点缩放为xyz1，时间0.2秒
            };
        }

        yield return new WaitForSeconds(time);//time的等待时间
        //伸展
        rt.DOAnchorPosX(rt.anchoredPosition.x - 20, 0.5f);//节点以X坐标位移-20，时间0.5秒
        rt.DOScale(new Vector2(1.5f, 0.5f), 0.5f).onComplete = delegate ()//伸展开始
        {
            //回弹
            rt.DOAnchorPosX(rt.anchoredPosition.x - 50, 0.5f);//节点以X坐标位移-50，时间0.5秒
            rt.DOScale(new Vector2(1f, 1f), 0.5f).onComplete = delegate ()//回弹开始
            {
                StartCoroutine(Flash(1));//自动调用一次当前协程，时间为1秒
            };
        };
    }
    /// <summary>
    /// 飘动状态协程
    /// </summary>
    private IEnumerator Drift(float time)
    {
        yield return new WaitForSeconds(time);//time的等待时间
        // Each 1 s step moves 100 units left to a y between -100 and 199, with no pause between
        // steps.
        rt.DOAnchorPos(new Vector2(rt.anchoredPosition.x - 100, Random.Range(-100, 200)), 1).SetEase(Ease.Flash).onComplete = delegate ()//将节点进行坐标位移，时间1秒
        {
            StartCoroutine(Drift(0));//自动调用一次当前协程，无等待时间
        };
    }
    /// <summary>
    /// 飞鱼逻辑,无奖励
    /// </summary>
    private void Fish()
    {
        // Update moves the fish along -transform.right. At -89 degrees that points up, at 0 it
        // points left and at 90 it points down, so each 2.5 s rotation traces an arc.
        rt.localEulerAngles = new Vector3(0, 0, -89);//设置向右飞行，下同
        // Every leap restarts from y -350 at the current x.
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -350);
        rt.DORotate(new Vector3(0, 0, 90), 2.5f).SetEase(Ease.OutCubic).onComplete = delegate ()
        {
            Fish();//飞越屏幕一次后执行本方法，无等待时间
        };
    }

    private void Update()
    {
        // Destroy is deferred to the end of the frame, so the rest of this Update still runs this
        // frame.
        if (rt.anchoredPosition.x < bound)//当自身节点抵达界限坐标后
        {
            if (dialog != null)
            {
                dialog.SetParent(transform);//设置文本为自身子级
            }
            Destroy(gameObject);//删除自身
        }

        if (isShowDialog)//如果需要显示文本
        {
            if (rt.anchoredPosition.x < dialogPosx && gameObject.activeSelf)//当自身节点抵达文本节点指定的随机坐标后
            {
                dialog.gameObject.SetActive(true);//显示文本节点
                dialog.DOScale(1, 0.3f).onComplete = delegate ()//文本进行0.3秒的缩放
                {
                    // The text is chosen after the 0.3 s grow-in finishes; the integer
                    // Random.Range excludes Length, so any entry can be picked.
                    dialogText.text = Manager.instace.dialog[Random.Range(0, Manager.instace.dialog.Length)];//随机获取文本配置，进行显示
                    StartCoroutine(HideDialog(4));//开启自动隐藏文本节点的计时
                };
                // Cleared at once, so the bubble shows at most once per creature.
                isShowDialog = false;//文本节点已经被生成过，无需再次生成
            }
        }
        if(type == Type.Fish)//飞鱼逻辑的情况下
        {
            transform.Translate(-transform.right * Time.deltaTime * 500, Space.World);
        }
        if (dialog != null)//文本不为empty
        {
            // This runs every frame, even while the bubble is hidden, so it is already in place
            // when it appears.
            dialog.position = transform.position - dialogOffset;//初始化状态下计算出来的偏移量
        }
    }

    /// <summary>
    /// 隐藏文本
    /// </summary>
    private IEnumerator HideDialog(float time)
    {
        yield return new WaitForSeconds(time);//time的等待时间
        // When called from Update, the bubble stays 4 s, then shrinks over 0.3 s and is
        // deactivated.
        dialog.DOScale(0, 0.3f).onComplete = delegate ()//文本进行0.3秒的缩放
        {
            dialog.gameObject.SetActive(false);//隐藏文本节点
        };
    }
}
