/*
 * Encyclopedia entry data: a full image, a name localized from objectID, and an ordered list of
 * content blocks, each a typed piece of text or a sprite. The empty subclasses at the end give
 * each entry category its own asset type.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

public class SOChemContent : BaseObject {
    public Sprite fullImage;
    /// <summary>
    /// The thumbnail is the full image itself; no separate sprite is stored.
    /// </summary>
    public Sprite thumbImage {
        get {
            return fullImage;
        }
    }
    public List<ChempendiumContent> contentDetail;

    public string GetItemName()
    {
        return LanguageManager.Instance.GetTextValue(objectID);
    }
}

[System.Serializable]
public class ChempendiumContent
{
    /// <summary>
    /// Content block kinds: title, subtitle, body text, and image, which uses the sprite field.
    /// </summary>
    public enum ChemContentType
    {
        Title = 0,
        Subtitle = 1,
        Body = 2,
        Image = 99
    }

    public ChemContentType type;
    public string text;
    public Sprite sprite;
}

#region ConcreteClass of Chempencium

public class OrbsChempendium : SOChemContent { }
public class PlacesChempendium : SOChemContent { }
public class PetticlesChempendium : SOChemContent { }
public class RacesChempendium : SOChemContent { }
public class ExperimentChempendium : SOChemContent { }
public class AlcyonsChempendium : SOChemContent { }
#endregion
