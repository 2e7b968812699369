/*
 * Experience table that lists, for each level, the experience needed to reach the next level.
 */
using System.Collections.Generic;
using UnityEngine;

public class SOExperience : ScriptableObject
{
    public List<int> ToNextLevelExp;
}
