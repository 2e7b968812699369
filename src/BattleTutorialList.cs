/*
 * Shows tutorial sprites one at a time on one UI image, which is spawned under the object tagged
 * MainCanvas. LoadTutorialList restarts the counter and shows the first sprite. Each later
 * TutorialCanvasOnClick call moves one step further. When the counter passes the end of the list,
 * onTutorialEnded is raised and the image object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Alriria.Core;
using UnityEngine.UI;

public class BattleTutorialList : MonoBehaviour, ITutorialCanvasDelegate {
	#region Public Member Variables
	public delegate void BattleTutorialListDelegate(BattleTutorialList sender);
	public event BattleTutorialListDelegate onTutorialEnded;
	#endregion
	
	#region Public Fields
	public List<Sprite> tutorialList;
	#endregion
	
	#region Private Fields
	private int index;
	private GameObject canvas;
	#endregion
	
	#region MonoBehaviour Methods
	void Awake () {
		this.index = 0;
		canvas = null;
	}

	#endregion
	
	#region External Methodss
	public void LoadTutorialList () {
		this.index = 0;
		this.LoadImage(this.index);
	}

	/// <summary>
	/// A null sprite slot leaves the current image as it is, but the counter still goes up, so the
	/// next click moves past that slot.
	/// </summary>
	public void LoadImage (int turn) {
		if (this.index >= this.tutorialList.Count) {
			// The end event fires only if an image was spawned, so an empty list raises nothing
			// and destroys nothing.
			if (canvas != null) {
				if (onTutorialEnded != null) {
					this.onTutorialEnded(this);
				}
				MonoBehaviour.Destroy(canvas);
			}
			return;
		} else {
			if (this.tutorialList[turn] != null) {
				if (canvas == null) {
					
					canvas = MonoBehaviour.Instantiate(SingletonMonoBehaviour<PrefabLibrary>.shared().prefabEmptyImageUI, Vector3.zero, 
					                                   Quaternion.identity) as GameObject;
					canvas.GetComponent<RectTransform>().SetParent(GameObject.FindGameObjectWithTag("MainCanvas").transform, false);
					canvas.GetComponent<RectTransform>().localPosition = Vector3.zero;
					canvas.GetComponent<RectTransform>().localScale = Vector3.one;
					
					// This object is added to the canvas's delegates list, and
					// TutorialCanvasOnClick is the ITutorialCanvasDelegate method here that moves
					// the list on.
					canvas.GetComponent<TutorialCanvasObject>().delegates.Add(this.gameObject);
				}
				canvas.GetComponent<Image>().sprite = this.tutorialList[turn];
				
				// With console input, the image becomes the event system's selected object, so it
				// can take controller navigation and submit input.
				if (SingletonMonoBehaviour<InputManager>.shared().isOnConsole) {
					UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(canvas);
				}
				
			}
		}
		this.index++;
	}
	
	public void TutorialCanvasOnClick (GameObject tutorialCanvas) {
		this.LoadImage(this.index);
	}
	

	#endregion
	
}
