/*
 * Sets Start and Stop triggers on an Animator and passes summonPetticle calls to a BattleManager
 * that is set at runtime.
 */
using UnityEngine;

public class BattleCircleController : MonoBehaviour {
	[System.NonSerialized]
	public BattleManager battleManager = null;
	public Animator anim;

	public void startAnimation()
	{
		anim.SetTrigger("Start");
	}

	public void stopAnimation()
	{
		anim.SetTrigger("Stop");
		this.gameObject.SetActive(false);
	}

	public void summonPetticle(int i)
	{
		battleManager.summonPetticle(i);
	}
}
