/*
 * A timed popup. On Start it plays its sound and fades the audio to 0.1. It ignores Destroy calls
 * for its first two seconds and closes itself after three, which restores full volume, raises
 * OnPopupDestroyed and destroys its object.
 */
using UnityEngine;
using Alriria.Core;

public class UIPopupMenuHandler : MonoBehaviour {
    public delegate void UIPopupMenuHandlerDelegate(GameObject sender);

    public event UIPopupMenuHandlerDelegate OnPopupDestroyed;

    public AudioClip popUpSound;

    float delaytime = 2f;
    float autoDestroyTime = 3f;
    float localTimer;

    protected bool isDestroyable;

    void Start () {
        isDestroyable = false;

        if (SingletonMonoBehaviour<AudioController>.shared())
        { 
            SingletonMonoBehaviour<AudioController>.shared().PlayClipAtPoint(popUpSound, Vector3.zero);

            SingletonMonoBehaviour<AudioController>.shared().FadeVolumeTo(.1f);
        }
    }

    void Update () {
        localTimer += Time.deltaTime;

        if (!isDestroyable && localTimer > delaytime)
        {
            isDestroyable = true;
        }
        
        // Past three seconds, Destroy is called every frame. By then isDestroyable was already set
        // at two seconds, so the popup closes on the first frame after three seconds.
        if (localTimer > autoDestroyTime)
        {
            Destroy();
        }
    }

    public virtual void Destroy()
    {
        if (isDestroyable)
        {
            if (SingletonMonoBehaviour<AudioController>.shared())
            { 
                SingletonMonoBehaviour<AudioController>.shared().FadeVolumeTo(1f);
            }
            if (OnPopupDestroyed != null)
            {
                OnPopupDestroyed(this.gameObject);
            }
            GameObject.Destroy(this.gameObject);
        }
    }
}
