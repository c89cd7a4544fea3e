using UnityEngine;
using Ads;

/// <summary>
/// Talks to the ad network for the offline panel and the gem panel; Manager adds it to the SDK
/// object.
/// </summary>
public class Yomob : MonoBehaviour
{
    public enum AdsType { Outline, Gem }
    private AdsType adsType;
    private OutlinePanel outlinePanel;

    private OutlinePanel GetOutlinePanel()
    {
        if (outlinePanel == null)
        {
            outlinePanel = Manager.instace.transform.Find("outlinePanel").GetComponent<OutlinePanel>();
        }
        return outlinePanel;
    }

    #region 广告加载
    /// <summary>
    /// Tells the offline panel whether an ad is ready, so it shows the ad button or only cancel.
    /// </summary>
    public void BackGame()
    {
        if (AdNetwork.IsLoaded())
        {
            GetOutlinePanel().AdLoadSucceed();
        }
        else
        {
            GetOutlinePanel().AdLoadFailed();
        }
    }
    #endregion

    #region 广告播放
    public void ShowAds(AdsType type)
    {
        adsType = type;
        AdNetwork.Show(AdsFinished);
    }

    /// <summary>
    /// Pays only an ad watched to the end.
    /// </summary>
    private void AdsFinished(bool watched)
    {
        if (!watched) return;
        switch (adsType)
        {
            case AdsType.Outline:
                GetOutlinePanel().AdsReward();
                break;
            case AdsType.Gem:
                Manager.instace.gemPanel.AdsReward();
                break;
        }
    }
    #endregion
}
