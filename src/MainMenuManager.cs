/*
 * Runs the main menu. On start it loads stored data, hooks the level loader's load-started event,
 * plays the menu music and sets which buttons show. If a session token exists, it asks the server
 * for save slots; if not, it opens the login panel. PLAY fetches the slots again and either
 * continues or starts a new game. Each entry path records a ButtonStateType so that OnLoadStarted
 * can do the matching work when the scene load begins. The settings popup maps a 0–100 slider onto
 * GameAudioVolume. The Android back action either closes that popup or opens a quit confirmation.
 */
using UnityEngine;
using Alriria.Core;
using Alriria.Core.Data;
using UnityEngine.UI;
using SmartLocalization;
using TMPro;
using UnityEngine.EventSystems;

public class MainMenuManager : AndroidBackHandler {

    /// <summary>
    /// Records which menu action began the scene change, so that OnLoadStarted can choose between
    /// the opening movie, loading saved data or nothing.
    /// </summary>
    private enum ButtonStateType {
        New_Game,
        Load_Game,
        Credit,
    }

    #region Inspector public variable

	public AudioClip bgmusic;

	public GameObject startButton;
	public GameObject continueButton;
	public GameObject settingButton;
	public GameObject creditButton;

    // Transition
    private bool isTransitioning            = false;

    private ButtonStateType buttonState     = ButtonStateType.New_Game;

    /// <summary>
    /// True while a quit confirmation dialog exists, so repeated back presses do not open a second
    /// one; both dialog callbacks clear it.
    /// </summary>
    private bool isDialogActive             = false;

    public Slider bgmVolSlider;
    public TextMeshProUGUI textBGMVol;

	public GameObject buttonPanelGameObject;
	public GameObject loginWindowPanelGameObject;
    public GameObject canvas;
	public GameObject settingPopupWindowGO;
    public GameObject resetPopupWindowGO;
    public GameObject prefabConfirmationDialog;

    #endregion
    #region Native func


	/// <summary>
	/// Resets the flags, then subscribes to the load event (OnDestroy removes it). On console it
	/// selects the start button so a gamepad can navigate. It also stops the screen from sleeping,
	/// and runs CheckGameState before enabling the start button.
	/// </summary>
	private void Start () {
        isDialogActive                  = false;
        isTransitioning                 = false;
        
        buttonState                     = ButtonStateType.New_Game;

        LevelController.shared ().onLoadStarted += OnLoadStarted;
        AudioController.shared ().Play (bgmusic);

		if (InputManager.shared ().isOnConsole) {
			EventSystem.current.SetSelectedGameObject (startButton);
		}

        Screen.sleepTimeout             = SleepTimeout.NeverSleep;

		CheckGameState ();

		startButton.GetComponent<Button>().interactable = true;

    }

	/// <summary>
	/// Awake runs before Start, so the stored volume is already on the listener when Start plays
	/// the menu music.
	/// </summary>
	void Awake(){
		AudioListener.volume = GameManager.shared().GameAudioVolume;
	}

    #endregion cycles






    #region Preset state of game

	/// <summary>
	/// The continue button starts hidden. With a token, the HTTP client gets it and the online
	/// check decides visibility. Without a token, only the login panel opens and the button panel
	/// stays as it is.
	/// </summary>
	public void CheckGameState(){

        // Load the data
                DataManager.defaultManager.load();

		continueButton.SetActive(false);
		if( GameSessionManager.shared().hasToken() ){
			HttpClient.shared().setToken( GameSessionManager.shared().masterToken );
			checkOnlineSavedGame();
        }else{
			loginWindowPanelGameObject.SetActive(true);
        }
	}


	/// <summary>
	/// Shows continue only when GameSessionManager reports a local save, then reveals the button
	/// panel.
	/// </summary>
	public void checkLocalSavedGame(){

		continueButton.SetActive(GameSessionManager.shared().hasSavedGame());
        buttonPanelGameObject.SetActive(true);
	}

	/// <summary>
	/// The button panel is hidden while the request runs, and the third callback given to GetSlots
	/// shows it again. If the server returns one or more slots, each slot's JSON is stored under
	/// its slot, the result of loadOnSlot is imported into the database, and continue is shown. An
	/// empty list or the second callback falls back to the local save check.
	/// </summary>
	public void checkOnlineSavedGame(){

        buttonPanelGameObject.SetActive(false);

        var client = new GameSlotApiClient();
		client.GetSlots(
            (GameSlotsJsonResponse response) => {
                
                if ( response.data.Length > 0 ) {
                    foreach ( SlotJsonResponse slotResponse in response.data)
                    {
                        var theSlot = slotResponse.slot;
                        GameSessionManager.shared().saveOnSlot(slotResponse.json_data, theSlot);
                    }
                    GameSessionManager.shared().loadOnSlot().ImportToDatabase();
                    continueButton.SetActive(true);
                } else {
					continueButton.SetActive( GameSessionManager.shared().hasSavedGame());
                }
                
            }, 
            () => {
				continueButton.SetActive(GameSessionManager.shared().hasSavedGame());
            },
            () => {
                buttonPanelGameObject.SetActive(true);
            }
        );





	}

    #endregion Preset state

    
    #region Button functions

    /// <summary>
    /// Sends the same slot request as the online check. Any returned slot is stored and imported,
    /// then the game continues. An empty list or the second callback starts a new game. The third
    /// callback starts the heartbeat.
    /// </summary>
    public void PLAY(){

		var client = new GameSlotApiClient();
		client.GetSlots(
			(GameSlotsJsonResponse response) => {

				if ( response.data.Length > 0 ) {
					foreach ( SlotJsonResponse slotResponse in response.data)
					{
						var theSlot = slotResponse.slot;
                        GameSessionManager.shared().saveOnSlot(slotResponse.json_data, theSlot);
					}
                    GameSessionManager.shared().loadOnSlot().ImportToDatabase();
                    Debug.Log("CONTINUE");
                    CONTINUEGAME();
				} else {
                    Debug.Log("START");
					STARTGAME();
				}
                
			},
			() => {
				Debug.Log("START");
				STARTGAME();
			},
            () => {
                HeartbeatUpdater.shared().start();
            }
		);

    }

    /// <summary>
    /// buttonState is set to New_Game before the portal starts the load, so OnLoadStarted plays the
    /// opening movie. Game data is reset, the portal is called with false, and free items are
    /// granted.
    /// </summary>
    public void STARTGAME() {

        isTransitioning                 = true;
        buttonState                     = ButtonStateType.New_Game;

        GameHelper.ResetData();

        GetComponent<PortalTrigger>().Portal(false);

		GetComponent<FreeItemTrigger>().AddItems();

        HeartbeatUpdater.shared().start();

	}

    /// <summary>
    /// Sets Load_Game so that OnLoadStarted calls GameHelper.LoadData. It then portals to the scene
    /// stored in the saved player transform.
    /// </summary>
    public void CONTINUEGAME() {

        isTransitioning                 = true;
        buttonState                     = ButtonStateType.Load_Game;

        GetComponent<PortalTrigger>().SimplePortal(MiscGameDataManager.shared().GetPlayerTransform().scene);

        HeartbeatUpdater.shared().start();
	}

    /// <summary>
    /// The popup must be active before its child UIPopupHandler is looked up. The subscription
    /// saves utility data when the popup is destroyed.
    /// </summary>
    public void SETTINGS()  {
        ShowSettingsPopup();
        settingPopupWindowGO.GetComponentInChildren<UIPopupHandler>().OnPopupDestroyed += HandleOnPopupDestroyed;
    }

	void HandleOnPopupDestroyed (GameObject sender)
	{

        // The handler unsubscribes itself first, so only the one added by the next SETTINGS call
        // stays attached.
        settingPopupWindowGO.GetComponentInChildren<UIPopupHandler>().OnPopupDestroyed -= HandleOnPopupDestroyed;

        GameManager.shared().SaveUtilitiesData();
	}

		

    /// <summary>
    /// Converts the stored 0–1 volume to the slider's 0–100 scale. For example, 0.35 becomes 35 on
    /// both the slider and the label.
    /// </summary>
    public void ShowSettingsPopup() 
    {
        settingPopupWindowGO.SetActive(true);
        bgmVolSlider.value = GameManager.shared().GameAudioVolume * 100;
        textBGMVol.text = "" + bgmVolSlider.value;
    }

    /// <summary>
    /// The label shows the truncated integer, while the volume keeps the fraction. A slider at 47.6
    /// shows "47" and sets the volume to 0.476.
    /// </summary>
    public void OnChangeBGMVol(Slider bgmSlider) 
    {
        int val = (int)bgmSlider.value;
        textBGMVol.text = "" + val;
        GameManager.shared().GameAudioVolume = bgmSlider.value/100;
        AudioListener.volume = GameManager.shared().GameAudioVolume;
    }

    /// <summary>
    /// Steps the slider by a signed amount; Unity clamps the slider to its own range. From 35, a
    /// change of +10 gives 45 and a volume of 0.45.
    /// </summary>
    public void ChangeBGMVolBy(int change) 
    {
        bgmVolSlider.value += change;
        GameManager.shared().GameAudioVolume = bgmVolSlider.value/100;
        AudioListener.volume = GameManager.shared().GameAudioVolume;
    }

    public void ViewTermsAndConditions() 
    {
        Debug.Log("View Terms and Conditions.");
    }

    /// <summary>
    /// Ignored once any transition has started. Otherwise it sets the "VisitCredit" flag and loads
    /// the credits scene with buttonState Credit.
    /// </summary>
    public void CREDITS() {

        if( isTransitioning ){
            return;
        }

        isTransitioning                 = true;
        buttonState                     = ButtonStateType.Credit;

        DataManager.defaultManager.setBool("VisitCredit", true);

        LevelController.shared().LoadLevel("Scene.Credits");
    }


    #endregion Button functions

    #region LevelController delegates

    /// <summary>
    /// Raised by LevelController when a load begins. New_Game mutes the AudioController if one
    /// exists, plays the full-screen opening movie on black, then asks for a fade back to full
    /// volume. Load_Game loads saved data. Credit does nothing.
    /// </summary>
    void OnLoadStarted( LevelController sender ){

        switch( buttonState ){
            case ButtonStateType.New_Game:

                if( SingletonMonoBehaviour<AudioController>.shared() ){
                    SingletonMonoBehaviour<AudioController>.shared().SetVolume(0);
                }

                Handheld.PlayFullScreenMovie ("cinematic.1.mp4", Color.black, FullScreenMovieControlMode.Hidden);

                if( SingletonMonoBehaviour<AudioController>.shared() ){
                    SingletonMonoBehaviour<AudioController>.shared().FadeVolumeTo(1);
                }

            break;
        case ButtonStateType.Load_Game:

			GameHelper.LoadData();

            break;
        case ButtonStateType.Credit:
            
            break;
        }
    }

    /// <summary>
    /// Removes the load subscription only while a LevelController instance still exists.
    /// </summary>
    public void OnDestroy(){

        if( (SingletonMonoBehaviour<LevelController>.shared() != null) ){
            SingletonMonoBehaviour<LevelController>.shared().onLoadStarted -= OnLoadStarted;
        }
    }

    #endregion LevelController delegates



    #region On-Screen button override


	/// <summary>
	/// An open settings popup is closed by calling its click handler with null event data.
	/// Otherwise, if no dialog is open, a quit confirmation is created under the canvas at half
	/// scale and centred, given localized title and message texts, and wired to the confirm and
	/// cancel handlers below.
	/// </summary>
	public override void BackActionOnAndroid (){
        base.BackActionOnAndroid();
		if (settingPopupWindowGO.activeSelf) {
			settingPopupWindowGO.GetComponentInChildren<UIPopupHandler>().OnPointerClick(null);
		} else if (!isDialogActive) {
				GameObject confirmationDialogBox = (GameObject)Instantiate(prefabConfirmationDialog);
				confirmationDialogBox.transform.SetParent(canvas.transform);
				confirmationDialogBox.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
				confirmationDialogBox.transform.localPosition = Vector3.zero;
				ConfirmationDialogController dialog = confirmationDialogBox.GetComponent<ConfirmationDialogController> ();
                dialog.SetConfirmationText(LanguageManager.Instance.GetTextValue("Popup.Confirmation.Quit.Title"), 
                                           LanguageManager.Instance.GetTextValue("Popup.Confirmation.Quit.Message"));
				dialog.ConfirmationDialog_OnConfirm += ConfirmationDialog_OnConfirm;
				dialog.ConfirmationDialog_OnCancel += ConfirmationDialog_OnCancel;
				isDialogActive = true;

        }
	}

    /// <summary>
    /// Destroys the dialog and clears the flag before quitting the application.
    /// </summary>
    public void ConfirmationDialog_OnConfirm(GameObject sender){
        Destroy(sender);
        isDialogActive = false;
		Application.Quit();
	}

	public void ConfirmationDialog_OnCancel(GameObject sender){
		Destroy(sender);
		isDialogActive = false;

	}


    /// <summary>
    /// Quits at once, with no confirmation dialog.
    /// </summary>
    public void QUITGAME() {

		Application.Quit();
	}

    #endregion On-Screen button override



}
