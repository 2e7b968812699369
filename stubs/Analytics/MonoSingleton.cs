// Stand-in for the Flurry analytics plug-in's MonoSingleton<T> (namespace Analytics): the one live
// component of type T, made on a new object kept across scene loads when none exists.
using UnityEngine;

namespace Analytics
{
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        var go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        instance = go.AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
}
