/*
 * Selection screen: keeps one background audio controller alive across scene loads, hands the
 * chosen prefab to the tracing scene through DataManager, and returns to adventure mode.
 */
using UnityEngine;

using System.Linq;

using Alriria.Core.Data;
using Alriria.Core;

namespace Alriria.ChemQuest.Minigame
{
	public class LineTracingSelectionManager : MonoBehaviour
	{
		/// <summary>
		/// Static, so it outlives the scene. A destroyed controller compares equal to null in
		/// Unity, which sends the next Start back into the first-run branch.
		/// </summary>
		public static GameObject audioController;

		// Use this for initialization
		void Start()
		{
			SingletonMonoBehaviour<AudioController>.shared().OnFadeOutComplete += OnFadeOutComplete;

			//this is because of event delegate 
			if (audioController == null)
			{
				DontDestroyOnLoad(SingletonMonoBehaviour<AudioController>.shared().gameObject);
				audioController = SingletonMonoBehaviour<AudioController>.shared().gameObject;
				audioController.GetComponent<AudioSource>().Play();
			}
			else
			{
				var audioSources = FindObjectsOfType<AudioSource>();
				var source = audioSources.Where(x => x.gameObject != audioController).FirstOrDefault();
				if (source)
				{
					Destroy(source.gameObject);
				}
			}
		}

		public void goToTraceScene(GameObject tracedObject)
		{
			SingletonMonoBehaviour<MinigameSFXManager>.shared().playForButton();
			// Same key that LineTracingManager reads and deletes in its Start.
			DataManager.defaultManager.setObject("lineTracedObject", tracedObject);
			FindObjectOfType<ScreenFader>().endScene();
		}

		public void goToAdventureMode()
		{
			SingletonMonoBehaviour<MinigameSFXManager>.shared().playForButton();
			SingletonMonoBehaviour<AudioController>.shared().Stop();
			FindObjectOfType<ScreenFader>().nextScene = Singleton<GameManager>.shared().GamePlayerMiscGameData.scene;
			FindObjectOfType<ScreenFader>().endScene();
		}

		/// <summary>
		/// Destroys the audio controller once its fade-out completes, which ends its persistence.
		/// </summary>
		void OnFadeOutComplete(AudioController sender)
		{
			Destroy(sender.gameObject);
		}

		/// <summary>
		/// Unsubscribes so the persistent audio controller does not call into this destroyed
		/// screen.
		/// </summary>
		void OnDestroy()
		{
			SingletonMonoBehaviour<AudioController>.shared().OnFadeOutComplete -= OnFadeOutComplete;
		}
	}
}
