/*
 * Spawns monster groups. The base class creates mobs on its own MobsController when it starts. The
 * trigger subclass instead puts a leader into the scene on a timer and sends it patrolling along
 * the sibling "WayPoints" transforms. A spawn is blocked until EndingBattle clears isSpawn, and
 * stops entirely once spawnLimit is reached. While the player is in battle or a general UI window
 * is open, the countdown pauses.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;

/// <summary>
/// Builds the mobs on this same object and registers this spawner on that MobsController.
/// </summary>
public class MonsterSpawnBase : MonoBehaviour {

    public MonsterCreature mobsLeader;
    public List<MobsWithSpawnRate> mobsList;
    public SOBattleDetail soBattleDetail;
    public AudioClip backgroundMusic;

    public int totalMobsPerBattle = 1;

    private void Start() {
        SpawnLeader();
    }

    public virtual void SpawnLeader() {

        GetComponent<MobsController>().createMobs(mobsLeader, soBattleDetail);
        GetComponent<MobsController>().monsterSpawnBase = this;

    }
}

/// <summary>
/// Spawns a patrolling leader at a distance from the player, as a fresh instance of the monster
/// prefab.
/// </summary>
public class MonsterSpawnTrigger : MonsterSpawnBase {

    #region Novel Variables

    public int                          spawnLimit       = 1;
    /// <summary>
    /// Start overwrites this inspector value with 10 seconds.
    /// </summary>
    public float                        spawnDelay       = 20;
    public SOStateRequirement           stateRequirement;

    #endregion Novel Variables

    #region Instance Variable

    /// <summary>
    /// Starts at 0.1 s, so the first spawn comes about one tenth of a second after all the Update
    /// conditions hold. After each spawn it restarts at spawnDelay.
    /// </summary>
    private float                       spawnDelayCounter;
    /// <summary>
    /// True from a spawn until EndingBattle, so only one leader from this spawner is alive in the
    /// loop at a time.
    /// </summary>
    private bool                        isSpawn;
    private int                         spawnCount;

    private MoonBeingController         _player;
    /// <summary>
    /// The player controller is looked up from SceneController on first access, then cached.
    /// </summary>
    public MoonBeingController Player {
        get {
            if( _player == null ){
                _player             = SingletonMonoBehaviour<SceneController>.shared().RoubPlayerObject.GetComponent<MoonBeingController>();
            }    
            return _player;
        }
    }
    #endregion Instance Variable

    #region Native function

    private void Start() {
        spawnCount = 0;
        isSpawn = false;
        spawnDelay = 10;
        spawnDelayCounter = 0.1f;
    }

    /// <summary>
    /// Each guard returns before the countdown, so the timer only advances while a spawn is
    /// allowed. With spawnLimit 1, exactly one leader appears and later calls do nothing.
    /// </summary>
    private void Update() {

        if( isSpawn ) {
            return;
        }

        if( spawnCount >= spawnLimit ) {
            return;
        }

        if( Player.isOnBattle ) {
            return;
        }

        if( SingletonMonoBehaviour<UIGeneralManager>.shared() != null && SingletonMonoBehaviour<UIGeneralManager>.shared().HasActiveWindow ) {
            return;
        }

        if( spawnDelayCounter > 0) {
            spawnDelayCounter -= Time.deltaTime;
            if( spawnDelayCounter <= 0 ) {
                spawnDelayCounter = spawnDelay;
                SpawnLeader();
            }
        }
    }
    #endregion Native function

    #region Private function

    /// <summary>
    /// Spawn only the leader mob and send it patrolling along the way points.
    /// </summary>
    public override void SpawnLeader() {

        // Without a leader asset nothing spawns, and isSpawn and spawnCount stay unchanged.
        if( mobsLeader == null ) {
            return;
        }

        isSpawn = true;

        // GetComponentsInChildren includes the "WayPoints" object itself, so index 0 is that
        // container's transform. Its position and rotation are the spawn pose.
        Transform startPos = GetWayPointLocation() [0];
        GameObject mob = Instantiate( SingletonMonoBehaviour<PrefabLibrary>.shared().prefabMonsterBase, startPos.position, Quaternion.identity ) as GameObject;
        mob.transform.SetParent(SingletonMonoBehaviour<MobsManager>.shared().mobsContainer.transform);
        mob.GetComponent<MobsController>().createMobs(mobsLeader, soBattleDetail);

        mob.transform.rotation = startPos.rotation;
        // The patrol gets a fresh list built by a second lookup, which has the same order,
        // container first.
        mob.AddComponent<PatrolSystem>();
        PatrolSystem ps = mob.GetComponent<PatrolSystem>();
        ps.SetPatrol( GetWayPointLocation() );

        mob.GetComponent<MobsController>().monsterSpawnBase = this;

        spawnCount++;
    }

    /// <summary>
    /// Requires a parent with a child named "WayPoints". The list holds that child and all of its
    /// descendants, in hierarchy order.
    /// </summary>
    private List<Transform> GetWayPointLocation() {

        List<Transform> tempList = new List<Transform>();
        Transform[] tempPos = transform.parent.FindChild( "WayPoints" ).GetComponentsInChildren<Transform>();

        foreach(Transform pos in tempPos) {
            tempList.Add( pos );
        }

        return tempList;
    }
    #endregion Private function


    #region public function

    /// <summary>
    /// Lets Update count toward the next spawn again, then runs the after-battle action if a
    /// BattleActionTrigger sits on this object.
    /// </summary>
    public void EndingBattle() {
        isSpawn = false;

        DoActionAfterbattle();
    }

    void DoActionAfterbattle(){
        if( GetComponent<BattleActionTrigger>() ){
            GetComponent<BattleActionTrigger>().DoAfterBattleAction();
        }
    }

    #endregion public function
}
