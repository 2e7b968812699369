/*
 * Turns keyboard and controller buttons into game actions each frame, from a single instance that
 * persists across scenes. Update runs Submit handling first, even during a tutorial; while a
 * tutorial is active the cancel, battle, menu and movement handlers are skipped for that frame.
 * Each handler reads the state of other singletons (dialog, story, tutorial, UI windows, battle
 * and the player's MoonBeingController) through properties that return false or null when that
 * singleton is absent. Setting isEnable to false stops all of it.
 */
using UnityEngine;
using Alriria.Core;

public class KeyboardController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; shared() returns null until then.
    /// </summary>
    public static KeyboardController _instance = null;
	public bool isEnable = true;

	public static KeyboardController shared () 
	{

		return _instance;
	}


	private void Awake()
    {
        // Any later instance destroys its own GameObject and returns before registering, so the
        // first one stays as the instance.
        if (_instance)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);
    }
    
    
    private bool isInConversation
    {
        get
        {
            if (DialogViewController.shared() != null)
            {
                return DialogViewController.shared().isInConversation;    
            }

            return false;
        }
    }
    
    private bool isInCutscene
    {
        get
        {
            if (StoryManager.shared() == null)
                return false;
            return StoryManager.shared().isPlaying;
        }
    }
    
    private bool isInTutorial
    {
        get
        {
            if (TutorialController.shared() == null)
                return false;
            return TutorialController.shared().isOnTutorial;
        }
    }
    
    private bool hasActiveWindow
    {
        get
        {
            if (UIGeneralManager.shared() == null)
                return false;
            // Also true when a loaded window exists, so this includes anyLoadedWindowExist.
            return UIGeneralManager.shared().HasActiveWindow || UIGeneralManager.shared().AnyLoadedWindowExist;
        }
    }
    
    private bool anyLoadedWindowExist
    {
        get
        {
            if (UIGeneralManager.shared() == null)
                return false;
            return UIGeneralManager.shared().AnyLoadedWindowExist;   
        }
    }
    
    private bool isInBattle
    {
        get
        {
            if (this.Roub == null)
                return false;
            return this.Roub.isOnBattle;
        }
    }
    
    /// <summary>
    /// Fetched with GetComponent on every access; null when SceneController or its player object is
    /// missing.
    /// </summary>
    private MoonBeingController Roub
    {
        get
        {
            if (SceneController.shared() != null && SceneController.shared().RoubPlayerObject != null)
            {
                return SceneController.shared().RoubPlayerObject.GetComponent<MoonBeingController>();
            }

            return null;
        }
    }
    
    private void Update()
    {
	    if (!isEnable)
		    return;
	    
        ActionInput();
        if (isInTutorial)
            return;
        CancelInput();
        BattleInput();
        MenuInput();
        MovementInput();
    }
    
    private void ActionInput()
    {
        if(!Input.GetButtonDown("Submit"))
            return;
        // Outside a conversation, Submit makes the player talk unless a window is open, a battle
        // is on or a tutorial runs; inside a conversation it advances the dialog through
        // DialogViewHandler's next button.
        if(!isInConversation)
        {
            if(hasActiveWindow || isInBattle || isInTutorial)
                return;
            if (this.Roub != null)
            {
                hideTooltip();
                this.Roub.Talk();   
            }
        }
        else if(isInConversation)
        {
            if(DialogViewController.shared() != null)
            {
                hideTooltip();
                DialogViewController.shared().DialogGameObject.GetComponent<DialogViewHandler>().NextButtonOnClick();
            }
        }
    }
    
    private void CancelInput()
    {
        if(!Input.GetButtonDown("Cancel"))
            return;
        
        if(isInTutorial)
            return;                
        // A loaded window blocks Cancel entirely, so past this check hasActiveWindow depends only
        // on HasActiveWindow.
        if(anyLoadedWindowExist)
            return;

        if (hasActiveWindow)
        {
            hideTooltip();
            UIGeneralManager.shared().CloseActiveWindow();    
        }
    }
    
    private void MovementInput()
    {
        if(this.Roub == null)
            return; 
        
        // Movement is allowed only once the Tutorial_Move state is met, or when no
        // EventStateController exists.
        if(!isAccessibleToState(TutorialType.Tutorial_Move))
            return;
        
        if(isInCutscene)
            return;
        if(isInConversation)
            return;
        if(hasActiveWindow)
            return;
        
        // Raw axes have no smoothing; holding right and up gives (1, 1), which is passed to Move
        // as is.
        var inputVector = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        if(inputVector.Equals(Vector2.zero))
            return;
        
        this.Roub.Move(inputVector);
    }
    
    private void MenuInput()
    {
        if(UIGeneralManager.shared() == null)
            return;
        
        if(isInCutscene)
            return;
        if(this.Roub != null && this.Roub.isOnBattle)
            return;
        
        if(isInConversation)
            return;
        
        // Each button is checked separately, but a failed tutorial check returns from the whole
        // method, so menu buttons checked later in the same frame are ignored.
        if (Input.GetButtonDown("MenuQuest"))
        {
            if(!isAccessibleToState(TutorialType.Tutorial_Quest_Button))
                return;
            hideTooltip();
            UIGeneralManager.shared().TriggerWindow(UIMenuWindowType.Quest);
        }
        if (Input.GetButtonDown("MenuPetticle"))
        {
            if(!isAccessibleToState(TutorialType.Tutorial_PetticleFormation))
                return;
            hideTooltip();
            UIGeneralManager.shared ().TriggerWindow (UIMenuWindowType.PetticleSelection);
        }
        if (Input.GetButtonDown("MenuChempendium")){
	        // Gated by the same tutorial state as the Profile button below.
	        if(!isAccessibleToState(TutorialType.Tutorial_Profile_Button))
                return;
	        hideTooltip();
	        UIGeneralManager.shared().TriggerWindow(UIMenuWindowType.Chempendium);
        }
        if (Input.GetButtonDown("MenuProfile")){
            if(!isAccessibleToState(TutorialType.Tutorial_Profile_Button))
                return;
            hideTooltip();
            UIGeneralManager.shared().TriggerWindow(UIMenuWindowType.AchievementProfile);
        }        
        if (Input.GetButtonDown("MenuInventory"))
        {
            if(!isAccessibleToState(TutorialType.Tutorial_Inventory_Button))
                return;
            hideTooltip();
            UIGeneralManager.shared().TriggerWindow(UIMenuWindowType.Inventory);
        }
        if (Input.GetButtonDown("MenuMap"))
        {
            if(!isAccessibleToState(TutorialType.Tutorial_Minimap_Button))
                return;
            hideTooltip();
            UIGeneralManager.shared().TriggerWindow(UIMenuWindowType.Minimap);
        }
        
    }
    
    private void BattleInput()
    {
        // Skipped only when the player exists and is not in battle; with no player object, pot
        // input still reaches BattleManager.
        if(this.Roub != null && !this.Roub.isOnBattle)
            return;
        
        if(BattleManager.shared() == null)
            return;
        
        // The else-if chain uses only the first pot pressed in a frame; BattlePot1 to BattlePot4
        // map to item indices 0 to 3.
        if (Input.GetButtonDown("BattlePot1"))
        {
            hideTooltip();
            BattleManager.shared().UseItem(0);
        } 
        else if (Input.GetButtonDown("BattlePot2"))
        {
            hideTooltip();
            BattleManager.shared().UseItem(1);
        }
        else if (Input.GetButtonDown("BattlePot3"))
        {
            hideTooltip();
            BattleManager.shared().UseItem(2);
        }
        else if (Input.GetButtonDown("BattlePot4"))
        {
            hideTooltip();
            BattleManager.shared().UseItem(3);
        }
    }

    /// <summary>
    /// Called before each triggered action so a shown tooltip does not stay over the result.
    /// </summary>
    public void hideTooltip(){
	    if(ToolTipObjectHandler.shared () != null)
		    ToolTipObjectHandler.shared ().hide ();
    }

    /// <summary>
    /// Returns true when no EventStateController exists; otherwise reports whether the tutorial
    /// state of this type, with its flag set to true, is met.
    /// </summary>
    private bool isAccessibleToState(TutorialType type)
    {
	    if (EventStateController.shared() != null)
	    {
            TutorialState state = new TutorialState(type, true);
		    if (EventStateController.shared().IsTutorialStateMeet(state))
		    {
			    return true;	
		    }
		    else
			    return false;
		    
	    }
	    return true;
    }
}
