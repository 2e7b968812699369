/*
 * Sets up a playable scene on Start. It spawns the player from a checkpoint or a saved transform
 * and points the main camera and the minimap at it. Outside debug preset mode, it then shows
 * minigame results, saves, and plays a pre-story or the background music. LoadLevel records the
 * player's position before handing off to the LevelController, so a later spawn can fall back to
 * it.
 */
using UnityEngine;
using Alriria.Core;
using System.Collections.Generic;
using Alriria.Core.UI;


public class SceneController : SingletonMonoBehaviour<SceneController> {

	public GameObject roubPrefab;
    public AudioClip backgroundMusic;

    /// <summary>
    /// When true, the preset petticles, items and weapon are applied. The minigame result, save,
    /// story and music steps are skipped.
    /// </summary>
    public bool presetModeForDebug;
    public List<SOPetticleRif> equippedPetticle;
    public List<ItemWithAmount> equippedItem;
    public EquipmentItem equippedWeapon;
    public StoryTrigger preStory;

    GameObject RoubObject;
    
    private CharacterGamepadController gamepadController;
    
    public GameObject RoubPlayerObject { get { return RoubObject; } }

    void Awake()
    {
        AudioListener.volume = GameManager.shared().GameAudioVolume;
        gamepadController = gameObject.GetComponent<CharacterGamepadController>();
    }

    void PreequippedPetticle()
    { 
        // Preset Petticle which is equipped everytime 
        if (PetticleManager.shared().GetPetticles().Count <= 0) {
        
            // Presets are added only when no petticles are owned, so they never stack on existing
            // ones. Null entries are skipped.
            foreach (SOPetticleRif petticle in equippedPetticle) {
                // Check if pettile seleccted is empty
                if (petticle == null) {
                }
                else PetticleManager.shared().AddPetticle(petticle, true, false);
            }
        }
    }

    void PreequippedItem()
    {
        if (equippedItem.Count > 0) {
            // index counts only non-null items, so potion slots fill without gaps. For example,
            // [A, null, B] puts A in slot 0 and B in slot 1.
            int index = 0;
            foreach (ItemWithAmount item in equippedItem) {
                if (item.item == null) {
                }
                else {
                    InventoryController.shared().AddItem(item.item, item.qty, false);
                    PartyManager.shared().GetRoubStatistic().SetPotionAtIndex(index++, new InventoryItem(item));
                }
            }
        }
    }

    void PreequipWeapon()
    {
        // Preset Weapon which is equipped everytime 
        if (equippedWeapon != null) {
            PartyManager.shared().GetRoubStatistic().Weapon = equippedWeapon;
        }
    }

	// Use this for initialization
	void Start() {
        // If preset mode is enabled use preset value for testing
        if (presetModeForDebug) {
            PreequippedPetticle();
            PreequippedItem();
            PreequipWeapon();
        }
        
        // Camera and minimap are set up only when a player was spawned. With no prefab, they are
        // left as they were.
        if (SpawnRoub()) {
            // Set up camera
            Camera.main.GetComponent<SmoothFollow>().target = RoubObject.transform;
            Camera.main.GetComponent<SmoothFollow>().smoothLookAtTarget = false;
            Camera.main.GetComponent<CameraManager>().mainCharacter = RoubObject;
            // Places the camera at its follow offset at once, instead of leaving SmoothFollow to
            // move it there.
            Camera.main.transform.position = RoubObject.transform.position + Camera.main.GetComponent<SmoothFollow>().positionOffset;

            // Also set to minimap
            SingletonMonoBehaviour<MinimapManager>.shared().FollowTarget = RoubObject.transform;
        }

        // Hide all HUD
        if (SingletonMonoBehaviour<HUDMenuContoller>.shared() != null) {
            SingletonMonoBehaviour<HUDMenuContoller>.shared().HideAll();
        }
        
        // If you are here by continue (入口点) use save data
        if (!presetModeForDebug) {
            // Minigame results are shown before the game is saved.
            CheckMiniGameResult();
            GameHelper.SaveGame();

            // A pre-story whose game-state condition holds plays after a half-second fade-in. In
            // that case the music is not started here.
            if (preStory != null && preStory.isGameStateMeet) {
                SingletonMonoBehaviour<Fader>.shared().FadeIn(0.5f);
                preStory.Play();
            }
            else {
                PlayBGM();
            }
        }

        // Load status / menu panel
        OpenLastActiveWindow();
        GlobalProjectorManager.GlobalShadowCullingMode = GlobalProjectorManager.ProjectionCulling.ProjectorBounds;

        Singleton<FlurryAnalyticsController>.shared().LogProgress(GameHelper.GetAreaName());

    }

    public void CheckMiniGameResult()
    {
        MiniGameType miniGamePlayed = GameManager.shared().GetMiniGamePlayed();

        if (miniGamePlayed != MiniGameType.None)
        {

            SingletonMonoBehaviour<UIGeneralManager>.shared()
                .ShowMiniGameResult(
                    true,
                    miniGamePlayed,
                    GameManager.shared().GetMiniGameGrade());

        }
    }

	public bool SpawnRoub(){
        // Without a prefab nothing spawns, and Start skips the camera and minimap setup.
        if (roubPrefab == null)
            return false;

        // Create player
		Vector3 spawnLocation = new Vector3();
		Vector3 spawnRotation = new Vector3();

        // Player's transform is read from game manager, 
        // called CheckPointListType and LastTransform
        // Not all scene use CheckPointListType, these scene use LastTransform
		CheckPointListType checkPointListType = GameManager.shared().GetSpawnPosition();
		GameDataModel playerTransform = MiscGameDataManager.shared().GetPlayerTransform();

		spawnLocation = Vector3.zero;
		spawnRotation = Vector3.zero;

		// A checkpoint takes priority over the saved transform, and a checkpoint type of none
		// skips the lookup. If no checkpoint is found, the saved transform is used, and if that is
		// also missing, the player spawns at the origin with no rotation.
		var spawnPoint = checkPointListType != CheckPointListType.none ? SpawnController.shared().GetSpawnPosition(checkPointListType) : null;
		if(spawnPoint != null){

			spawnLocation = spawnPoint.position;
			spawnRotation = spawnPoint.rotation.eulerAngles;

		}else if(playerTransform != null){
			
			spawnLocation = new Vector3(playerTransform.x, playerTransform.y, playerTransform.z);
			spawnRotation = new Vector3(playerTransform.rotx, playerTransform.roty, playerTransform.rotz);

		}

		RoubObject = Spawn(roubPrefab, spawnLocation, spawnRotation);
        // The name is fixed, so the spawned instance does not keep Unity's "(Clone)" suffix.
        RoubObject.name = "Player";
		
        // A gamepad controller on this object, if there is one, now drives the new player.
        if(gamepadController != null){
            gamepadController.player = RoubObject;
        }
        
		return true;

	}
	
	public void OpenLastActiveWindow(){
		
		if(UIGeneralManager.shared() == null)
			return;

		GameMenuDataModel lastMenuChoisse = MiscGameDataManager.shared().GetCurrentMenuWindow();

		// Only a saved potion-making window is reopened, and other saved windows are ignored.
		if(lastMenuChoisse.menuWindow == UIMenuWindowType.PotionMaking){

			UIGeneralManager.shared().ShowPotionMakerWindow(true, lastMenuChoisse.potionMaker);
		}
	}

	public GameObject Spawn(GameObject prefab, Vector3 position, Vector3 eulerRot)
	{
		return Instantiate(prefab, position, Quaternion.Euler(eulerRot)) as GameObject;
	}
	
	// Call by Button
	public void LoadLevelButton(string scene)
	{
		LoadLevel(scene);
	}

	public bool LoadLevel(string scene)
	{
        // The location is saved first so it can be restored later. The method returns false when
        // no LevelController exists, and otherwise returns the LevelController's result.
        SaveCurrentLocation();

        if (CharacterGamepadController.shared() != null)
            CharacterGamepadController.shared().isAccessible = false;

        if (InputManager.shared() != null)
            InputManager.shared().disableTouch();

        if (LevelController.shared() != null) {
            return LevelController.shared().LoadLevel(scene, false);
        }

        return false;
    }

	public void SaveCurrentLocation(){ 

        // Clearing the checkpoint makes the next spawn fall back to the saved transform recorded
        // here.
        GameManager.shared().SetSpawnPosition(CheckPointListType.none);
        
        // The position is stored under the active scene's name. Nothing is stored if no player was
        // spawned.
        if (RoubObject != null)
            MiscGameDataManager.shared().SetPlayerTransform(
                UnityEngine.SceneManagement.SceneManager.GetActiveScene().name,
                RoubObject.transform.position,
                RoubObject.transform.eulerAngles);

    }

	// Background Music
    public void PlayBGM()
    {
        // Music is skipped when no AudioController exists.
        if (AudioController.shared() != null)
            AudioController.shared().PlayImmediately(backgroundMusic);
    }

}
