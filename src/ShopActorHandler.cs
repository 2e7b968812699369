/*
 * Fills the avatar image and name text from an SOActor and localizes its name key.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class ShopActorHandler : MonoBehaviour {

	public Image actorAvatar;
	public Text actorName;
	
	public void SetActor(SOActor actor)
	{
		actorAvatar.sprite = actor.actorAvatar;
		actorName.text = LanguageManager.Instance.GetTextValue(actor.actorName);
	}
}
