/*
 * Adds no members; mob health panels use the base HUD behaviour unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobsHUDController : BattleStatisticHUDController {
    
}
