/*
 * Empty singleton component adding nothing beyond its SingletonMonoBehaviour base.
 */
using UnityEngine;

public class BattleVfxContainer : Alriria.Core.SingletonMonoBehaviour<BattleVfxContainer>
{
}
