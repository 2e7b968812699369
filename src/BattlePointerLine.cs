/*
 * Sets the connector line's sprite from a pointer status.
 */
using UnityEngine;

public class BattlePointerLine : MonoBehaviour {

    public Sprite spritePetticleSwap;
	public Sprite spriteAttack;

	public BattlePointerStatus defaultStatus;
	private BattlePointerStatus currentStatus;

    public void SetPointerStatus(BattlePointerStatus newStatus)
    {
		currentStatus = newStatus;
		Sprite selectedSprite;
		// Only a default branch exists, so every status gets spriteAttack and spritePetticleSwap
		// is not chosen here.
		switch (currentStatus)
		{
			default:
				selectedSprite = spriteAttack;
				break;
		}

		GetComponent<SpriteRenderer>().sprite = selectedSprite;
    }
}
