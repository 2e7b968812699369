/*
 * Runs one summoned battle unit from spawn to unsummon. Update counts down a spawn cooldown while
 * inactive, or an action cooldown while active; either ends in Ready, which raises
 * PetticleControllerDelegate_OnReady, or attacks a random target when confused. The battle manager
 * then calls DoAttack, whose coroutines turn the unit toward the target, play the skill or
 * normal-attack effects and, after a delay, apply damage and spend one action point. At zero
 * points the unit hides and goes back to the spawn cooldown; otherwise it returns to the action
 * cooldown. The status flags are shared with the battle manager through IsBusy, GetUnsummon and
 * GetStunned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PetticleController : MonoBehaviour {

  [Header("Data")]
  public PetticleItem petticleData;
  public PetticleItem supportPetticleData;
  [Header("Status")]
  public bool isReady;
  public bool isActive;
  public bool isSelected;
  public bool isOnCommand;
  public bool isAttacking;
  public bool isRecalling;
  public bool isConfuse;
  public bool isFreeze;
  public bool isBlind;
  public bool isStunned;
  public bool isUnSummon;

  [Header("Child Objects")]
  public PetticleHUDController petticleHUDController;
  public PetticleBattleIndicatorController battleIndicator;
  public Transform hitPosition;
  public Transform castPosition;
  public GameObject supportPetticleObject;

  [Header("Others")]
  public AudioClip audioPetticleReady;

  [Header("Delegates")]
  public BattleManager battleManagerDelegate;

  
	public delegate void PetticleControllerDelegate(GameObject sender, PetticleController controller);
  /// <summary>
  /// Raised from Ready unless the unit is confused, with this GameObject and this controller as
  /// arguments.
  /// </summary>
  public event PetticleControllerDelegate PetticleControllerDelegate_OnReady;

  /// <summary>
  /// Action cooldown left while active; it counts down to zero, and GetCooldownPercentage turns it
  /// into a 0 to 1 fill.
  /// </summary>
  public float actionCooldownTimeCounter;
  /// <summary>
  /// Spawn cooldown left while inactive, set from the main character's SummoningSpeed on unsummon.
  /// </summary>
  private float spawnCooldownTimeCounter;
  /// <summary>
  /// Attacks left before the unit is unsummoned; it is refilled from the data's actionPoint on
  /// every spawn.
  /// </summary>
  private int actionPointCounter;

  private GameObject petticleObject;
  private GameObject targetPetticleAttack;
  private Animator animator;
  private Animator supportPetticleAnimator;

  private bool isSkillActive;
  
  /// <summary>
  /// Rotation saved before the unit turns toward its target, and put back when the attack arrives.
  /// </summary>
  private Quaternion defaultRotationState;

	// Use this for initialization
	void Awake () {
    animator = null;
    supportPetticleAnimator = null;
    petticleObject = null;
    // With no data, Update returns at once, so nothing runs until loadPetticle supplies it.
    petticleData = null;
    isOnCommand = false;
    isSelected = false;
    isAttacking = false;
    isRecalling = false;
    isStunned = false;
		isUnSummon = false;
	}
	
	// Update is called once per frame
	void Update () {
    if(GetIsPause()) return;
    if(isReady) return;
    if(petticleData == null) return;

    // An active unit is waiting for its next action; an inactive one is waiting to be summoned
    // again.
    if(isActive){
      actionCooldownTimeCounter -= Time.deltaTime;
      if(actionCooldownTimeCounter <= 0f){
        // A stun lasts exactly one action cooldown; it is cleared here when that cooldown runs
        // out.
        isStunned = false;
        actionCooldownTimeCounter = 0f;
        PlaySound(audioPetticleReady);
        SetIsSelected(false);
        Ready();
      }
    }else{
      spawnCooldownTimeCounter -= Time.deltaTime;
      if(spawnCooldownTimeCounter <= 0f){
        spawnCooldownTimeCounter = 0f;
        PlaySound(audioPetticleReady);
        // The model is loaded and the action points refilled before Ready, so the HUD is current
        // and the animator exists when the ready event goes out.
        loadObject();
        SetActionPointCounter(petticleData.SOPetticleRif.actionPoint);
        Ready();
        isActive = true;
      }
    }
	}

  public void loadPetticle(){
    loadPetticle(petticleData, supportPetticleData);
  }

  /// <summary>
  /// Loads the unit at once with no spawn wait; Ready runs at the end, so listeners of the ready
  /// event see full action points and a loaded model.
  /// </summary>
  public void loadPetticle(PetticleItem data, PetticleItem supportData){
    petticleData = data;
    supportPetticleData = supportData;
    this.gameObject.name = petticleData.GetPetticleName();
    SetActionPointCounter(petticleData.SOPetticleRif.actionPoint);
    loadObject();
    isActive = true;
    Ready();
  }

  private void loadObject(){
    //Destroy previous petticapsul
    if(petticleObject != null){
      Destroy(petticleObject);
    }

    //Instantiate petticapsul to battle map
    petticleObject = Instantiate(petticleData.SOPetticleRif.objectModel, Vector3.zero, Quaternion.identity) as GameObject;
    Transform tr = petticleObject.GetComponent<Transform>();
    // Passing false parents the model without keeping its world position, so the local values set
    // next place it at the controller's origin.
    tr.SetParent(this.gameObject.transform, false);
    tr.localPosition = Vector3.zero;
    tr.localScale = Vector3.one;

    //Assign Animator
    animator = petticleObject.GetComponent<Animator>();
    
    // An earlier support model is replaced, so only one support instance is kept per controller.
    if(supportPetticleData != null ) {
      if(supportPetticleObject != null){
        Destroy(supportPetticleObject);
      }
      //Instantiate Support petticapsul to battle map
      supportPetticleObject = Instantiate(supportPetticleData.SOPetticleRif.objectModel, Vector3.zero, Quaternion.identity) as GameObject;
      Transform supportTr = supportPetticleObject.GetComponent<Transform>();
      supportTr.SetParent(this.gameObject.transform, false);
      // The support model sits offset to one side and behind, at 70% scale.
      supportTr.localPosition = new Vector3(0.7f, 0f, -0.7f);
      supportTr.localScale = new Vector3(0.7f, 0.7f, 0.7f);
      supportPetticleAnimator = supportPetticleObject.GetComponent<Animator>();
    }
  }

  private void Ready(){
    isReady = true;
    // A confused unit does not hand control to the ready event; it queues an attack on a random
    // target itself.
    if(isConfuse){
      DoConfusedAttack();
    }else{
      //Assign delegate
      if(PetticleControllerDelegate_OnReady != null) {
        PetticleControllerDelegate_OnReady(this.gameObject, this);
      }
    }
  }

  public void IsSpawned(){
  }

  public void RemovePetticle(){
    RemoveAllStatusEffect();
    Destroy(this.gameObject);
  }

  public void DoAttack(GameObject targetObject){ 
    // The confused state is read now, at command time, and passed into the coroutine.
    StartCoroutine(Attacking(targetObject, isConfuse));
  }

  private void DoConfusedAttack(){
    List<GameObject> allBattleObject = battleManagerDelegate.allBattleObject;
    // Random.Range with ints excludes the upper bound, so with 4 battle objects the index is 0 to
    // 3; the list may include this unit's own side.
    GameObject randomTarget = allBattleObject[Random.Range(0, allBattleObject.Count)]; //random target
    Attack(randomTarget);
  }

  private IEnumerator Attacking(GameObject targetObject, bool confusedAttack = false){
    yield return new WaitForSeconds(0.5f);
    // The battle manager is told the attack is done after the 0.5 s wait, before the animation and
    // damage run.
    battleManagerDelegate.petticleAttackIsDone(this.gameObject);
    
    isAttacking = true;
    targetPetticleAttack = targetObject;
    defaultRotationState = transform.rotation;

    if(targetObject != null)
		{
			transform.LookAt(targetObject.transform);
		}
    
    DoAttackAnimation();
    
    // Skills and effects need both a skill from the data and a target; without a target only the
    // animation, recall check and damage step run.
    if(petticleData.SOPetticleRif.GetSOSkill(true, (supportPetticleData != null ? supportPetticleData.SOPetticleRif : null) ) && targetObject != null){
      // In the tutorial the skill always fires; otherwise it needs a sane unit, a live target and
      // a true result from DoSkill.
      if(battleManagerDelegate.IsTutorial()){
        isSkillActive = true;
      }else{
        if(!confusedAttack && targetObject.GetComponent<BattleObject>().isAlive){
          isSkillActive = petticleData.DoSkill();
        }else{
          isSkillActive = false;
        }
      }

      {
        if(isSkillActive){
        SOSkill skillData = petticleData.SOPetticleRif.GetSOSkill(true, (supportPetticleData != null ? supportPetticleData.SOPetticleRif : null) );
        PlaySound(skillData.skillSFX);
        BattleSkillLogManager.shared().AddLog(petticleData.SOPetticleRif.GetPetticleSpriteThumbnailRounded(), skillData.GetSkillName(), BattleSkillLogType.BattleSkillLogType_LEFT);
        StartCoroutine(DoSkillVfx(targetObject, skillData.skillBattleVfxSet, skillData.skillType, skillData.skillDuration));
        }else{
          // With no skill, the normal-attack effect plays as an instant effect, and only when the
          // data has one.
          if(petticleData.SOPetticleRif.normalDamageVfx != null){
            PlaySound(petticleData.SOPetticleRif.audioAttack);
            StartCoroutine(DoSkillVfx(targetObject, petticleData.SOPetticleRif.normalDamageVfx, SkillType.Instant));
          }
        }// isSkillActive
      }


    }// if targetObject

    // With one point left this attack is the last, so the unit reports busy through IsBusy until
    // the attack ends.
    if(actionPointCounter <= 1){
      isRecalling = true;
    }
    
    StartCoroutine(AttackIsArrived(0.75f));
  }

  /// <summary>
  /// Plays the effect stages in order: cast, projectile, hit, after-effect. It waits for the cast
  /// and the projectile each for its own VfxSkillBase duration. The target's hit position is read
  /// once at the start, so the hit and after-effect land where the target stood when the attack
  /// began.
  /// </summary>
  private IEnumerator DoSkillVfx(GameObject target, BattleVfxSet battleVfxSet, SkillType skillType, float afterEffectDuration = 0){
    Transform targetTransform = target.GetComponent<BattleObject>().hitPosition;
    Vector3 targetPos = targetTransform.position;
    
    float duration = 0f;

    if(battleVfxSet.vfxSkillCast){
      GameObject vfxSkillCast = Instantiate(battleVfxSet.vfxSkillCast);
      if(BattleVfxContainer.shared()){
        vfxSkillCast.transform.transform.SetParent(BattleVfxContainer.shared().transform);
      }
      // A LifeDrain cast appears at the main character and leaves the wait at 0, so the projectile
      // stage starts at once.
      if(skillType == SkillType.LifeDrain){
        vfxSkillCast.transform.position = battleManagerDelegate.mainCharacter.transform.position;
      }else{
        vfxSkillCast.transform.position = castPosition.transform.position;
        duration = vfxSkillCast.GetComponent<VfxSkillBase>().duration;
      }
      vfxSkillCast.transform.LookAt(target.transform);
    }

    //wait for cast animation
    yield return new WaitForSeconds(duration);
    
    duration = 0f;

    if(battleVfxSet.vfxSkillProjectile){
      GameObject vfxSkillProjectile = Instantiate(battleVfxSet.vfxSkillProjectile);
      if(BattleVfxContainer.shared()){
        vfxSkillProjectile.transform.transform.SetParent(BattleVfxContainer.shared().transform);
      }
      VfxSkillProjectileController controller = vfxSkillProjectile.GetComponent<VfxSkillProjectileController>();
      controller.start = castPosition;
      controller.end = targetTransform;
      duration = vfxSkillProjectile.GetComponent<VfxSkillBase>().duration;
    }

    //wait for projectile
    yield return new WaitForSeconds(duration);

    if(battleVfxSet.vfxSkillHit){
      GameObject vfxSkillHit = Instantiate(battleVfxSet.vfxSkillHit);
      if(BattleVfxContainer.shared()){
        vfxSkillHit.transform.transform.SetParent(BattleVfxContainer.shared().transform);
      }
      vfxSkillHit.transform.position = targetPos;
      // The hit effect faces the main character unless the main character is itself the target.
      if(target != battleManagerDelegate.mainCharacter){
				vfxSkillHit.transform.LookAt(battleManagerDelegate.mainCharacter.transform);
			}
    }

    
    // Status-change skills show no after-effect here; their effects are added in
    // BattleSkill_OnStatusChange, when the status takes hold.
    if(battleVfxSet.vfxSkillAfterEffect && skillType != SkillType.StatusChange){
      GameObject vfxSkillAfterEffect = Instantiate(battleVfxSet.vfxSkillAfterEffect);
      if(BattleVfxContainer.shared()){
        vfxSkillAfterEffect.transform.transform.SetParent(BattleVfxContainer.shared().transform);
      }
      vfxSkillAfterEffect.transform.position = targetPos;
      vfxSkillAfterEffect.GetComponent<VfxSkillBase>().SetDuration(afterEffectDuration);
    }
  }
  
  private void DoAttackAnimation(){
    if(animator != null){
      animator.SetTrigger("DoAttack");
    }
    if(supportPetticleAnimator != null){
      supportPetticleAnimator.SetTrigger("DoAttack");
    }
  }
  
  private void PlaySound(AudioClip audioClip){
    if(audioClip == null) return;
    
    
    AudioSource audioSource = GetComponent<AudioSource>();
    if(audioSource != null){
      audioSource.clip = audioClip;
      // A spatial blend of 0 plays the clip in 2D; the one AudioSource is reused, so a new clip
      // cuts off the one playing.
      audioSource.spatialBlend = 0f;
      audioSource.Play();
    }
  }  
  
  
  public void Attack(GameObject enemy){
    // Set before the action is queued, so IsBusy reports busy until AttackIsArrived clears it.
    isOnCommand = true;
    battleManagerDelegate.addAction(this.gameObject, enemy, BattleAction.BattleAction_Attack);
  }
  
  public void SetIsSelected(bool val){
    isSelected = val;
  }
  
  private void SetActionPointCounter(int value){
    actionPointCounter = value;
    // Needs petticleHUDController set; it shows the current points against the data's maximum.
    petticleHUDController.SetActionPoint(actionPointCounter, petticleData.SOPetticleRif.actionPoint);
  }
  
  public void Animation_AttackIsDone(){ 
  }

  private IEnumerator AttackIsArrived(float delay){
    yield return new WaitForSeconds(delay);

    if(targetPetticleAttack != null){
      // The skill goes to the damage calculation only when it fired; otherwise null is passed.
      BattleDamageCalculator.shared().Calculate(this.gameObject, targetPetticleAttack, 
        (isSkillActive? petticleData.SOPetticleRif.GetSOSkill(true, (supportPetticleData != null ? supportPetticleData.SOPetticleRif : null) ): null) );
    }

    SetActionPointCounter(actionPointCounter - 1);
    // With actionPoint 3, the third arrival brings the counter to 0 and unsummons the unit;
    // earlier arrivals start the action cooldown.
    if(actionPointCounter <= 0){
      UnSummonPetticle();
    }else{
      ResetPetticleAction();
    }

    isSkillActive = false;
    isOnCommand = false;
    isAttacking = false;
    isRecalling = false;
    transform.rotation = defaultRotationState;
  }

  

  public void Animation_HideIsDone(){
  } 
  
  private void ResetPetticleAction(){
    // Clearing isReady lets Update run the action cooldown again.
    isReady = false;
    actionCooldownTimeCounter = petticleData.SOPetticleRif.actionCooldownTime;
  }
  
  public void UnSummonPetticle(){
    // Speed is set back to 1 in case a freeze stopped the animator, so the hide animation can
    // play.
    animator.speed = 1f;
    animator.SetTrigger("DoHide");
    if(supportPetticleAnimator != null){
      supportPetticleAnimator.SetTrigger("DoHide");
    }
    spawnCooldownTimeCounter = battleManagerDelegate.mainCharacter.GetComponent<BattleObjectPlayer>().creatureStats.SummoningSpeed;
    
    RemoveAllStatusEffect();
    // With isActive false and isReady false, Update runs the spawn cooldown, then reloads the
    // model and refills the points.
    isActive = false;
    isReady = false;
  }
  
  private bool GetIsPause(){
    // With no battle manager the unit counts as paused, so Update never reads it.
    if(battleManagerDelegate == null) return true;
    return battleManagerDelegate.isBattlePause || isReady;
  }
  
  public float GetCooldownPercentage(){
    // With a 4 s cooldown and 1 s left, the result is 1 - 1/4 = 0.75.
    return 1f - (actionCooldownTimeCounter / petticleData.SOPetticleRif.actionCooldownTime);
  }
  
  private void RemoveAllStatusEffect(){
    BattleSkill_StatusChange[] skillComponents = GetComponentsInChildren<BattleSkill_StatusChange>();
    foreach(BattleSkill_StatusChange effect in skillComponents){
      // Only the confuse and freeze effects are stopped; other status-change components stay
      // active.
      if(effect.GetSkillModifier() == AttributeType.StatusConfuse){
        effect.StopSkill();
      }
      if(effect.GetSkillModifier() == AttributeType.StatusFreeze){
        effect.StopSkill();
      }
    }
  }
  
  public void BattleSkill_OnStatusChange(BattleSkill_StatusChange controller, SOSkill soSkill, bool status){
    switch(soSkill.skillModifier){
      case AttributeType.StatusConfuse:
        if(status){
          // The after-effect is made only on the change from not-confused, so a repeated confuse
          // does not stack effects.
          if(soSkill.skillBattleVfxSet.vfxSkillAfterEffect && isConfuse == false){
            GameObject vfxSkillAfterEffect = Instantiate(soSkill.skillBattleVfxSet.vfxSkillAfterEffect);
            vfxSkillAfterEffect.transform.position = this.transform.position;
            controller.AddEffect(vfxSkillAfterEffect);
          }
          SetIsSelected(false);
          // A unit already waiting for a command gets no further Ready call, so its random attack
          // is queued here.
          if(isReady){
            DoConfusedAttack();
          }
        }
        isConfuse = status;
        break;
      case AttributeType.StatusFreeze:

        if(status){
          if(soSkill.skillBattleVfxSet.vfxSkillAfterEffect && isFreeze == false ){
            GameObject vfxSkillAfterEffect = Instantiate(soSkill.skillBattleVfxSet.vfxSkillAfterEffect);
            vfxSkillAfterEffect.transform.position = this.transform.position;
            controller.AddEffect(vfxSkillAfterEffect);
          }
          SetIsSelected(false);
        }

        if(animator != null){
          // A frozen unit's model animation is held at speed 0 until the freeze ends.
          animator.speed = (status? 0f : 1f);
        }

        isFreeze = status;
        break;
    }
  }
  
  public float GetRecallPercentage(){
    // Same fill as GetCooldownPercentage, using the spawn cooldown against the main character's
    // SummoningSpeed.
    return 1f - (spawnCooldownTimeCounter / battleManagerDelegate.mainCharacter.GetComponent<BattleObjectPlayer>().creatureStats.SummoningSpeed);
  }

  public bool IsBusy(){
    if(isAttacking || isRecalling || isOnCommand) return true;
    // A unit still in its spawn cooldown is busy too.
    if(isActive == false && isReady == false) return true;
    return false;
  }

  /// <summary>
  /// Only a ready, idle unit can be sent back; it then enters the spawn cooldown and the battle
  /// manager picks another selection.
  /// </summary>
  public void GetUnsummon(){
    if(isAttacking || isRecalling || isOnCommand) return;
    if(isReady == false) return;   
    isUnSummon = true;
    UnSummonPetticle();
    isSkillActive = false;
    isOnCommand = false;
    isAttacking = false;
    isRecalling = false;
    SetIsSelected(false);
    battleManagerDelegate.ReSelectPetticle(this.gameObject);
  }

  /// <summary>
  /// Unlike GetUnsummon, this keeps the unit summoned but restarts its action cooldown, and it does
  /// not need the unit to be ready.
  /// </summary>
  public void GetStunned(){
    if(isAttacking || isRecalling || isOnCommand) return;
    isStunned = true;
    ResetPetticleAction();
    isSkillActive = false;
    isOnCommand = false;
    isAttacking = false;
    isRecalling = false;
    SetIsSelected(false);
    battleManagerDelegate.ReSelectPetticle(this.gameObject);
  }
}
