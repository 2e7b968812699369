/*
 * A scene singleton that holds inspector-assigned prefab references. Other code reads them through
 * shared(); for example, MonsterSpawnTrigger instantiates prefabMonsterBase. No logic runs here,
 * so any field left unassigned stays null.
 */
using UnityEngine;
using Alriria.Core;
using UnityEngine.UI;

public class PrefabLibrary : SingletonMonoBehaviour<PrefabLibrary> {

	#region Common
	public GameObject								prefabPopupText;
	public GameObject								prefabPetticleBonding;
    /// <summary>
    /// Must have a MobsController, because the spawner calls createMobs on each instance.
    /// </summary>
    public GameObject                               prefabMonsterBase;
	public GameObject								prefabEmptyImageUI;
	#endregion Common
	#region Battle System prefab
	public GameObject                               prefabResultPanel;
	public GameObject                               prefabBattlePetticleObject;
	public GameObject                               prefabBattleHUD;
    public GameObject                               prefabBattlePointer;
	public GameObject                               prefabBattleActionMenu;
    public GameObject                               prefabBattleRewardBox;
    public GameObject                               battleObjectInfoPrefab;
	#endregion Battle System prefab
	#region Quest System prefab
    public GameObject                               prefabQuestAccepted;
    public GameObject                               prefabLevelUp;
    public GameObject                               prefabSavePopup;
	#endregion Quest System prefab
	public GameObject								prefabPopupNotification;
	public GameObject								prefabConfirmationDialogBox;
}
