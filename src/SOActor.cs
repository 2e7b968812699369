/*
 * Dialogue actor data whose name is its objectID, localized through LanguageManager, with a
 * default avatar and avatars for specific emotions.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

[System.Serializable]
public class SOActor : BaseObject
{
    public Sprite actorAvatar;
    public List<AvatarEmotion> actorEmotions;

    public string actorName
    {
        get { return objectID; }
        set { objectID = value; }
    }

    /// <summary>
    /// Returns the first emotion entry that matches the request, or the default avatar when none
    /// does.
    /// </summary>
    public Sprite GetAvatarBasedOnEmotion(EmotionType emotion)
    {
        foreach (AvatarEmotion avatarEmotion in actorEmotions)
        {
            if (avatarEmotion.emotion.Equals(emotion))
            {
                return avatarEmotion.avatarSprite;
            }
        }
        return actorAvatar;
    }

    public string GetActorName()
    {
        return LanguageManager.Instance.GetTextValue(objectID);
    }
}
