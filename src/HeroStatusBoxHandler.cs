/*
 * Fills the hero status panel with the equipped petticles, the attribute values and the member
 * "Roub"'s weapon sprite, then opens it through the base class.
 */
using SmartLocalization;
using Alriria.Core;
using UnityEngine;
using UnityEngine.UI;
using Alriria.Core.Util;

public class HeroStatusBoxHandler : MenuHandlerSingletonMonoBehaviour<HeroStatusBoxHandler> {
    public PetticleViewer viewer;
    public StatusAttributeFixed statusAttribute;

    public Image weapon;

    public GameObject backbutton;

    public override void OPEN()
    {
        viewer.SetPetticles(Singleton<PetticleManager>.shared().GetEquippedPetticles());
        statusAttribute.DoUpdate();

        // The as cast gives null for anything that is not a PlayerCreatureModel, and the weapon
        // update is then skipped.
        PlayerCreatureModel roub = Singleton<PartyManager>.shared().GetMemberStatistic("Roub") as PlayerCreatureModel;

        if (roub != null) {
            weapon.sprite = roub.Weapon ? roub.Weapon.itemSprite : null;
            // A fully transparent color hides the Image when there is no weapon sprite.
            weapon.color = weapon.sprite ? Color.white : new Color(0, 0, 0, 0);
        }

        base.OPEN();


        // The selection is only set on console, so controller navigation starts at the back
        // button.
        if (SingletonMonoBehaviour<InputManager>.shared().isOnConsole == true)
        {
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(backbutton);
        }
    }
}
