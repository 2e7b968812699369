/*
 * Spawns a patrolling monster at this spawner's position, once on Start and again after a delay
 * whenever doRespawn is called. spawnEnemy builds the monster from the shared PrefabLibrary base
 * prefab, initialises it through MobsController with the first entry in mobs, and attaches a
 * PatrolSystem set up with patrolDelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alriria.Core;

public class EnemySpawn : MonoBehaviour
{

    public List<MonsterCreature> mobs;
    public float respawnDelay = 10f;
    public float patrolDelay = 5f;

    // Use this for initialization
    void Start()
    {
        spawnEnemy();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public GameObject spawnEnemy()
    {
        GameObject monsterObj = (GameObject)Instantiate(SingletonMonoBehaviour<PrefabLibrary>.shared().prefabMonsterBase, gameObject.transform.position, Quaternion.identity);

        // Only mobs[0] is used, so the list needs at least one entry.
        monsterObj.GetComponent<MobsController>().createMobs(mobs[0]);

        // PatrolSystem is added at runtime, and its delay is copied from this spawner.
        monsterObj.AddComponent<PatrolSystem>();
        PatrolSystem patrolSystem = monsterObj.GetComponent<PatrolSystem>();
        patrolSystem.patrolTimeDelay = patrolDelay;
        patrolSystem.isPatrolling = true;

        return monsterObj;
    }

    public void doRespawn()
    {
        // Each call starts its own timer, so two calls spawn two monsters after respawnDelay.
        StartCoroutine(respawn(respawnDelay));
    }

    IEnumerator respawn(float delay)
    {
        yield return new WaitForSeconds(delay);

        spawnEnemy();
    }
}
