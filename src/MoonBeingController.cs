/*
 * Drives the player character from touch input, a direction vector and trigger contacts. A tap is
 * raycast first against the NonCharacter layer to pick a treasure box or NPC as the tap target,
 * then against the Ground layer to walk there. Trigger callbacks start a battle on touching an
 * Enemy, open or talk to the tap target once it is reached, and keep a list of NPCs in range for
 * the no-argument Talk. Battle and dialog handlers share the isOnBattle, isTalking and isMovable
 * flags and gamepad access. Dialog handlers are attached in Awake and detached in OnDestroy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using Alriria.Core;
using Alriria.Core.Controller;

public class MoonBeingController : MovementController, IInputManagerDelegate
{

	public Animator moonAnimator;

	public bool isOnBattle;

	public bool isTalking;

	public GameObject VFX_BeeingHit;

	public GameObject tapTargetObject;

	/// <summary>
	/// Set when a tap hits the ground and cleared when the touch ends or a dialog starts or ends;
	/// drag phases retarget the walk only while it is set.
	/// </summary>
	bool isMoving;

	/// <summary>
	/// NPCs whose trigger overlaps this one, kept free of duplicates; filled in OnTriggerStay,
	/// pruned in OnTriggerExit and emptied when a battle starts.
	/// </summary>
	List<GameObject> NPCWithinArea;
	GameObject nearestNPC;
	/// <summary>
	/// Holds the seek point of the last nearest-NPC search, which getNearestNPC compares with the
	/// current position before searching again.
	/// </summary>
	Vector3 lastPosition;

	GPGRepository gpgRepository;

	protected override void Awake ()
	{
		base.Awake ();

		// Starts with no tap target, so only a tap made in play can make a box or NPC act on
		// contact.
		tapTargetObject = null;

		NPCWithinArea = new List<GameObject>();
		nearestNPC = null;

		// Matched by the unsubscriptions in OnDestroy.
		Singleton<Alriria.Core.Controller.DialogController>.shared ().events.onStarted += OnDialogStarted;
		Singleton<Alriria.Core.Controller.DialogController>.shared ().events.onEnded += OnDialogEnded;
	}

	void Start ()
	{
		BattleObjectPlayer playerCharacter = GetComponent<BattleObjectPlayer> ();

		if (playerCharacter) {
			// Copies the party's stats onto the battle object and hooks its hit event to spawn the
			// hit effect.
			playerCharacter.creatureStats = Singleton<PartyManager>.shared ().GetRoubStatistic ();
			playerCharacter.BattleObject_OnHit += BattleObject_OnHit;
		}

		Stop ();

		// Registers this object in the input manager's receivers list.
		SingletonMonoBehaviour<InputManager>.shared ().receivers.Add (this.gameObject);

		gpgRepository = new GPGRepository();
	}

	void InitiateBattle (GameObject targetEnemy, Vector3 collisionPosition)
	{
		// Trigger callbacks return early during battle, so exits would go unrecorded; the list and
		// nearest NPC are reset here and rebuilt by OnTriggerStay afterwards.
		NPCWithinArea.Clear ();
		nearestNPC = null;

		isOnBattle = true;
		isMovable = false;

		SingletonMonoBehaviour<CharacterGamepadController>.shared ().isAccessible = false;

		animator.SetBool ("IsOnBattle", true);
		moonAnimator.SetBool ("IsOnBattle", true);
		

		// A new BattleManager component is added to the scene controller's object for each battle
		// and given the player, enemy and contact point.
		BattleManager battleManager = SingletonMonoBehaviour<SceneController>.shared ().gameObject.AddComponent<BattleManager> ();
		battleManager.initiateBattle (this.gameObject, targetEnemy, collisionPosition);
	}

	public void endBattle ()
	{
		isOnBattle = false;
		isMovable = true;

		Stop ();

		SingletonMonoBehaviour<CharacterGamepadController>.shared ().isAccessible = true;

		animator.SetBool ("IsOnBattle", false);
		moonAnimator.SetBool ("IsOnBattle", false);
	}

	protected override void RunWalkAnimation (bool walking)
	{
		// Only animator is checked; moonAnimator must be assigned whenever animator is.
		if (animator == null) 
		{
			return;
		}

		animator.SetBool ("IsWalking", walking);
		moonAnimator.SetBool ("IsWalking", walking);
	}

	public void Reset ()
	{
		// Restores HP to MaxHp, marks the character alive and snaps both animators to idle with a
		// zero-length crossfade.
		GetComponent<BattleObject> ().creatureStats.Hp = this.gameObject.GetComponent<BattleObject> ().creatureStats.MaxHp;
		GetComponent<BattleObject> ().isAlive = true;

		animator.CrossFade (Animator.StringToHash ("Base Layer.Idle_Normal"), 0.0f);
		moonAnimator.CrossFade (Animator.StringToHash ("Base Layer.Idle_Normal"), 0.0f);
	}
	
	public void BattleObject_OnHit (GameObject sender)
	{
		// Parented under the battle VFX container when one exists, then given the player's
		// rotation and placed at its hitPosition.
		GameObject vfx = Instantiate(VFX_BeeingHit) as GameObject;

		if (SingletonMonoBehaviour<BattleVfxContainer>.shared ()) {
			vfx.transform.SetParent (SingletonMonoBehaviour<BattleVfxContainer>.shared ().transform);
		}
		vfx.transform.rotation = this.transform.rotation;
		vfx.transform.position = this.GetComponent<BattleObject>().hitPosition.position;
	}

	void OnDialogStarted (Alriria.Core.Controller.DialogData data)
	{
		isTalking = true;
		isMovable = false;
		isMoving = false;
		Stop ();

		if (SingletonMonoBehaviour<CharacterGamepadController>.shared ()) {
			SingletonMonoBehaviour<CharacterGamepadController>.shared ().isAccessible = false;
		}
	}

	void OnDialogEnded (Alriria.Core.Controller.DialogData data)
	{
		isTalking = false;
		// Unlike OnDialogStarted, no Stop is called; the character simply becomes movable again.
		isMovable = true;
		isMoving = false;

		if (SingletonMonoBehaviour<CharacterGamepadController>.shared ()) {
			SingletonMonoBehaviour<CharacterGamepadController>.shared ().isAccessible = true;
		}
	}

	void OnTriggerEnter (Collider col)
	{
		// Items are destroyed on contact even in battle, since this runs before the battle check.
		if (col.gameObject.tag == "Item") {
			GameObject.Destroy(col.gameObject);
		}
		if (isOnBattle) {
			return;
		}

		// Midpoint of the two objects; a player at (0,0,0) and an enemy at (2,0,4) give (1,0,2).
		Vector3 collisionPosition = (this.transform.position + col.gameObject.GetComponent<Transform> ().position) / 2;

		// An Enemy always starts a battle; a TreasureBox opens here only if it is the current tap
		// target.
		if (col.gameObject.tag == "Enemy") {
			InitiateBattle (col.gameObject, collisionPosition);
			
		} else if (col.gameObject.tag == "TreasureBox" && col.gameObject == tapTargetObject) {
			col.gameObject.GetComponent<TreasureBoxController> ().OpenBox (this.gameObject);
		}
	}

	void OnTriggerStay (Collider col)
	{
		if (isOnBattle) {
			return;
		}
		// Runs every frame of overlap, so tapping a box or NPC already in range still makes it
		// act.
		if (col.gameObject == tapTargetObject) {
			
			if (col.gameObject.tag == "TreasureBox") {
				col.gameObject.GetComponent<TreasureBoxController> ().OpenBox(this.gameObject);
			} else if (col.gameObject.tag == "NPC") {
				// Cleared before talking so the next stay frame does not start the conversation
				// again.
				tapTargetObject = null;
				// Make the player face the NPC
				Talk(col.gameObject);
			}
		}	

		// Re-registering each frame recomputes the nearest NPC as the player moves.
		if (col.gameObject.tag == "NPC") {
			RegisterNPC(col.gameObject);
		}
	}

	void OnTriggerExit (Collider col)
	{
		if (isOnBattle) {
			return;
		}

		if (col.gameObject.tag == "NPC") {
			RemoveNPC(col.gameObject);
		}
	}

	void RegisterNPC (GameObject npc)
	{
		if(!NPCWithinArea.Contains(npc))
		{
			NPCWithinArea.Add(npc);
		}
		CalculateNearestNPC ();
	}

	void RemoveNPC (GameObject npc)
	{
		if(NPCWithinArea.Contains(npc))
		{
			NPCWithinArea.Remove(npc);
		}
		CalculateNearestNPC ();
	}

	void CalculateNearestNPC ()
	{
		if(NPCWithinArea.Count > 0)
		{
			getNearestNPC(NPCWithinArea);
		}

		else 
		{
			nearestNPC = null;
		}
	}

	void getNearestNPC(List<GameObject> npcs)
	{
		if(lastPosition == this.transform.position)
		{
			return;
		}
		// Start value for the minimum; an NPC 9999 or more away is never picked.
		var minDistance = 9999.0f;                                          
		// Distances are measured from one unit ahead of the player, so an NPC in front wins: with
		// the player at the origin facing +z, an NPC at (0,0,2) is 1 away and one at (0,0,-1) is 2
		// away, so the first is chosen though it is farther from the player.
		var npcSeekPosition = this.transform.position + (this.transform.forward);
		foreach (var npc in npcs)                                  
		{                                                                   
			var distance = Vector3.Distance(npc.transform.position,npcSeekPosition);    
			if (distance < minDistance)                                     
			{
				minDistance = distance;                                   
				nearestNPC = npc;                                        
			}                                                               
		}
		lastPosition = npcSeekPosition;
	}

	public void Talk (GameObject target)
	{
		isTalking = true;
		Stop();

		// LookAt may tilt the player; zeroing x and z keeps only the turn around the vertical
		// axis.
		this.gameObject.transform.LookAt(target.transform);

		this.gameObject.transform.eulerAngles = new Vector3(0,this.gameObject.transform.eulerAngles.y,0);
		// The target must carry an ObjController.
		target.GetComponent<ObjController>().Talk(this.gameObject);
	}

	public void touchStateChanged (TouchInput[] touches) {
		// Only the first touch is used.
		var t = touches[0];

		Ray ray = Camera.main.ScreenPointToRay(t.end);
		RaycastHit hit;

		// The check for a pointer over UI is skipped while isForceTouchOnce is set.
		if (!SingletonMonoBehaviour<InputManager>.shared().isForceTouchOnce) {
			if (EventSystem.current.IsPointerOverGameObject (-1) || EventSystem.current.IsPointerOverGameObject (t.fingerId)) {
				return;
			}
		}

		if (SingletonMonoBehaviour<UIGeneralManager>.shared() != null && SingletonMonoBehaviour<UIGeneralManager>.shared().HasActiveWindow) {
			return;
		}

		// Achievement
		AchievementController.TriggerTap ();
		gpgRepository.TriggerFirstTap();

		if (t.phase == TouchPhase.Began) 
		{

			// Any NonCharacter hit clears the target, which is set again only for a TreasureBox or
			// NPC; the Ground raycast runs independently, so the same tap also walks toward the
			// ground point.
			int layermask = LayerMask.GetMask ("NonCharacter");
			if (Physics.Raycast (ray, out hit, 1000, layermask)) { // looks at non character raycast layer first
				tapTargetObject = null;
				
				if (hit.collider.gameObject.tag == "TreasureBox" || hit.collider.gameObject.tag == "NPC") {
					tapTargetObject = hit.collider.gameObject;
				}
			}

			layermask = LayerMask.GetMask ("Ground");
			if (Physics.Raycast (ray, out hit, 1000, layermask)) { // walkable ground
				// Cleared so drag phases may keep retargeting the walk.
				isTalking = false;
				MoveTo (hit.point, false);
				isMoving = true;
			}
		}
		else if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary) 
		{
			if (isMoving) {
				int layermask = LayerMask.GetMask ("Ground");
				if (Physics.Raycast (ray, out hit, 1000, layermask) && !isTalking) {
					MoveTo (hit.point, false);
				}
			}
		} 
		else if (t.phase == TouchPhase.Ended) 
		{
			isMoving = false;
		}
	}

	void OnDestroy() {
		// Unbind the event
		Singleton<Alriria.Core.Controller.DialogController>.shared ().events.onStarted -= OnDialogStarted;
		Singleton<Alriria.Core.Controller.DialogController>.shared ().events.onEnded -= OnDialogEnded;
	}

	/// <summary>
	/// Talks to the NPC chosen from the proximity list, and does nothing if none is in range.
	/// </summary>
	public void Talk ()
	{
		if(nearestNPC == null)
		{
			return;
		}
		Talk (nearestNPC);
	}

	public void Move (Vector2 dir)
	{
		// Camera forward is flattened onto the ground plane, and cameraR is it turned 90 degrees
		// clockwise seen from above: forward (0,0,1) gives right (1,0,0), so dir (1,1) heads
		// (0.707,0,0.707), one unit away. A zero dir yields a zero direction and a move to the
		// current position.
		Vector3 cameraF = Camera.main.transform.TransformDirection(Vector3.forward);
		cameraF.y = 0.0f;
		cameraF = cameraF.normalized;
		var cameraR = new Vector3 (cameraF.z, 0, -cameraF.x);

		var moveDir = (dir.x * cameraR + dir.y * cameraF).normalized;
		var position = this.transform.position + moveDir;
		MoveTo (position, false);
	}
}
