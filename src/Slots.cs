/*
 * Runs a slot machine that costs 2 gemPanel.Mxb per spin. OnEnable draws the outcome and per-reel
 * loop counts before each spin. The button animates the lever through Stick, which then starts six
 * reel tweens that keep looping through DOTween onComplete callbacks until their counters run out.
 * The lower images only scroll random sprites, while the upper images show the result. When the
 * right upper reel stops, a win is shown through gameReward.rain and paid by GetReward, while a
 * loss only waits. Either way, ShowCloseBtn calls OnEnable to draw the next spin's outcome.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Slots : MonoBehaviour
{
    Button btn, closeBtn;
    Image left, middle, right, left_up, middle_up, right_up;
    int leftLoops, middleLoops, rightLoops, left_up_Loops, middle_up_Loops, right_up_Loops;
    Image stick;
    Vector2[] originalPos = new Vector2[6];
    Sprite[] stickSprites = new Sprite[5];
    /// <summary>
    /// These are percent weights against Random.Range(0, 100). They sum to 70, so in the other 30
    /// percent of cases rewardIndex stays -1, a loss. The order must match gameReward.sprites and
    /// the cases in GetReward.
    /// </summary>
    int[] prob = new int[] { 15, 10, 5, 5, 5, 5, 20, 5 };
    int rewardIndex;
    long rewardCount;
    bool isStart;
    GameReward gameReward;

    void Awake()
    {
        btn = GetComponent<Button>();
        left = transform.Find("content/left").GetComponent<Image>();
        middle = transform.Find("content/middle").GetComponent<Image>();
        right = transform.Find("content/right").GetComponent<Image>();
        left_up = transform.Find("content/left_up").GetComponent<Image>();
        middle_up = transform.Find("content/middle_up").GetComponent<Image>();
        right_up = transform.Find("content/right_up").GetComponent<Image>();
        btn.onClick.AddListener(() =>
        {
            // isStart blocks a second spin until ShowCloseBtn runs OnEnable, which clears it.
            if (isStart) return;
            if (Manager.instace.gemPanel.Mxb < 2) return;
            Manager.instace.gemPanel.Mxb -= 2;
            isStart = true;
            StartCoroutine(Stick(1));
            gameReward.CloseRewardBg();
        });
        originalPos[0] = left.rectTransform.anchoredPosition;
        originalPos[1] = middle.rectTransform.anchoredPosition;
        originalPos[2] = right.rectTransform.anchoredPosition;
        originalPos[3] = left_up.rectTransform.anchoredPosition;
        originalPos[4] = middle_up.rectTransform.anchoredPosition;
        originalPos[5] = right_up.rectTransform.anchoredPosition;

        gameReward = transform.parent.GetComponent<GameReward>();
        stick = transform.Find("stick").GetComponent<Image>();
        stickSprites[0] = Resources.Load("Texture/老虎机1", typeof(Sprite)) as Sprite;
        stickSprites[1] = Resources.Load("Texture/老虎机2", typeof(Sprite)) as Sprite;
        stickSprites[2] = Resources.Load("Texture/老虎机3", typeof(Sprite)) as Sprite;
        // Indices 3 and 4 repeat 1 and 0, so stepping from 1 to 4 plays the lever forward and
        // back.
        stickSprites[3] = stickSprites[1];
        stickSprites[4] = stickSprites[0];

        closeBtn = transform.parent.Find("closeBtn").GetComponent<Button>();
        closeBtn.onClick.AddListener(() =>
        {
            // Does nothing while this slot object is inactive.
            if (!gameObject.activeSelf) return;
            gameObject.SetActive(false);
            gameReward.CloseRewardBg();
            gameReward.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Shows one lever sprite every 0.08 seconds by starting itself again with the next index. At
    /// the last index (4), about 0.32 seconds after index 1, it starts all six reels at once and
    /// ends. The close button stays hidden until ShowCloseBtn.
    /// </summary>
    IEnumerator Stick(int index)
    {
        closeBtn.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.08f);
        stick.sprite = stickSprites[index];
        if (index == stickSprites.Length - 1)
        {
            MoveLowerReel(left, 120, 0.1f);
            MoveUpperReel(left_up, 120, 0.1f);
            MoveLowerReel(middle, 120, 0.1f);
            MoveUpperReel(middle_up, 120, .1f);
            MoveLowerReel(right, 120, 0.1f);
            MoveUpperReel(right_up, 120, .1f);
            yield break;
        }
        StartCoroutine(Stick(++index));
    }

    void OnEnable()
    {
        // 计数器
        leftLoops = left_up_Loops = Random.Range(4, 7);
        middleLoops = middle_up_Loops = leftLoops + 3;
        rightLoops = right_up_Loops = middleLoops + 2;

        rewardCount = 0;
        rewardIndex = -1;
        // The cumulative weights are 15, 25, 30, 35, 40, 45, 65 and 70. A rate of 50 first falls
        // under 65, at index 6 (gold). A rate of 70 or more matches nothing and stays a loss.
        int rate = Random.Range(0, 100);
        int n = 0;
        for (int i = 0; i < prob.Length; i++)
        {
            n += prob[i];
            if (rate < n)
            {
                rewardIndex = i;
                break;
            }
        }
        isStart = false;
    }

    void MoveLowerReel(Image image, float dis, float time)
    {
        // Each pass moves down out of view, counts one cycle, jumps to +dis with a new random
        // sprite and slides back to 0. A counter below zero ends the chain with the image at -dis,
        // so a counter of 5 gives six downward passes.
        image.rectTransform.DOAnchorPosY(-dis, time).SetEase(Ease.Linear).onComplete =
            () =>
            {
                if (image == left)
                {
                    leftLoops--;
                    if (leftLoops < 0) return;
                }
                else if (image == middle)
                {
                    middleLoops--;
                    if (middleLoops < 0) return;
                }
                else if (image == right)
                {
                    rightLoops--;
                    if (rightLoops < 0) return;
                }
                image.sprite = gameReward.sprites[Random.Range(0, 8)];
                image.SetNativeSize();
                image.rectTransform.anchoredPosition = new Vector2(image.rectTransform.anchoredPosition.x, dis);
                image.rectTransform.DOAnchorPosY(0, time).SetEase(Ease.Linear).onComplete =
                    () =>
                    {
                        MoveLowerReel(image, dis, time);
                    };
            };
    }

    void MoveUpperReel(Image image, float dis, float time)
    {
        // Each pass slides to 0, counts one cycle, slides to -dis, then jumps to +dis and repeats.
        // A counter below zero stops the reel at 0, in view, so the sprite set on the pass where
        // the counter is 0 is the one left showing.
        image.rectTransform.DOAnchorPosY(0, time).SetEase(Ease.Linear).onComplete =
            () =>
            {
                if (image == left_up)
                {
                    left_up_Loops--;
                    if (left_up_Loops < 0) return;
                }
                else if (image == middle_up)
                {
                    middle_up_Loops--;
                    if (middle_up_Loops < 0) return;
                }
                else if (image == right_up)
                {
                    right_up_Loops--;
                    if (right_up_Loops < 0) return;
                }
                image.rectTransform.DOAnchorPosY(-dis, time).SetEase(Ease.Linear).onComplete =
                    () =>
                    {
                        // All counters start together and drop once per 0.2-second cycle, and
                        // right_up has the largest, so right_up_Loops is 0 only on the right
                        // reel's last pass. That starts the follow-up coroutine exactly once per
                        // spin.
                        if (image == left_up && left_up_Loops == 0 || image == middle_up && middle_up_Loops == 0 || image == right_up && right_up_Loops == 0)
                        {
                            if (rewardIndex >= 0)
                            {
                                image.sprite = gameReward.sprites[rewardIndex];
                                image.SetNativeSize();
                                if (right_up_Loops == 0) StartCoroutine(RainTween(image.sprite));
                            }
                            else
                            {
                                // On a loss, the right reel is redrawn until it differs from the
                                // middle one, so the three never show the same sprite.
                                do
                                {
                                    image.sprite = gameReward.sprites[Random.Range(0, 8)];
                                    image.SetNativeSize();
                                } while (image == right_up && image.sprite == middle_up.sprite);  //强制重新随机最后一个滚轮
                                if (right_up_Loops == 0) StartCoroutine(ShowCloseBtn());
                            }
                        }
                        image.rectTransform.anchoredPosition = new Vector2(image.rectTransform.anchoredPosition.x, dis);
                        MoveUpperReel(image, dis, time);
                    };
            };
    }

    void OnDisable()
    {
        // Puts the reels back at the positions saved in Awake and shows sprite 6 on the lower row,
        // whatever point a spin had reached.
        isStart = false;
        left.rectTransform.anchoredPosition = originalPos[0];
        middle.rectTransform.anchoredPosition = originalPos[1];
        right.rectTransform.anchoredPosition = originalPos[2];
        left_up.rectTransform.anchoredPosition = originalPos[3];
        middle_up.rectTransform.anchoredPosition = originalPos[4];
        right_up.rectTransform.anchoredPosition = originalPos[5];
        middle.sprite = right.sprite = left.sprite = gameReward.sprites[6];
        left.SetNativeSize();
        right.SetNativeSize();
        middle.SetNativeSize();
    }

    IEnumerator ShowCloseBtn()
    {
        yield return new WaitForSeconds(0.5f);
        closeBtn.gameObject.SetActive(true);
        // Draws the next outcome and clears isStart, which lets the spin button work again.
        OnEnable();
    }

    IEnumerator RainTween(Sprite sprite)
    {
        // On a win, the sprite goes to gameReward.rain one second after the right reel stops, and
        // GetReward pays two seconds after that.
        yield return new WaitForSeconds(1f);
        gameReward.rain.SetImage(sprite);
        StartCoroutine(GetReward());
    }

    IEnumerator GetReward()
    {
        yield return new WaitForSeconds(2f);
        // The case numbers are the prob indices. Cases 0 to 5 pay a crystal scaled by its
        // production rate through CrystalReward, 6 pays GoldReward, and 7 pays the fixed
        // GameReward.gemReward. Only wins reach this coroutine, so rewardIndex is never -1 here.
        switch (rewardIndex)
        {
            case 0:
                rewardCount = gameReward.CrystalReward(Manager.instace.crystalPanel.PowerProduceRate);
                Manager.instace.crystalPanel.Power += rewardCount;
                break;
            case 1:
                rewardCount = gameReward.CrystalReward(Manager.instace.crystalPanel.SpiritProduceRate);
                Manager.instace.crystalPanel.Spirit += rewardCount;
                break;
            case 2:
                rewardCount = gameReward.CrystalReward(Manager.instace.crystalPanel.RealityProduceRate);
                Manager.instace.crystalPanel.Reality += rewardCount;
                break;
            case 3:
                rewardCount = gameReward.CrystalReward(Manager.instace.crystalPanel.SoulProduceRate);
                Manager.instace.crystalPanel.Soul += rewardCount;
                break;
            case 4:
                rewardCount = gameReward.CrystalReward(Manager.instace.crystalPanel.TimeProduceRate);
                Manager.instace.crystalPanel._Time += rewardCount;
                break;
            case 5:
                rewardCount = gameReward.CrystalReward(Manager.instace.crystalPanel.SpaceProduceRate);
                Manager.instace.crystalPanel.Space += rewardCount;
                break;
            case 6:
                rewardCount = gameReward.GoldReward();
                Manager.instace.Gold += rewardCount;
                break;
            case 7:
                rewardCount = GameReward.gemReward;
                Manager.instace.Gem += rewardCount;
                break;
        }
        // ReceiveInfo gets the index and the amount after the resource has already been added.
        gameReward.ReceiveInfo(rewardIndex, rewardCount, gameObject);
        StartCoroutine(ShowCloseBtn());
    }
}
