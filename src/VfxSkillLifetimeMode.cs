/*
 * Effect variant that skips base Start and copies each set duration into every listed particle
 * system's start lifetime.
 */
using UnityEngine;
using System.Collections.Generic;

public class VfxSkillLifetimeMode : VfxSkillBase {
	public List<ParticleSystem> particleObjects;

	protected override void Start ()
	{
	}

	public override void SetDuration(float pDuration)
	{
		base.SetDuration (pDuration);
		foreach(ParticleSystem ps in particleObjects)
			ps.startLifetime = duration;
	}
}
