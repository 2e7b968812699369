/*
 * Controls the mobs that are children of mobsContainer. Patrolling is switched off or on for every
 * child with a PatrolSystem. StartBattle hides NPCs, records which mobs are active and deactivates
 * them, except the enemy. EndBattle shows NPCs and reactivates the recorded mobs.
 */
using System.Collections.Generic;
using UnityEngine;

public class MobsManager : Alriria.Core.SingletonMonoBehaviour<MobsManager>
{

    public GameObject mobsContainer;

    /// <summary>
    /// Snapshot taken by StoreMobs. Mobs that were inactive when it was taken are left untouched
    /// when mobs are shown again.
    /// </summary>
    private List<GameObject> currentActiveMobs = new List<GameObject>();

    void Start()
    {
    }

    public void PauseAllPatrol()
    {
        if(mobsContainer == null)
        {
            return;
        }

        foreach(Transform child in mobsContainer.transform)
        {
            PatrolSystem ps = child.GetComponent<PatrolSystem>();
            if(ps != null)
            {
                ps.isPatrolling = false;
            }
        }
    }

    public void ContinueAllPatrol()
    {
        if (mobsContainer == null)
        {
            return;
        }

        foreach (Transform child in mobsContainer.transform)
        {
            PatrolSystem ps = child.GetComponent<PatrolSystem>();
            if (ps != null)
            {
                ps.isPatrolling = true;
            }
        }
    }

    public void StartBattle(GameObject enemy)
    {
        NPCManager.shared().HideNPC();

        if (mobsContainer == null)
        {
            return;
        }

        //Cache All Active Mobs

        HideAllMonster(enemy);
    }

    public void EndBattle()
    {
        //Restore the cached monsters
        NPCManager.shared().ShowNPC();

        if (mobsContainer == null)
        {
            return;
        }

        ShowAllMonster();
    }

    /// <summary>
    /// No null check on mobsContainer here; StartBattle checks before reaching it. Clearing first
    /// makes the snapshot reflect only the latest call.
    /// </summary>
    public void StoreMobs()
    {
        currentActiveMobs.Clear();

        foreach (Transform child in mobsContainer.transform)
        {
            if(child.gameObject.activeSelf)
            {
                currentActiveMobs.Add(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Uses the last snapshot without refreshing it, and passes no exception.
    /// </summary>
    public void ShowAllMonster()
    {
        SetAllActive(true);
    }

    public void HideAllMonster(GameObject exception = null)
    {
        //CACHE CURRENT ACTIVE MOBS
        StoreMobs();

        SetAllActive(false, exception);
    }

    /// <summary>
    /// The exception gets the opposite state, so hiding with an enemy actually activates that
    /// enemy. For example, with A and B active and B as the enemy, A is hidden and B is shown. A
    /// mob absent from the snapshot is not touched.
    /// </summary>
    void SetAllActive(bool isActive, GameObject exception = null)
    {
        foreach (GameObject mob in currentActiveMobs)
        {
            if(mob!= null)
            {
                if(mob == exception)
                {
                    mob.SetActive(!isActive);
                }
                else
                {
                    mob.SetActive(isActive);
                }
            }
        }
    }

}
