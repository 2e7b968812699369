/*
 * Fills two TextMeshPro labels in Awake with an area and sub-area title, chosen by matching the
 * lowercased target string kept in GameManager's utility data against a fixed table of scene and
 * mini-game names.
 */
using UnityEngine;
using Alriria.Core;
using TMPro;

public class AreaNameConverter : MonoBehaviour
{
	public GameObject area;
	public GameObject subArea;

	void Awake ()
	{
		// Lowercasing lets the case labels stay lower case, so a stored value such as
		// "Scene.ReactA.Entrance" still matches "scene.reacta.entrance".
		string target_string = GameManager.shared ().UtilitiesData.getString ("LoadingScene_target_string").ToLower();

		// Defaults used when the target matches no case, since the switch has no default branch.
		string area_string = "ChemCaper";
		string subarea_string = "Petticles In Peril";

		switch (target_string) {
        case "scene.campungku":
            area_string = "Camp Ungku";
            subarea_string = "The Island";
            break;
        case "scene.reacta.entrance":
            area_string = "Reac Ta";
            subarea_string = "Crescent Entrance";
            break;
        case "scene.reacta.northorb":
            area_string = "Reac Ta";
            subarea_string = "North Orb";
            break;
		case "scene.reacta.university":
			area_string = "Reac Ta";
			subarea_string = "Xenon's House of Theories";
			break;
		case "scene.reacta.westglow":
			area_string = "Reac Ta";
			subarea_string = "West Glow";
			break;
		case "scene.reacta.southshine":
			area_string = "Reac Ta";
			subarea_string = "South Shine";
			break;
        case "scene.reacta.citadel":
			area_string = "Reac Ta";
			subarea_string = "Citadel Square";
			break;
        case "scene.reacta.oldmoonyard":
			area_string = "Reac Ta";
			subarea_string = "Old Moon Yard";
			break;
        case "scene.reacta.groundlevel":
            area_string = "Reac Ta";
            subarea_string = "Ground Level";
            break;
        case "scene.reacta.silverlinerough":
            area_string = "Reac Ta";
            subarea_string = "Silver Line Rough";
            break;
			
        case "scene.reacta.pettuarytop":
            area_string = "Reac Ta";
            subarea_string = "Pettuary Top";
            break;
		case "scene.subrosa.chamber":
			area_string = "SubRosa";
			subarea_string = "Chambers";
			break;
		case "scene.subrosa.district":
			area_string = "SubRosa";
			subarea_string = "District of Light";
			break;
		case "scene.subrosa.tunnel":
			area_string = "SubRosa";
			subarea_string = "Tunnel";
			break;
		// Mini-game targets are matched by their full lowercased names, spaces and dashes
		// included, so any change to those names must be mirrored here.
		case "hp - 1 - berry crushing":
			area_string = "Mini Games";
			subarea_string = "Cordial";
			break;
		case "acc - 1 - distillation":
			area_string = "Mini Games";
			subarea_string = "Cognizance";
			break;
		case "dmg - 1 - fractional distillation":
			area_string = "Mini Games";
			subarea_string = "Brews";
			break;
		case "def - 1 - sieving":
			area_string = "Mini Games";
			subarea_string = "Tonics";
			break;

		case "spd - 1 - oil water separation":
			area_string = "Mini Games";
			subarea_string = "Drafts";
			break;
		}

		area.GetComponent<TextMeshProUGUI>().text = area_string;
		// The sub-area is wrapped in dashes, so "North Orb" shows as "-North Orb-"; both
		// referenced objects need a TextMeshProUGUI component.
		subArea.GetComponent<TextMeshProUGUI>().text = "-" + subarea_string + "-";
	}
}
