/*
 * Runs the program's entry point while recording every scene load, then checks that it returns
 * zero and loaded exactly the splash, the loading screen and the main menu, in that order.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void TheStartGoesFromTheSplashThroughTheLoadingScreenToTheMainMenu()
    {
        var loads = new List<string>();
        UnityAction<Scene, LoadSceneMode> record = (scene, mode) => loads.Add(scene.name);
        SceneManager.sceneLoaded += record;
        try
        {
            Assert.Equal(0, Program.Main());
        }
        finally
        {
            // The handler is removed in finally, so a failed run leaves nothing recording into
            // later tests.
            SceneManager.sceneLoaded -= record;
        }
        Assert.Equal(new[] { "Scene.Splash", "LoadingScreen", "Scene.Mainmenu" }, loads);
    }
}
