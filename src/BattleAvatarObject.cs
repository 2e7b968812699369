/*
 * Displays one combatant's portrait, health ring and emotion icon from a BaseCreatureModel.
 * setStatistic binds the model and pushes the sprite and health once. After that, Update polls the
 * model each frame, refreshes the ring whenever Hp differs from the cached currHP, and greys the
 * portrait once health is zero or below. Until setStatistic receives a non-null model, Update does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleAvatarObject : MonoBehaviour {

    public Image avatar;
    
    public BindCircle hpBar;

    BaseCreatureModel statistic;

    public Sprite emotionScared;
    public Sprite emotionAgitated;
    public Sprite emotionAggressive;

    public BattleEmotionType currentEmotion;

    float currHP;
    // Use this for initialization
    void Awake () {

        hpBar = GetComponentInChildren<BindCircle>();

        statistic = null;
        

    }

    // Update is called once per frame
    void Update () {
        if(statistic == null)
        {
            return;
        }
        if(currHP != statistic.Hp)
        {
            
            setHealthValue(statistic.Hp);
        }

        if(currHP <= 0)
        {
            avatar.color = Color.grey;
        }

    }

    /// <summary>
    /// Caps the value at MaxHp and converts it to a 0–100 scale for the ring, e.g. Hp 30 of MaxHp
    /// 120 gives 25.
    /// </summary>
    void setHealthValue(float newValue)
    {
        currHP = newValue;
        if(currHP > statistic.MaxHp)
        {
            currHP = statistic.MaxHp;
        }

        setHPPercentage(currHP/ statistic.MaxHp * 100);
    }

    public void setStatistic(BaseCreatureModel newStat)
    {
        if(newStat == null)
        {
            return;
        }

        statistic = newStat;
        // The Status child is optional; when it exists it is given the same model.
        if (transform.FindChild("Status"))
            transform.FindChild("Status").GetComponent<AvatarStatusController>().setStatistic(statistic);

        setAvatarImage(statistic.SOCreature.creatureSprite);
        setHealthValue(statistic.Hp);
    }


    public void setHPPercentage(float percentage)
    {
        hpBar.percentage = percentage;
    }

    void setAvatarImage(Sprite avatarIcon)
    {
        transform.FindChild("Image").GetComponent<Image>().sprite = avatarIcon;
    }

    /// <summary>
    /// None returns and leaves the Emotion child as it is. The other listed values show their
    /// sprite, and an unassigned sprite or an unlisted value hides the child.
    /// </summary>
    public void setEmotion(BattleEmotionType emoType)
    {
        Sprite image = null;

        switch(emoType)
        {
            case BattleEmotionType.Scared:
                image = emotionScared;

                break;
            case BattleEmotionType.Agitated:
                image = emotionAgitated;
                break;
            case BattleEmotionType.Aggresive:
                image = emotionAggressive;

                break;
            case BattleEmotionType.None:
                return;
        }

        if (image != null)
        {
            transform.FindChild("Emotion").gameObject.SetActive(true);
            transform.FindChild("Emotion").GetComponent<Image>().sprite = image;
            
        }
        else
        {
            transform.FindChild("Emotion").gameObject.SetActive(false);
        }
    }
	
}
