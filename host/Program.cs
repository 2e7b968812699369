// The start: plays the engine's part for the game's first scene. Scenes are not written, so this
// creates the objects Scene.Splash holds (SplashSceneController with its LevelController and one
// splash image), calls the splash animation's end event by name as the animation would, creates
// the LevelController of the LoadingScreen scene when that scene loads, and runs frames until the
// game reaches Scene.Mainmenu, printing each scene load.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    private const float SplashAnimationSeconds = 2f;
    private const int MaxFrames = 60 * 60;

    public static int Main()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        try
        {
            SceneManager.LoadScene("Scene.Splash");
            Engine.RunFrame();

            var splashImage = new GameObject("Splash");
            splashImage.SetActive(false);
            splashImage.AddComponent<SplashHandler>();

            var splash = new GameObject("SplashSceneController");
            splash.SetActive(false);
            splash.AddComponent<LevelController>();
            splash.AddComponent<SplashSceneController>().splashImages = new List<GameObject> { splashImage };
            splash.SetActive(true);

            float shownAt = -1f;
            for (int frame = 0; frame < MaxFrames; frame++)
            {
                if (SceneManager.GetActiveScene().name == "Scene.Mainmenu")
                {
                    return 0;
                }
                if (splashImage != null && splashImage.activeSelf)
                {
                    if (shownAt < 0f) shownAt = Time.time;
                    if (Time.time - shownAt >= SplashAnimationSeconds) splashImage.SendMessage("OnAnimationDone");
                }
                Engine.RunFrame();
            }
            Console.Error.WriteLine("Scene.Mainmenu was not reached.");
            return 1;
        }
        finally
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }
    }

    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Console.WriteLine("Loaded scene: " + scene.name);
        if (scene.name == "LoadingScreen")
        {
            new GameObject("LevelController").AddComponent<LevelController>();
        }
    }
}
