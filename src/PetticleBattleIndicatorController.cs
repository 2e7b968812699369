/*
 * Drives a petticle's ring indicator as a state machine that polls PetticleController flags in
 * Update. Each transition goes through a short coroutine that sets state and the matching animator
 * parameters. Delays are used on the way into Ready and on the way into the Recharge and Recall
 * loops. Ready and Selected react to selection, stun and unsummon. Action waits for the attack and
 * then leads to Recharge or Recall. The Recharge and Recall coroutines follow the controller's
 * cooldown or recall percentage each frame until it completes, and then return to Ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PetticleBattleIndicatorController : MonoBehaviour
{
    public PetticleController petticleController;
    public Alriria.Core.ArcCurve mainCircle;
    
    public Transform dotsContainer;
    public Transform[] dots;

    public Transform linesContainer;
    public Transform[] lines;

    public Transform rechargeArcsContainer;
    public Alriria.Core.ArcCurve[] rechargeArcs;

    private enum IndicatorState
    {
        FirstCall,
        Ready,
        Selected,
        Action,
        Recharge,
        Recall,
        Broken
    }

    private IndicatorState state;
    private Animator anim;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        // The animator starts frozen. Speed 0 also marks that the first summon has not been
        // handled, since FirstCall sets it to 1.
        anim.speed = 0f;
        state = IndicatorState.FirstCall;
    }

    private void Update()
    {
        switch (state)
        {
            case IndicatorState.FirstCall:
                // The speed check lets the intro rotation and coroutine start only once, even
                // though state stays FirstCall for the 0.5 s wait.
                if (petticleController.isActive && anim.speed == 0f)
                {
                    iTween.RotateBy(gameObject, iTween.Hash("y", 0.5f,"time", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
                    StartCoroutine(FirstCall());
                }

                break;

            case IndicatorState.Ready:
                // A looping rotation of one turn every 10 s is requested on each frame spent in
                // Ready. Selection is checked before stun and unsummon.
                iTween.RotateBy(gameObject, iTween.Hash("y", 1, "time", 10f, "easetype", iTween.EaseType.linear,"looptype", iTween.LoopType.loop));
                if (petticleController.isSelected)
                {
                    StartCoroutine(ReadyToSelected());
                }
                else if (petticleController.isStunned)
                {
                    iTween.Stop();
                    StartCoroutine(ActionToRecharge());
                }
                else if (petticleController.isUnSummon)
                {
                    iTween.Stop();
                    StartCoroutine(ActionToRecall());
                }
                    
                break;

            case IndicatorState.Selected:
                // In Selected the order matters. Stun and unsummon are only reached while the
                // petticle is still selected but not on command, because the first two branches
                // cover every other case.
                iTween.RotateBy(gameObject, iTween.Hash("y", 1, "time", 1.5f, "easetype", iTween.EaseType.linear,"looptype", iTween.LoopType.loop));
                if (petticleController.isOnCommand)
                {
                    StartCoroutine(SelectedToAction());
                    // Entering Action plays a fast two-turn reverse spin over 0.5 s.
                    iTween.RotateBy(gameObject, iTween.Hash("y", -2, "time", 0.5f,"easetype", iTween.EaseType.easeInBack));
                }
                else if (!petticleController.isSelected && !petticleController.isOnCommand)
                {
                    StartCoroutine(SelectedToReady());
                }
                else if (petticleController.isStunned)
                {
                    iTween.Stop();
                    StartCoroutine(ActionToRecharge());
                }
                else if (petticleController.isUnSummon)
                {
                    iTween.Stop();
                    StartCoroutine(ActionToRecall());
                }
                    
                break;

            case IndicatorState.Action:
                // Action holds until the attack starts, and then chooses recall if the petticle is
                // recalling, otherwise recharge.
                if (petticleController.isAttacking)
                {
                    if (petticleController.isRecalling)
                    {
                        StartCoroutine(ActionToRecall());
                    }
                    else
                    {
                        iTween.RotateBy(gameObject, iTween.Hash("y", 0.5f,"time", 0.75f, "easetype", iTween.EaseType.easeOutQuad));
                        StartCoroutine(ActionToRecharge());
                    }
                }

                break;

            case IndicatorState.Recharge:
                // The cooldown fraction maps to 0 to 120 degrees, so 0.5 turns the arcs and the
                // dots container to 60 degrees.
                float cd = petticleController.GetCooldownPercentage();
                float angle = cd * 120f;

                for (int i = 0; i < rechargeArcs.Length; i++)
                {
                    rechargeArcs[i].arcAngle = angle;
                }

                dotsContainer.localRotation = Quaternion.AngleAxis(angle, Vector3.up);
                break;

            case IndicatorState.Recall:
                break;
        }
    }

    private IEnumerator FirstCall()
    {
        state = IndicatorState.FirstCall;
        anim.speed = 1f;
        // The wait matches the 0.5 s intro rotation before Ready begins.
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(FirstCallToReady());
        yield return null;
    }

    private IEnumerator FirstCallToReady()
    {
        state = IndicatorState.Ready;
        yield return null;
    }

    private IEnumerator ReadyToSelected()
    {
        state = IndicatorState.Selected;
        anim.SetBool("Selected", true);
        yield return null;
    }

    private IEnumerator SelectedToReady()
    {
        state = IndicatorState.Ready;
        anim.SetBool("Selected", false);
        yield return null;
    }

    private IEnumerator SelectedToAction()
    {
        state = IndicatorState.Action;
        anim.SetTrigger("Action");
        anim.SetBool("Selected", false);
        yield return null;
    }

    private IEnumerator ActionToRecharge()
    {
        // State changes at once, so Update's Recharge case already drives the arcs during the 0.75
        // s before the Recharge coroutine lays out the lines and dots.
        state = IndicatorState.Recharge;
        anim.SetBool("Recharge", true);
        yield return new WaitForSeconds(0.75f);
        StartCoroutine(Recharge());
        yield return null;
    }
    
    private IEnumerator ActionToRecall()
    {
        // Clearing the flag keeps Ready and Selected from starting another recall on the next
        // frame.
        petticleController.isUnSummon = false;
        state = IndicatorState.Recall;
        anim.SetBool("Recall", true);
        yield return new WaitForSeconds(0.75f);
        StartCoroutine(Recall());
        yield return null;
    }

    private IEnumerator Recharge()
    {
        mainCircle.color = new Color(1, 1, 1, 0.5f);
        mainCircle.width = 0.05f;

        linesContainer.gameObject.SetActive(true);
        for (int i = 0; i < lines.Length; i++)
        {
            // Each line and dot is placed along its own right axis, lines at 0.6 units and dots at
            // 0.8, which matches the arc radius set below.
            lines[i].position = transform.position + lines[i].right * 0.6f;
            lines[i].localScale = new Vector3(0.25f,1,1);
        }
        
        for (int i = 0; i < dots.Length; i++)
        {
            dots[i].position = transform.position + dots[i].right * 0.8f;
        }
        
        rechargeArcsContainer.gameObject.SetActive(true);
        for (int i = 0; i < rechargeArcs.Length; i++)
        {
            rechargeArcs[i].arcAngle = 0;
            rechargeArcs[i].radius = 0.8f;
            rechargeArcs[i].width = 0.1f;
        }

        // The animator is off while this loop positions the arcs and dots, and it is switched on
        // again once the cooldown reaches 1.
        anim.enabled = false;
        float cd = 0;
        do
        {
            cd = petticleController.GetCooldownPercentage();
            float angle = cd * 120f;
            
            for (int i = 0; i < rechargeArcs.Length; i++)
            {
                rechargeArcs[i].arcAngle = angle;
            }

            dotsContainer.localRotation = Quaternion.AngleAxis(angle, Vector3.up);
            
            yield return null;
        }
        while (cd < 1);
        anim.enabled = true;

        // The return to Ready happens only when the fraction is exactly 1. A value above 1 ends
        // the loop but leaves the state at Recharge.
        if (cd == 1)
        {
            StartCoroutine(RechargeToReady());
        }
    }
    
    private IEnumerator Recall()
    {
        int recallState = 0;
        do
        {
            float recallPercent = petticleController.GetRecallPercentage();
            // The recall fraction is split into five steps: 0.5 × 5 = 2.5, which rounds up to 3.
            // Any value above 0.8 gives 5 and ends the loop.
            recallState =
                Mathf.CeilToInt(recallPercent * 5);
            anim.SetInteger("RecallState", recallState);
            yield return null;
        }
        while (recallState < 5);

        // As with recharge, a step count above 5 ends the loop without returning to Ready.
        if (recallState == 5)
        {
            StartCoroutine(RecallToReady());
        }
                
        yield return null;
    }

    private IEnumerator RechargeToReady()
    {
        state = IndicatorState.Ready;
        anim.SetBool("Recharge", false);
        yield return null;
    }
    
    private IEnumerator RecallToReady()
    {
        state = IndicatorState.Ready;
        anim.SetBool("Recall", false);
        yield return null;
    }
}
