/*
 * Builds a monster from its MonsterCreature data and handles its battle feedback. createMobs
 * spawns the creature model as a child, hooks up the BattleObjectMobs stats and hit event when
 * that component is present, stops movement and takes the animator from the model. The hit handler
 * spawns a hit VFX at the battle object's hitPosition. GetMobRewards rolls the drop table into a
 * MobsRewards.
 */
using UnityEngine;

public class MobsController : MovementController
{
    public MonsterSpawnBase monsterSpawnBase;

    [System.NonSerialized]  
    public SOBattleDetail soBattleDetail;

    public GameObject VFX_BeeingHit;
    private MonsterCreature monsterData;

    public void createMobs(MonsterCreature data, SOBattleDetail battleDetail = null)
    {
        monsterData = data;
        soBattleDetail = battleDetail;

        // The model becomes a child at the local origin with unit scale, so it follows this
        // object.
        GameObject tempObj = (GameObject)Instantiate(monsterData.creatureModel, Vector3.zero, Quaternion.identity);
        tempObj.GetComponent<Transform>().SetParent(gameObject.transform, false);
        tempObj.GetComponent<Transform>().localPosition = Vector3.zero;
        tempObj.GetComponent<Transform>().localScale = Vector3.one;

        BattleObjectMobs battleObject = GetComponent<BattleObjectMobs>();
        // Stats and the hit handler are set up only when a BattleObjectMobs sits on the same
        // GameObject.
        if (battleObject)
        {
            battleObject.creatureStats = new MobsCreatureModel(monsterData);
            
            battleObject.BattleObject_OnHit += BattleObject_OnHit;
        }

        Stop();
        // The animator is taken from the spawned model rather than from this object.
        animator = tempObj.GetComponentInChildren<Animator>();
    }

    public override string GetObjectName()
    {
        return monsterData.GetCreatureName();
    }

    public void BattleObject_OnHit(GameObject sender)
    {
        GameObject vfxObj = Instantiate(VFX_BeeingHit);
        BattleVfxContainer vfxContainer = Alriria.Core.SingletonMonoBehaviour<BattleVfxContainer>.shared();
        if (vfxContainer)
        {
            // The VFX goes under the shared container when one exists. Otherwise it stays at the
            // scene root.
            vfxObj.transform.transform.SetParent(vfxContainer.transform);
        }
        vfxObj.transform.rotation = transform.rotation;
        // Requires a BattleObject with hitPosition on this GameObject.
        vfxObj.transform.position = GetComponent<BattleObject>().hitPosition.position;
    }

    public MobsRewards GetMobRewards ()
    {
        MobsRewards rewards = new MobsRewards();

        rewards.currency = monsterData.monsterPrize;
        rewards.exp = monsterData.monsterExperience;

        //  Roll Items
        //
        foreach(ItemWithAmountAndChances item in monsterData.monsterRewards)
        {
            // The roll is an integer from 0 to 99, and the item drops when the roll is at most
            // item.chances. A chance of 30 passes for rolls 0 to 30, which is 31 of 100.
            int itemChance = Random.Range(0, 100);
            if(itemChance <= item.chances)
            {
                rewards.items.Add(item as ItemWithAmount);
            }
        }

        return rewards;
    }
}
