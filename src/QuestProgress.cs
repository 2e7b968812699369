/*
 * Serializable pair of a quest progress key and its target count.
 */
using UnityEngine;

[System.Serializable]
public class QuestProgress {
	
	public string key;
	public int target;

	public QuestProgress(string key , int target)
	{
		this.key = key;
		this.target = target;
	}
}
