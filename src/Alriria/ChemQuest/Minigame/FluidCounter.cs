/*
 * Each physics step recounts from zero how many fluid trigger contacts the fluid system reports
 * against this GameObject, and exposes the total in count.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core.Fluid;
namespace Alriria.ChemQuest.Minigame {
public class FluidCounter : MonoBehaviour {
	public FluidSystem fluidSystem;

	[System.NonSerialized]
	public int count	= 0;

	void FixedUpdate () {
		List<FluidParticleBodyContact> contacts = fluidSystem.getTriggerContacts();

		count = 0;
		for (int i = 0; i < contacts.Count; i++) {
			if (contacts[i].body.gameObject == gameObject) {
				count++;
			}
		}
	}
}
}
