/*
 * Forwards OnAnimationDone calls to onAnimationDone subscribers and does nothing when there are
 * none.
 */
using UnityEngine;

public class SplashHandler : MonoBehaviour {

    public delegate void AnimationDoneDelegate();

    public event AnimationDoneDelegate onAnimationDone;

    void OnAnimationDone()
    {
        if (onAnimationDone != null)
            onAnimationDone();
    }
}
