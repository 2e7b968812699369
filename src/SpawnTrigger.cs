/*
 * Holds a checkpoint reference on an object that requires BoxGizmos.
 */
using UnityEngine;
using Alriria.Core;
using Alriria.Core.Utility;

[RequireComponent(typeof(BoxGizmos))]
public class SpawnTrigger : MonoBehaviour {

	public SOCheckPoint	checkPoint;
}
