using UnityEngine;

namespace Alriria.Core {
    /// <summary>
    /// Leads to targetScene through the LevelController and its loading screen.
    /// </summary>
    public class PortalTrigger : MonoBehaviour {
        public string targetScene;

        /// <summary>
        /// instant skips the fade to black before the load.
        /// </summary>
        public void Portal(bool instant) {
            LevelController.shared().LoadLevel(targetScene, instant);
        }

        public void SimplePortal(string scene) {
            LevelController.shared().LoadLevel(scene);
        }
    }
}
