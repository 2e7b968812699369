/*
 * Shows the player's current statistics and equipped weapon, with no comparison. DoUpdate fetches
 * the stats from PartyManager on every call, so calling it again after a change refreshes the
 * display; Start calls it once. If no stats are returned, nothing is written.
 */
using UnityEngine;
using Alriria.Core;
using UnityEngine.UI;

public class StatusAttributeFixed : MonoBehaviour {
    public StatusAttributeHandler Level;
    public StatusAttributeHandler HP;
    public StatusAttributeHandler EXP;
    public StatusAttributeHandler STR;
    public StatusAttributeHandler DEX;
    public StatusAttributeHandler VIT;
    public StatusAttributeHandler Damage;
    public StatusAttributeHandler Accuracy;
    public StatusAttributeHandler Defense;
    public StatusAttributeHandler Speed;

    private PlayerCreatureModel RoubStats;
    private PlayerCreatureModel NewRoubStats;

    public Image Weapon;

    void Start()
    {
        DoUpdate();
    }

    public void DoUpdate()
    {
        RoubStats = PartyManager.shared().GetRoubStatistic();
        if (RoubStats == null)
            return;

            Level.CurrentValue = RoubStats.Level.ToString();
            HP.CurrentValue = RoubStats.Hp.ToString() + "/" + RoubStats.MaxHp.ToString();
            EXP.CurrentValue = RoubStats.Experience.ToString() + "/" + RoubStats.ToNextLevelExp.ToString();
            Damage.CurrentValue = RoubStats.Attack.ToString();
            Accuracy.CurrentValue = RoubStats.Accuracy.ToString();
            Defense.CurrentValue = RoubStats.Defense.ToString();
            Speed.CurrentValue = RoubStats.Speed.ToString("0.0");

            // A white tint shows the weapon sprite as it is; with no weapon, the image is made
            // fully transparent rather than disabled.
            if (RoubStats.Weapon != null)
            {
                Weapon.sprite = RoubStats.Weapon.itemSprite;
                Weapon.color = Color.white;
            }
            else
                Weapon.color = new Color(0, 0, 0, 0);
    }
}
