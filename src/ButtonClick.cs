/*
 * Public handlers that call the game's shared singletons directly and keep no state between calls,
 * apart from the serialized fields set in the inspector. They cover quest updates, potion slot
 * edits, experience, shop windows, party and petticle changes, and bulk grants of every item,
 * petticle and quest asset under fixed Resources paths. They also cover a full reset of saved data
 * and controllers, movie playback with music ducking, and a scene load that keeps this object
 * alive.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

using Alriria.Core;
using Alriria.Core.Controller;
using Alriria.Core.Data;
using Analytics;


/// <summary>
/// Button click.
/// NOTE : testing purpose
/// </summary>

public class ButtonClick : MonoBehaviour {

	#region	Public Member Variables
	public SOShopItems CampungkuShop;
	public SOPettaker Pettaker;
	public SOPotionMaker potionMaker;
	public List<SOBattleDetail> battles;
	#endregion


	#region Public Methods
	public static int i =0;
	
	/// <summary>
	/// Reports one Win for each battle in the inspector list as soon as the object starts, so
	/// simply placing this component moves those quests forward.
	/// </summary>
	public void Start(){

		foreach (SOBattleDetail battle in battles) {
			Singleton<QuestController>.shared().UpdateQuest(MissionType.Win, battle, 1);
		}

	}

	public void PlayMovie(String name)
	{
		// mute BGM before playing movie
		if(SingletonMonoBehaviour<AudioController>.shared())
		{
			// set the value
			SingletonMonoBehaviour<AudioController>.shared().SetVolume(0.0f);
		}
			
		// The .mp4 extension is added here, so callers pass the bare name, and input cancels the
		// movie.
		Handheld.PlayFullScreenMovie(name+".mp4",Color.black,FullScreenMovieControlMode.CancelOnInput);
		
		// fade BGM back to normal
		if(SingletonMonoBehaviour<AudioController>.shared())
		{
			// set the value
			SingletonMonoBehaviour<AudioController>.shared().FadeVolumeTo(1.0f);
		}
	}
		
	/// <summary>
	/// Logs the source's positions in several spaces, then clones it at its world position. The
	/// clone is reparented under this object with worldPositionStays true, so it stays where the
	/// original appears on screen.
	/// </summary>
	public void CopyMe(GameObject copyObject){

        Debug.Log(copyObject.GetComponent<RectTransform>().position);
        Debug.Log(copyObject.GetComponent<RectTransform>().localPosition);
        Debug.Log(copyObject.GetComponent<RectTransform>().anchoredPosition);
        Debug.Log(copyObject.GetComponent<Transform>().position);
        Debug.Log(copyObject.GetComponent<Transform>().localPosition);

        GameObject bba = MonoBehaviour.Instantiate(copyObject, copyObject.GetComponent<RectTransform>().position,
                                                   Quaternion.identity) as GameObject;
		bba.GetComponent<RectTransform>().SetParent(this.gameObject.GetComponent<RectTransform>(), true);
	}

	public void Potions_RefillPotion() {
		Singleton<PartyManager>.shared().GetRoubStatistic().RefillPotions();
	}

	public void Potions_ConsumePotion() {
		// Integer Random.Range excludes its upper bound, so this picks a slot from 0 to 4.
		int aa = UnityEngine.Random.Range(0,5);
		Singleton<PartyManager>.shared().GetRoubStatistic().UsePotionSlotAtIndex(aa);
	}

	/// <summary>
	/// Fills slots 0 to 4 with randomly drawn inventory potions, and the same potion may land in
	/// several slots. With no potions it only logs.
	/// </summary>
	public void Potions_EquipAllPot() {
		List<InventoryItem> avaliblePotions = Singleton<InventoryController>.shared().PotionItem;
		if (avaliblePotions.Count > 0) {
			for (int i = 0; i<5; i++) {
				int index = UnityEngine.Random.Range(0,avaliblePotions.Count-1);
				Singleton<PartyManager>.shared().GetRoubStatistic().SetPotionAtIndex(i,avaliblePotions[index]);
			}
		}else {
			Debug.Log("There no Item In Inventory");
		}
	}

	public void Potions_RemoveAllPot() {
		Singleton<PartyManager>.shared().GetRoubStatistic().RemoveAllPotionSlot();
	}

	public void Potions_AddAnyPotAtAnySlot() {
		List<InventoryItem> avaliblePotions = Singleton<InventoryController>.shared().PotionItem;
		if (avaliblePotions.Count > 0) {
			int index = UnityEngine.Random.Range(0,avaliblePotions.Count-1);
			// The slot is drawn from 0 to 4, as in Potions_ConsumePotion.
			int i = UnityEngine.Random.Range(0,5);
			Singleton<PartyManager>.shared().GetRoubStatistic().SetPotionAtIndex(i,avaliblePotions[index]);
		}else {
			Debug.Log("There no Item In Inventory");
		}
	}

	public void Potions_RemovePotAtAnySlot() {
		int i = UnityEngine.Random.Range(0,5);
		Singleton<PartyManager>.shared().GetRoubStatistic().RemovePotionAtIndex(i);
	}

	public void Party_AddExp(int exp) {
		Singleton<PartyManager>.shared().AddExperience(exp);
	}

	/// <summary>
	/// Makes the same AddExperience call as Party_AddExp.
	/// </summary>
	public void Party_LevelUp(int exp) {
		Singleton<PartyManager>.shared().AddExperience(exp);
	}

	
	public void playClip(AudioClip Clip)
	{
		SingletonMonoBehaviour<AudioController>.shared().Play(Clip);
	}
	
	public void Awake()
	{
	}
	
	public void PetShop()
	{
		SingletonMonoBehaviour<PetticleBondingBoxHandler>.shared().SetPetticleList(this.Pettaker);
	}

	public void PotionShop() {
		SingletonMonoBehaviour<PotionMakerBoxHandler>.shared().SetPotionMaker(potionMaker);
	}
	

	public void BuyShop(){
		// Buy mode lists the inspector-assigned shop asset's items, while SellShop below lists the
		// inventory's sellable items instead.
		SingletonMonoBehaviour<ShopBoxHandler>.shared().InitShop(CampungkuShop.itemList, ShopType.Buy);
	}

	public void SellShop(){
		SingletonMonoBehaviour<ShopBoxHandler>.shared().InitShop(Singleton<InventoryController>.shared().SellableItems,ShopType.Sell);
	}

	/// <summary>
	/// Saved data is reset and written first. Each controller's in-memory state is then reset, in
	/// this order.
	/// </summary>
	public void Reset(){
		DataManager.defaultManager.reset();
		DataManager.defaultManager.save();
		Singleton<QuestController>.shared().Reset();
		Singleton<InventoryController>.shared().Reset();
		Singleton<CurrencyController>.shared().Reset();
		Singleton<PartyManager>.shared().Reset();
		Singleton<PetticleManager>.shared().Reset();
		Singleton<EventStateController>.shared().Reset();
	}

	public void AddToParty(SOCreature member){
		Singleton<PartyManager>.shared().AddMemberToParty(member);
	}

	public void NextConversation(){
		Debug.Log("haha");
	}

    public void SwapPetticle(int idx)
    {
        int count = Singleton<PetticleManager>.shared().GetPetticles().Count;
        // The partner index is drawn from 5 up to count minus one, because the integer upper bound
        // is exclusive.
        int anotherIdx = UnityEngine.Random.Range(5, count);
        Debug.Log(idx + " -> " + anotherIdx);
        PetticleItem item1 = Singleton<PetticleManager>.shared().GetPetticles()[idx];
        PetticleItem item2 = Singleton<PetticleManager>.shared().GetPetticles()[anotherIdx];
        Singleton<PetticleManager>.shared().SwapPetticle(item1, item2);
    }

    public void UnequipAllPetticle()
    {
        // The inclusive bound makes six calls, for indices 0 through 5.
        for (int i = 0; i <= 5; ++i)
        {
            Singleton<PetticleManager>.shared().UnequipPetticle(i);
        }
    }

	public void GetAllPetticle()
	{
		// Adds one of every petticle asset found under this Resources path.
		SOPetticle[] petticleList = Resources.LoadAll<SOPetticle>("GameAsset/PetticleList");
		for (int i = 0; i < petticleList.Length; ++i) 
		{
			Singleton<PetticleManager>.shared().AddNewPetticle(petticleList[i], false); 
		}
	}
	
	public void GetAllItems() 
	{
		// Adds 100 of every item asset found under this Resources path, then a fixed currency
		// grant.
		SOItem[] itemList = Resources.LoadAll<SOItem>("GameAsset/ItemList");
		for (int i = 0; i < itemList.Length; ++i) 
		{
			Singleton<InventoryController>.shared().AddItem(itemList[i],100, false); 
		}
		Singleton<CurrencyController>.shared().AddMoney(10000, 1000, 100);
	}
	
	public void GetAllQuest()
	{
		SOQuest[] questList = Resources.LoadAll<SOQuest>("GameAsset/QuestList");
		for (int i = 0; i < questList.Length; ++i) 
		{
			Singleton<QuestController>.shared().AddQuest(questList[i],false); 
		}	
	}

	/// <summary>
	/// Marks this object to survive the scene change, so its handlers are still there after the
	/// load.
	/// </summary>
	public void LoadScene ()
	{
		SingletonMonoBehaviour<LevelController>.shared().LoadLevel("TEST.1", false);
		DontDestroyOnLoad(gameObject);
	}

    public void Achievement_LevelUp()
    {

    }

    public void Achievement_Crafting()
    {

    }

    public void Achievement_KillMonsterTrigger()
    {

    }

    public void Achievement_BondingPetticle()
    {

    }

    public void Achievement_TriggerAnyAchievement()
    {
        GameHelper.TriggerAnyAchievement();
    }
	#endregion
}
