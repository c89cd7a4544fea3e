using UnityEngine;

/// <summary>
/// 渠道信息, on the object tagged SDK; RatePanel picks the store address from channel.
/// </summary>
public class UM : MonoBehaviour
{
    public Channel channel;
}

/// <summary>
/// Outside UM because RatePanel names it as Channel.TapTap.
/// </summary>
public enum Channel { TapTap }
