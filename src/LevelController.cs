/*
 * Moves between scenes behind a full-screen black fade drawn with GL. LoadLevel stores the target
 * scene name under a key in UtilitiesData and loads the loading-screen scene. When Start runs,
 * FadeIn clears the black overlay, then reads and deletes that key. A stored name starts FadeOut,
 * which loads the scene asynchronously, holds activation until at least loadingTime has passed and
 * the screen is black, then activates it. isLoading keeps a second LoadLevel from starting while
 * one is pending.
 */
using Alriria.Core;
using Alriria.Core.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class LevelController : SingletonMonoBehaviour<LevelController>
{

    /// <summary>
    /// FadeOut waits only for the part of this minimum that async loading has not already used.
    /// </summary>
    public float loadingTime = 5f;
    public string loadingScreenScene = "LoadingScreen";
    /// <summary>
    /// Replaced by 0 in fadeTime when LoadLevel is called with instant.
    /// </summary>
    public float fadeDuration = .5f;


    public delegate void LoadDelegate(LevelController sender);

    public event LoadDelegate onLoadStarted;

    private Material m_Material;
    private float fadeTime;
    private AsyncOperation asyncOperation;

    /// <summary>
    /// Set by LoadLevel and cleared only at the end of FadeOut.
    /// </summary>
    private bool isLoading;

    private void Start()
    {
        m_Material = new Material(Shader.Find("Custom/Plane_Black"));

        fadeTime = fadeDuration;
        StartCoroutine(FadeIn());
    }

    private IEnumerator FadeIn()
    {
        var t = 1f;
        while (t > 0f)
        {
            yield return new WaitForEndOfFrame();
            t = t.changeTowards(0f, 1f / fadeTime, Time.deltaTime);
            DrawQuad(Color.black, t);
        }
        // The key is removed at once so a later FadeIn does not load the same target again. Only a
        // non-null name starts a load.
        var nextScene = GameManager.shared().UtilitiesData.getString("LoadingScene_target_string");
        GameManager.shared().UtilitiesData.deleteKey("LoadingScene_target_string");
        if (nextScene != null)
        {
            StartCoroutine(FadeOut(nextScene, loadingTime));
        }
    }

    private IEnumerator FadeOut(string nextScene, float delayTime = 0)
    {
        yield return null;
        // Activation is held back so the new scene cannot replace this one before the fade to
        // black ends. While activation is disallowed, Unity stops progress at 0.9, which is why
        // the loop waits for 0.9 rather than 1.
        asyncOperation = SceneManager.LoadSceneAsync(nextScene);
        var timeCounter = 0f;
        asyncOperation.allowSceneActivation = false;
        while (asyncOperation.progress < 0.9f)
        {
            timeCounter += Time.deltaTime;
            yield return null;
        }
        // For example, with a delayTime of 5 and loading finished after 1.2 seconds, it waits 3.8
        // seconds more.
        if (timeCounter < delayTime)
        {
            yield return new WaitForSeconds(delayTime - timeCounter);
        }

        var t = 0f;
        while (t < 1f)
        {
            yield return new WaitForEndOfFrame();
            t = t.changeTowards(1f, 1f / fadeTime, Time.deltaTime);
            DrawQuad(Color.black, t);
        }

        // Listeners run once the screen is fully black, just before the new scene activates.
        if (onLoadStarted != null)
        {
            onLoadStarted.Invoke(this);
        }
        if (asyncOperation != null)
        {
            asyncOperation.allowSceneActivation = true;
        }
        isLoading = false;
    }

    /// <summary>
    /// Draws one quad over the whole viewport in 0 to 1 orthographic coordinates. It is called
    /// after WaitForEndOfFrame so it lands on top of the rendered frame, and it needs the material
    /// created in Start.
    /// </summary>
    private void DrawQuad(Color aColor, float aAlpha)
    {
        aColor.a = aAlpha;
        m_Material.SetPass(0);
        m_Material.SetColor("_Color", aColor);
        GL.PushMatrix();
        GL.LoadOrtho();
        GL.Begin(GL.QUADS);
        GL.Vertex3(0f, 0f, -1f);
        GL.Vertex3(0f, 1f, -1f);
        GL.Vertex3(1f, 1f, -1f);
        GL.Vertex3(1f, 0f, -1f);
        GL.End();
        GL.PopMatrix();
    }

    /// <summary>
    /// fadeTime is set even when the call is rejected. Returns false while a load is pending.
    /// </summary>
    public bool LoadLevel(string aLevelName, bool instant = false)
    {
        fadeTime = instant ? 0f : fadeDuration;
        if (!isLoading)
        {
            isLoading = true;
            GameManager.shared().UtilitiesData.setString("LoadingScene_target_string", aLevelName);
            // Reloading the current scene skips the loading screen. The key is deleted so a FadeIn
            // that runs after the reload finds no target.
            if (aLevelName == SceneManager.GetActiveScene().name)
            {
                GameManager.shared().UtilitiesData.deleteKey("LoadingScene_target_string");
                StartCoroutine(FadeOut(aLevelName, loadingTime));
            }
            else
            {
                // No delay is passed here; the loading-screen scene's FadeIn reads the stored key
                // and applies loadingTime.
                StartCoroutine(FadeOut(loadingScreenScene));
            }
            return true;
        }
        return false;
    }
}
