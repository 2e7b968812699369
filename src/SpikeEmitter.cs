/*
 * Spawns randomly chosen spikes at a random side, distance and tilt around this object, one per
 * coroutine step. Each step waits a random delay, subtracts it from duration, and starts the next
 * step while some duration remains.
 */
using UnityEngine;
using System.Collections;
using Alriria.Core;

public class SpikeEmitter : MonoBehaviour {
    public GameObject[] spikeObjects;
    public float minDistance;
    public float maxDistance;
    public float minDelay;
    public float maxDelay;
    public Vector3 minRotation;
    public Vector3 maxRotation;
    public float duration;


    // Use this for initialization
    void Start () {
        StartCoroutine(emitSpike());
    
    }
    
    IEnumerator emitSpike () {
        // Integer Random.Range excludes its max, so this picks 0 or 1, giving a side of -1 or 1.
        int side = Random.Range(0, 2) == 0 ? -1 : 1;

        GameObject spike = GameObject.Instantiate(spikeObjects[Random.Range(0, spikeObjects.Length)]);
        spike.transform.SetParent(gameObject.transform);
        spike.transform.localPosition = Vector3.right * Random.Range(minDistance, maxDistance) * side;
        spike.transform.localRotation = Quaternion.identity;
        // Negating x and y by side and z by -side mirrors the tilt for spikes on the other side.
        spike.transform.Rotate(Random.Range(minRotation.x, maxRotation.x) * side, Random.Range(minRotation.y, maxRotation.y) * side, Random.Range(minRotation.z, maxRotation.z) * -side, Space.World);
        
        // SetParent keeps the world pose set above, so the spike stops following this emitter and
        // is no longer its child.
        if(BattleVfxContainer.shared()){
        	spike.transform.SetParent(BattleVfxContainer.shared().transform);
        }else{
    		spike.transform.SetParent(null);
        }

        float delay = Random.Range(minDelay, maxDelay);
        // Each delay is charged before the wait. With duration 1 and delays of 0.4, the remainder
        // goes 0.6, 0.2, then -0.2, so three spikes are emitted.
        duration -= delay;
        yield return new WaitForSeconds(delay);

        if(duration > 0){
            StartCoroutine(emitSpike());
        }
    }
}
