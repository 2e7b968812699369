/*
 * Shows one achievement as a list row, with its title localized from the achievement's object ID
 * and a check mark when it is unlocked.
 */
using UnityEngine;
using SmartLocalization;

public class AchievementItemListContentViewer : ItemListContentViewer 
{

    public AchievementItem ActiveAchievement { get; set; }

    public void SetAchievement(AchievementItem achievement)
    {
        ActiveAchievement = achievement;
        SetTitle(LanguageManager.Instance.GetTextValue(ActiveAchievement.SOAchievement.objectID));
        SetIsChecked(ActiveAchievement.IsUnlocked);
    }
}
