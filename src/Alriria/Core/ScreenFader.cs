using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Alriria.Core.Utility;

namespace Alriria.Core {
/// <summary>
/// The fade works by writing this Image's color alpha every frame, so an Image must be present.
/// </summary>
[RequireComponent(typeof(Image))]
public class ScreenFader : MonoBehaviour {
	//change the alphas keys appropriately to your use case
	public Color startingColor = Color.gray;
	public Color endingColor = Color.gray;
	public string nextScene;
	public float fadeSpeed = 1.5f;   
	public float endDelay = 0.5f;
	
	private Image image;             
	private bool sceneStarting;      
	private bool sceneEnding;
	private bool endQueued;
	
	/// <summary>
	/// The screen starts covered in startingColor and fades out; Update then keeps running
	/// whichever of the start and end fades is flagged.
	/// </summary>
	void Awake() {
		image = GetComponent<Image>();
		image.color = startingColor;
		sceneStarting = true;
		sceneEnding = false;
	}

	/// <summary>
	/// Waits endDelay seconds after the screen is fully covered, then loads nextScene.
	/// </summary>
	IEnumerator delayedEnd()
	{
		yield return new WaitForSeconds(endDelay);
		SceneManager.LoadScene(nextScene);
	}
	
	void Update() {
		//If the scene is starting...
		if(sceneStarting) {
			//... call the StartScene function.
			startScene();
		}
		
		if(sceneEnding) {
			endScene();
		}
	}

	void fadeToTransparent(){
		Color currentColor = image.color;
		// Alpha moves fadeSpeed per second, so at 1.5 a full fade takes about 0.67 s.
		currentColor.a = GameUtility.changeTowards(currentColor.a, 0f, fadeSpeed, Time.deltaTime);
		image.color = currentColor;
	}

	/// <summary>
	/// Once alpha reaches 0, the image takes endingColor at zero alpha and is disabled so it no
	/// longer covers the screen.
	/// </summary>
	void startScene() {
		fadeToTransparent();
		
		//to avoid the image missing by one frame
		if(image.color.a <= 0.0f){
			image.color = new Color(endingColor.r, endingColor.g, endingColor.b, 0.0f);
			image.enabled = false;
			//turn off the image component and stop the starting fade
			sceneStarting = false;
		}
	}
	
	void fadeToOpaque(){
		Color currentColor = image.color;
		currentColor.a = GameUtility.changeTowards(currentColor.a, 1f, fadeSpeed, Time.deltaTime);
		image.color = currentColor;
	}

	/// <summary>
	/// The first call enables the image in endingColor at zero alpha; later calls from Update keep
	/// raising the alpha.
	/// </summary>
	public void endScene(){
		//enable the image to cover the screen:
		if(!sceneEnding){
			image.color = new Color(endingColor.r, endingColor.g, endingColor.b, 0.0f);
			sceneEnding = true;
			image.enabled = true;
		}
		
		fadeToOpaque();
		
		// changeTowards lands exactly on 1, so this check is reached.
		if(image.color.a >= 1 && !endQueued)
		{
			endQueued = true;
			StartCoroutine(delayedEnd());
		}
	}
}
}
