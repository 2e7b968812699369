/*
 * Collects every PathBlockerTrigger among its children once in Awake and sets Passable on all of
 * them together. Blockers added after Awake are not included.
 */
using System.Collections.Generic;
using Alriria.Core;

public class PathBlockerController : SingletonMonoBehaviour<PathBlockerController>
{
    List<PathBlockerTrigger> pathBlockers;

    void Awake()
    {
        pathBlockers = new List<PathBlockerTrigger>(GetComponentsInChildren<PathBlockerTrigger>());

    }

    public void EditAllPathBlocker(bool isForcePassable)
    {
        foreach (PathBlockerTrigger trigger in pathBlockers)
        {
            trigger.Passable = isForcePassable;           
        }
    }
}
