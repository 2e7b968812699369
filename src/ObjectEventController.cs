/*
 * Singleton that keeps a list of event objects and re-runs Trigger on each on demand, so scene
 * objects re-evaluate their state requirements together.
 */
using UnityEngine;
using Alriria.Core;
using System.Collections.Generic;

public class ObjectEventController : SingletonMonoBehaviour<ObjectEventController> 
{
	public bool isDebug;

	private List<ObjectEventTrigger> _registeredObjects = new List<ObjectEventTrigger>();

    public void RegisterObject(ObjectEventTrigger obj)
    {
		// Duplicate registrations are ignored.
		if(!_registeredObjects.Contains(obj))
		{
			_registeredObjects.Add(obj);
		}
    }

	public void TriggerAllObject()
	{
		foreach(ObjectEventTrigger obj in _registeredObjects)
		{
			// Destroyed objects stay in the list and are skipped here.
			if(obj != null)
				obj.Trigger();
		}
	}
}
