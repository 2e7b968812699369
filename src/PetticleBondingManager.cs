/*
 * Runs the bonding scene. On start it hides the cursor and reads the bonding ID from GameManager.
 * It then loads the matching asset, spawns its model and wires that model's controller to the VFX
 * container and its events. When the controller reports the bonding is done, it shows the
 * localized name and formula sprite, waits two seconds, raises its own event and unloads the
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using SmartLocalization;
using Alriria.Core;

/// <summary>
/// The singleton for the bonding scene, with one instance reached through shared().
/// </summary>
public class PetticleBondingManager : SingletonMonoBehaviour<PetticleBondingManager> {
    
    #region Delegates

    public delegate void PetticleBondingManagerDelegate(GameObject sender, SOPetticleRif petticleBonded);

    /// <summary>
    /// This is a C# event field, not Unity's destroy message. It is raised with this object and the
    /// bonded asset just before the scene unloads.
    /// </summary>
    public event PetticleBondingManagerDelegate OnDestroy;

	#endregion Delegates


    #region Inspector Public Variable

    public GameObject petticleContainer;
    public GameObject petticleVFXContainer;

    public SOPetticleRif soPetticle;

    public Text petticleText;
    public Image petticleMolecule;

    public AudioClip bondingBGM;

    #endregion Inspector Public Variable

    #region Variables
    string petticleID;
    private PetticleItem petticle;
    GameObject petticleObject;
	GameObject petticleVFXObject;
    #endregion Variables

    #region Native function

    private void Start () {
		Cursor.visible = false;

        petticleID = GameManager.shared().GetBondingPetticleID();

        LoadPetticle( petticleID );


        // spatialBlend 0 plays the bonding music as 2D sound, whatever the listener's position.
        AudioSource audioSource = GetComponent<AudioSource>();
        if(audioSource != null){
            audioSource.clip = bondingBGM;
            audioSource.spatialBlend = 0;
            audioSource.Play();
        }
	}

    private void LoadPetticle( string petID ) {

        soPetticle = PetticleItem.LoadSOPetticleRif( petID );

        // The model prefab must carry a PetticleBondingController. The asset and handlers are set
        // before the first frame of that controller.
        petticleObject = GameObject.Instantiate(soPetticle.objectBondingModel);
        petticleObject.GetComponent<Transform>().SetParent(petticleContainer.GetComponent<Transform>(), false);
        petticleObject.GetComponent<PetticleBondingController>().Petticle = soPetticle;
        petticleObject.GetComponent<PetticleBondingController>().onPetticleBondingDone += OnPetticleBondingDone;
        petticleObject.GetComponent<PetticleBondingController>().onPetticleSpawnTrigger += HandleonPetticleSpawnTrigger;
        petticleObject.GetComponent<PetticleBondingController>().VFXContainer = petticleVFXContainer;

    }

    void HandleonPetticleSpawnTrigger(PetticleBondingController sender) {

    }


    /// <summary>
    /// The text key is the asset's objectID. Setting "isOpen" on both animators reveals the name
    /// and the molecule image together.
    /// </summary>
    private void OnPetticleBondingDone( PetticleBondingController sender ) {

        petticleText.text = LanguageManager.Instance.GetTextValue( sender.Petticle.objectID );
        petticleText.GetComponent<Animator>().SetBool( "isOpen", true );
        petticleMolecule.sprite = sender.Petticle.GetMolecularFormulaSprite();
        petticleMolecule.GetComponent<Animator>().SetBool( "isOpen", true );

		StartCoroutine( OnBondingDone() );
    }

    /// <summary>
    /// The two-second wait leaves the name and formula on screen before listeners get the bonded
    /// asset. The cursor comes back and the scene is unloaded after that.
    /// </summary>
    IEnumerator OnBondingDone() {
        yield return new WaitForSeconds(2.0f);

		if (OnDestroy != null) {
			OnDestroy (gameObject, soPetticle);
		}
		
		Cursor.visible = true;
		SceneManager.UnloadScene ("Scene.PetticleBonding");
    }
    #endregion Native function
}
