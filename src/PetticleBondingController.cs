/*
 * Sits on a bonding model created by PetticleBondingManager. That manager assigns the data asset
 * and VFX container and subscribes to both events. TriggerAnimationDone and PlayVFX raise the
 * events. The VFX methods create effect instances under the shared container.
 */
using UnityEngine;



public class PetticleBondingController : MonoBehaviour {

    #region Instance Variable

    private SOPetticleRif petticle;
    public SOPetticleRif Petticle {
        get {
            return petticle;
        }
        set {
            petticle = value;
        }
    }

    private GameObject vfxcontainer;
    public GameObject VFXContainer {
        get {
            return vfxcontainer;
        }
        set {
            vfxcontainer = value;
        }
    }

    #endregion Instance Variable

    #region Delegates
    /// <summary>
    /// Both events use this signature and pass this controller as sender.
    /// </summary>
    public delegate void PetticleBondingDoneDelegate(PetticleBondingController sender);
    public event PetticleBondingDoneDelegate onPetticleBondingDone;

    public void TriggerAnimationDone() {
        if (onPetticleBondingDone != null) {
			onPetticleBondingDone( this );
        }
    }

    public event PetticleBondingDoneDelegate onPetticleSpawnTrigger;
    #endregion Delegates

    #region Misc
    GameObject petticleVFXObject;
    GameObject iobonVFXObject;
    /// <summary>
    /// Raises the spawn event first. It then creates the asset's bonding VFX under the container
    /// with worldPositionStays false, so the prefab's local pose becomes relative to the container.
    /// </summary>
    public void PlayVFX() {
        if (onPetticleSpawnTrigger != null) {
            onPetticleSpawnTrigger( this );
        }

        petticleVFXObject = GameObject.Instantiate(petticle.objectVFXBondingModel);
        petticleVFXObject.GetComponent<Transform>().SetParent(VFXContainer.GetComponent<Transform>(), false);

    }


    /// <summary>
    /// A null effect is ignored. Otherwise it is placed under the container in the same way as
    /// PlayVFX.
    /// </summary>
    public void PlayIobonVFX( GameObject iobonVFX ) {
        if( iobonVFX == null ) {
            return;
        }

        iobonVFXObject = GameObject.Instantiate(iobonVFX);
        iobonVFXObject.GetComponent<Transform>().SetParent(VFXContainer.GetComponent<Transform>(), false);
    }
    #endregion Misc




}
