/*
 * Relays calls made on this child object to the PetticleController on its parent. Each relay
 * returns quietly when there is no parent or no controller.
 */
using UnityEngine;

public class AnimatorDelegate : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void IsSpawned()
	{
		// With no parent there is nothing to forward to.
		if (this.transform.parent == null)
			return;

		PetticleController petticle = this.transform.parent.GetComponent<PetticleController>();
		if(petticle != null)
		{
			petticle.IsSpawned();
		}
	}

	public void Animation_AttackIsDone()
	{
		if (this.transform.parent == null)
			return;
		
		PetticleController petticle = this.transform.parent.GetComponent<PetticleController>();
		if(petticle != null)
		{
			petticle.Animation_AttackIsDone();
		}
	}

	public void Animation_HideIsDone()
	{
		if (this.transform.parent == null)
			return;
		
		PetticleController petticle = this.transform.parent.GetComponent<PetticleController>();
		if(petticle != null)
		{
			petticle.Animation_HideIsDone();
		}
	}

	public void DestroyMe()
	{
		// Removes the whole parent object, taking this child with it.
		GameObject.Destroy(this.transform.parent.gameObject);
	}

	/// <summary>
	/// Accepts the call and does nothing.
	/// </summary>
	public void IsDone()
	{

	}
}
