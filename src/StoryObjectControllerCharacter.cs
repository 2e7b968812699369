/*
 * Adds walking-state handling to the story controller: MoveTo and TranslateTo switch on the
 * MovementController's walking flag, and the MOVE override switches it off on arrival. The
 * remaining overrides only call the base. The extra methods change the face texture animation,
 * reset the MoonBeingController and start a talk.
 */
using UnityEngine;

[System.Serializable]
public class StoryObjectControllerCharacter : StoryObjectController {


	public override void Spawn (GameObject target)
	{
		base.Spawn ( target);
	}

	public override void Despawn ()
	{
		base.Despawn ();
	}

	public override void TranslateTo (GameObject target, float duration)
	{
		this.GetComponent<MovementController>().SetIsWalking(true);
		// base.TranslateTo calls MoveTo virtually, so this class's MoveTo also runs and sets
		// walking again.
		base.TranslateTo (target, duration);
	}
	
	public override void RotateTo (GameObject target, float duration)
	{
		base.RotateTo (target, duration);
	}
	
	public override void MoveTo (GameObject target, float duration)
	{
		this.GetComponent<MovementController>().SetIsWalking(true);
		base.MoveTo (target, duration);
	}

	public void BackwardTo (GameObject target, float duration)
	{
		// Calls the base MoveTo directly, so walking is not switched on, though MOVE still
		// switches it off on arrival.
		base.MoveTo (target, duration);
	}
	
	public override void LookAtOnce (GameObject target)
	{
		base.LookAtOnce (target);
	}
	
	/// <summary>
	/// This override declares no default parameters, so calls through this type must pass all three
	/// arguments.
	/// </summary>
	public override void StartLookAt (GameObject target, bool isFollow, float speed)
	{
		base.StartLookAt (target, isFollow, speed);
	}
	
	public override void StopLookAt ()
	{
		base.StopLookAt ();
	}
	
	public override void PlayAnimationTrigger (string animationName)
	{
		base.PlayAnimationTrigger (animationName);
	}
	
	public override void PlayAnimationTrigger (string animationName, float transitionTime)
	{
		base.PlayAnimationTrigger (animationName, transitionTime);
	}

	public void ChangeCharacterFace(string face)
	{
		// Uses the first TextureAnimation found on this object or its children.
		TextureAnimation tg = this.gameObject.GetComponentInChildren<TextureAnimation>();
		tg.setAnimation( face);
	}

	public void ResetStatus()
	{
		if (this.gameObject.GetComponent<MoonBeingController>() != null)
		{
			this.gameObject.GetComponent<MoonBeingController>().Reset();
		}	
	}

	public void Talk(GameObject target)
	{
		if (this.gameObject.tag != "Player")
		{
			Debug.LogError("Player Object IS NOT PLAYER");
		}

		if(target.GetComponent<NpcController>() == null && target.GetComponent<ObjController>() == null)
		{
			Debug.LogError("THIS IS NOT NPC");
		}

		// Both checks above only log errors, so this call runs regardless and needs a
		// MoonBeingController on this object.
		this.gameObject.GetComponent<MoonBeingController>().Talk(target);
	}

	protected override void MOVE()
	{
		if ((currentAction & Action.Move) > 0) {
			float distCovered = (Time.time - positionModel.startTime) * speed;
			
			float fractionOfJourney = distCovered / positionModel.duration;
			this.gameObject.transform.position = Vector3.Lerp(positionModel.original, positionModel.target, fractionOfJourney);
			
			if(this.gameObject.transform.position == positionModel.target)
			{
				this.GetComponent<MovementController>().SetIsWalking(false);
				currentAction ^= Action.Move;
			}
		}
	}
}
