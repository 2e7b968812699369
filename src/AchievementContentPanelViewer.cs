/*
 * Fills the panel's icon, title and detail from the achievement's asset; title and detail are
 * localization keys.
 */
using UnityEngine;

public class AchievementContentPanelViewer : ContentPanelViewer {
	private AchievementItem achievement;

	public void SetAchievement(AchievementItem item){
		achievement = item;
		SetIcon(achievement.SOAchievement.achievementSprite);
		SetTitle(achievement.SOAchievement.objectID);
		SetDetail(achievement.SOAchievement.achievementDescription);
	}
}
