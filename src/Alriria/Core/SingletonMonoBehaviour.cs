using UnityEngine;

namespace Alriria.Core {
    /// <summary>
    /// The one active instance of T in the loaded scenes, or null when there is none.
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
        private static T instance;

        public static T shared() {
            if (instance == null) {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
