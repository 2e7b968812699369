/*
 * Binds a UI element to one achievement and a profile manager through the IUITouchHandler setters
 * and getters. A click asks that manager to show the achievement's info, passing this handler
 * along.
 */
using Alriria.Core.Data;
using Alriria.Core.I18n;
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementTapHandler : MonoBehaviour, IUITouchHandler
{
    public SOAchievement soAchievement;
	public UIProfileManager achievementMgr;

	public GameObject goldRingNormalGO;
	public GameObject goldRingHighlightGO;
	
	void Start () {
		
	}
	
    #region IUITouchHandler implementation
    public void SetSO (BaseObject pSOItem) {
        // The as cast leaves the field null when the object is not an SOAchievement; SetUIManager
        // treats its argument the same way.
        soAchievement = pSOItem as SOAchievement;
    }

    public BaseObject GetSO () {
        return soAchievement;
    }

    public void SetUIManager (IUIManager uiManager){
        achievementMgr = uiManager as UIProfileManager;
    }

    public IUIManager GetUIManager (){
        return achievementMgr;
    }

    public void RespondToClick () {
		achievementMgr.ShowAchievementInfo (soAchievement, this);
	}
    #endregion
}
