using UnityEngine;

namespace Alriria.Core {
    /// <summary>
    /// A menu window that is also a singleton. OPEN and CLOSE drive the animator's "isOpen" flag and
    /// play the open or close sound; OpenTrigger and CloseTrigger tell the IMenuEventDelegate
    /// components of the window.
    /// </summary>
    [RequireComponent(typeof(AudioSource), typeof(Animator))]
    public class MenuHandlerSingletonMonoBehaviour<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour {
        public AudioClip openSound;
        public AudioClip closeSound;

        protected Animator animator {
            get { return GetComponent<Animator>(); }
        }

        protected AudioSource audioSource {
            get { return GetComponent<AudioSource>(); }
        }

        public virtual void OPEN() {
            OpenTrigger();
            animator.SetBool("isOpen", true);
            audioSource.clip = openSound;
            audioSource.Play();
        }

        public virtual void CLOSE() {
            CloseTrigger();
            animator.SetBool("isOpen", false);
            audioSource.clip = closeSound;
            audioSource.Play();
        }

        protected void OpenTrigger() {
            foreach (var listener in GetComponentsInChildren<IMenuEventDelegate>()) {
                listener.OnMenuOpened();
            }
        }

        protected void CloseTrigger() {
            foreach (var listener in GetComponentsInChildren<IMenuEventDelegate>()) {
                listener.OnMenuClosed();
            }
        }
    }
}
