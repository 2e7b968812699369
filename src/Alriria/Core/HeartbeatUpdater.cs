using UnityEngine;
using System.Collections;

namespace Alriria.Core {
    /// <summary>
    /// Tells the server every interval seconds that the player is still in the game. Made on first
    /// use and kept across scene loads, since it is started just before the menu loads a game scene.
    /// </summary>
    public class HeartbeatUpdater : SingletonMonoBehaviour<HeartbeatUpdater> {
        public float interval = 60f;

        private Coroutine heartbeat;

        public new static HeartbeatUpdater shared() {
            HeartbeatUpdater updater = SingletonMonoBehaviour<HeartbeatUpdater>.shared();
            if (updater == null) {
                updater = new GameObject("HeartbeatUpdater").AddComponent<HeartbeatUpdater>();
            }
            return updater;
        }

        void Awake() {
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Called by every way into a game; a heartbeat that is already running is left as it is.
        /// </summary>
        public void start() {
            if (heartbeat == null) {
                heartbeat = StartCoroutine(beat());
            }
        }

        IEnumerator beat() {
            while (true) {
                // A new client per beat: each one stops listening after its own reply.
                new HeartbeatApiClient().UpdateHeartbeat();
                yield return new WaitForSeconds(interval);
            }
        }
    }
}
