/*
 * Achievement data: a sprite, a description, a target count defaulting to 1 and a reward value
 * defaulting to 10, with its name localized from objectID.
 */
using UnityEngine;
using SmartLocalization;

public class SOAchievement : BaseObject
{
    public Sprite achievementSprite;
    public string achievementDescription;

    public int achievementTarget = 1;
    public int achievementRewardValue = 10;
    public string GetAchivementName()
    {
        return LanguageManager.Instance.GetTextValue(objectID);
    }
}
