/*
 * Abstract base for menus with OPEN and CLOSE; Unity adds an AudioSource and an Animator alongside
 * it.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource), typeof(Animator))]
public abstract class MenuHandler : MonoBehaviour {

    public AudioClip openSound;
    public AudioClip closeSound;

    protected Animator animator;
    protected AudioSource audioSource;


    public abstract void OPEN();
    public abstract void CLOSE();

}
