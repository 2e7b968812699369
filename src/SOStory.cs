/*
 * Asset that pairs a story ID with its list of story actions.
 */
using System.Collections.Generic;
using UnityEngine;

public class SOStory : ScriptableObject {
    public int storyID;
    public List<StoryObjectModel> actions;
}
