/*
 * Shows a sequence of full-screen tutorial images. It starts when any collider enters this trigger
 * or when ShowTutorial is called, and only if a state requirement exists and is met or none is
 * set. Touch input is disabled for the run. Each click destroys the current image and shows the
 * next one. After the last image, touch is restored, a StateTrigger on this object fires with
 * false, and onTutorialEnded is raised.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alriria.Core;

public class TutorialTrigger : MonoBehaviour {

    #region Delegates

    public delegate void TutorialTriggerDelegate( TutorialTrigger sender );

    public event TutorialTriggerDelegate onTutorialStarted;
    public event TutorialTriggerDelegate onTutorialEnded;

    #endregion Delegates

    #region Variables

    public List<Sprite>                 TutorialImages;

    public SOStateRequirement           stateRequirement;

    #endregion Variables

    #region Misc

    private int                         currentImageIdx;
    private GameObject                  currentObj;
    
    #endregion Misc

    #region Native function

	/// <summary>
	/// Any collider entering restarts the sequence from the first image.
	/// </summary>
	private void OnTriggerEnter( Collider col ) {
        ShowTutorial();
    }
    
    #endregion Native function

    #region Show tutorial

    /// <summary>
    /// Empty or null image lists do nothing, and touch is left as it was.
    /// </summary>
    public void ShowTutorial() {

        if( TutorialImages == null ) return;
        if( TutorialImages.Count <= 0 ) return;

        // Check State Requirement
        if (stateRequirement == null || stateRequirement.isGameStateMeet())         
        {
            if (InputManager.shared() != null) 
            {
                InputManager.shared().disableTouch();
            }

            ShowImage( 0 );
        }
	}

    /// <summary>
    /// Show image of the idx
    /// </summary>
    /// <param name="idx">Index.</param>
    private void ShowImage( int idx = 0 ) {

        
        // The previous image is destroyed first, so only one tutorial object exists at a time.
        if (currentObj != null)
        {
            Destroy(currentObj);
        }

        // The click lambda captures idx and increments it before the call. With two images the run
        // goes 0, then 1, then 2, which equals Count and ends the tutorial. onTutorialStarted
        // fires for every image shown, not only the first.
        if( idx < TutorialImages.Count ) {

            // Create object
            currentObj                      = CreateObject();

            // Set sprite
            currentObj.GetComponent<Image>().sprite  = TutorialImages[ idx ];

            // Set events
            currentObj.GetComponent<Button>().onClick.AddListener(( ) => ShowImage( idx:++idx ));

            if( onTutorialStarted != null ) {
                onTutorialStarted(this);
            }

        } else {

            if (InputManager.shared() != null) 
            {
                InputManager.shared().enableTouch();
            }

            StateTrigger stateTrig = gameObject.GetComponent<StateTrigger>();
            if (stateTrig)
            {
                stateTrig.Trigger( false );
            }

            if (onTutorialEnded != null)
            {
                onTutorialEnded(this);
            }
        }
    }

    /// <summary>
    /// Create object
    /// </summary>
    /// <returns></returns>
    private GameObject CreateObject() {

        // Builds a UI object under the scene object named "Canvas", which must exist. Zero anchors
        // to one with a zero sizeDelta stretch it over the whole canvas. The white tint leaves the
        // sprite's colours unchanged.
        GameObject tutorialObject   = new GameObject();
        tutorialObject.name         = "TutorialImage";

        RectTransform rectTransform         = tutorialObject.AddComponent<RectTransform>();
        Image image                         = tutorialObject.AddComponent<Image>();
        Button button                       = tutorialObject.AddComponent<Button>();

        rectTransform.SetParent(GameObject.Find("Canvas").GetComponent<RectTransform>(), false);
        rectTransform.sizeDelta             = Vector2.zero;
        rectTransform.anchorMin             = Vector2.zero;
        rectTransform.anchorMax             = Vector2.one;
        rectTransform.pivot                 = new Vector2(0.5f,0.5f);

        image.color                         = Color.white;

        return tutorialObject;
    }
    
    #endregion Show tutorial
}
