using DG.Tweening;
using UnityEngine;

/// <summary>
/// Fly-in effect: the matching icon grows at the pickup point, then moves to its slot while
/// spinning and shrinking away.
/// </summary>
public class BuffAnim : MonoBehaviour
{
    private Transform atk;
    private Transform aspd;
    private Transform crystal;
    private Transform resistance;

    private Transform curShowBuff;

    /// <summary>
    /// Child transforms are looked up on first use; an index outside 0 to 3 leaves the previous
    /// curShowBuff in place.
    /// </summary>
    public void PlayAnim(int buffIndex, Vector3 startPos, Vector3 endPos)
    {
        if (atk == null)
        {
            atk = transform.Find("atk");
            aspd = transform.Find("aspd");
            crystal = transform.Find("crystal");
            resistance = transform.Find("resistance");
        }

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

        curShowBuff.position = startPos;
        curShowBuff.localScale = Vector3.zero;
        curShowBuff.eulerAngles = Vector3.zero;
        curShowBuff.gameObject.SetActive(true);
        gameObject.SetActive(true);

        // The inner callbacks read curShowBuff when they run, so a new PlayAnim starting before
        // they finish redirects them to the newer icon.
        curShowBuff.DOScale(1, 0.3f).SetEase(Ease.InOutQuad).onComplete = () =>
        {
            curShowBuff.DOMove(endPos, 0.5f);
            // Infinite yoyo rotation has to be killed by hand when the shrink ends, or it would
            // keep running.
            var tweener = curShowBuff.DORotate(new Vector3(0, 0, 180), 0.15f).SetLoops(-1, LoopType.Yoyo);
            curShowBuff.DOScale(0, 0.8f).onComplete = () =>
            {
                gameObject.SetActive(false);
                curShowBuff.gameObject.SetActive(false);
                tweener.Kill();
            };
        };
    }
}
