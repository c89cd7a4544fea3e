/*
 * Plays a buff's fly-in with DOTween: the matching child pops up at the reward position, then
 * flies to its slot while spinning and shrinking, and is hidden along with this holder when it
 * finishes.
 */
using DG.Tweening;
using UnityEngine;

public class BuffAnim : MonoBehaviour
{
    private Transform atk;
    private Transform aspd;
    private Transform crystal;
    private Transform resistance;

    /// <summary>
    /// Most recently started icon; the final callback compares against it.
    /// </summary>
    private Transform curShowBuff;

    public void PlayAnim(int buffIndex, Vector3 startPos, Vector3 endPos)
    {
        // Children are looked up once, on the first call, with atk still null as the marker.
        if (atk == null)
        {
            atk = transform.Find("atk");
            aspd = transform.Find("aspd");
            crystal = transform.Find("crystal");
            resistance = transform.Find("resistance");
        }

        // Indices follow Buff's icon order; any other value leaves curShowBuff unchanged.
        switch (buffIndex)
        {
            case 0:
                // atk
                curShowBuff = atk;
                break;
            case 1:
                // aspd
                curShowBuff = aspd;
                break;
            case 2:
                // crystal
                curShowBuff = crystal;
                break;
            case 3:
                // resistance
                curShowBuff = resistance;
                break;
        }

        // Resets scale and rotation so each play starts from nothing, even if an earlier run was
        // cut off.
        curShowBuff.position = startPos;
        curShowBuff.localScale = Vector3.zero;
        curShowBuff.eulerAngles = Vector3.zero;
        curShowBuff.gameObject.SetActive(true);
        gameObject.SetActive(true);

        // The callbacks keep their own icon, so a new PlayAnim starting before they finish leaves
        // them on it; the holder is hidden only by the newest icon.
        Transform showBuff = curShowBuff;
        showBuff.DOScale(1, 0.3f).SetEase(Ease.InOutQuad).onComplete = () =>
        {
            // The 0.5-second move ends before the 0.8-second shrink; the spin swings between 0 and
            // 180 degrees every 0.15 seconds until the final callback kills it.
            showBuff.DOMove(endPos, 0.5f);
            var tweener = showBuff.DORotate(new Vector3(0, 0, 180), 0.15f).SetLoops(-1, LoopType.Yoyo);
            showBuff.DOScale(0, 0.8f).onComplete = () =>
            {
                if (showBuff == curShowBuff) gameObject.SetActive(false);
                showBuff.gameObject.SetActive(false);
                tweener.Kill();
            };
        };
    }
}
