/*
 * Drives scripted story actions for an object. Callers request spawns, moves and rotations, which
 * set bits in currentAction and fill the position and rotation models. FixedUpdate then applies
 * them in the order SPAWN, MOVE, ROTATE, interpolating by elapsed time times speed over duration
 * and clearing each bit when done. Look-at is delegated to an added SmoothLookAt, and animations
 * cross-fade named Animator states.
 */
using UnityEngine;


/// <summary>
/// Holds the start time, start and end vectors and duration of one interpolation; rotation treats
/// the vectors as Euler angles.
/// </summary>
public class TranslationModel {
	public float startTime;
	public Vector3 original;
	public Vector3 target;
	public float duration;
}

public class StoryObjectController : MonoBehaviour {
	
	/// <summary>
	/// Power-of-two values let several actions be active at once as bit flags; no method here
	/// clears Idle once Awake sets it.
	/// </summary>
	protected enum Action
	{
		Idle = 1,
		Spawn = 2,
		Move = 4,
		Rotate= 8,
		LookAt = 16,
	}

	/// <summary>
	/// Scales elapsed time; at 1 the fraction is the seconds since start divided by duration.
	/// </summary>
	protected float speed;
	protected Action currentAction;

	protected TranslationModel positionModel = new TranslationModel();
	protected TranslationModel rotationModel = new TranslationModel();

	void Awake()
	{
		speed = 1f;
		positionModel.original = this.gameObject.transform.position;
		rotationModel.original = this.gameObject.transform.rotation.eulerAngles;
		currentAction = Action.Idle; 

	}

	public virtual void Spawn(GameObject target)
	{
		this.gameObject.SetActive (true);
		this.gameObject.transform.position = target.transform.position;

		positionModel.original = this.gameObject.transform.position;
		positionModel.target = target.transform.position;
		rotationModel.original = this.gameObject.transform.eulerAngles;
		rotationModel.target = target.transform.eulerAngles;
		positionModel.duration = 1;

		// Setting this flag makes the next FixedUpdate snap position and Euler angles to the
		// target's.
		currentAction |= Action.Spawn;
	}

	public virtual void Despawn()
	{
		this.gameObject.SetActive(false);	
	}

	/// <summary>
	/// Runs a move and a rotation over the same duration, each starting at the current time.
	/// </summary>
	public virtual void TranslateTo(GameObject target, float duration)
	{
		MoveTo (target, duration);	
		RotateTo (target, duration);
	}

	public virtual void MoveTo(GameObject target, float duration)
	{
		positionModel.original = this.gameObject.transform.position;
		positionModel.startTime = Time.time;
		positionModel.target = target.transform.position;
		positionModel.duration = duration;
		
		currentAction |= Action.Move;
	}
	
	public virtual void MoveBy(Vector3 targetPosition, float duration)
	{
		positionModel.original = this.gameObject.transform.position;
		positionModel.startTime = Time.time;
		positionModel.target = this.gameObject.transform.position + targetPosition;
		positionModel.duration = duration;
		
		currentAction |= Action.Move;
	}
	
	public virtual void RotateTo(GameObject target, float duration)
	{	
		rotationModel.startTime = Time.time;
		rotationModel.original = this.gameObject.transform.eulerAngles;
		rotationModel.target = target.transform.eulerAngles;
		rotationModel.duration = duration;

		currentAction |= Action.Rotate;
	}

	public virtual void LookAtOnce (GameObject target)
	{
		// Keeps following at speed 15 until StopLookAt, because isFollow is passed as true.
		StartLookAt(target, true, 15);
	}

	public virtual void StartLookAt(GameObject target, bool isFollow = true, float speed = 0f)
	{
		if (this.gameObject.GetComponent<SmoothLookAt>() == null)
		{
			this.gameObject.AddComponent<SmoothLookAt>();
		}
		// Looks the target up again by name, so the first active object with that name is used;
		// with the default speed 0, the Slerp factor is 0 and the object does not turn.
		this.gameObject.GetComponent<SmoothLookAt>().StartLookAt(GameObject.Find(target.name), isFollow, speed);
	}
	
	public virtual void StopLookAt()
	{
		if (this.gameObject.GetComponent<SmoothLookAt> () != null)
		{
			this.gameObject.GetComponent<SmoothLookAt> ().StopLookAt ();
			// Destroy removes the component only at the end of the frame, so StopLookAt halts it
			// first.
			GameObject.Destroy (this.gameObject.GetComponent<SmoothLookAt> ());
		}
	}
	
	public virtual void PlayAnimationTrigger (string animationName)
	{
		PlayAnimationTrigger(animationName, 0.1f);
	}
	
	public virtual void PlayAnimationTrigger (string animationName, float transitionTime)
	{
		Animator animator = null;
		if (this.gameObject.GetComponent<MovementController>() != null)
		{
			animator = this.gameObject.GetComponent<MovementController>().animator;
		}
		else
		{
			animator = this.gameObject.GetComponent<Animator> ();
		}
		
		animator.CrossFade(Animator.StringToHash("Base Layer." + animationName), transitionTime);

		// Player objects also cross-fade the MoonBeingController's moonAnimator to the same state
		// name.
		if(this.gameObject.tag == "Player")
		{
			Animator moonAnimator =  this.gameObject.GetComponent<MoonBeingController>().moonAnimator;
			moonAnimator.CrossFade(Animator.StringToHash("Base Layer." + animationName), transitionTime);
		}
	}
	
	void FixedUpdate () 
	{
		// Because SPAWN runs first, an active move or rotation overrides its snap in the same
		// step.
		SPAWN ();
		MOVE ();
		ROTATE ();
	}

	protected virtual void ROTATE()
	{
		if ((currentAction & Action.Rotate) > 0) {

			float distCovered = (Time.time - rotationModel.startTime) * speed;

			// Example: duration 2 and speed 1, one second after the start, gives 0.5, halfway
			// between the two rotations.
			float fractionOfJourney = distCovered / rotationModel.duration;
			Quaternion from = Quaternion.Euler(rotationModel.original.x,rotationModel.original.y,rotationModel.original.z);
			Quaternion to = Quaternion.Euler(rotationModel.target.x,rotationModel.target.y,rotationModel.target.z);

			this.transform.rotation = Quaternion.Lerp (from, to, fractionOfJourney);

			// Stops once the fraction reaches 1; Lerp clamps at 1, so the rotation
			// settles on the target.
			if(fractionOfJourney >= 1f)
			{
				currentAction ^= Action.Rotate;
			}
		}
	}
	
	protected virtual void MOVE()
	{
		if ((currentAction & Action.Move) > 0) {
			float distCovered = (Time.time - positionModel.startTime) * speed;
			
			float fractionOfJourney = distCovered / positionModel.duration;
			this.gameObject.transform.position = Vector3.Lerp(positionModel.original, positionModel.target, fractionOfJourney);
			
			// Vector3.Lerp clamps at 1, so once the fraction reaches 1 the position equals the
			// target and the flag clears.
			if(this.gameObject.transform.position == positionModel.target)
			{
				currentAction ^= Action.Move;
			}
		}
	}
	
	protected virtual void SPAWN()
	{
		if ((currentAction & Action.Spawn) > 0)
		{
			this.gameObject.transform.position = positionModel.target;
			this.gameObject.transform.eulerAngles = rotationModel.target;
			currentAction ^= Action.Spawn;
		}
	}

}
