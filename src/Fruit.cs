/*
 * Runs a twenty-tile prize wheel. Pressing "go" costs 5 of gemPanel.Mxb and picks the winning tile
 * by weighted chance from prob. Update then moves a highlight around the tiles, slowing down over
 * the last round until it stops on that tile, and GetReward grants the tile's prize through
 * GameReward. isStart blocks new spins from the press until ShowCloseBtn clears it, while run
 * alone decides whether Update moves the highlight. The border lights blink on their own
 * coroutines for as long as the panel is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Fruit : MonoBehaviour
{
    Button go;
    Button closeBtn;
    Transform lights;
    private Sprite[] imageSprites = new Sprite[2];
    /// <summary>
    /// Index 0 is the highlighted tile look and index 1 the idle look, as Update and OnGoClick use
    /// them.
    /// </summary>
    private Sprite[] rewardBgSprites = new Sprite[2];
    List<Image> lightImages = new List<Image>();
    /// <summary>
    /// Update wraps at this length, so the panel needs twenty tile children ahead of its last two
    /// children.
    /// </summary>
    Image[] rewardBgs = new Image[20];
    bool run;
    Image lastSelectedImage;
    GameReward gameReward;
    private long rewardCount;
    /// <summary>
    /// Weights per tile that add up to 100, so each is a percent chance. Tiles 1, 13 and 17 each
    /// get 10, and tile 0 gets 2.
    /// </summary>
    int[] prob = new[] {2, 10, 3, 4, 6, 4, 4, 3, 4, 6, 4, 3, 4, 10, 6, 4, 6, 10, 3, 4};
    bool isStart;
    int rewardIndex;
    void OnEnable()
    {
        // OnEnable runs on every activation, but the lookups and listeners are set up only on the
        // first, when go is still unassigned.
        if (go == null)
        {
            imageSprites[0] = Resources.Load("Texture/水果机4", typeof(Sprite)) as Sprite;
            imageSprites[1] = Resources.Load("Texture/水果机5", typeof(Sprite)) as Sprite;
            rewardBgSprites[0] = Resources.Load("Texture/水果机7", typeof(Sprite)) as Sprite;
            rewardBgSprites[1] = Resources.Load("Texture/水果机6", typeof(Sprite)) as Sprite;
            go = transform.Find("go").GetComponent<Button>();
            go.onClick.AddListener(OnGoClick);
            lights = transform.Find("light");
            for (sbyte i = 0; i < lights.childCount; i++)
            {
                lightImages.Add(lights.GetChild(i).GetComponent<Image>());
            }

            // Every child except the last two is a tile. The sbyte counters limit these loops to
            // 127 children.
            for (sbyte i = 0; i < transform.childCount-2; i++)
            {
                rewardBgs[i] = transform.GetChild(i).GetComponent<Image>();
            }
            gameReward = transform.parent.GetComponent<GameReward>();
            rewardCount = 0;
            closeBtn = transform.parent.Find("closeBtn").GetComponent<Button>();
            // The close button sits under the parent. Clicks while this panel is inactive are
            // ignored, and otherwise the click hides this panel, the reward popup and the
            // GameReward object.
            closeBtn.onClick.AddListener((() => {
                if (!gameObject.activeSelf)
                {
                    return;
                }
                gameObject.SetActive(false);
                gameReward.CloseRewardBg();
                gameReward.gameObject.SetActive(false);
                
            }));
        }

        // Even and odd lights start on opposite sprites and flip every half second, so neighbours
        // always alternate. The blinking has to be restarted here because deactivating the object
        // stops its coroutines.
        for (sbyte i = 0; i < lightImages.Count; i++)
        {
            if (i % 2 == 0)
            {
                lightImages[i].sprite = imageSprites[1];
                StartCoroutine(SwitchSprite(lightImages[i],0));
            }
            else
            {
                lightImages[i].sprite = imageSprites[0];
                StartCoroutine(SwitchSprite(lightImages[i],1));
            }

            lightImages[i].SetNativeSize();
        }
    }

    /// <summary>
    /// Each flip starts a new coroutine for the next one, so the blinking goes on until the object
    /// is deactivated.
    /// </summary>
    IEnumerator SwitchSprite(Image image,int index)
    {
        yield return new WaitForSeconds(0.5f);
        image.sprite = imageSprites[index];
        image.SetNativeSize();
        StartCoroutine(SwitchSprite(image,index == 0 ? 1:0));
    }

    void OnGoClick()
    {
        if (isStart)
        {
            return;
        }
        // With fewer than 5 the press does nothing, and nothing is spent.
        if (Manager.instace.gemPanel.Mxb<5)
        {
            return;
        }

        Manager.instace.gemPanel.Mxb -= 5;
        // The close button stays hidden for the whole spin and comes back only through
        // ShowCloseBtn.
        closeBtn.gameObject.SetActive(false);
        gameReward.CloseRewardBg();
        if (lastSelectedImage != null)
        {
            lastSelectedImage.sprite = rewardBgSprites[1];
        }
        else
        {
            lastSelectedImage = rewardBgs[0];
            lastSelectedImage.sprite = rewardBgSprites[0];
        }
        index = 0;
        timer = 0;
        isStart = true;
        run = true;
        // The upper bound is exclusive, so 2, 3 or 4 rounds. The rounds count down each time the
        // highlight wraps back to tile 0.
        round = Random.Range(2, 5);
        gap = gapTime;
        rewardIndex = -1;
        var randInt = Random.Range(0, 100);
        int sum = 0;
        // Finds the first tile whose running total is above the roll. For example, a roll of 13
        // passes the totals 2 and 12 and stops at 15, so the winner is tile 2. The totals reach
        // 100, so a roll from 0 to 99 always sets rewardIndex.
        for (sbyte i = 0; i < prob.Length; i++)
        {
            sum += prob[i];
            if (randInt < sum)
            {
                rewardIndex = i;
                break;
            }
        }

        // Slowing starts at round 1 and adds this amount once per step. Round 1 has 20 steps, and
        // round 0 takes rewardIndex steps before the stop. So by the last step the gap is 0.02 +
        // 0.33 = 0.35, which is exactly gapTimeMax.
        gapTimeAdd = (gapTimeMax - gapTime) / (rewardIndex + rewardBgs.Length);
    }

    const float gapTime = 0.02f;
    float gap;
    float timer;
    int index;
    int round;
    const float gapTimeMax = 0.35f;
    float gapTimeAdd;

    void Update()
    {
        if (!run)
        {
            return;
        }

        timer += Time.deltaTime;
        // Advances one tile each time the accumulated time reaches the current gap.
        if (timer < gap)
        {
            return;
        }

        index++;
        if (index == rewardBgs.Length)
        {
            index = 0;
            round--;
        }

        // Highlights the new tile and returns the previous one to the idle look.
        rewardBgs[index].sprite = rewardBgSprites[0];
        lastSelectedImage.sprite = rewardBgSprites[1];
        lastSelectedImage = rewardBgs[index];
        timer = 0;
        // Only the last two rounds slow down. The wheel stops only in round 0, when the highlight
        // reaches the chosen tile.
        if (round <= 1)
        {
            gap += gapTimeAdd;
            if (round == 0 && index == rewardIndex)
            {
                run = false;
                GetReward();
                
            }
                
        }
    }

    /// <summary>
    /// Clearing isStart here means a new spin is possible only once the close button is shown
    /// again.
    /// </summary>
    IEnumerator ShowCloseBtn(float time)
    {   
        yield return new WaitForSeconds(time);
        closeBtn.gameObject.SetActive(true);
        isStart = false;
    }

    IEnumerator RainTween(Sprite sprite)
    {
        yield return new WaitForSeconds(0.5f);
        gameReward.rain.SetImage(sprite);
    }

    IEnumerator ShowRewardPanel(int index)
    {
        yield return new WaitForSeconds(2.5f);
        gameReward.ReceiveInfo(index,rewardCount,gameObject);
    }
    /// <summary>
    /// Each case grants the prize of the tile the wheel stopped on. Resource prizes add the amount,
    /// start the rain after 0.5 s, show the popup after 2.5 s and bring back close after 3.5 s.
    /// Buff tiles pass SetBuffInfo a number, a duration of 120 or GameReward.buffTime, and the
    /// tile's position. Tiles 1, 13 and 17 give nothing, which happens 30 percent of the time.
    /// </summary>
    void GetReward()
    {
        switch (rewardIndex)
        {
            case 0:
                // Fixed 10 gems, shown with sprite 7.
                rewardCount = GameReward.gemReward;
                Manager.instace.Gem += rewardCount;
                StartCoroutine(ShowRewardPanel(7));
                StartCoroutine(RainTween(gameReward.sprites[7]));
                StartCoroutine(ShowCloseBtn(3.5f));
                break;
            case 1:
                StartCoroutine(ShowCloseBtn(1f));
                break;
            case 2:
                gameReward.buff.SetBuffInfo(3,120,rewardBgs[2].transform.position);
                StartCoroutine(ShowCloseBtn(1f));
                break;
            case 3:
                rewardCount = gameReward.CrystalReward(Manager.instace.crystalPanel.PowerProduceRate);
                Manager.instace.crystalPanel.Power += rewardCount;
                StartCoroutine(ShowRewardPanel(0));
                StartCoroutine(RainTween(gameReward.sprites[0]));
                StartCoroutine(ShowCloseBtn(3.5f));
                break;
            case 4:
                gameReward.buff.SetBuffInfo(0,GameReward.buffTime,rewardBgs[4].transform.position);
                StartCoroutine(ShowCloseBtn(1f));
                break;
            case 5:
                rewardCount = gameReward.CrystalReward(Manager.instace.crystalPanel.SpiritProduceRate);
                Manager.instace.crystalPanel.Spirit += rewardCount;
                StartCoroutine(ShowRewardPanel(1));
                StartCoroutine(RainTween(gameReward.sprites[1]));
                StartCoroutine(ShowCloseBtn(3.5f));
                break;
            case 6:
                rewardCount = gameReward.GoldReward();
                Manager.instace.Gold += rewardCount;
                StartCoroutine(ShowRewardPanel(6));
                StartCoroutine(RainTween(gameReward.sprites[6]));
                StartCoroutine(ShowCloseBtn(3.5f));
                break;
            case 7:
                gameReward.buff.SetBuffInfo(0,120,rewardBgs[7].transform.position);
                StartCoroutine(ShowCloseBtn(1f));
                break;
            case 8:
                rewardCount = gameReward.CrystalReward(Manager.instace.crystalPanel.SoulProduceRate);
                Manager.instace.crystalPanel.Soul += rewardCount;
                StartCoroutine(ShowRewardPanel(3));
                StartCoroutine(RainTween(gameReward.sprites[3]));
                StartCoroutine(ShowCloseBtn(3.5f));
                break;
            case 9:
                gameReward.buff.SetBuffInfo(1,GameReward.buffTime,rewardBgs[9].transform.position);
                StartCoroutine(ShowCloseBtn(1f));
                break;
            case 10:
                // Gives back the 5 spent on the spin, added to the GemPanel two levels up.
                rewardCount = 5;
                transform.parent.parent.GetComponent<GemPanel>().Mxb += (int)rewardCount;
                StartCoroutine(ShowRewardPanel(8));
                StartCoroutine(RainTween(gameReward.sprites[8]));
                StartCoroutine(ShowCloseBtn(3.5f));
                break;
            case 11:
                gameReward.buff.SetBuffInfo(2,120,rewardBgs[11].transform.position);
                StartCoroutine(ShowCloseBtn(1f));
                break;
            case 12:
                rewardCount = gameReward.CrystalReward(Manager.instace.crystalPanel.RealityProduceRate);
                Manager.instace.crystalPanel.Reality += rewardCount;
                StartCoroutine(ShowRewardPanel(2));
                StartCoroutine(RainTween(gameReward.sprites[2]));
                StartCoroutine(ShowCloseBtn(3.5f));
                break;
            case 13:
                StartCoroutine(ShowCloseBtn(1f));
                break;
            case 14:
                gameReward.buff.SetBuffInfo(3,GameReward.buffTime,rewardBgs[14].transform.position);
                StartCoroutine(ShowCloseBtn(1f));
                break;
            case 15:
                rewardCount = gameReward.CrystalReward(Manager.instace.crystalPanel.TimeProduceRate);
                Manager.instace.crystalPanel._Time += rewardCount;
                StartCoroutine(ShowRewardPanel(4));
                StartCoroutine(RainTween(gameReward.sprites[4]));
                StartCoroutine(ShowCloseBtn(3.5f));
                break;
            case 16:
                gameReward.buff.SetBuffInfo(2,GameReward.buffTime,rewardBgs[16].transform.position);
                StartCoroutine(ShowCloseBtn(1f));
                break;
            case 17:
                StartCoroutine(ShowCloseBtn(1f));
                break;
            case 18:
                rewardCount = gameReward.CrystalReward(Manager.instace.crystalPanel.SpaceProduceRate);
                Manager.instace.crystalPanel.Space += rewardCount;
                StartCoroutine(ShowRewardPanel(5));
                StartCoroutine(RainTween(gameReward.sprites[5]));
                StartCoroutine(ShowCloseBtn(3.5f));
                break;
            case 19:
                gameReward.buff.SetBuffInfo(1,120,rewardBgs[19].transform.position);
                StartCoroutine(ShowCloseBtn(1f));
                break;
        }
    }

    /// <summary>
    /// Clearing isStart lets a spin that was cut short by hiding the panel start again on the next
    /// opening. The stopped tile is also set back to its idle look.
    /// </summary>
    void OnDisable()
    {
        isStart = false;
        if (lastSelectedImage != null)
        {
            lastSelectedImage.sprite = rewardBgSprites[1];
        }
    }
}
