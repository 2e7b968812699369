/*
 * Carries out the follow-up actions a dialog requests, using components on the same GameObject.
 * DialogContinueAction tests each flag in the actions value and calls the matching supplier or
 * trigger component, skipping a flag when its component is absent. Several flags can fire in one
 * call, in the order the checks appear. Quest, currency, item and event-state actions go through
 * helpers that act only on components whose stateRequirement is the state passed in, so one object
 * can hold several suppliers for different dialog states.
 */
using System.Collections.Generic;
using UnityEngine;

using Alriria.Core;
using Alriria.Core.Controller;
using Alriria.Core.UI;

public class DialogExecutor : MonoBehaviour 
{	
	/// <summary>
	/// Unsubscribes itself after triggering all object events, so each subscription runs once and a
	/// later fade does not repeat the triggers.
	/// </summary>
	private void HandleOnFadeOutEnd (GameObject sender)
	{
		SingletonMonoBehaviour<ObjectEventController>.shared().TriggerAllObject();
		SingletonMonoBehaviour<Fader>.shared().OnFadeOutEnd -= HandleOnFadeOutEnd;
	}

	/// <summary>
	/// Each test masks one flag, so for example Buy plus Sell opens the buy shop and then the sell
	/// shop. FadeAndTriggerObjectEvent waits for the fade-out, while TriggerObjectEvent fires at
	/// once, so setting both triggers object events twice.
	/// </summary>
	public void DialogContinueAction (DialogActionType actions, SOActor actor, SOStateRequirement onCurrentState) 
	{
		if ((actions & DialogActionType.Buy) == DialogActionType.Buy && GetComponent<ShopSupplier>() != null)
		{	
			GetComponent<ShopSupplier>().OpenBuyShop(actor);
		}
		
		if ((actions & DialogActionType.Sell) == DialogActionType.Sell && GetComponent<ShopSupplier>()!= null)
		{
			GetComponent<ShopSupplier>().OpenSellShop(actor);
		}
		
		if ((actions & DialogActionType.MakePotion) == DialogActionType.MakePotion && GetComponent<PotionMakerSupplier>()!= null) 
		{
			GetComponent<PotionMakerSupplier>().OpenShop(actor);
		}
		
		if ((actions & DialogActionType.MakeApparatus) == DialogActionType.MakeApparatus&& GetComponent<TracingSupplier>()!= null) 
		{
			GetComponent<TracingSupplier>().OpenTracer();
		}
		
		if ((actions & DialogActionType.BondPetticle) == DialogActionType.BondPetticle&& GetComponent<PettakerSupplier>()!= null) 
		{
			GetComponent<PettakerSupplier>().OpenShop(actor);
		}
		
		if ((actions & DialogActionType.PickQuest) == DialogActionType.PickQuest&& GetComponent<QuestSupplier>()!= null) 
		{
			PickQuest(onCurrentState);
		}
		
		if ((actions & DialogActionType.DeliverQuest) == DialogActionType.DeliverQuest&& GetComponent<QuestSupplier>()!= null) 
		{
			DeliverQuest(onCurrentState);
		}
		
		if ((actions & DialogActionType.PayMoney) == DialogActionType.PayMoney&& GetComponent<CurrencySupplierWithCondition>()!= null) 
		{
			PayCurrency(onCurrentState);
		}

		if ((actions & DialogActionType.PickItem) == DialogActionType.PickItem&& GetComponent<ItemSupplierWithCondition>()!= null) 
		{
			PickItem(onCurrentState);
		}

		if ((actions & DialogActionType.Portal) == DialogActionType.Portal && GetComponent<PortalTrigger>() != null) 
		{
			GetComponent<PortalTrigger>().Portal(false);
		}

		if ((actions & DialogActionType.TriggerEventState) == DialogActionType.TriggerEventState && GetComponent<StateTrigger>() != null)
		{
			PickEventState(onCurrentState);
		}

		if ((actions & DialogActionType.TriggerStory) == DialogActionType.TriggerStory && GetComponent<StoryTrigger>() != null)
		{
			GetComponent<StoryTrigger>().Play();
		}		

		if ((actions & DialogActionType.FadeAndTriggerObjectEvent) == DialogActionType.FadeAndTriggerObjectEvent)
		{
			// The handler is subscribed before the fade starts, so the fade-out end cannot be
			// missed.
			SingletonMonoBehaviour<Fader>.shared().OnFadeOutEnd += HandleOnFadeOutEnd; 
			SingletonMonoBehaviour<Fader>.shared().FadeStart(1.0f, 2.0f);
		}
		
		if ((actions & DialogActionType.TriggerObjectEvent) == DialogActionType.TriggerObjectEvent)
		{		
			SingletonMonoBehaviour<ObjectEventController>.shared().TriggerAllObject();			
		}
	}

	private void PayCurrency (SOStateRequirement state) 
	{
        // Pays through every currency supplier tied to this state, not only the first one.
        List<CurrencySupplierWithCondition> daru = new List<CurrencySupplierWithCondition>(gameObject.GetComponents<CurrencySupplierWithCondition>());

		foreach (CurrencySupplierWithCondition aaa in daru) 
		{
			if (aaa.stateRequirement == state) 
			{
				aaa.PayMoney(true);
			}
		}
	}
	
	private void PickItem (SOStateRequirement state) 
	{
		// Items are taken from every matching supplier, but only the first match plays its audio,
		// so several pickups make one sound.
		bool GetAudio = false;
		List<ItemSupplierWithCondition> dragon = new List<ItemSupplierWithCondition>(gameObject.GetComponents<ItemSupplierWithCondition>());
		
		foreach (ItemSupplierWithCondition yoda in dragon) 
		{
			if (yoda.stateRequirement == state) 
			{
				yoda.TakeItem(true);
				if (!GetAudio) 
				{
					GetAudio = true;
					yoda.PlayAudio();
				}
			}
		}
	}

	private void PickEventState (SOStateRequirement state)
	{
		List<StateTrigger> eventState = new List<StateTrigger>(gameObject.GetComponents<StateTrigger>());

		foreach (StateTrigger yoda in eventState) 
		{
			// The match is by reference to the same state asset, so a supplier set up for another
			// state is left alone.
			if (yoda.stateRequirement == state) 
			{
				yoda.Trigger(true);
			}
		}
	}
	
	private void PickQuest (SOStateRequirement state) 
	{
		List<QuestSupplier> dragon = new List<QuestSupplier>(gameObject.GetComponents<QuestSupplier>());
		
		foreach (QuestSupplier yoda in dragon) 
		{
			if (yoda.stateRequirement == state) 
			{
				yoda.TakeQuest(true);
			}
		}
	}
	
	/// <summary>
	/// Uses the same QuestSupplier filter as PickQuest, but delivers the quest instead of taking
	/// it.
	/// </summary>
	private void DeliverQuest (SOStateRequirement state) 
	{
		List<QuestSupplier> dragon = new List<QuestSupplier>(gameObject.GetComponents<QuestSupplier>());
		
		foreach (QuestSupplier yoda in dragon) 
		{
			if (yoda.stateRequirement == state) 
			{
				yoda.DeliverQuest();
			}
		}
	}
}
