/*
 * Plays a named Base Layer Animator state with a short crossfade when its state requirement is
 * met, both on enable and whenever the controller re-triggers it.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ObjectEventAnimator : ObjectEventTrigger {

	public string animationName;

	#region Unity Methods

	void OnEnable()
	{
		Trigger();
	}
	#endregion

	public override void Trigger()
	{
		if(stateRequirement == null || stateRequirement.isGameStateMeet())
		{
			GetComponent<Animator>().CrossFade(Animator.StringToHash("Base Layer."+animationName), 0.1f);
		}
	}

}
