/*
 * Pairs an emotion type with the sprite shown for it, under a name.
 */
using UnityEngine;

[System.Serializable]
public class AvatarEmotion
{
	public string name;
	public EmotionType emotion;
	public Sprite avatarSprite;
}
