/*
 * Blocks the player at a box collider until a game-state requirement holds, showing a dialog while
 * blocked. A solid collision with the player turns the box into a trigger if the requirement
 * holds, or stops the player and starts the dialog otherwise. Entering as a trigger while the
 * requirement fails makes it solid again. A passable blocker ignores both events.
 */
using UnityEngine;
using Alriria.Core.Controller;
using Alriria.Core;

[RequireComponent(typeof(BoxCollider),typeof(MeshFilter))]
public class PathBlockerTrigger : MonoBehaviour
{
    public SODialog dialog;
    public SOStateRequirement stateRequirement;

    bool passable = false;

    public bool Passable
    {
        get { return passable; }
        // Either value makes the collider a trigger. Assigning false does not make it solid again;
        // only OnTriggerEnter does.
        set
        {
            passable = value;

            //Force Set to Trigger to pass
            GetComponent<BoxCollider>().isTrigger = true;

        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (Passable)
        {
            return;
        }

        if (col.gameObject.tag != "Player")
        {
            return;
        }

        if (stateRequirement == null || stateRequirement.isGameStateMeet())
        {
            GetComponent<Collider>().isTrigger = true;
        }
        else
        {
            // With no dialog set, a blocked player is not stopped either.
            if (dialog == null) { return; }
            col.gameObject.GetComponent<MovementController>().Stop();
            Singleton<DialogController>.shared().DoConversation(dialog);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (Passable)
        {
            return;
        }

        if (col.gameObject.tag != "Player")
        {
            return;
        }

        if (stateRequirement != null && !stateRequirement.isGameStateMeet())
        {
            GetComponent<Collider>().isTrigger = false;
        }
    }
}
