/*
 * Shows or hides its own GameObject depending on whether the state requirement is met; no
 * requirement counts as met.
 */
using UnityEngine;

public class ObjectEventSpawner : ObjectEventTrigger {

    #region Unity Methods

    public void OnEnable()
    {
    }

    #endregion

    public override void Trigger()
    {
        if(stateRequirement == null || stateRequirement.isGameStateMeet() )
        {
            gameObject.SetActive(true);
        }
        else 
        {
            gameObject.SetActive (false);
        }

    }



}
