/*
 * Controls the visibility of five HUD buttons. On Start, each button whose HUD state is not
 * recorded as shown in EventStateController is hidden. TriggerShowButton later reveals one button,
 * records its state and plays its Slide animation, so each button gets the animated reveal only
 * once.
 */
using UnityEngine;
using UI.Lorlevia.InfoController;
using Alriria.Core;

public class UIHUDHandler : SingletonMonoBehaviour<UIHUDHandler>
{
	public GameObject	profileButton;
	public GameObject	minimapButton;
	public GameObject	questButton;
	public GameObject	inventoryButton;
	public GameObject	petticleButton;
	
	private void Start() 
	{
		HideButtons();
	}
	
	private void HideButtons()
	{
		if (!Singleton<EventStateController>.shared().IsHUDStateMeet( new HUDState(HUDType.HUD_Inventory, true) )) {
			SetEnabled(inventoryButton, false);
		} 
		
		if (!Singleton<EventStateController>.shared().IsHUDStateMeet( new HUDState(HUDType.HUD_Profile, true) )) {
			SetEnabled(profileButton, false);
		} 
		
		if (!Singleton<EventStateController>.shared().IsHUDStateMeet( new HUDState(HUDType.HUD_Petticle, true) )) {
			SetEnabled(petticleButton, false);
		} 
		
		if (!Singleton<EventStateController>.shared().IsHUDStateMeet( new HUDState(HUDType.HUD_Minimap, true) )) {
			SetEnabled(minimapButton, false);
		} 
		
		if (!Singleton<EventStateController>.shared().IsHUDStateMeet( new HUDState(HUDType.HUD_Quest, true) )) {
			SetEnabled(questButton, false);
		} 
	}

	/// <summary>
	/// Hiding sets both the object inactive and its CanvasGroup alpha to 0; showing sets alpha back
	/// to 1.
	/// </summary>
	private void SetEnabled(GameObject buttonObject, bool value) {
		buttonObject.SetActive(value);
		buttonObject.GetComponent<CanvasGroup>().alpha = value ? 1 : 0;
	}
	
	public void TriggerShowButton(HUDType type)
	{
		GameObject button = null;
		switch (type) {
		case HUDType.HUD_Inventory:
			button = inventoryButton;
			break;
		case HUDType.HUD_Petticle:
			button = petticleButton;
			break;
		case HUDType.HUD_Profile:
			button = profileButton;
			break;
		case HUDType.HUD_Minimap:
			button = minimapButton;
			break;
		case HUDType.HUD_Quest:
			button = questButton;
			break;
		}

		// HUD types with no button here are ignored.
		if (button == null) {
			return;
		}


		// Buttons already revealed are left as they are, so the slide plays only the first time.
		if (!Singleton<EventStateController>.shared().IsHUDStateMeet(new HUDState(type, true))) {
			SetEnabled(button, true);
			Singleton<EventStateController>.shared().SetHUDState(new HUDState(type, true), true);
			button.GetComponent<Animator>().SetTrigger("Slide");
		}
	}
}
