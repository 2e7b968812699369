/*
 * Base class for scene objects that react to game state. On Start each one registers with the
 * ObjectEventController and triggers once, and subclasses override Trigger with the actual
 * reaction.
 */
using UnityEngine;
using Alriria.Core;

public class ObjectEventTrigger : MonoBehaviour {

    public SOStateRequirement stateRequirement;

    #region Unity Methods

    private void Start()
    {
        RegisterToController();
        Trigger();
    }

    #endregion

    protected virtual void RegisterToController()
    {
        SingletonMonoBehaviour<ObjectEventController>.shared().RegisterObject(this);
    }

    public virtual void Trigger()
    {
        Debug.Log("OVERRIDE ME");
    }

  

}
