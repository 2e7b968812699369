/*
 * Saveable record of one petticle that stores only asset ID strings and loads the matching
 * SOPetticleRif, or the deprecated SOPetticle, from Resources on first access. Most lookups (ID,
 * name, damage multiplier, type, skill) go through the lazy SOPetticleRif property, so they need
 * itemIDrif to name an existing asset. DoSkill keeps one BattleOccurenceCalculation per petticle,
 * cleared by PetticleOnLoad.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Alriria.Core;


[Serializable]
public class PetticleItem: ISaveableDataObject
{
	/// <summary>
	/// Asset references are not serialized; only the ID strings are, and the lazy properties reload
	/// the assets from them.
	/// </summary>
	[NonSerialized] private SOPetticle soPetticle = null;
	[NonSerialized] private SOPetticleRif soPetticleRif = null;

	protected string itemID;
	public string itemIDrif;

	[NonSerialized] public BattleOccurenceCalculation battleOccurenceCalculation = null;

	/// <summary>
	/// Builds from the deprecated asset type and leaves itemIDrif unset, so isNull reports true for
	/// such an item.
	/// </summary>
	public PetticleItem(SOPetticle pSOPetticle)
	{
		this.soPetticle = pSOPetticle;
		this.soPetticleRif = null;

		itemID = pSOPetticle.objectID;
	}

	public PetticleItem(SOPetticleRif pSOPetticleRif)
	{
		this.soPetticle = null;
		this.soPetticleRif = pSOPetticleRif;
		itemIDrif = pSOPetticleRif.objectID;
	}

	public string objectID {
			get { return SOPetticleRif.objectID; }
	}

    public int Level
    {
        get
        {
			// Reads the field rather than the lazy property, so an item whose asset has not been
			// loaded yet reports level 1.
			if(soPetticleRif != null)
			{
				return soPetticleRif.level;
			}
			return 1;
        }
    }

	public string GetPetticleGenericID()
	{
		return SOPetticleRif.GetGenericID();
	}

	public string GetPetticleType()
	{

		// Matches by substring of the generic ID, e.g. an ID containing "MetBond" gives "Metabon";
		// no match logs an error and returns "Anonymous".
		Dictionary<string, PetticleBondingType> dic = new Dictionary<string, PetticleBondingType>();
		dic.Add("AioBond", PetticleBondingType.Iobon);
		dic.Add("MetBond", PetticleBondingType.Metabon);
		dic.Add("CovBond", PetticleBondingType.Covabon);

		string petID = GetPetticleGenericID();

		foreach(KeyValuePair<string, PetticleBondingType> kvp in dic)
		{
			if(petID.Contains(kvp.Key))
			{
				return kvp.Value.ToString();
			}
		}

		Debug.LogError("Petticle Type Not Found");
		return "Anonymous";
	}

	public void PetticleOnLoad()
	{
		battleOccurenceCalculation = null;
	}

	public bool DoSkill()
	{
		//can only roll once
		if(battleOccurenceCalculation == null)
		{
			// Created on the first call and reused until PetticleOnLoad resets it.
			battleOccurenceCalculation = new BattleOccurenceCalculation(SOPetticleRif.GetSOSkill());
		}
		
		return battleOccurenceCalculation.DoSkill();
	}

	public override string ToString ()
	{
		string result = string.Empty;

        string name = string.Empty;

		// Uses the deprecated asset if it loads, otherwise the current one; level 3 gives "Lv:3",
		// a tab, the localized name and a newline.
		if(SOPetticle)
		{
			name = SmartLocalization.LanguageManager.Instance.GetTextValue(SOPetticle.objectName);
		}else
		if(SOPetticleRif)
		{
			name = SmartLocalization.LanguageManager.Instance.GetTextValue(SOPetticleRif.objectName);
		}
		result += string.Format("Lv:{0}\t{1}\n", Level, name);

		return result;
	}
















	#region //LAZY LOADER FOR RECOGNITION
    
	[System.ObsoleteAttribute("Deprecated. Use SOPetticleRif instead")]
    public SOPetticle SOPetticle
    {
        get 
        {
			if(soPetticle == null)
			{
				// Resources.Load returns null when no asset exists, so a missing asset is looked
				// up again on every access.
				soPetticle = Resources.Load<SOPetticle>("GameAsset/PetticleList/" + itemID);
			}
			return soPetticle;
        }

    }

	public SOPetticleRif SOPetticleRif
	{
		get 
		{
			if(soPetticleRif == null)
			{
				soPetticleRif = Resources.Load<SOPetticleRif>("GameAsset/PetticleList/"+ itemIDrif);
			}
			return soPetticleRif;
		}
	}
	#endregion



	public float GetDamageMultiplier()
	{
		return SOPetticleRif.petticleDamageMultiplier;
	}



	public string GetPetticleName()
	{
		return SOPetticleRif.GetPetticleName();
	}








	#region deprecated SOPetticle
	public static SOPetticleRif LoadSOPetticleRif(string petticleID)
    {
        return Resources.Load<SOPetticleRif>("GameAsset/PetticleList/"+petticleID);
    }

	/// <summary>
	/// Members in this region return fixed values and change no state.
	/// </summary>
	[System.ObsoleteAttribute("Deprecated. Petticle is no longer have petticle point.")]
	public int[] PointToNextLevel
    {
        get
        {
			return new int[] {0,5,20};
        }
    }


	[System.ObsoleteAttribute("Deprecated. Petticle is no longer have petticle point.")]
	public int PetticlePoint
    {
        get
        {
			return 0;
        }
    }

	[System.ObsoleteAttribute("Deprecated. Petticle is no longer have petticle point.")]
	public int CurrentPetticlePoint
    {
        get
        {
			return 0;
        }
    }


	[System.ObsoleteAttribute("Deprecated. Petticle Can't level up anymore.")]
	public int ToNextLevel
    {
        get
        {
			return 0;
        }
    }

	[System.ObsoleteAttribute("Deprecated. Petticle Can't level up anymore.")]
	public bool isLevelMaxed 
	{
		get
		{
			return false;
		}
	}


	[System.ObsoleteAttribute("Deprecated. Petticle Can't level up anymore.")]
	public bool AddPetticlePointBy1()
    {
		return false;
    }
		
	
	[System.ObsoleteAttribute("Deprecated. Petticle Can't level up anymore.")]
	public bool AddPetticleLevelBy1()
	{
		return false;
	}


	[System.ObsoleteAttribute("Deprecated. Petticle Can't level up anymore.")]
	private bool AddPetticlePoint(int petPoint)
    {
		return false;
    }


	[System.ObsoleteAttribute("Deprecated. Petticle no longer have petticle point.")]
    public int ResetPetticlePoint()
    {
        return 0;
    }

	#endregion

	public bool isNull()
	{
		return string.IsNullOrEmpty(itemIDrif);
	}
}
