/// <summary>
/// 种族: the first six are the gift races (gift keys _0 to _5); Cycle and Comb_0 to Comb_4 pay in
/// crystals.
/// </summary>
public enum Race { Human, Ogre, Robot, Ghost, Ancient, Holy, Cycle, Comb_0, Comb_1, Comb_2, Comb_3, Comb_4 }
