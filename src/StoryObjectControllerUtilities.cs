/*
 * Provides story actions that StoryManager can call by reflection: spawning and clearing objects,
 * loading scenes, playing a movie, dialogs, portals, cutscene visibility toggles, audio, camera
 * shake, fades and camera switching. Parameters use only types that StoryObjectParameter maps.
 * Several methods add the helper component they need, such as Fader, Panorama, DialogTrigger,
 * CameraShake or SmoothFollow, on first use.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;
using Alriria.Core.Controller;
using Alriria.Core.UI;

[System.Serializable]
public class StoryObjectControllerUtilities : StoryObjectController {

	/// <summary>
	/// Tracks what SpawnObject created so that DespawnAllObject destroys exactly those objects.
	/// </summary>
	private List<GameObject> spawnedObject = new List<GameObject>();

	public void SpawnObject(GameObject prefab, GameObject target) {
		GameObject spawn = Instantiate(prefab, target.transform.position, target.transform.rotation) as GameObject;
		// SetParent keeps world placement by default, so the spawn stays at the target's pose and
		// follows the target afterwards.
		spawn.GetComponent< Transform >().SetParent(target.GetComponent< Transform >());
		// Drops Unity's (Clone) suffix so that name-based lookups, like those in StoryManager, see
		// the prefab's name.
		spawn.name = prefab.name;

		spawnedObject.Add(spawn);
	}

	public void DespawnAllObject() {
		foreach(var obj in spawnedObject)
			Destroy( obj );
		// Unity defers Destroy, but the list is cleared now, so a second call does nothing.
		spawnedObject.Clear();
	}

	/// <summary>
	/// The two loaders differ only in the flag passed to LevelController.LoadLevel: true here and
	/// false in LoadScene.
	/// </summary>
	public void LoadSceneInstant( string levelName ) {
		SingletonMonoBehaviour< LevelController >.shared().LoadLevel( levelName, true );
	}

	public void LoadScene( string levelName ) {
		SingletonMonoBehaviour< LevelController >.shared().LoadLevel( levelName, false );
	}

	public void CallMovie( string movieFileName ) {
		// Audio is muted before the movie and faded back to 1 once PlayFullScreenMovie returns;
		// movieFileName is given without its .mp4 extension.
		if(SingletonMonoBehaviour< AudioController >.shared() != null)
			SingletonMonoBehaviour< AudioController >.shared().SetVolume(0);
		Handheld.PlayFullScreenMovie (movieFileName+".mp4", Color.black, FullScreenMovieControlMode.Hidden);
		if(SingletonMonoBehaviour< AudioController >.shared() != null)
			SingletonMonoBehaviour< AudioController >.shared().FadeVolumeTo(1);
	}

	public void AnalyticTrigger ( string analyticKey ) {
		Singleton< FlurryAnalyticsController >.shared().LogProgress( analyticKey );
	}

	public void CallDialog( SODialog dialog ) {
		
		// Reuses or adds a DialogTrigger and overwrites its dialog. Talk still checks that
		// component's stateRequirement, which a newly added component leaves unset.
		if( gameObject.GetComponent< DialogTrigger >() == null ) {
			gameObject.AddComponent< DialogTrigger >();
		}
		gameObject.GetComponent< DialogTrigger >().dialog = dialog;
		gameObject.GetComponent< DialogTrigger >().Talk();
	}

	public void PortalTo( GameObject portalTrigger ) {
		portalTrigger.GetComponent< PortalTrigger >().Portal( true );
	}

	public void TriggerObjectEventController() {

		SingletonMonoBehaviour< ObjectEventController >.shared().TriggerAllObject ();
	}

	public void TakeItem( GameObject itemObject ) {
		// Uses the default force of false, so an ItemSupplierWithCondition still applies its
		// requirement.
		itemObject.GetComponent< ItemSupplier >().TakeItem ();
	}

	/// <summary>
	/// Applies each flag directly, whereas Begin and EndedCutSceneEnvironment below use fixed flags
	/// and change panorama only when withPanorama is true.
	/// </summary>
	public void SetCutSceneEnvironment( bool NPC, bool Monster, bool HUD, bool Panorama ) {
		SetPanoramaMode( Panorama );
		SetNPCVisibility( NPC );
		SetMonstersVisibility( Monster );
		SetHUDVisibility( HUD );
	}

	public void BeginCutSceneEnvironment( bool withPanorama ) {
		if(withPanorama == true) SetPanoramaMode( true );
		SetNPCVisibility( false );
		SetMonstersVisibility( false );
		SetHUDVisibility( false );
	}

	public void EndedCutSceneEnvironment( bool withPanorama ) {
		if(withPanorama == true) SetPanoramaMode( false );
		SetNPCVisibility( true );
		SetMonstersVisibility( true );
		SetHUDVisibility( true );
	}

	public void SetPanoramaMode( bool Value ) {
		// Panorama is added on first use; PanoramicStart gets -1, and PanoramicStop takes no
		// argument.
		if( gameObject.GetComponent<Panorama>() == null ) {
			gameObject.AddComponent<Panorama>();
		}

		if (Value == true)
			gameObject.GetComponent<Panorama>().PanoramicStart(-1);
		else
			gameObject.GetComponent<Panorama>().PanoramicStop();
	}

	public void SetHUDVisibility(bool Value) {
		if(SingletonMonoBehaviour< HUDManager >.shared() != null)
			SingletonMonoBehaviour< HUDManager >.shared().SetAllActive(Value);
	}

	public void SetMonstersVisibility(bool Value) {
		// A missing monster or NPC manager logs an error, unlike the HUD setter, which skips
		// silently.
		if(SingletonMonoBehaviour< MobsManager >.shared() != null) {
			if(Value == true)
				SingletonMonoBehaviour< MobsManager >.shared().ShowAllMonster();
			else
				SingletonMonoBehaviour< MobsManager >.shared().HideAllMonster();
		}
		else
			Debug.LogError("Mobs Manager Doesn't Exist");
	}

	public void SetNPCVisibility(bool Value) {
		if(SingletonMonoBehaviour< NPCManager >.shared() != null) {
			if(Value == true)
				SingletonMonoBehaviour< NPCManager >.shared().ShowNPC();
			else
				SingletonMonoBehaviour< NPCManager >.shared().HideNPC();
		}
		else
			Debug.LogError("NPC Manager Doesn't Exist");
	}

	public void PlayBGM(AudioClip audioClip, bool isLoop) {
		if(SingletonMonoBehaviour< AudioController >.shared() != null) {
			// Plays through PlayImmediately when an AudioController exists; otherwise nothing
			// happens.
			SingletonMonoBehaviour< AudioController >.shared().PlayImmediately(audioClip);
		}
	}

	public void PlaySFX(AudioClip audioClip) {
		SingletonMonoBehaviour< AudioController >.shared().PlayClipAtPoint(audioClip, Vector3.zero);
	}

	public void ShakeCamera(float Strength) {
		// Camera.main is looked up on each call and gets a CameraShake added on first use.
		if(Camera.main.GetComponent< CameraShake >() == null) {
			Camera.main.gameObject.AddComponent< CameraShake >();
		}
		var camShake = Camera.main.GetComponent< CameraShake >();
		camShake.Shake( Strength );
	}

	public void SceneFadeOut(float speed) {
		if(gameObject.GetComponent< Fader >() == null) {
			gameObject.AddComponent< Fader >();
		}
		// SceneFadeOut starts a fade at the given speed and SceneFadeStart uses speed 3, while
		// SceneFadeIn and SceneFadeStop both just call FadeStop.
		gameObject.GetComponent< Fader >().FadeStart(-1, speed);
	}

	public void SceneFadeIn(float speed) {
		if(gameObject.GetComponent< Fader >() == null) {
			gameObject.AddComponent< Fader >();
		}
		gameObject.GetComponent< Fader >().FadeStop();
	}

	public void SceneFadeStart() {
		if(gameObject.GetComponent< Fader >() == null) {
			gameObject.AddComponent< Fader >();
		}
		gameObject.GetComponent< Fader >().FadeStart(-1, 3);
	}

	public void SceneFadeStop() {
		if(gameObject.GetComponent< Fader >() == null) {
			gameObject.AddComponent< Fader >();
		}
		gameObject.GetComponent< Fader >().FadeStop();
	}

	public void SceneFadeInstantStop() {
		if(gameObject.GetComponent< Fader >() == null) {
			gameObject.AddComponent< Fader >();
		}
		gameObject.GetComponent< Fader >().InstantFadeStop();
	}

	public void ChangeMainCamera( GameObject ActiveCamera ) {
		// The current main camera is disabled first, and later Camera.main lookups return
		// ActiveCamera only if it is tagged MainCamera.
		Camera.main.gameObject.SetActive( false );

		ActiveCamera.SetActive( true );
	}

	public void MainCameraFollow( GameObject Target ) {

		SmoothFollow SF;
		// The assignment in the condition relies on Unity's null test for components and adds
		// SmoothFollow when it is absent.
		if (!(SF = Camera.main.gameObject.GetComponent< SmoothFollow >())) {
			SF = Camera.main.gameObject.AddComponent< SmoothFollow >();
		}

		SF.target = Target.transform;
		SF.lookAtTarget = true;

	}

}
