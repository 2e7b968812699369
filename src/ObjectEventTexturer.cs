/*
 * Replaces the renderer's main texture with newTexture when the state requirement is met, and
 * otherwise leaves it unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(Material))]
public class ObjectEventTexturer : ObjectEventTrigger {

    public Texture newTexture;

	public override void Trigger()
    {
        if (stateRequirement == null || stateRequirement.isGameStateMeet())
        {
            GetComponent<Renderer>().material.mainTexture = newTexture;
        }
    }
}
