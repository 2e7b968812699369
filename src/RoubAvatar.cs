/*
 * Fills this avatar's battle display with the party's statistics for it on Start. A click on the
 * avatar opens the menu bar and triggers its handler, but only when the menu controller exists and
 * no other window is open.
 */
using UnityEngine;
using UnityEngine.UI;
using Alriria.Core;

public class RoubAvatar : MonoBehaviour {

	// Use this for initialization
	void Start () {
		BattleAvatarObject avatarObject = GetComponent<BattleAvatarObject>();
		avatarObject.setStatistic(Singleton<PartyManager>.shared().GetRoubStatistic() );
		avatarButton = GetComponent<Button>();
		avatarButton.onClick.AddListener(onClick);	
	}

	private Button avatarButton;
	void onClick() {
		if(SingletonMonoBehaviour<HUDMenuContoller>.shared() != null && 
			SingletonMonoBehaviour<HUDMenuContoller>.shared().AnyWindowOpenedExceptMenuBar() == false) {
			// The bar is activated before TRIGGER is called on its MenuBarHandler.
			SingletonMonoBehaviour<HUDMenuContoller>.shared().MenuBarHandler.SetActive(true);
			SingletonMonoBehaviour<HUDMenuContoller>.shared().MenuBarHandler.GetComponent<MenuBarHandler>().TRIGGER();		
		}
	}
}
