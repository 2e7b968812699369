/*
 * Runs one battle, from the field collision that starts it to the reward or result screen.
 * initiateBattle stops and faces both sides, registers them as battle objects, and builds the HUD
 * and battle log; the StartBattle coroutine then spawns the petticles and the extra enemies after
 * timed waits and lifts the pause. Attacks go through actionsQue one at a time: addAction starts
 * the head only when the queue was empty, and battleObjectIsDone starts the next one. Deaths
 * shrink allBattleObject, and the ending runs when one object is left or the player dies.
 * endBattle tears the scene down and then either opens the reward panel or calls ResultPanelOnExit
 * directly, which applies outcomes and destroys this component. Touch input arrives through
 * touchStateChanged, and gamepad input is polled each FixedUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Alriria.Core;

using BattleInfoAPI;
using Alriria;

using SmartLocalization;
using UnityEngine.EventSystems;

/// <summary>
/// Singleton that InputManager calls for touch input and that the result panel calls back through
/// ResultPanelOnExit.
/// </summary>
public class BattleManager : SingletonMonoBehaviour<BattleManager>, IInputManagerDelegate, ResultPanelDelegate
{
  [Header ("States")]
  public bool isBattlePause;
  public bool isPlayerTurn;
  /// <summary>
  /// Set by RoubIsDead and cleared again there when the battle is loseable. endBattle and
  /// ResultPanelOnExit therefore treat a loseable defeat as not lost, but no reward panel opens
  /// because isGettingReward stays false.
  /// </summary>
  public bool battleIsLost;

  /// <summary>
  /// Set only in battleObjectIsDead once enemies run out, and cleared in RoubIsDead. It picks
  /// between the reward panel and a direct exit in endBattle.
  /// </summary>
  private bool isGettingReward;
  
  /// <summary>
  /// State for gamepad selection. It starts at Phase_Wait, and only playerAttack moves it into
  /// Phase_Select_Petticle; InputController moves it between the selection phases after that.
  /// </summary>
  private BattlePhaseType phaseType;

  private GPGRepository gpgRepository = new GPGRepository();

  /// <summary>
  /// Static, so the count outlives each BattleManager instance, which is destroyed at the end of
  /// every battle. endBattle pre-increments it on each non-lost ending.
  /// </summary>
  private static int winConsecutive = 0;
  
  [Header ("Petticle")]
  private List<PetticleItem> equippedPetticleItems;
  /// <summary>
  /// Spawned petticle objects in slot order. Empty slots are skipped, so an index here can differ
  /// from the slot index.
  /// </summary>
  public List<GameObject> petticleItems;

  /// <summary>
  /// Petticles that reported ready, in the order they reported, without duplicates. Gamepad
  /// selection cycles through this list.
  /// </summary>
  private List<GameObject> readyPetticles;

  /// <summary>
  /// Index into readyPetticles for gamepad selection.
  /// </summary>
  private int selectedPetticleIndex;
  
  [Header ("Player")] 
  public GameObject mainCharacter;

  [Header ("Enemy")]
  public GameObject mainEnemyLeader;
  public MonsterSpawnBase monsterSpawnbase;

  /// <summary>
  /// Index into LivedEnemies. It is reset to 0 each time enemy selection begins.
  /// </summary>
  private int selectedEnemyIndex;
  
  [Header ("Info Panel")]
  private GameObject battleObjectInfo;
  /// <summary>
  /// Hold counter for touch: 0 means no creature is pressed, 1 to 80 means counting, and 1000 marks
  /// that the info panel is shown.
  /// </summary>
  private int holdCount;
  /// <summary>
  /// The creature hit when the press began. The long-press panel is shown for this object.
  /// </summary>
  private GameObject holdObject;
  
  [Header ("Delegates")]
  private BattleHUDManager battleHUD;
  private CameraManager camManager;

  /// <summary>
  /// Builds a new list on every access, in allBattleObject order, keeping only objects whose
  /// BattleObject reports alive. InputController reads it several times per press, and each read
  /// rebuilds it.
  /// </summary>
  public List<GameObject> LivedEnemies
  {
    get 
    {
      List<GameObject> livedList = new List<GameObject>();
      foreach (GameObject targetObject in getAllEnemies())
      {
        if (targetObject.GetComponent<BattleObject>().GetIsAlive())
        {
          livedList.Add(targetObject);
        }
      }
      return livedList;
    }
  }
  
  [Header ("DPad")]
  private float timer;
  public float timerBetweenMovePointer = 0.3f;
  
  [Header ("Others")]
  public List<GameObject> allBattleObject;
  
  private List<InventoryItem> equippedInventoryItems;
  /// <summary>
  /// Running total of the rewards from each dead mob, filled in battleObjectIsDead.
  /// </summary>
  private MobsRewards battleRewards;
  
  /// <summary>
  /// The petticle chosen by touch or on ready; null means nothing is selected.
  /// </summary>
  private GameObject selectedObject;
  
  private SOBattleDetail soBattleDetail;
  
  [SerializeField]
  public List<ActionDetail> actionsQue;

  /// <summary>
  /// Resets all battle state, including the tutorial flag declared further down. Camera.main must
  /// carry a CameraManager.
  /// </summary>
  void Awake ()
  {
    timer = 0.0f;
    selectedPetticleIndex = 0;
    selectedEnemyIndex = 0;
    holdCount = 0;
    
    battleObjectInfo = null;

    selectedObject = null;
    soBattleDetail = null;
    
    isBattlePause = false;
    isInTutorial = false;
    isPlayerTurn = false;
    isGettingReward = false;
    battleIsLost = false;
    phaseType = BattlePhaseType.Phase_Wait;

    camManager = Camera.main.GetComponent<CameraManager>();

    allBattleObject = new List<GameObject>();
    actionsQue = new List<ActionDetail>();
    
    petticleItems = new List<GameObject>();
    
    battleRewards = new MobsRewards();
    readyPetticles = new List<GameObject>();
    
    // Closes the menu bar if it is open when the battle component is created.
    if (SingletonMonoBehaviour<MenuBarHandler>.shared() && SingletonMonoBehaviour<MenuBarHandler>.shared().GetIsOpen())
    {
      SingletonMonoBehaviour<MenuBarHandler>.shared().CLOSE();
    }
  }

  /// <summary>
  /// Registering with InputManager is what makes touchStateChanged get called; OnDestroy removes
  /// the registration.
  /// </summary>
  void Start () 
  {
    InitiateVfxContainer();
    
    InputManager.shared().receivers.Add(this.gameObject);
  }

  void FixedUpdate ()
  {
    // Gamepad input is polled at the physics rate. Inside FixedUpdate, Unity returns the fixed
    // step from Time.deltaTime, and the D-pad timer uses that value.
    InputController();
  }

  /// <summary>
  /// Creates an empty holder for battle effects. Potion effects are parented to it, and endBattle
  /// destroys it through BattleVfxContainer.shared().
  /// </summary>
  private void InitiateVfxContainer()
  {
    GameObject holder = new GameObject();
    holder.AddComponent<BattleVfxContainer>();
    holder.name = "BattleVfxContainer";
  }
  
  /// <summary>
  /// Must run after initiateBattle assigns mainCharacter and mainEnemyLeader, because it reads
  /// their stats.
  /// </summary>
  private void InitiateBattleLog()
  {
    this.gameObject.AddComponent<BattleLog>();
    BattleLog.shared().playerLevel = mainCharacter.GetComponent<BattleObjectPlayer>().creatureStats.Level;
    // An empty string is recorded when no weapon is equipped.
    BattleLog.shared().equippedBook = mainCharacter.GetComponent<BattleObjectPlayer>().creatureStats.Weapon ? mainCharacter.GetComponent<BattleObjectPlayer>().creatureStats.Weapon.objectID : string.Empty;
    // Starts the enemy list with the leader's ID; loadOtherEnemies appends ", ID" for each extra
    // mob.
    BattleLog.shared().enemyList = mainEnemyLeader.GetComponent<BattleObjectMobs>().creatureStats.SOCreature.objectID;
  }

  /// <summary>
  /// Instantiates the HUD under MainCanvas and sets its local position to zero and its scale to
  /// one. It links the HUD back to this manager and subscribes to item clicks.
  /// </summary>
  private void initiateHUD ()
  {
    GameObject battleHUDObject = (GameObject)Instantiate(PrefabLibrary.shared().prefabBattleHUD, Vector3.zero, Quaternion.identity);
    battleHUDObject.GetComponent<RectTransform>().SetParent(GameObject.FindGameObjectWithTag("MainCanvas").transform, false);
    battleHUDObject.GetComponent<RectTransform>().localPosition = Vector3.zero;
    battleHUDObject.GetComponent<RectTransform>().localScale = Vector3.one;
    battleHUD = battleHUDObject.GetComponent<BattleHUDManager>();
    battleHUD.battleManagerDelegate = this;
    battleHUD.battleItemManager.BattleItem_OnClick += new BattleItemManager.BattleItemManagerDelegate (BattleItem_OnClick);
  }
  
  /// <summary>
  /// InitEquippedPetticle reads soBattleDetail, so this must run after initiateBattle has assigned
  /// it.
  /// </summary>
  private void loadAllPetticles (GameObject targetEnemy)
  {
    InitEquippedPetticle();
    
    Vector3 centerPos = mainCharacter.transform.position;

    int amount = 3;
    for (int i = 0; i < amount; i++)
    {
      // An empty slot creates no object, so later petticles move down an index in petticleItems.
      if (equippedPetticleItems[i * 2] == null) continue;
      
      // Slots 0, 1 and 2 get angles of -72°, 0° and 72°, fanning the petticles out in front of the
      // player.
      float degree = (i - 1) * 72 * Mathf.Deg2Rad;
      
      Vector3 pos = centerPos;
      // Radius is 2.5 along forward and right. For i = 2, cos 72° ≈ 0.309 and sin 72° ≈ 0.951,
      // giving about 0.77 forward and 2.38 right, then 0.6 up.
      pos += Mathf.Cos(degree) * mainCharacter.transform.forward * 2.5f;
      pos += Mathf.Sin(degree) * mainCharacter.transform.right * 2.5f;
      pos += new Vector3(0, 0.6f, 0);
      
      GameObject petticleObject = (GameObject)Instantiate(PrefabLibrary.shared().prefabBattlePetticleObject, pos, Quaternion.identity); 
      PetticleController controller = petticleObject.GetComponent<PetticleController>();
      controller.petticleData = equippedPetticleItems[i * 2];
      controller.supportPetticleData = equippedPetticleItems[i * 2 + 1];
      controller.battleManagerDelegate = this;
      controller.PetticleControllerDelegate_OnReady += new PetticleController.PetticleControllerDelegate (PetticleControllerDelegate_OnReady);

      // Looks at the enemy, then keeps only the yaw so the petticle stays upright.
      petticleObject.transform.LookAt(targetEnemy.transform);
      petticleObject.transform.rotation = Quaternion.Euler(0, petticleObject.transform.rotation.eulerAngles.y, 0);
      
      petticleItems.Add(petticleObject);
      
      if (BattleLog.shared() && controller.petticleData != null)
      {
        BattleLog.shared().petticleUsed += controller.petticleData.SOPetticleRif.objectID;

        if (controller.supportPetticleData != null)
        {
            BattleLog.shared().petticleUsed += "(" + controller.supportPetticleData.SOPetticleRif.objectID + ")";
        }

        // The separator depends on the slot index i, not on how many slots are filled.
        if (i < amount - 1)
        {
          BattleLog.shared().petticleUsed += ", ";
        }
      }
    }
  }
  
  /// <summary>
  /// i indexes petticleItems, not slots. Out-of-range values are ignored.
  /// </summary>
  public void summonPetticle (int i)
  {
    if (i >= petticleItems.Count)
    {
      return;
    }
    
    GameObject petticleObject = petticleItems[i];
    PetticleController controller = petticleObject.GetComponent<PetticleController>();
    
    if (controller.petticleData != null)
    {
      controller.loadPetticle();
    }
  }
  
  /// <summary>
  /// Order matters here. soBattleDetail must be set before InitEqquipedItem, mainCharacter and
  /// mainEnemyLeader must be set before InitiateBattleLog, and isBattlePause stays true until
  /// StartBattle lifts it about 3.3 s later.
  /// </summary>
  public void initiateBattle (GameObject player, GameObject enemy, Vector3 collisionPoint) 
  {
    if (UIGeneralManager.shared () != null)
    {
      UIGeneralManager.shared ().HideHUD ();
    }

    // to prevent enter battle on the next time
    MobsManager.shared().StartBattle(enemy);
    
    if (StoryManager.shared () != null)
    {
      StoryManager.shared ().isOnBattle = true;
    }
    
    // Reads the enemy's MobsController data.
    soBattleDetail = enemy.GetComponent<MobsController>().soBattleDetail;
    
    InitEqquipedItem();
    
    isBattlePause = true;
    
    initiateHUD();
    
    monsterSpawnbase = enemy.GetComponent<MobsController>().monsterSpawnBase;

    // battle music
    if (monsterSpawnbase.backgroundMusic != null)
    {
      AudioController.shared().Play(monsterSpawnbase.backgroundMusic);
    }
    
    // pre
    MovementController playerMovement = player.GetComponent<MovementController>();
    MovementController enemyMovement = enemy.GetComponent<MovementController>();
    
    mainCharacter = player;
    mainEnemyLeader = enemy;
    
    // Both angles are measured before the turn-to-face below, so they reflect how each side was
    // facing at the collision.
    float angel1 = GetCollisionAngel(mainCharacter, collisionPoint);
    float angel2 = GetCollisionAngel(enemy, collisionPoint);
    
    // Registers the player and the leader first, so allBattleObject starts with these two.
    addBattleObject(mainCharacter);
    addBattleObject(enemy);

    playerMovement.Stop();
    enemyMovement.Stop();
    
    if (enemy.GetComponent<PatrolSystem>())
    {
      enemy.GetComponent<PatrolSystem>().isPatrolling = false;
    }
    
    // Each side faces the other with yaw only, then both step back from the contact point.
    player.transform.LookAt(enemy.transform, Vector3.up);
    player.transform.rotation = Quaternion.Euler(0, player.transform.rotation.eulerAngles.y, 0);
    
    enemy.transform.LookAt(player.transform, Vector3.up);
    enemy.transform.rotation = Quaternion.Euler(0, enemy.transform.rotation.eulerAngles.y, 0);

    playerMovement.MoveBackward();
    enemyMovement.MoveBackward();
    
    camManager.battleStart(player);

    if (angel1 < playerMovement.fieldOfView * 0.5f && angel2 > enemyMovement.fieldOfView * 0.5f)
    {
    }
    else if (angel1 > playerMovement.fieldOfView * 0.5f && angel2 < enemyMovement.fieldOfView * 0.5f)
    {
    }
    
    InitiateBattleLog();
    
    StartCoroutine(StartBattle(enemy));
  }
  

  /// <summary>
  /// Waits 1.3 s for the approach, then starts the battle circle, spawns the petticles and starts
  /// both leaders. Extra enemies spawn in a parallel coroutine. After 2 more seconds it unpauses,
  /// shows the items and triggers tutorial phase 0.
  /// </summary>
  IEnumerator StartBattle (GameObject enemy)
  {
    yield return new WaitForSeconds (1.3f);
    
    BattleObjectPlayer mainCharacterBattleObject = mainCharacter.GetComponent<BattleObjectPlayer>();
    mainCharacterBattleObject.battleCircleController.gameObject.SetActive (true);
    mainCharacterBattleObject.battleCircleController.battleManager = this;
    mainCharacterBattleObject.battleCircleController.startAnimation();
    
    loadAllPetticles(enemy);
    
    mainCharacterBattleObject.StartBattle ();
    enemy.GetComponent<BattleObject>().StartBattle();
    
    StartCoroutine(loadOtherEnemies(enemy));
    
    yield return new WaitForSeconds (2.0f);
    isBattlePause = false;
    battleHUD.battleItemManager.ShowItems (equippedInventoryItems);
    
    // InitTutorial must come before TutorialPhase because it allocates the flags that
    // TutorialPhase reads.
    InitTutorial();
    TutorialPhase(0);
    
    yield return null;
  }
  
  /// <summary>
  /// Spawns up to totalMobsPerBattle - 1 extra mobs, 0.25 s apart, taking mobsList entries in order
  /// and capped by the list length. Does nothing when monsterSpawnbase is null.
  /// </summary>
  IEnumerator loadOtherEnemies (GameObject enemy)
  {
    if (monsterSpawnbase != null)
    {
      List<MobsWithSpawnRate> mobs = monsterSpawnbase.mobsList;

      for (short i = 0; (i < (monsterSpawnbase.totalMobsPerBattle - 1)) && (i < mobs.Count); i++)
      {
        yield return new WaitForSeconds (0.25f);
        
        // Offset along the leader's right is (i*2-1)*-1*2.5: i = 0 gives +2.5, i = 1 gives -2.5,
        // and i = 2 gives -7.5. One unit forward is then added.
        Vector3 pos = enemy.transform.position + enemy.transform.right * (i * 2 - 1) * -1 * 2.5f;
        pos += enemy.transform.forward;
        
        GameObject targetEnemy = (GameObject)Instantiate(PrefabLibrary.shared().prefabMonsterBase, pos, Quaternion.identity);
        targetEnemy.GetComponent<MobsController>().createMobs(mobs[i].soCreature, null);
        
        // Registering sets the battle manager delegate, so the new mob reports back to this
        // manager and counts toward the end condition.
        addBattleObject(targetEnemy);
        targetEnemy.GetComponent<BattleObject>().StartBattle();
        
        targetEnemy.transform.LookAt(mainCharacter.transform);
        targetEnemy.transform.rotation = Quaternion.Euler(0, targetEnemy.transform.rotation.eulerAngles.y, 0);

        if (BattleLog.shared())
        {
          BattleLog.shared().enemyList += ", " + mobs[i].soCreature.objectID;
        }
      }
    }
    yield return null;
  }
  
  /// <summary>
  /// Reads index 6, past the three slot pairs (indices 0 to 5) that loadAllPetticles uses.
  /// </summary>
  public PetticleItem GetSupportPetticleItem()
  {
    return equippedPetticleItems[6];
  }

  #region Tutorial
  
  /// <summary>
  /// One flag per tutorial phase, fresh for each battle, so each phase triggers at most once.
  /// </summary>
  private void InitTutorial()
  {
    tutorialTriggerList = new bool[3];
  }

  /// <summary>
  /// Removes itself; .NET delegate removal matches on the same method and target even when a new
  /// delegate instance is passed. It ends the tutorial pause.
  /// </summary>
  private void HandleOnTutorialEnded(GameObject sender, TutorialType currentTutorial)
  {
    TutorialController.shared().OnTutorialEnded -= new TutorialController.TutorialControllerDelegate (HandleOnTutorialEnded);
    isBattlePause = false;
    isInTutorial = false;
  }

  /// <summary>
  /// Setting isInTutorial lets touchStateChanged accept input even though isBattlePause is true.
  /// </summary>
  private void HandleOnTutorialStarted(GameObject sender, TutorialType currentTutorial)
  {
    TutorialController.shared().OnTutorialStarted -= new TutorialController.TutorialControllerDelegate (HandleOnTutorialStarted);

    isBattlePause = true; 
    isInTutorial = true;
  }

  /// <summary>
  /// Acts only in custom battles flagged as tutorials. The phase must be 0, 1 or 2 to index
  /// tutorialTriggerList, and both handlers are subscribed each time a new phase fires.
  /// </summary>
  private void TutorialPhase (int phase)
  {
    if (TutorialController.shared() == null) return;

    if (soBattleDetail != null && soBattleDetail is SOBattleCustomDetail && (soBattleDetail as SOBattleCustomDetail).isTutorialBattle)
    {
      if (tutorialTriggerList[phase]) { return; }
      tutorialTriggerList[phase] = true;

        TutorialController.shared().OnTutorialEnded += new TutorialController.TutorialControllerDelegate (HandleOnTutorialEnded);
        TutorialController.shared().OnTutorialStarted += new TutorialController.TutorialControllerDelegate (HandleOnTutorialStarted);

        switch (phase)
        {
          case 0:
            TutorialController.shared().TriggerTutorial(TutorialType.Tutorial_Battle_PartI);
            break;

          case 1:
            TutorialController.shared().TriggerTutorial(TutorialType.Tutorial_Battle_PartII);
            break;

          case 2:
            TutorialController.shared().TriggerTutorial(TutorialType.Tutorial_Battle_PartIII);
            break;
        }
    }
  }

  #endregion

  
  
  /// <summary>
  /// Teardown order: restore the field HUD and story flag, resume BGM, stop the circle, return the
  /// camera, end the player's battle, destroy every non-player battle object and remove the
  /// petticles. It then applies the outcome, destroys the log and effects, and finally opens the
  /// reward panel or exits.
  /// </summary>
  public void endBattle ()
  {
    if (UIGeneralManager.shared () != null)
    {
      UIGeneralManager.shared ().ShowHUD ();
    }
    
    if (StoryManager.shared () != null)
    {
      StoryManager.shared ().isOnBattle = false;
    }
    
    SceneController.shared().PlayBGM ();
    
    mainCharacter.GetComponentInChildren<BattleCircleController>().stopAnimation();
    
    camManager.battleEnd(mainCharacter);
    
    mainCharacter.GetComponent<BattleObjectPlayer>().EndBattle();
    
    foreach (GameObject battleObject in allBattleObject)
    {
      if (battleObject != mainCharacter)
      {
        Destroy (battleObject);
      }
    }
    
    foreach (GameObject petticle in petticleItems)
    {
      petticle.GetComponent<PetticleController>().RemovePetticle();
    }
    
    
    // On a loss the HUD is kept so its game-over window can show; on a win the HUD is destroyed.
    if (battleIsLost)
    {
      AchievementController.TriggerLose ();
      battleHUD.gameoverWindow.SetActive (true);
    }
    else
    {
      AchievementController.TriggerWinConsecutive ();
      // Pre-increment, so the first win in the session reports 1.
      gpgRepository.TriggerWinConsecutive(++winConsecutive);
      
      Destroy(battleHUD.gameObject);

      if (soBattleDetail != null)
      {
        // Compares against one fixed battle ID to grant the boss achievement.
        if (soBattleDetail.objectID == "Battle.SR.WinEvilZinnitHyzul")
        {
            AchievementController.TriggerKillEvilPetticleBoss();
            gpgRepository.TriggerKillEvilPetticleBoss();
        }
      }

    }
    
    // BattleLog is destroyed here, which is why DoEnding logs analytics before calling endBattle.
    if (BattleLog.shared())
    {
      Destroy(BattleLog.shared());
    }
    
    if (BattleVfxContainer.shared())
    {
      Destroy(BattleVfxContainer.shared().gameObject);
    }
    
    // The reward panel later calls ResultPanelOnExit through its delegate list; otherwise that
    // exit runs right away with no sender.
    if (isGettingReward)
    {
      LoadBattleRewardPanel();
    }
    else
    {
      ResultPanelOnExit(null);
    }
  }
  
  /// <summary>
  /// Logs the battle while BattleLog still exists, then waits. Callers pass 2 s after a victory and
  /// 10 s after the player's death.
  /// </summary>
  IEnumerator DoEnding (float delay = 2f) 
  {
    if (BattleLog.shared())
    {
      FlurryAnalyticsController.shared ().LogBattle(
      battleIsLost, BattleLog.shared().battleDuration.ToString("#.##") + "s", BattleLog.shared().playerTotalDamageDealt.ToString(),
      BattleLog.shared().playerTotalDamageReceived.ToString(), BattleLog.shared().playerTotalHpHealed.ToString(),
      BattleLog.shared().equippedBook.ToString (), BattleLog.shared().petticleUsed.ToString (), BattleLog.shared().enemyList.ToString (), BattleLog.shared().potionUsed.ToString (), BattleLog.shared().battleIsLoseable.ToString ());
    }

    yield return new WaitForSeconds (delay);

    endBattle ();
  }
  
  private void LoadBattleRewardPanel ()
  {
    GameObject resultPanel = (GameObject)Instantiate(PrefabLibrary.shared().prefabResultPanel, Vector3.zero, Quaternion.identity);
    resultPanel.GetComponent<RectTransform>().SetParent(GameObject.FindGameObjectWithTag("MainCanvas").transform, false);
    resultPanel.GetComponent<RectTransform>().localPosition = Vector3.zero;
    resultPanel.GetComponent<RectTransform>().localScale = Vector3.one;
      
    int exp = battleRewards.exp;
    Currency currency = battleRewards.currency;
    List<ItemWithAmount> items = battleRewards.items;

    EquipmentItem equipment = null;
    // The assignment inside the condition stores the weapon and tests it, so bonuses apply only
    // when a weapon is equipped.
    if (equipment = PartyManager.shared().GetRoubStatistic().Weapon)
    {
      // Integer math with the modifier cast to int first. For exp 250 and a modifier of 10: 250 *
      // 10 / 100 = 25, so exp becomes 275. A missing modifier gives 0.
      int expBonus = exp * (int)(equipment.GetAttributeModifier(AttributeType.Experince) != null ? equipment.GetAttributeModifier(AttributeType.Experince).value : 0) / (int)100;
      Currency currencyBonus = currency * (equipment.GetAttributeModifier(AttributeType.GoldIncrease) != null ? equipment.GetAttributeModifier(AttributeType.GoldIncrease).value : 0) / (int)100;

      exp += expBonus;
      currency += currencyBonus;
    }

    resultPanel.GetComponent<ResultPanelController>().SetRewards(exp, currency, items);
    // Registers this object so the panel calls ResultPanelOnExit when it closes.
    resultPanel.GetComponent<ResultPanelController>().delegates.Add (this.gameObject);
    resultPanel.GetComponent<ResultPanelController>().PlayBattleWinSound();
    // On console the panel gets UI focus so gamepad navigation works.
    if (InputManager.shared().isOnConsole)
    {
      EventSystem.current.SetSelectedGameObject(resultPanel);
    }
  }
  
  /// <summary>
  /// Custom battles take their petticles from the detail and keep nulls to preserve slot positions;
  /// other battles use PetticleManager's list.
  /// </summary>
  private void InitEquippedPetticle ()
  {
    if (soBattleDetail != null && soBattleDetail is SOBattleCustomDetail)
    {
      SOBattleCustomDetail detail = soBattleDetail as SOBattleCustomDetail;
      
      equippedPetticleItems = new List<PetticleItem>();
      
      foreach (SOPetticleRif item in detail.equippedPetticle)
      {
        if (item != null)
        {
          equippedPetticleItems.Add(new PetticleItem(item));
        }
        else
        {
          equippedPetticleItems.Add(null);
        }
      }
    }
    else
    {
      equippedPetticleItems = PetticleManager.shared().GetEquippedPetticles2();
    }
  }
  
  /// <summary>
  /// Same pattern for items. Outside custom battles it builds a new list from the party's potions,
  /// so changes to this list do not alter the party's list.
  /// </summary>
  private void InitEqquipedItem ()
  {
    if (soBattleDetail != null && soBattleDetail is SOBattleCustomDetail)
    {
      SOBattleCustomDetail detail = soBattleDetail as SOBattleCustomDetail;
      
      equippedInventoryItems = new List<InventoryItem>();
      
      foreach (ItemWithAmount item in detail.equippedItems)
      {
        if (item.item != null)
        {
          equippedInventoryItems.Add(new InventoryItem(item));
        }
        else
        {
          equippedInventoryItems.Add(null);
        }
      }
    }
    else
    {
      equippedInventoryItems = new List<InventoryItem> (PartyManager.shared().GetRoubStatistic().Potions);
    }
  }
  
  /// <summary>
  /// Final step of every battle. It updates the quest and event states for the outcome, ends the
  /// moon-being battle state on a non-lost ending, closes spawn triggers and MobsManager, then
  /// destroys the sender panel and this component.
  /// </summary>
  public void ResultPanelOnExit (GameObject sender) 
  {
    if (soBattleDetail != null)
    {
      // Only a battle that is not lost counts towards a quest's wins.
      if (!battleIsLost)
      {
        QuestController.shared ().UpdateQuest(MissionType.Win, soBattleDetail, 1, false);
      }

      if (!battleIsLost && soBattleDetail.eventState != null)
      {
        // Win event states apply only on a non-lost ending with eventState set; lose event states
        // apply only on a loss with loseEventState set.
        foreach (EventState eventState in soBattleDetail.eventState.EventState)
        {
          EventStateController.shared().SetEventState(eventState);
        }
      }
      else if (battleIsLost && soBattleDetail.loseEventState != null)
      {
        foreach (EventState eventState in soBattleDetail.loseEventState.EventState)
        {
          EventStateController.shared().SetEventState(eventState);
        }
      }
    }

    if (!battleIsLost)
    {
      mainCharacter.GetComponent<MoonBeingController>().endBattle();
    }

    if (monsterSpawnbase is MonsterSpawnTrigger)
    {
      ((MonsterSpawnTrigger)monsterSpawnbase).EndingBattle();
    }

    MobsManager.shared().EndBattle();
    
    if (sender != null)
    {
      Destroy (sender);
    }

    // Destroys only this component, not its GameObject; OnDestroy then unregisters it from input
    // and from the surviving battle objects.
    Destroy (this);
  }

  /// <summary>
  /// The object must carry a BattleObject component. The delegate is how it reports deaths and
  /// finished actions back to this manager.
  /// </summary>
  public void addBattleObject (GameObject battleObject) 
  {
    allBattleObject.Add(battleObject);
    battleObject.GetComponent<BattleObject>().battleManagerDelegate = this;
  }
  
  /// <summary>
  /// Starts the action only when it is the sole entry. For example, petticle A queued alone runs at
  /// once; B queued next waits; when A reports done, removeAction(A) leaves B at the head and B
  /// runs.
  /// </summary>
  public void addAction (GameObject battleObject, GameObject targetObject, BattleAction battleAction) 
  {
    ActionDetail action = new ActionDetail();
    action.battleObject = battleObject;
    action.targetObject = targetObject;
    action.battleAction = battleAction;
    actionsQue.Add(action);
    
    if (actionsQue.Count == 1) 
    {
      doAction(action);
    }
  }

  /// <summary>
  /// A queued object that has since been destroyed compares equal to null under Unity's rules, so
  /// its entry is dropped and the next one starts.
  /// </summary>
  void doAction (ActionDetail action) 
  {
    if (action.battleObject == null)
    {
      actionsQue.Remove(action);
      
      if (actionsQue.Count > 0)
      {
        doAction (actionsQue[0]);
      }
      return;
    }
    
    // Only attacks are handled; other BattleAction values start nothing here.
    switch (action.battleAction) 
    {
      case BattleAction.BattleAction_Attack:
        // The tag picks which controller performs the attack.
        if (action.battleObject.tag == "Petticle")
        {
          action.battleObject.GetComponent<PetticleController>().DoAttack(action.targetObject);
        }
        else
        {
          action.battleObject.GetComponent<BattleObjectMobs>().DoAttack(action.targetObject);
        }
        break;
    }
  }
  
  /// <summary>
  /// Walks backward so removing entries does not skip the next one. Every queued entry of that
  /// object is removed, not just the head.
  /// </summary>
  public void removeAction (GameObject battleObject) 
  {
    for (int i = actionsQue.Count - 1; i >= 0; i--)
    {
      if (actionsQue[i].battleObject == battleObject)
      {
        actionsQue.Remove(actionsQue[i]);
      }
    }
  }

  #region BattleItems
  /// <summary>
  /// Adds a new stat-change skill component to the player on every use and wires it to the player's
  /// handler before running it.
  /// </summary>
  public void BattleItem_OnClick (GameObject sender, SOItem item)
  {
    PotionItem itemPotion = (item as PotionItem);

    BattleSkill_StatisticChange skill = mainCharacter.AddComponent<BattleSkill_StatisticChange>();
    skill.BattleSkill_OnItemStatisticChange += new BattleSkill_StatisticChange.BattleItemStatisticChangeDelegate (mainCharacter.GetComponent<BattleObject>()
                                                                                                 .BattleSkill_OnItemStatisticChange);
    skill.ExecuteSkill(itemPotion, mainCharacter);

    if (item is PotionItem)
    {
      // Only potions spawn a visual effect. It is parented to the effects container so endBattle's
      // cleanup removes it.
      GameObject potionEffect = (GameObject)Instantiate(itemPotion.VisualEffect, mainCharacter.transform.position, Quaternion.identity);
      if (BattleVfxContainer.shared())
      {
        potionEffect.transform.SetParent(BattleVfxContainer.shared().transform);
      }
    }
    
    // Appends "ID, " for each use to the battle log.
    BattleLog.shared().potionUsed += item.objectID + ", ";
  }
  #endregion

  /// <summary>
  /// Lets other input paths use an item slot through the HUD's item manager.
  /// </summary>
  public void UseItem (int index)
  {
    battleHUD.battleItemManager.UseItem (index);
  }
  
  void HandleOnBattleActionDone (BattleActionTrigger sender)
  {
    // Removes itself so the trigger fires this handler once.
    sender.onBattleActionDone -= new BattleActionTrigger.BattleActionTriggerDelegate (HandleOnBattleActionDone);
  }
  
  #region Delegates
  /// <summary>
  /// Records the petticle once and auto-selects it when nothing is selected. SelectPetticleObject
  /// may still refuse it if it is confused or frozen.
  /// </summary>
  public void PetticleControllerDelegate_OnReady(GameObject sender, PetticleController controller)
  {
    if (!readyPetticles.Contains(sender))
    {
      readyPetticles.Add(sender);
    }
    if (selectedObject == null)
    {
        SelectPetticleObject(sender);
    }
  }


  public void petticleAttackIsDone(GameObject petticleObject)
  {
    battleObjectIsDone(petticleObject);
  }


  /// <summary>
  /// Clears every queued action of the finished object, then starts whatever is now at the head.
  /// </summary>
  public void battleObjectIsDone(GameObject battleObject)
  {
    removeAction(battleObject);

    if (actionsQue.Count > 0)
    {
      doAction(actionsQue[0]);
    }
  }

  /// <summary>
  /// A dying mob adds its currency, exp and items (duplicates kept as separate entries) to
  /// battleRewards and has its queued actions dropped. The object then leaves allBattleObject. For
  /// example, a leader plus two extras make four objects; the third enemy death leaves one, so the
  /// win ending starts after 2 s.
  /// </summary>
  public void battleObjectIsDead(GameObject battleObject)
  {
    MobsController mob = battleObject.GetComponent<MobsController>();
    if (mob != null)
    {
      MobsRewards mobRewards = mob.GetMobRewards();
      
      battleRewards.currency.buckyballs += mobRewards.currency.buckyballs;
      battleRewards.currency.graphite += mobRewards.currency.graphite;
      battleRewards.currency.diamonds += mobRewards.currency.diamonds;
      
      battleRewards.exp += mobRewards.exp;
      
      foreach (ItemWithAmount item in mobRewards.items)
      {
        battleRewards.items.Add (item);
      }

      removeAction (battleObject);

      AchievementController.TriggerKillAlcyons();
      gpgRepository.TriggerKillAlcyons();
    }
    
    allBattleObject.Remove (battleObject);
    
    if (allBattleObject.Count <= 1)
    {
      isGettingReward = true;
      
      battleHUD.battleItemManager.GameOver ();
      
      StartCoroutine (DoEnding (2.0f));
    }
  }
  
  /// <summary>
  /// Pauses the battle and marks it lost with no reward. BattleLog keeps battleIsLost true even
  /// when a loseable battle clears the manager's flag. The ending waits 10 s.
  /// </summary>
  public void RoubIsDead ()
  {
    isBattlePause = true;
    
      isGettingReward = false;
      battleIsLost = true; BattleLog.shared().battleIsLost = battleIsLost;

    if (soBattleDetail != null && soBattleDetail.loseAble)
    {
      BattleLog.shared().battleIsLoseable = true;
      battleIsLost = false;
    }

    battleHUD.battleItemManager.HideItems ();
    battleHUD.battleItemManager.isGameOver = true;
    
    StartCoroutine (DoEnding (10.0f));
  }

  /// <summary>
  /// A valid index returns that petticle; any other index falls back to the first ready petticle
  /// that is not on command, or null.
  /// </summary>
  public GameObject getPetticle (int index = -1)
  {
    if (index >= 0 && index < petticleItems.Count)
    {
      return petticleItems[index];
    }
    return FindReadyPetticle();
  }

  public GameObject getPotionCoolDown()
  {
    return battleHUD.battleItemManager.GetPotionCooldownObject();
  }

  /// <summary>
  /// Returns the support object attached to the chosen petticle, or null when there is no petticle.
  /// </summary>
  public GameObject getSupportPetticle (int index = -1)
  {
    GameObject gameObject = getPetticle(index);
    if (gameObject != null)
    {
      return gameObject.GetComponent<PetticleController>().supportPetticleObject;
    }
    return null;
  }


  public GameObject getPassivePetticle()
  {
    return mainCharacter.GetComponent<BattleObjectPlayer>().passivePetticle;
  }

  public GameObject getPotion (int index = 0)
  {
    return battleHUD.battleItemManager.GetPotionObject(index);
  }
  
  public GameObject getRoub ()
  {
    return mainCharacter;
  }
  
  public GameObject getRoubHpObject ()
  {
    return mainCharacter.GetComponent<BattleObjectPlayer>().hudController.GetHpObject ();
  }


  public GameObject getEnemyLeader ()
  {
    return mainEnemyLeader;
  }
  
  /// <summary>
  /// A negative index picks a random enemy; Random.Range with ints excludes the upper bound, so
  /// every enemy can be picked. Returns null when no enemies remain.
  /// </summary>
  public GameObject getEnemy (int index = -1)
  {
    List<GameObject> list = getAllEnemies();
    
    if (list.Count > 0)
    {
      if (index < 0)
      {
        return list[UnityEngine.Random.Range(0, list.Count)];
      }
      else
      {
        return list[index];
      }
    }
    
    return null;
  }
  
  /// <summary>
  /// Relies on getEnemy returning an enemy that has a BattleObjectMobs.
  /// </summary>
  public GameObject getEnemyHpObject (int index = 0)
  {
    return getEnemy(index).GetComponent<BattleObjectMobs>().hudController.GetHpObject ();
  }
  
  /// <summary>
  /// Every registered object except the player, in registration order.
  /// </summary>
  public List<GameObject> getAllEnemies ()
  {
    List<GameObject> enemyList = new List<GameObject>();
    foreach (GameObject battleObject in allBattleObject)
    {
      if (battleObject != mainCharacter)
      {
        enemyList.Add (battleObject);
      }
    }
    return enemyList;
  }
  
  #endregion
  
  /// <summary>
  /// Moves the collision point to the target's height so the angle is measured in the horizontal
  /// plane. It ranges from 0° (point straight ahead) to 180° (point directly behind).
  /// </summary>
  float GetCollisionAngel (GameObject target, Vector3 collisionPoint)
  {
    Vector3 point = collisionPoint;
    point.y = target.transform.position.y;
    return Vector3.Angle(point - target.transform.position, target.transform.forward);
  }
  
  /// <summary>
  /// Removes any existing panel first; only objects tagged Petticle get a new one.
  /// </summary>
  public void ShowObjectInfo (GameObject target)
  {
    RemoveObjectInfo();
    
    if (target.tag == "Petticle")
    {
      battleObjectInfo = (GameObject)Instantiate(PrefabLibrary.shared().battleObjectInfoPrefab, Vector3.zero, Quaternion.identity);
      
      RectTransform infoRect = battleObjectInfo.GetComponent<RectTransform>();
      infoRect.SetParent (GameObject.FindGameObjectWithTag("MainCanvas").transform, false);
      infoRect.localScale = Vector3.one;
      infoRect.localPosition = Vector3.zero;
      
      battleObjectInfo.GetComponent<BattleObjectInfo>().LoadData(target.GetComponent<PetticleController>().petticleData);
    }
  }
  
  public void RemoveObjectInfo ()
  {
    if (battleObjectInfo != null)
    {
      Destroy (battleObjectInfo);
      battleObjectInfo = null;
    }
  }

  /// <summary>
  /// Enters gamepad petticle selection when a petticle is ready. It highlights the petticle at
  /// selectedPetticleIndex and clears every enemy highlight.
  /// </summary>
  public void playerAttack ()
  {
    if (readyPetticles.Count > 0)
    {
      phaseType = BattlePhaseType.Phase_Select_Petticle;
      if (InputManager.shared().isOnConsole)
      {
        EventSystem.current.SetSelectedGameObject(null);
      }
      readyPetticles[selectedPetticleIndex].GetComponent<PetticleController>().SetIsSelected(true);

      foreach (GameObject targetObject in getAllEnemies())
      {
        targetObject.GetComponent<BattleObjectMobs>().SetIsHighlighted(false);
      }
    }
  }
  
  /// <summary>
  /// First petticle in slot order that is ready and not on command. Unlike SelectPetticleObject, it
  /// does not check confusion or freezing.
  /// </summary>
  private GameObject FindReadyPetticle ()
  {
    foreach (GameObject gameObject in petticleItems)
    {
      PetticleController controller = gameObject.GetComponent<PetticleController>();
      if (controller.isReady && !controller.isOnCommand)
      {
        return gameObject;
      }
    }
    return null;
  }
  
  /// <summary>
  /// Selects the petticle only when it can take a command. It clears the previous selection and
  /// shows enemy pointers as targets.
  /// </summary>
  private void SelectPetticleObject (GameObject pet)
  {
    if (pet == null)
    {
      return;
    }
    
    PetticleController controller = pet.GetComponent<PetticleController>();
    if (controller.isReady && !controller.isOnCommand && !controller.isConfuse && !controller.isFreeze)
    {
      ResetSelectedObject();
      
      selectedObject = pet;
      
      controller.SetIsSelected(true);
      SetActiveMobsBattlePointer(true);
    }
  }

  /// <summary>
  /// When check is given, only the currently selected object can trigger a reselect. The selection
  /// then moves to the next ready petticle, if any.
  /// </summary>
  public void ReSelectPetticle (GameObject check = null)
  {
    if (check != null && check != selectedObject)
    {
      return;
    }
    
    ResetSelectedObject();
    SetActiveMobsBattlePointer(false);

    SelectPetticleObject(FindReadyPetticle());
  }
  
  /// <summary>
  /// Clears the selection flag on a selected petticle and always nulls selectedObject.
  /// </summary>
  public void ResetSelectedObject ()
  {
    if (selectedObject != null)
    {
      if (selectedObject.tag == "Petticle")
      {
        selectedObject.GetComponent<PetticleController>().SetIsSelected(false);
      }
    }
    selectedObject = null;
  }
  
  /// <summary>
  /// Objects without BattleObjectMobs are skipped; enemy pointers show as targets when active and
  /// empty otherwise.
  /// </summary>
  private void SetActiveMobsBattlePointer (bool isActive)
  {
    foreach (GameObject targetObject in getAllEnemies())
    {
      BattleObjectMobs targetMobs = targetObject.GetComponent<BattleObjectMobs>();
      if (targetMobs == null)
      {
        continue;
      }
      
      if (isActive)
      {
        targetMobs.battlePointerObject.SetPointerStatus(BattlePointerStatus.BattlePointerStatus_Enemy);
      }
      else
      {
        targetMobs.battlePointerObject.SetPointerStatus(BattlePointerStatus.BattlePointerStatus_Empty);
      }
    }
  }

  public bool IsTutorial()
  {
      if(soBattleDetail is SOBattleCustomDetail)
          return (soBattleDetail as SOBattleCustomDetail).isTutorialBattle;

      return false;
  }

  /* 
  * For tutorial reason!
  */
  public void BattleObjectGetDamage (BattleObject obj)
  {
      if (obj is BattleObjectPlayer )
      {
          TutorialPhase(2);
      }
      else
      {
          TutorialPhase(1);
      }
  }

  /// <summary>
  /// Skips destroyed objects, then clears the delegate on survivors so they stop calling this
  /// manager.
  /// </summary>
  private void OnDestroy()
  {
      InputManager.shared().receivers.Remove(gameObject);

      foreach(var obj in allBattleObject)
      {
          if (obj == null)
              continue;

          obj.GetComponent<BattleObject>().battleManagerDelegate = null;
      }
      
  }

  #region InputManager
  
  bool isInTutorial;
  bool[] tutorialTriggerList;    

  /// <summary>
  /// Touch is ignored while paused unless a tutorial step is showing. In tutorial battles, touch is
  /// accepted only during a tutorial step. Only the first touch is read.
  /// </summary>
  public void touchStateChanged (TouchInput[] touches)  
  {
    if((isBattlePause) && (!isInTutorial))
        return;

      if (soBattleDetail != null && soBattleDetail is SOBattleCustomDetail && (soBattleDetail as SOBattleCustomDetail).isTutorialBattle && !isInTutorial)
    {
      return;
    }
    
    TouchInput touchInput = touches[0];
    
    if (!InputManager.shared().isForceTouchOnce)
    {
      // Touches over UI are ignored unless forced; pointer ID -1 covers the mouse.
      if (EventSystem.current.IsPointerOverGameObject(-1) || EventSystem.current.IsPointerOverGameObject(touchInput.fingerId))
      {
        return;
      }
    }
    
    switch (touchInput.phase) 
    {
      case TouchPhase.Began:
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(touchInput.end);
        // Hits only the Creature layer, within 1000 units.
        if (Physics.Raycast(ray, out hit, 1000, LayerMask.GetMask(new string [] { "Creature" })))
        {
          // Hold counting starts only when the press lands on a creature.
          holdCount ++;
          
          GameObject target = hit.collider.gameObject;
          holdObject = target;
          // Tapping the player clears the selection. Tapping a petticle selects it. Tapping an
          // enemy with a petticle selected orders the attack and moves to the next ready petticle.
          if (target.tag == "Player")
          {
            ResetSelectedObject();
            SetActiveMobsBattlePointer(false);
          }
          else if (target.tag == "Petticle")
          {
            SelectPetticleObject(target);
          }
          else if (target.tag == "Enemy")
          {
            if(selectedObject != null && selectedObject.tag == "Petticle")
            {
              selectedObject.GetComponent<PetticleController>().Attack(target);
              ReSelectPetticle();
            }
          }
        }
        break;
      
      case TouchPhase.Moved:
      case TouchPhase.Stationary:
        // Each Moved or Stationary update adds one. Starting from 1 at Began, the panel opens when
        // the count passes 80, and the 1000 sentinel stops further counting.
        if (holdCount > 0 && holdCount < 1000)
        {
          holdCount ++;
          if (holdCount > 80)
          {
            holdCount = 1000;
            // ShowObjectInfo only builds a panel for objects tagged Petticle.
            ShowObjectInfo (holdObject);
          }
        }
        break;
      
      case TouchPhase.Ended:
        // The panel is removed only if it was shown, and the counter resets for the next press.
        if (holdCount >= 1000)
        {
          RemoveObjectInfo ();
        }
        holdCount = 0;
        break;
    }
  }
  
  
  /// <summary>
  /// Does nothing until a petticle is ready and at least one enemy remains.
  /// </summary>
  public void InputController () 
  {
    if (readyPetticles.Count <= 0)
    {
      return;
    }
    
    if (allBattleObject.Count <= 1)
    {
      return;
    }
    
    // Back returns from petticle selection to the menu phase, and Phase_Menu then blocks the rest
    // of this method.
    if (GamepadInput.GamePad.GetButtonDown (GamepadInput.GamePad.Button.Back, GamepadInput.GamePad.Index.Any))
    {
      switch (phaseType)
      {
        case BattlePhaseType.Phase_Wait:
          return;
        case BattlePhaseType.Phase_Menu:
        case BattlePhaseType.Phase_Select_Enemy:
          break;
        case BattlePhaseType.Phase_Select_Petticle:
          phaseType = BattlePhaseType.Phase_Menu;
          readyPetticles[selectedPetticleIndex].GetComponent<PetticleController>().SetIsSelected(false);
          break;
      }
    }

    if (phaseType == BattlePhaseType.Phase_Menu)
    {
      return;
    }
    
    timer += Time.deltaTime;
    // This return comes before the A-button check, so A presses within timerBetweenMovePointer of
    // the last pointer move are ignored.
    if (timer < timerBetweenMovePointer)
    {
      return;
    }

    Vector2 axis = GamepadInput.GamePad.GetAxis (GamepadInput.GamePad.Axis.Dpad, GamepadInput.GamePad.Index.Any, true);
    
    if (axis != Vector2.zero) 
    {
      timer = 0.0f;
      switch (phaseType)
      {
        case BattlePhaseType.Phase_Select_Petticle:
          readyPetticles[selectedPetticleIndex].GetComponent<PetticleController>().SetIsSelected(false);
          // D-pad up (y = +1) moves the index back one, wrapping by adding the count before the
          // modulo. For 3 ready petticles, index 0 goes to -1, then 2, then 2 % 3 = 2.
          selectedPetticleIndex -= Mathf.RoundToInt(axis.y);
          selectedPetticleIndex += readyPetticles.Count;
          selectedPetticleIndex %= readyPetticles.Count;
          if (readyPetticles[selectedPetticleIndex].GetComponent<PetticleController>().isReady)
          {
            readyPetticles[selectedPetticleIndex].GetComponent<PetticleController>().SetIsSelected(true);
          }
          else
          {
            // A petticle that is no longer ready is dropped from the list, and the index restarts
            // at 0 without selecting anything.
            readyPetticles.RemoveAt(selectedPetticleIndex);
            selectedPetticleIndex = 0;
          }
          break;
        case BattlePhaseType.Phase_Select_Enemy:
          LivedEnemies[selectedEnemyIndex].GetComponent<BattleObjectMobs>().SetIsHighlighted(false);
          // Wraps the same way over the living enemies, moving the highlight from the old enemy to
          // the new one.
          selectedEnemyIndex -= Mathf.RoundToInt(axis.y);
          selectedEnemyIndex += LivedEnemies.Count;
          selectedEnemyIndex %= LivedEnemies.Count;
          LivedEnemies[selectedEnemyIndex].GetComponent<BattleObjectMobs>().SetIsHighlighted(true);
          break;
      }
    }

    if (GamepadInput.GamePad.GetButtonDown (GamepadInput.GamePad.Button.A, GamepadInput.GamePad.Index.Any))
    {
      switch (phaseType)
      {
        case BattlePhaseType.Phase_Select_Petticle:
          // A in petticle selection moves to enemy selection starting at the first living enemy. A
          // in enemy selection orders the attack and returns to petticle selection.
          selectedEnemyIndex = 0;
          phaseType = BattlePhaseType.Phase_Select_Enemy;
          if (InputManager.shared().isOnConsole)
          {
            EventSystem.current.SetSelectedGameObject(null);
          }
          LivedEnemies[selectedEnemyIndex].GetComponent<BattleObjectMobs>().SetIsHighlighted(true);
          break;
        case BattlePhaseType.Phase_Select_Enemy:
          phaseType = BattlePhaseType.Phase_Select_Petticle;
          LivedEnemies[selectedEnemyIndex].GetComponent<BattleObjectMobs>().SetIsHighlighted(false);
          readyPetticles[selectedPetticleIndex].GetComponent<PetticleController>().Attack(LivedEnemies[selectedEnemyIndex]);
          break;
      }
    }
  }
  #endregion
  
}
