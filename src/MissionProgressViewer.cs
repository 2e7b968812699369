/*
 * Shows one quest mission's text with a check toggle that turns on once the given amount reaches
 * the mission's target.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionProgressViewer : MonoBehaviour
{
	public Text missionText;
	public Toggle checkToggle;
	private bool isAccomplished;
	#region Property
	public bool IsAccomplished {
		get {
			return this.isAccomplished;
		}
	}
	#endregion

	public void SetMission(QuestMission mission, int questAmount)
	{
		// For example, with target 3, an amount of 3 or more counts as accomplished and 2 does
		// not.
		isAccomplished = questAmount >= mission.targetAmount;

		missionText.text = mission.missionDetail;
		checkToggle.isOn = isAccomplished;
	}
}
