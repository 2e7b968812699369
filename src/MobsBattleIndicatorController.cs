/*
 * Animates a ring indicator around a mob through three states. It stays frozen until the mob is in
 * battle, then plays the recharge animation. After one second, code takes over, filling the
 * recharge arcs and turning the dots container with the mob's cooldown. When the cooldown reaches
 * exactly 1 it fires the Action trigger, and the next attack gives a half-turn spin and starts the
 * recharge cycle again.
 */
using UnityEngine;
using System.Collections;
using Alriria.Core;

public class MobsBattleIndicatorController : MonoBehaviour {

    public BattleObjectMobs battleObject;

    public ArcCurve mainCircle;
    public Transform dotsContainer;
    public Transform[] dots;

    public Transform linesContainer;
    public Transform[] lines;

    public Transform rechargeArcsContainer;
    public ArcCurve[] rechargeArcs;

    IndicatorState state;
    
    enum IndicatorState
    {
        FirstCall,
        Action,
        Recharge,
    }

    Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
        // Speed 0 freezes the animator and also marks that the first call has not run yet;
        // FirstCall sets it to 1, so the first call starts only once.
        anim.speed = 0;
        
        state = IndicatorState.FirstCall;
    }

    void Update()
    {
        switch (state)
        {
            case IndicatorState.FirstCall:
                if (battleObject.isOnBattle && anim.speed == 0)
                {
                    StartCoroutine(FirstCall());
                }
                break;
            case IndicatorState.Action:
                if (battleObject.isAttacking)
                {
                    // iTween RotateBy amounts are in full turns, so 0.5 spins half a turn over
                    // 0.75 s. ActionToRecharge changes the state before its first yield, so this
                    // runs once per attack.
                    iTween.RotateBy(gameObject, iTween.Hash("y", 0.5f, "time", 0.75f, "easetype", iTween.EaseType.easeOutQuad));
                    StartCoroutine(ActionToRecharge());
                }
                break;
            case IndicatorState.Recharge:
                // Covers the one-second wait before the Recharge coroutine starts, mapping
                // cooldown 0–1 to 0–120°, e.g. 0.5 gives 60°.
                if (!battleObject.isAttacking)
                {
                    float precentage = battleObject.GetCooldownPercentage();
                    float angle = precentage * 120.0f;
                    for (int i = 0; i < rechargeArcs.Length; i++)
                    {
                        rechargeArcs[i].arcAngle = angle;
                    }
                    dotsContainer.localRotation = Quaternion.AngleAxis(angle, Vector3.up);
                }
                break;
        }
    }

    IEnumerator FirstCall()
    {
        state = IndicatorState.FirstCall;

        anim.speed = 1;

        StartCoroutine(ActionToRecharge());

        yield return null;
    }

    IEnumerator RechargeToAction()
    {
        state = IndicatorState.Action;
        anim.SetTrigger("Action");
        

        yield return null;
    }

    IEnumerator ActionToRecharge()
    {
        state = IndicatorState.Recharge;
        anim.SetTrigger("Recharge");
        
        yield return new WaitForSeconds(1);

        StartCoroutine(Recharge());

        yield return null;
    }

    IEnumerator Recharge()
    {
        mainCircle.color = new Color(1, 1, 1, 0.5f);
        mainCircle.width = 0.05f;
        linesContainer.gameObject.SetActive(true);
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i].position = transform.position + lines[i].right * 0.6f;
            lines[i].localScale = new Vector3(0.25f, 1, 1);
        }

        for (int i = 0; i < dots.Length; i++)
        {
            dots[i].position = transform.position + dots[i].right * 0.8f;
        }

        rechargeArcsContainer.gameObject.SetActive(true);
        for (int i = 0; i < rechargeArcs.Length; i++)
        {
            rechargeArcs[i].arcAngle = 0.0f;
            rechargeArcs[i].radius = 0.8f;
            rechargeArcs[i].width = 0.1f;
        }

        // The animator stays off while code sets the arc angles and the dot rotation each frame.
        anim.enabled = false;
        float precentage = 0.0f;
        do
        {
            precentage = battleObject.GetCooldownPercentage();
            float angle = precentage * 120.0f;
            for (int i = 0; i < rechargeArcs.Length; i++)
            {
                rechargeArcs[i].arcAngle = angle;
            }
            dotsContainer.localRotation = Quaternion.AngleAxis(angle, Vector3.up);

            yield return null;
        }
        while (precentage < 1);

        anim.enabled = true;
        // Only an exact 1 moves on to Action; a value above 1 ends the loop but leaves the state
        // at Recharge.
        if (precentage == 1)
        {
            StartCoroutine(RechargeToAction());
        }
    }
}
