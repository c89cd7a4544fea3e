/*
 * Plays a one-shot reward flight. On enable it caches the child Images and the gem button's
 * RectTransform. It moves the first three children to fixed spots over 0.3 s. When the third
 * arrives, all three fly to the gem button while shrinking to zero, and the object destroys itself
 * when the last shrink ends. At least three children are required.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RewardMxbAnim : MonoBehaviour
{
    private Image[] images;
    private RectTransform gemPanelBtn;

    private void OnEnable()
    {
        if (images == null)
        {
            images = new Image[transform.childCount];
            for (sbyte i = 0; i < images.Length; i++)
            {
                images[i] = transform.GetChild(i).GetComponent<Image>();
            }
            gemPanelBtn = transform.parent.Find("operatePanel/bottomBar/gemPanelBtn").GetComponent<RectTransform>();
        }

        images[0].rectTransform.DOAnchorPos(new Vector2(60, 160), 0.3f);
        images[1].rectTransform.DOAnchorPos(new Vector2(150, 200), 0.3f);
        // The follow-up hangs on the third tween only; all three start together with equal
        // duration, so the others are done too.
        images[2].rectTransform.DOAnchorPos(new Vector2(230, 150), 0.3f).onComplete = () =>
        {
            // DOMove uses world positions, so the button's world position works whatever the
            // anchors. The one-second shrink outlasts the 0.7 s flight.
            images[0].rectTransform.DOMove(gemPanelBtn.position, 0.7f);
            images[1].rectTransform.DOMove(gemPanelBtn.position, 0.7f);
            images[2].rectTransform.DOMove(gemPanelBtn.position, 0.7f);

            images[0].rectTransform.DOScale(0, 1f);
            images[1].rectTransform.DOScale(0, 1f);
            images[2].rectTransform.DOScale(0, 1f).onComplete = () =>
            {
                GameObject.Destroy(gameObject);
            };
        };
    }
}
