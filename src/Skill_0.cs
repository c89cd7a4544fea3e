/*
 * Component exposing one Skill instance for other code to fill.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Skill_0 : MonoBehaviour
{
    public Skill skill = new Skill();
}
