/*
 * OpenShop shows the petcubator window with this supplier's crafting chance and does nothing when
 * no pettaker is assigned.
 */
using UnityEngine;
using Alriria.Core;
using Alriria.Core.Controller;
using Alriria.Core.UI;

public class PettakerSupplier : MonoBehaviour {

	public SOPettaker pettaker;

	public SOCraftingChance craftingChance;

	public void OpenShop(SOActor actor = null)
	{
		if (pettaker == null)
		{
			return;
		}
		SingletonMonoBehaviour<UIGeneralManager>.shared().ShowPetcubatorWindow(true, this.craftingChance);
	}
}
