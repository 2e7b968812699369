/*
 * Starts Unity crash reporting and keeps its object alive across scene loads. On quit it stops its
 * coroutines and deletes the stored "LoadingScene_target_string" key from the game's utilities
 * data.
 */
using UnityEngine;
using Alriria.Core;
using UnityEngine.CrashLog;


public class UnityCrashlytics : MonoBehaviour
{
    private void Awake() {
        CrashReporting.Init("YOUR_CRASH_REPORTING_PROJECT_ID", "Android v2.0", string.Empty);
        DontDestroyOnLoad(this.gameObject);
    }

    void OnApplicationQuit()
    {
        StopAllCoroutines();
        Singleton<GameManager>.shared().UtilitiesData.deleteKey("LoadingScene_target_string"); 
        Debug.Log("StopAllCoroutines");
    }
}
