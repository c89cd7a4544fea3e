/// <summary>
/// Holds one soldier's identity, race, attack and attack-speed values with their separate upgrade
/// levels.
/// </summary>
public class Soldier
{
    int _id;
    Race _race;

    string _name;
    int _atk;
    int _atkLv;
    float _aspd;
    int _aspdLv;

    public int id { get { return _id; } set { _id = value; } }
    public Race race { get { return _race; } set { _race = value; } }
    public string name { get { return _name; } set { _name = value; } }
    /// <summary>
    /// Derived, not stored: atkLv 3 and aspdLv 2 give lv 4.
    /// </summary>
    public int lv { get { return atkLv + aspdLv - 1; } }
    public int atk { get { return _atk; } set { _atk = value; } }
    public int atkLv { get { return _atkLv; } set { _atkLv = value; } }
    /// <summary>
    /// Any value below LIM.aspd is raised to LIM.aspd before storing, so aspd never drops under
    /// that floor.
    /// </summary>
    public float aspd { get { return _aspd; } set { if (value < LIM.aspd) { value = LIM.aspd; } _aspd = value; } } 
    public int aspdLv { get { return _aspdLv; } set { _aspdLv = value; } }
}
