#region

using System;
using UnityEngine;

#endregion

/// <summary>
/// Saving the player position in game so that player won't start at the same position every time game is loaded
/// </summary>
[Serializable]
public class GameDataModel
{
    public string scene;
    public float x;
    public float y;
    public float z;
    public float rotx;
    public float roty;
    public float rotz;

    public GameDataModel()
    {
        scene = string.Empty;
        x = y = z = 0;
        rotx = roty = rotz = 0;
    }

    /// <summary>
    /// A record counts as empty only by its scene name, whatever the coordinates are.
    /// </summary>
    public bool isEmpty()
    {
        return scene.Equals(string.Empty);
    }

    public override string ToString()
    {
        return scene + " - {x:" + x + ", y:" + y + ", z:" + z + "}" + "\n";
    }

    /// <summary>
    /// Matches on scene-name substrings in lower case, in the order listed; the first match wins.
    /// </summary>
    public AreaType getArea()
    {
        if (scene.ToLower().Contains("campungku"))
        {
            return AreaType.Campungku;
        }
        if (scene.ToLower().Contains("reacta"))
        {
            return AreaType.Reacta;
        }
        if (scene.ToLower().Contains("subrosa"))
        {
            return AreaType.Subrosa;
        }

        return AreaType.None;
    }
}

/// <summary>
/// Saving the active menu window so that player won't start at the same menu every time game is loaded
/// </summary>
[Serializable]
public class GameMenuDataModel
{
    public UIMenuWindowType menuWindow;
    /// <summary>
    /// JsonUtility cannot restore this asset reference from text, so this model is suited to
    /// runtime state only.
    /// </summary>
    public SOPotionMaker potionMaker;

    public override string ToString()
    {
        return " {" + menuWindow + " / " + potionMaker + "}" + "\n";
    }
}
