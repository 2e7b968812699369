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
                HeartbeatApiClient client = new HeartbeatApiClient();
                client.onUpdateFailed += expired;
                client.UpdateHeartbeat();
                yield return new WaitForSeconds(interval);
            }
        }

        /// <summary>
        /// The server ended the session after inactivity: the beat stops and the token is dropped
        /// as the logout does, so the next menu check asks to log in.
        /// </summary>
        void expired(HeartbeatErrorJsonResponse response) {
            StopCoroutine(heartbeat);
            heartbeat = null;
            HttpClient.shared().removeToken();
            GameSessionManager.shared().removeToken();
        }
    }
}
