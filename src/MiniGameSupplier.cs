/*
 * Starts a crafting minigame. Make checks that the inventory and wallet cover the minigame's
 * requirement, then removes the required items, pays the price, reports CreatePotion quest
 * progress and loads the scene chosen by the minigame type. Nothing is consumed if the check
 * fails.
 */
using UnityEngine;
using Alriria.Core;
using Alriria.Core.UI;

public class MiniGameSupplier : MonoBehaviour {

	public SOMiniGame minigame;

	public bool Make () {

		if ( minigame == null ) return false;
		
		// buyable include consume the sell, if there not so this would be return false
		if (!IsAffordable ())
			return false;
		
		// consume item
		foreach ( var item in minigame.requirement.items ) {
			// Relies on the IsAffordable check above having passed for every entry.
			Alriria.Core.Singleton< InventoryController >.shared().RemoveItem( item.item , item.qty );
		}
		Alriria.Core.Singleton< CurrencyController >.shared().PayMoney( minigame.requirement.prices );

		Singleton< QuestController >.shared().UpdateQuest( MissionType.CreatePotion , minigame , 1 );

		LoadSceneMinigameScene ();

		return true;
	}
	public bool IsAffordable() {
		bool _result = true;
		
		if ( minigame == null ) return false;

		foreach ( var item in minigame.requirement.items )
			_result = _result && Alriria.Core.Singleton< InventoryController >.shared().IsAffordable( item.item , item.qty );
		_result = _result && Alriria.Core.Singleton< CurrencyController >.shared().IsAffordable( minigame.requirement.prices  );
		
		return _result;
	}

	private void LoadSceneMinigameScene() {

		string levelNameToLoad = string.Empty;

		// Only these five minigame types map to a scene name, and the name is passed to
		// SceneController as it stands.
		switch ( minigame.miniGameType ) {
			
			case MiniGameType.AccuracyPotion :
				levelNameToLoad = "ACC - 1 - Distillation";
			break;
			
			case MiniGameType.SpeedPotion :
				levelNameToLoad = "SPD - 1 - Oil Water Separation";
			break;
			
			case MiniGameType.HPPotion :
				levelNameToLoad = "HP - 1 - Berry Crushing";
			break;
			
			case MiniGameType.DamagePotion :
				levelNameToLoad = "DMG - 1 - Fractional Distillation";
			break;
			
			case MiniGameType.DefensePotion :
				levelNameToLoad = "DEF - 1 - Sieving";
			break;
		}
		SingletonMonoBehaviour< SceneController >.shared().LoadLevel( levelNameToLoad );
	}
}
