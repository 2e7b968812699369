/*
 * Opens the quest menu by rebuilding the quest list, then links the back button down to the first
 * quest with explicit navigation so a controller can move into the list. On console the back
 * button receives the initial focus.
 */
using UnityEngine;
using Alriria.Core;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class QuestBoxHandler : MenuHandlerSingletonMonoBehaviour<QuestBoxHandler> {

	public QuestViewer viewer;
	public GameObject backbutton;

    public override void OPEN()
    {
        base.OPEN();
        viewer.InitQuests();
        if(viewer.FirstQuestGameObject() != null)
        {
            var nav = backbutton.GetComponent<Selectable>().navigation;
            nav.mode = Navigation.Mode.Explicit;
            nav.selectOnDown = viewer.FirstQuestGameObject().GetComponent<Selectable>();
            backbutton.GetComponent<Selectable>().navigation = nav;
        }
        
        if (InputManager.shared().isOnConsole) EventSystem.current.SetSelectedGameObject(backbutton);
    }
        
}
