/*
 * TakeItem proceeds when force is true or the requirement is absent or met. One specific quest
 * item also fires the same achievement through AchievementController and a GPGRepository.
 */
using UnityEngine;

public class ItemSupplierWithCondition : ItemSupplier {

    public SOStateRequirement stateRequirement;

	GPGRepository gpgRepository = new GPGRepository ();

    public override void TakeItem( bool force = false)
    {
        if (item == null) return;

        if ( force == true || stateRequirement == null || stateRequirement.isGameStateMeet() ) {

			if(item.objectID == "Item.Quest.MoonBread") {
				AchievementController.TriggerFlirtBery ();
				gpgRepository.TriggerFlirtBery ();
			}

			base.TakeItem(false);
		}
    }
}
