/*
 * Sets a battle pointer's sprite and its "Show" animator flag from a BattlePointerStatus.
 * defaultStatus is the fallback that ResetStatus reapplies. BattlePointerController.StopConnection
 * calls ResetStatus when a connection ends, and SetPetticleIsSelected changes the fallback and
 * applies it at once.
 */
using UnityEngine;

public class BattlePointerObject : MonoBehaviour {

    public Sprite spritePetticleActive;
	public Sprite spritePetticlePassive;
	public Sprite spritePetticleIsSelected;
    public Sprite spriteEnemy;

	public BattlePointerStatus defaultStatus;
	private BattlePointerStatus currentStatus;

    private Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void SetPointerStatus(BattlePointerStatus newStatus)
    {
		// The show animation is started only when moving out of the Empty status, so switching
		// between two visible statuses does not replay it.
		bool showAnimation = currentStatus == BattlePointerStatus.BattlePointerStatus_Empty ? true : false;

        currentStatus = newStatus;
		Sprite selectedSprite = null;
		switch(currentStatus)
		{
			case BattlePointerStatus.BattlePointerStatus_PetticleIsSelected:
				selectedSprite = spritePetticleIsSelected;
				break;
			case BattlePointerStatus.BattlePointerStatus_PetticleActice:
				selectedSprite = spritePetticleActive;
				break;
			case BattlePointerStatus.BattlePointerStatus_PetticleDoAttack:
				selectedSprite = spritePetticlePassive;
				break;
            case BattlePointerStatus.BattlePointerStatus_Enemy:
                selectedSprite = spriteEnemy;
                break;
            // Any other status, Empty included, hides the pointer through the animator and keeps
            // the current sprite.
            default:
                animator.SetBool("Show", false);
                break;
        }
        if (selectedSprite != null)
        {
            GetComponent<SpriteRenderer>().sprite = selectedSprite;
            
            if (showAnimation)
            {
                animator.SetBool("Show", true);
            }
        }
    }

    /// <summary>
    /// Changes which status ResetStatus falls back to, selected or active, and applies it
    /// immediately.
    /// </summary>
    public void SetPetticleIsSelected (bool isSelected)
    {
        if(isSelected)
        {
            defaultStatus = BattlePointerStatus.BattlePointerStatus_PetticleIsSelected;
        }
        else
        {
            defaultStatus = BattlePointerStatus.BattlePointerStatus_PetticleActice;
        }

        ResetStatus();
	}


    public void ResetStatus()
    {
        SetPointerStatus(defaultStatus);
    }
}
