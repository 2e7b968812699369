/*
 * Effect variant whose empty Start override keeps the base Start logic from running.
 */
using UnityEngine;

public class VfxSkillDurationMode : VfxSkillBase {

	protected override void Start ()
	{
	}
}
