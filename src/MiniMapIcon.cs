/*
 * Holds the text label that a minimap icon prefab exposes.
 */
using UnityEngine;
using TMPro;

public class MiniMapIcon : MonoBehaviour {

    public TextMeshProUGUI textObject;

}
