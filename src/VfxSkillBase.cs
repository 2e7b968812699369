/*
 * Stops a particle effect after duration or on request. It then destroys the GameObject once the
 * longest particle start lifetime has passed, so particles already emitted can finish.
 */
using UnityEngine;
using System.Collections;

public class VfxSkillBase : MonoBehaviour {

    public float duration;
  
    // Use this for initialization
    protected virtual void Start () {
      StartCoroutine(Stop(duration));
    }
    
    public void StopVfx(){
        StartCoroutine(Stop(0f));
    }
    
    private IEnumerator Stop (float delay)
    {
        yield return new WaitForSeconds(delay);
        // Tracks the longest startLifetime across this object's and its children's systems. With
        // lifetimes of 1.5 and 2, the object is destroyed 2 seconds after the stop.
        float lifetime= 0;
        ParticleSystem particle = GetComponent<ParticleSystem>();
        if (particle != null)
        {
            float time = particle.startLifetime;
            if(time > lifetime){
                lifetime = time;
            }
            particle.Stop();
        }
        ParticleSystem[] pss = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in pss)
        {
            float time = ps.startLifetime;
            if(time > lifetime){
                lifetime = time;
            }
          ps.Stop();
        }
        // If there are no particle systems, lifetime stays 0 and the object is destroyed at once.
        Destroy(gameObject,lifetime);
    }
    public virtual void SetDuration (float pDuration){
        duration = pDuration;
         StartCoroutine(Stop(duration));
    }
}
