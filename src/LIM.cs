/// <summary>
/// Holds game-wide tuning constants as compile-time values. The gift panel reads the gift entries:
/// giftLimit 100 caps each gift track, so attack tops out at 100 × 1% and attack speed at 100 ×
/// 0.02 = 2.0.
/// </summary>
public class LIM
{
    public const float upLvGold = 1.0835f;
    public const float upLvCrystal = 1.063f;
    public const float upLvAltarGold = 1.064f;
    public const float upLvAltarCrystal = 1.065f;
    public const float aspd = 0.2f;
    public const int crit = 2;
    public const float starRewardAtkPercent = 0.5f;
    public const float giftAtkPercent = 0.01f;
    public const float giftAspd = 0.02f;
    public const int giftPowerCrystal = 6;
    public const int giftSpiritCrystal = 5;
    public const int giftRealityCrystal = 4;
    public const int giftSoulCrystal = 3;
    public const int giftTimeCrystal = 2;
    public const int giftSpaceCrystal = 1;
    public const int giftLimit = 100;
    public const long longMax = 900000000000000000;
}
