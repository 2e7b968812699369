/*
 * Draws an immediate-mode GUI every frame with two labels and a button that opens the
 * documentation site.
 */
using UnityEngine;

public class SampleInfo : MonoBehaviour {
	
	//simple example GUI to open the documentations site
	void OnGUI () {
		GUILayout.Label("iTween can spin, shake, punch, move, handle audio, fade color and transparency \nand much more with each task needing only one line of code.");
		// The second label and the button sit side by side in this row.
		GUILayout.BeginHorizontal();
		GUILayout.Label("iTween works with C#, JavaScript and Boo. For full documentation and examples visit:");
		
        if (GUILayout.Button("http://itween.pixelplacement.com"))
		{
            Application.OpenURL("http://itween.pixelplacement.com");
		}
		GUILayout.EndHorizontal();
	}
}
