/*
 * Plain data holder for a skill's name, unlock level and description.
 */
using UnityEngine;
public class Skill
{
    string _skillName;
    int _openLv;
    string _des;

    public string SkillName { get => _skillName; set => _skillName = value; }
    public int OpenLv { get => _openLv; set => _openLv = value; }
    public string Des { get => _des; set => _des = value; }
}
