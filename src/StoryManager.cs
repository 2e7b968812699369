/*
 * Runs a story as a timeline of actions. Play copies a StoryScriptController's actions, hooks
 * dialog events, disables touch and hides the HUD. Each FixedUpdate advances a timer, which stops
 * while a dialog is open, and handles at most one action: an inactive action is dropped, and a due
 * action has its method called by reflection on a matching scene object. When no actions remain,
 * Done unhooks the dialog events, raises OnStoryEventEnded, re-enables touch and shows the HUD
 * unless isOnBattle is set.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;
using System.Linq;
using Alriria.Core.Logger;
using Alriria.Core.Controller;
using Alriria.Core.UI;


public class StoryManager : SingletonMonoBehaviour< StoryManager > {

	public delegate void StoryManagerDelegate ( GameObject sender );

	/// <summary>
	/// Pending actions: Play appends to this list, and entries are removed as they run or are
	/// dropped, so it is empty when Done fires.
	/// </summary>
	public List< StoryObjectModel > currentActions = new List< StoryObjectModel >();

	public event StoryManagerDelegate OnStoryEventStarted; 
	public event StoryManagerDelegate OnStoryEventEnded;

	/// <summary>
	/// Set from outside; while it is true, Done leaves the HUD hidden.
	/// </summary>
	public bool isOnBattle = false;

	public bool isPlaying = false;
	public bool isPause = false;
	/// <summary>
	/// Seconds since Play, frozen while isPause is true; each action's timeline is compared against
	/// it.
	/// </summary>
	public float timer = 0;

	void Awake() {
	}

	/// <summary>
	/// Open dialogs halt the timeline: the start event pauses it and the end event resumes it, so
	/// actions after a dialog wait for the dialog to close.
	/// </summary>
	public void HandleDialogControllerOnStarted ( Alriria.Core.Controller.DialogData data ) {
		
		Pause();
	}

	public void HandleDialogControllerOnTextPhase ( Alriria.Core.Controller.DialogData data ) {
	}

	public void HandleDialogControllerOnEnded ( Alriria.Core.Controller.DialogData data ) {

		Resume();
	}

	public void Play( StoryScriptController story ) {

		// A second Play while a story runs is ignored, not queued.
		if(isPlaying == true) return;

		StartStory();


		this.isPlaying = true;
		this.isPause = false;
		this.timer = 0;
		// The list holds the script's own StoryObjectModel objects, so removing them here leaves
		// story.objectActions intact.
		this.currentActions.AddRange (story.objectActions);

		if(OnStoryEventStarted != null) OnStoryEventStarted(this.gameObject);


		// disable touch on every button & touchpad
		if (SingletonMonoBehaviour< InputManager >.shared () != null) {
			SingletonMonoBehaviour< InputManager >.shared ().disableTouch ();
		} 

		// hide all hud
		if(SingletonMonoBehaviour< UIGeneralManager >.shared() != null) SingletonMonoBehaviour< UIGeneralManager >.shared().HideHUD();
	}

	/// <summary>
	/// Stop does not call Done: dialog handlers are detached and touch is enabled again, but the
	/// HUD stays hidden.
	/// </summary>
	public void Stop() {
		// State is reset even when nothing is playing, but unhooking and re-enabling touch happen
		// only for a running story.
		if (this.isPlaying) {
			EndStory ();
			if (SingletonMonoBehaviour< InputManager >.shared () != null) {
				SingletonMonoBehaviour< InputManager >.shared ().enableTouch ();
			}
		}
		this.isPlaying = false;
		this.isPause = false;
		this.timer = 0;
		this.currentActions.Clear();

	}

	public void Pause() {
		this.isPause = true;
	}

	public void Resume() {
		this.isPause = false;
	}

	private void StartStory () {
		// Handlers are added once per Play and matched by the removals in EndStory; the isPlaying
		// guard in Play keeps them from being added twice during a run.
		Alriria.Core.Singleton< Alriria.Core.Controller.DialogController >.shared().events.onEnded += HandleDialogControllerOnEnded;
		Alriria.Core.Singleton< Alriria.Core.Controller.DialogController >.shared().events.onStarted += HandleDialogControllerOnStarted;
		Alriria.Core.Singleton< Alriria.Core.Controller.DialogController >.shared().events.onTextPhase += HandleDialogControllerOnTextPhase;
	}

	private void EndStory () {
		Alriria.Core.Singleton< Alriria.Core.Controller.DialogController >.shared().events.onEnded -= HandleDialogControllerOnEnded;
		Alriria.Core.Singleton< Alriria.Core.Controller.DialogController >.shared().events.onStarted -= HandleDialogControllerOnStarted;
		Alriria.Core.Singleton< Alriria.Core.Controller.DialogController >.shared().events.onTextPhase -= HandleDialogControllerOnTextPhase;
	}

	private void Done() {
		this.timer = 0;
		isPlaying = false;
		EndStory ();

		// Listeners hear the end before touch and the HUD are restored.
		if(OnStoryEventEnded != null) OnStoryEventEnded(this.gameObject);
		if (SingletonMonoBehaviour< InputManager >.shared () != null) {
			SingletonMonoBehaviour< InputManager >.shared ().enableTouch ();
		} 
		if(SingletonMonoBehaviour< UIGeneralManager >.shared() != null && !isOnBattle) SingletonMonoBehaviour< UIGeneralManager >.shared().ShowHUD();
	}

	public void FixedUpdate() {
		if(isPlaying == true && isPause == false) {
			// Inside FixedUpdate, Time.deltaTime returns the fixed step, so with a 0.02 s step an
			// action at timeline 0.1 fires near the fifth step.
			timer += Time.deltaTime;

			// Done clears isPlaying, so this branch runs once, and the loop below then finds an
			// empty list.
			if(this.currentActions.Count <= 0) Done ();

			// Each pass removes or runs at most one action and breaks at once, because changing a
			// List during foreach throws on the next iteration. Actions not yet due are skipped,
			// so a later due action can run before an earlier one that is not due; two actions due
			// at once run on consecutive steps.
			foreach(var act in currentActions) {

				if(act.isActive == false) { 
					this.currentActions.Remove( act );
					break;
				}

				if(act.isActive == true && act.timeline <= timer) {

					// Parallel type and value lists let GetMethod pick the exact overload and let
					// Invoke pass the boxed arguments in order.
					var parsType = new List< System.Type >();
					var parsValue = new List< System.Object > ();

					foreach(var param in act.paramObj) {
						switch(param.unitType) {
						case StoryObjectParameter.ParameterUnit.Bool:
							parsType.Add( param.boolValue.GetType () );
							parsValue.Add( param.boolValue );
							break;
						case StoryObjectParameter.ParameterUnit.Int:
							parsType.Add( param.intValue.GetType () );
							parsValue.Add( param.intValue );
							break;
						case StoryObjectParameter.ParameterUnit.Float:
							parsType.Add( param.floatValue.GetType () );
							parsValue.Add( param.floatValue );
							break;
						case StoryObjectParameter.ParameterUnit.String:
							parsType.Add( param.strValue.GetType() );
							parsValue.Add( param.strValue );
							break;
						case StoryObjectParameter.ParameterUnit.GameObject:
							// A missing GameObject only logs an error; no type or value is added
							// for it.
							if ( param.objectValue == null ) {
								Debug.LogError( "Game Object Parameter is null" );
							} else {
								// A live scene object with the referenced object's name is
								// preferred, and the reference itself is the fallback.
								GameObject obj = GameObject.Find (param.objectValue.name);
								if (obj == null) obj = param.objectValue;

								parsType.Add ( param.objectValue.GetType () );

								parsValue.Add ( obj );
							}
							break;
						case StoryObjectParameter.ParameterUnit.Vector2:
							
							parsType.Add ( param.vector2Value.GetType () );
							parsValue.Add ( param.vector2Value );
							break;
						case StoryObjectParameter.ParameterUnit.Vector3:
							parsType.Add ( param.vector3Value.GetType () );
							parsValue.Add ( param.vector3Value );
							break;
						case StoryObjectParameter.ParameterUnit.DialogObject:
							parsType.Add ( param.dialogValue.GetType () );
							parsValue.Add ( param.dialogValue );
							break;
						case StoryObjectParameter.ParameterUnit.AudioClip:
							parsType.Add ( param.audioValue.GetType () );
							parsValue.Add ( param.audioValue );
							break;
						case StoryObjectParameter.ParameterUnit.Curve:
							parsType.Add ( param.curveValue.GetType () );
							parsValue.Add ( param.curveValue );
							break;
						}
					}

					//search object
					var testObj = ( from x in FindObjectsOfType( act.controller.GetType() ) 
						where x.name.Equals( act.controller.gameObject.name ) 
						select x).FirstOrDefault();

					if ( testObj == null ) {
						Debug.LogError ( act.controller.gameObject.name + " not found on the Hierarchy ( Object name should same with the object name in hierarchy )" );
						// An unresolved action is dropped and the rest of this step is skipped;
						// the remaining actions continue on the next step.
						this.currentActions.Remove(act);
						return;
					}

					// GetMethod matches by name and exact parameter type list, so the action's
					// parameters must line up in order with the method's signature.
					testObj.GetType().GetMethod( act.selectedMethod, parsType.ToArray () ).Invoke( testObj, parsValue.ToArray() );

					this.currentActions.Remove( act );
					break;

				}

			}

		}
	}
}
