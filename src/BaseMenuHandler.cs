/*
 * Base class for menu handlers that build entries from prefabs. The ContentViewer events on each
 * created entry are wired to virtual handlers that subclasses override. Info panels open on the
 * side of the screen away from the entry that opened them.
 */
using UnityEngine;

public class BaseMenuHandler : MonoBehaviour {

    public GameObject container;
    public GameObject contentPrefab;
    public GameObject contentInfoPrefab;

    protected GameObject infoObject;
	// Use this for initialization
	void Awake () {
        infoObject = null;
	}

    // Handle onhold event
    protected virtual void HandleOnHold(GameObject sender)
    {
        Debug.LogWarning("OVERRIDE ME");
    }

    // Handle onclick event of button 
    protected virtual void HandleOnContentButtonClick(GameObject sender, ItemButtonType buttonType)
    {
        Debug.LogWarning("OVERRIDE ME");
    }

    protected virtual void HandleOnClick(GameObject sender, bool isSelected)
    {
        Debug.LogWarning("OVERRIDE ME");
    }

    /// <summary>
    /// The prefab must carry a ContentViewer, because its click, button and hold events are
    /// subscribed here. The returned object is not parented, so the caller must place it.
    /// </summary>
    protected virtual GameObject CreateContentObjectWithButtonHandler(GameObject prefab){

        GameObject tmpContent = Instantiate(prefab) as GameObject;
        tmpContent.GetComponent<ContentViewer>().OnClick += HandleOnClick;
        tmpContent.GetComponent<ContentViewer>().OnContentButtonClick += HandleOnContentButtonClick;
        tmpContent.GetComponent<ContentViewer>().OnHold += HandleOnHold;

        return tmpContent;
    }

    protected virtual GameObject CreateInfoPanelShowBasedOnSenderPosition(GameObject prefab, GameObject sender)
    {
        GameObject tmpInfoPanel = Instantiate(prefab) as GameObject;

        // Viewport x runs from 0 to 1, left to right. A sender at x 0.7 is on the right half, so
        // its panel opens on the left.
        if (Camera.main.ScreenToViewportPoint(sender.GetComponent<RectTransform>().position).x >= 0.5)
        {
            tmpInfoPanel.GetComponent<InfoPanel>().ShowOnLeft();
        }
        else
            tmpInfoPanel.GetComponent<InfoPanel>().ShowOnRight();

        return tmpInfoPanel;
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }

}
