/*
 * Mini-game data asset with its type, recipe, requirement and rewards. Its display name is
 * localized from itemCreatedType.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;
using SmartLocalization;

public class SOMiniGame : BaseObject {
	
	public MiniGameType miniGameType;
	public string itemCreatedType;
	public RecipeItem recipe = null;
	public CraftingRequirement requirement = null;
	public List<ItemWithAmount> rewards;

	
	public string GetMiniGameName() {
		return LanguageManager.Instance.GetTextValue(itemCreatedType);
	}
}
