/*
 * Plays background music on one AudioSource and cross-fades between clips in FixedUpdate.
 * PlayWithFading sets a negative step in fadeSpeed, and FixedUpdate lowers the volume until it
 * reaches 0. It then starts nextClip and flips the step positive to fade back in to 1, raising
 * OnFadeOutComplete and then OnFadeInComplete. A null next clip stops playback at the bottom of
 * the fade. FadeVolumeTo moves the volume toward a target by the same step size.
 */
using UnityEngine;
using Alriria.Core;

[RequireComponent(typeof(AudioSource))]
public class AudioController : SingletonMonoBehaviour<AudioController> {

    AudioClip currentClip;
    AudioClip nextClip;
    AudioSource audioSource;

    bool isFadingToNextClip;
    bool isFadingToVolume;
    float targetFadingVolume;
    /// <summary>
    /// A signed volume change per FixedUpdate: negative while fading out, positive while fading in.
    /// It is worked out once, from speed and the Time.deltaTime at the moment it is set.
    /// </summary>
    float fadeSpeed = 0.5f; 
    float speed = 1f;

    public delegate void FadingCompleteDelegate(AudioController sender);
    public event FadingCompleteDelegate OnFadeOutComplete;
    public event FadingCompleteDelegate OnFadeInComplete;

	void Awake () {
        isFadingToVolume = false;
        this.audioSource = GetComponent<AudioSource>();
        // A value of 0 makes the source play as 2D sound, with no position effect.
        this.audioSource.spatialBlend = 0f;
	}

    public AudioClip CurrentClip
    {
        get 
        {
            return currentClip;
        }
        set 
        {
            currentClip = value;
        }
    }

    public AudioClip NextClip
    {
        get
        {
            return nextClip;
        }
        set
        {
            nextClip = value;
        }
    }


    public void SetVolume(float vol)
    {
        this.audioSource.volume = vol;
    }


    public void PlayImmediately(AudioClip clip)
    {
        this.currentClip = clip;
        this.audioSource.clip = this.currentClip;
        this.audioSource.Play();
    }


    public void Play(AudioClip clip)
    {
        PlayWithFading(clip, 5.5f);
    }


    public void StopImmediately()
    {
        this.currentClip = null;
        this.audioSource.clip = this.currentClip;
        this.audioSource.Stop();
    }


    public void Stop()
    {
        PlayWithFading(null, 3.0f);
    }

    public void PlayWithFading(AudioClip clip,float speed)
    {
        this.speed = speed;
        this.nextClip = clip;
        isFadingToNextClip = true;
        FadeOut();
    }

    /// <summary>
    /// Changes the step only when it points down or is zero, so calling this while already fading
    /// in keeps the current step.
    /// </summary>
    float FadeIn()
    {
        if (fadeSpeed <= 0)
        {
            fadeSpeed = speed * Time.deltaTime;
        }
        return fadeSpeed;
    }

    /// <summary>
    /// Example: speed 5.5 with a deltaTime of 0.02 gives a step of -0.11, so a fade from volume 1
    /// reaches 0 in about ten ticks.
    /// </summary>
    float FadeOut()
    {
        if (fadeSpeed >=0)
        {
            fadeSpeed = -speed * Time.deltaTime;    
        }        
        return fadeSpeed;
    }

    public void FadeVolumeTo(float targetVolume)
    {
        targetFadingVolume = targetVolume;
        isFadingToVolume = true;
    }


    void FixedUpdate()
    {
        if (isFadingToNextClip == true)
        {
            this.audioSource.volume += fadeSpeed;
            if (fadeSpeed < 0)
            {
                if (this.audioSource.volume <= 0)
                {
                    // The direction is flipped before the clip is swapped, so the next tick goes
                    // into the fade-in branch.
                    FadeIn();
                    this.currentClip = this.nextClip;
                    if (this.currentClip != null)
                    {
                        this.audioSource.clip = this.currentClip;
                        this.audioSource.Play();
                    }
                    else
                    {
                        this.audioSource.Stop();
                        isFadingToNextClip = false;
                    }
                    if (OnFadeOutComplete != null)
                    {
                        OnFadeOutComplete(this);    
                    }                               
                }
            }else if (fadeSpeed > 0)
            {
                if (this.audioSource.volume >= 1)
                {
                    if (OnFadeInComplete != null)
                    {
                        OnFadeInComplete(this);    
                    }   
                    isFadingToNextClip = false;
                }
            }        
        }


        // Runs separately from the cross-fade. It moves by fadeSpeed each tick and snaps to the
        // target once it is within one step.
        if (isFadingToVolume)
        {
            if(Mathf.Abs(targetFadingVolume - audioSource.volume) > fadeSpeed)
            {
                if (targetFadingVolume > audioSource.volume)
                {
                    audioSource.volume += fadeSpeed;
                }else if (targetFadingVolume < audioSource.volume)
                {
                    audioSource.volume -= fadeSpeed;
                }
            }else
            {
                audioSource.volume = targetFadingVolume;
                isFadingToVolume = false;
            }
        }
    }

    /// <summary>
    /// Adds a temporary AudioSource to this object and destroys that component after the clip's
    /// length, so several clips can overlap with the music.
    /// </summary>
    public void PlayClipAtPoint(AudioClip audioClip, Vector3 location)
    {
        AudioSource audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = audioClip;
        audioSource.Play();
        Destroy(audioSource,audioClip.length);
    }
}
