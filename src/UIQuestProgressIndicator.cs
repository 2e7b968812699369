/*
 * Shows one quest button's state: which area icon is visible, how full the progress bar is,
 * whether the icon is dimmed, and whether the gold frame and ring use their active sprites.
 * SetQuestIcon runs before SetQuestProgress, since it picks the icon image that gets tinted.
 */
using Alriria.Core;
using UnityEngine;
using UnityEngine.UI;

public class UIQuestProgressIndicator : MonoBehaviour
{
	public Image questIcon;
	public GameObject iconCU;
	public GameObject iconRT;
	public GameObject iconSR;
	public Image imgQuestProgressFill;
	
	public Image goldFrame;
	public Sprite activeGoldFrameSprite;
	public Sprite normalGoldFrameSprite;
	
	public Image goldRing;
	public Sprite activeGoldRingSprite;
	public Sprite normalGoldRingSprite;

	// Use this for initialization
	void Start ()
	{

	}
	
	/// <summary>
	/// Any other area hides all icons and leaves questIcon unchanged.
	/// </summary>
	public void SetQuestIcon(AreaType areaType)
	{
		iconCU.SetActive(false);
		iconRT.SetActive(false);
		iconSR.SetActive(false);
		
		if(areaType == AreaType.Campungku)
		{
			iconCU.SetActive(true);
			questIcon = iconCU.GetComponent<Image>();
		}
		
		if(areaType == AreaType.Reacta)
		{
			iconRT.SetActive(true);
			questIcon = iconRT.GetComponent<Image>();
		}

		if(areaType == AreaType.Subrosa)
		{
			iconSR.SetActive(true);
			questIcon = iconSR.GetComponent<Image>();
		}
	}

	public void SetQuestProgress(float questProgress, QuestStateType questState)
	{
		imgQuestProgressFill.fillAmount = (float)questProgress;
		// Finished quests show full color; every other state dims the icon to half brightness.
		questIcon.color = (questState == QuestStateType.Finished) ? Vector4.one : new Vector4(.5f, .5f, .5f, 1);
	}
	
	public void SetButtonActive(bool setActive)
	{
		goldFrame.sprite = setActive ? activeGoldFrameSprite : normalGoldFrameSprite;
		goldRing.sprite = setActive ? activeGoldRingSprite : normalGoldRingSprite;
	}
}
