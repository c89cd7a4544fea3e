/*
 * Component exposing one Skill instance for other code to fill.
 */
using UnityEngine;

public class Skill_1 : MonoBehaviour
{
    public Skill skill = new Skill();
}
