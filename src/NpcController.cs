/*
 * NPC form of ObjController: starts its animation at a random point, turns to face the speaker
 * before the base talk logic, and looks up a localized name keyed by the actor's objectID.
 */
using UnityEngine;

public class NpcController : ObjController
{
	public void Awake()
	{
		onCurrentState = null;

		// Randomize animation
		var anim = this.GetComponentInChildren<Animator> ();
		if (anim != null) {

			// Replays the current state from a random normalized time between 0 and 1, so NPCs
			// sharing an animation are out of step.
			int stateMachineHash = anim.GetCurrentAnimatorStateInfo (0).fullPathHash;
			anim.Play (stateMachineHash, -1, UnityEngine.Random.Range(0.0f, 1.0f));

		}
	}

	public override void Talk (GameObject speaker)
	{
		if(speaker != null)
		{
			this.gameObject.transform.LookAt(speaker.transform);
	
			//Stop NPC from 'Tilting'
			this.gameObject.transform.eulerAngles = new Vector3(0,this.gameObject.transform.eulerAngles.y,0);
		}

		base.Talk (speaker);
	}

	public string GetNpcName()
	{
		if (actor == null) {
			// With no actor there is no key, so an empty name is returned.
			return string.Empty;
		}

		return SmartLocalization.LanguageManager.Instance.GetTextValue (actor.objectID);
	}
}
