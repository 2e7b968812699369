// Stand-in for the Unity engine's audio (AudioSource, AudioListener): nothing is heard. A source
// holds its clip and settings, and isPlaying follows Play and Stop.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [NonSerialized] private bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }

        public bool isPlaying { get { return playing; } }

        /// <summary>Plays the clip; with no clip there is nothing to play.</summary>
        public void Play()
        {
            if (clip == null) return;
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        private void OnEnable()
        {
            if (playOnAwake) Play();
        }

        private void OnDisable()
        {
            playing = false;
        }

        /// <summary>As the engine does: a temporary object at the position plays the clip and is
        /// destroyed once the clip's length has passed.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 1f;
            source.Play();
            Object.Destroy(go, clip != null ? clip.length : 0f);
        }
    }

    public class AudioListener : Behaviour
    {
        private static float listenerVolume = 1f;

        public static float volume
        {
            get { return listenerVolume; }
            set { listenerVolume = value; }
        }
    }
}
