/*
 * Hosts the tracing scene. Start takes the prefab the selection screen left under
 * "lineTracedObject", instantiates it under this manager, gives it the camera, name text and next
 * button, and registers it for input. OnTracingDone later unregisters it, raises OnDestroy and
 * unloads the tracing scene.
 */
using UnityEngine;
using System.Collections;
using Alriria.Core;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Alriria.Core.Data;

namespace Alriria.ChemQuest.Minigame
{

	public class LineTracingManager : SingletonMonoBehaviour<LineTracingManager>
	{
		public Text nameText;
		public Button nextButton;
		public Camera activeCamera;

		private LineTracingController controller;

		public delegate void LineTracingManagerDelegate(GameObject sender);
		/// <summary>
		/// Raised with this manager's object just before the tracing scene is unloaded.
		/// </summary>
		public event LineTracingManagerDelegate OnDestroy;

		// Use this for initialization
		void Start()
		{
			GameObject lineTracedObject = DataManager.defaultManager.getObject("lineTracedObject") as GameObject;
			// The key is deleted once read, so a later load of this scene without a new selection
			// gets no object.
			DataManager.defaultManager.deleteKey("lineTracedObject");
			if (lineTracedObject)
			{
				controller = Instantiate(lineTracedObject).GetComponent<LineTracingController>();

				if (SingletonMonoBehaviour<InputManager>.shared() != null)
				{
					SingletonMonoBehaviour<InputManager>.shared().receivers.Add(controller.gameObject);
				}
				controller.transform.SetParent(transform, false);
				controller.activeCamera = activeCamera;
				// Start on the new instance runs later, so the controller finds this component
				// already present and subscribes to it instead of adding another.
				controller.gameObject.AddComponent<TracingGamepadController>();
				controller.nameText = nameText;
				controller.nextButton = nextButton;
				controller.nextButton.onClick.AddListener(
					delegate { controller.nextLevel(); }
				);
			}
		}

		/// <summary>
		/// Started by the controller after its finish sequence; the 2 s wait comes before
		/// unregistering and unloading.
		/// </summary>
		public IEnumerator OnTracingDone()
		{
			yield return new WaitForSeconds(2.0f);

			if (SingletonMonoBehaviour<InputManager>.shared() != null)
			{
				SingletonMonoBehaviour<InputManager>.shared().receivers.Remove(controller.gameObject);
			}
			if (OnDestroy != null)
			{
				OnDestroy(this.gameObject);
			}

			SceneManager.UnloadScene("TRC - 2 - Tracing");
		}
	}
}
