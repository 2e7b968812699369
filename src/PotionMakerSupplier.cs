using UnityEngine;

// Supplies the potion maker script to the nearby object

public class PotionMakerSupplier : MonoBehaviour {

	public SOPotionMaker potionMaker;
	
	// Open potion maker window
	public void OpenShop(SOActor actor) {
		// With no potion maker assigned, interacting does nothing and no window opens.
		if (potionMaker == null) {
			return;
		}

		// Open window
		Alriria.Core.SingletonMonoBehaviour<UIGeneralManager>.shared().ShowPotionMakerWindow(true, potionMaker);
	}
	
}
