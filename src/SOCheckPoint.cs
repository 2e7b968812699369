/*
 * Asset that links a checkpoint identifier to a scene name.
 */
using UnityEngine;

public class SOCheckPoint : ScriptableObject
{
    public CheckPointListType checkPointID;
    public string sceneName;
}
