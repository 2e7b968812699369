/*
 * Enables the next button once the filter paper is folded, then scores how close the folded
 * paper's center lies to the origin and ends the scene.
 */
using UnityEngine;
using Alriria.Core;
using Alriria.Core.Data;
using UnityEngine.UI;

namespace Alriria.ChemQuest.Minigame {
public class MinigameDefensePaperFoldingController : MonoBehaviour {
	public FilterPaper filterPaper;
	public Button nextButton;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		if (filterPaper.getState() == FilterPaper.FoldState.Folded) {
			nextButton.interactable = true;
		}
	}

	public void next () {
		SingletonMonoBehaviour<MinigameSFXManager>.shared().playForButton();

		Vector3 center	= filterPaper.getCenter();
		float halfSize	= filterPaper.size/2;

		float max		= 100f;
		// Each axis loses 5 points per twentieth of the half size off center, capped at 50; with
		// halfSize 1, an x of 0.12 gives (int)2.4 * 5 = 10.
		max				-= Mathf.Min((int)(Mathf.Abs(center.x) * 20 / halfSize) * 5, 50);
		max				-= Mathf.Min((int)(Mathf.Abs(center.y) * 20 / halfSize) * 5, 50);

		Singleton<ScoreManager>.shared().addScore((ObscuredFloat) max, 0.2f);

		FindObjectOfType<ScreenFader>().endScene();
	}
}
}
