/*
 * Player HUD that adds nothing to the inherited BattleStatisticHUDController.
 */
using UnityEngine;

public class PlayerHUDController : BattleStatisticHUDController {

	
}
