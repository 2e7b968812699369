/*
 * CheckArea makes the attached Toggle interactable when the openState event state is met or a
 * quest exists in this area.
 */
using UnityEngine;
using UnityEngine.UI;
using Alriria.Core;

public class QuestTabHandler : MonoBehaviour
{
    public AreaType area;
    public EventStateType openState;

    public void CheckArea()
    {
        gameObject.GetComponent<Toggle>().interactable = Singleton<EventStateController>.shared().IsEventStateMeet(new EventState(openState, true)) || Singleton<QuestController>.shared().IsQuestExistOnArea(area);
    }
}
