/*
 * Starts Google Play sign-in and, from either callback, shows the splash images in order. Each
 * image is destroyed when its SplashHandler reports that its animation is done, and Scene.Mainmenu
 * loads once the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplashSceneController : MonoBehaviour 
{
	public List<GameObject> splashImages;

    private GPGRepository gpgRepo;

	void Awake () 
	{
		foreach (GameObject i in splashImages)
		{
			i.GetComponent<SplashHandler>().onAnimationDone += animationDone;    
		}


        // Setup Google Play
        gpgRepo = new GPGRepository();
        gpgRepo.setupGPG();

        // Both callbacks start the splash sequence, so it goes ahead whichever one runs.
        gpgRepo.signIn(false, () =>
        {
            ShowCurrentSplash();
        },
        () =>
        {
            ShowCurrentSplash();
        });
	}
	
	public void ShowCurrentSplash()
	{
		if (splashImages.Count > 0)
		{
			splashImages[0].SetActive(true);
		}
		else
		{
			GetComponent<LevelController>().LoadLevel("Scene.Mainmenu", false);
		}
	}
	
	public void animationDone ()
	{
		// Index 0 is the image currently on screen, and removing it promotes the next one.
		GameObject obj = splashImages[0];
		Destroy(obj);
		splashImages.RemoveAt(0);
		ShowCurrentSplash();
	}
}
