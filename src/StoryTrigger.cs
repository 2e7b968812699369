/*
 * Plays a story when the player walks into this collider, at most once per component instance.
 * Entry requires that the player is not in battle, the state requirement is met, no story is
 * already playing, touch input is enabled and no window is active. When all hold, the player is
 * stopped, the story starts and the event states are applied. OnTriggerStay repeats the check on
 * every physics step, so a player who was blocked on entry is caught once the blocks clear.
 */
using UnityEngine;
using Alriria.Core;

[RequireComponent(typeof(Collider))]
public class StoryTrigger : MonoBehaviour
{
    public GameObject story;

    public SOStateRequirement stateRequirement;

    public SOEventState eventState;

    private GameObject player;
    private bool isTriggered = false;

    public bool isGameStateMeet
    {
        get
        {
            // A missing requirement counts as met.
            return stateRequirement == null || stateRequirement.isGameStateMeet();
        }
    }

    public void Play()
    {
        if (story == null)
        {
            return;
        }

        SingletonMonoBehaviour<StoryManager>.shared().Play(story.GetComponent<StoryScriptController>());
        TriggerState();
    }

    public void TriggerState()
    {
        if (eventState != null)
        {
            foreach (EventState state in eventState.EventState)
            {
                Singleton<EventStateController>.shared().SetEventState(state, false);
            }
        }
    }


    public void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player" && !col.gameObject.GetComponent<MoonBeingController>().isOnBattle) {
            if (isGameStateMeet && !isTriggered && !SingletonMonoBehaviour<StoryManager>.shared().isPlaying && SingletonMonoBehaviour<Alriria.Core.InputManager>.shared().touchEnabled && !SingletonMonoBehaviour<UIGeneralManager>.shared().HasActiveWindow)
            {
                // Set before playing so later stay calls do nothing.
                isTriggered = true;

                player = col.gameObject;
                player.GetComponent<MovementController>().Stop();

                Play();
            }
        }
    }

    public void OnTriggerStay(Collider col)
    {
        // This solves the problem when the trigger happens while
        // the player is moving
        if (col.tag == "Player")
        {
            OnTriggerEnter(col);
        }
    }
}
