/*
 * Opens a treasure box, sets its Animator's IsOpen flag and grants the stored experience, money
 * and items. OpenBox can be called directly. Update also calls it when isOpen is true but the
 * animator flag is not yet set.
 */
using UnityEngine;
using Alriria.Core;
using System.Collections.Generic;

public class TreasureBoxController : MonoBehaviour {
    
    public bool isOpen  = false;

    public int monsterExperience;

    public Currency monsterPrize;

    public List<ItemWithAmount> monsterReward;

    private Animator animationController;

    void Awake()
    {
        animationController = this.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isOpen && !animationController.GetBool( "IsOpen" ) )
        {
            OpenBox( null );
        }
    }

    public void OpenBox( GameObject targetObject )
    {
        // The guard needs both flags, so setting isOpen to true from outside still lets Update
        // grant the rewards once.
        if (isOpen && animationController.GetBool( "IsOpen" ))
        {
            return;
        }

        isOpen = true;
        animationController.SetBool("IsOpen", true);

        // The contents are handed over as the battle rewards are.
        Singleton<PartyManager>.shared().AddExperience(monsterExperience);
        Singleton<CurrencyController>.shared().AddMoney(monsterPrize);
        foreach (ItemWithAmount itemWithAmount in monsterReward)
        {
            Singleton<InventoryController>.shared().AddItem(itemWithAmount.item, itemWithAmount.qty);
            // Each item also counts toward Obtain missions.
            Singleton<QuestController>.shared().UpdateQuest(MissionType.Obtain, itemWithAmount.item, itemWithAmount.qty);
        }
    }
}
