/*
 * Plays sound profiles by adding a new AudioSource to this GameObject for each call and tracking
 * it in audioSources. Update drops destroyed sources and destroys the ones that have finished
 * playing. stop fades out every source matching a profile and destroys it once the fade ends.
 * crossFade combines stop with a fade-in of the new profile, and both fades use the fadeVolume
 * coroutine.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

using Alriria.Core;
using Alriria.Core.Utility;

namespace Alriria.ChemQuest.Minigame
{
    /// <summary>
    /// One playable sound: a clip, whether it loops, and a volume from 0 to 1.
    /// </summary>
    [System.Serializable]
    public class MinigameSFXProfile
    {
        public AudioClip clip;
        public bool loop;

        [Range(0, 1)]
        public float volume = 1.0f;
    }

    public class MinigameSFXManager : SingletonMonoBehaviour<MinigameSFXManager>
    {
        private List<AudioSource> audioSources;
        public MinigameSFXProfile buttonProfile;

        [Range(0, 1)]
        public float globalVolumeScale;

        void Awake () {
            this.audioSources = new List<AudioSource>();
        }

        void Update () {
            // Iterating backwards keeps removals from skipping entries.
            for (var i = this.audioSources.Count - 1; i >= 0; i--) {
                var mAudioSource = this.audioSources[i];
                // Catches sources destroyed elsewhere, such as by the delayed Destroy in stop.
                if (mAudioSource == null) {
                    this.audioSources.Remove(mAudioSource);
                    continue;
                }

                // Looping sources keep playing, so they stay until stop is called.
                if (!mAudioSource.isPlaying) {
                    this.audioSources.Remove(mAudioSource);
                    Object.Destroy(mAudioSource);
                    continue;
                }
            }
        }

        public AudioSource playRandomly (List<MinigameSFXProfile> profiles) {
            // The int overload of Random.Range excludes its upper bound, so the index falls
            // between 0 and Count-1.
            var position = UnityEngine.Random.Range(0, profiles.Count);
            var audio = this.gameObject.AddComponent<AudioSource>();
            audio.playOnAwake = false;
            audio.loop = profiles[position].loop;
            audio.clip = profiles[position].clip;
            audio.volume = profiles[position].volume;

            audio.Play();

            this.audioSources.Add(audio);

            return audio;
        }

        public void playForButton () {
            this.play(this.buttonProfile);
        }

        public AudioSource play (MinigameSFXProfile profile) {
            // A profile without a clip creates no source and returns null; crossFade checks for
            // that.
            if (profile.clip == null) {
                return null;
            }

            var audio = this.gameObject.AddComponent<AudioSource>();
            audio.playOnAwake = false;
            audio.loop = profile.loop;
            audio.clip = profile.clip;
            audio.volume = profile.volume;

            audio.Play();

            this.audioSources.Add(audio);

            return audio;
        }

        public void stop (MinigameSFXProfile profile, float fadeDuration) {
            for (var i = this.audioSources.Count - 1; i >= 0; i--) {
                var mAudioSource = this.audioSources[i];
                if (mAudioSource == null) {
                    continue;
                }

                // Matches on clip and loop flag only, and every matching source is faded, not just
                // the first.
                if (mAudioSource.clip == profile.clip
                    && mAudioSource.loop == profile.loop) {

                    this.StartCoroutine(this.fadeVolume(mAudioSource, 0, fadeDuration));
                    // The Destroy is delayed by the fade duration so the fade can finish first.
                    Object.Destroy(mAudioSource, fadeDuration);
                }
            }
        }

        public AudioSource crossFade (MinigameSFXProfile from, MinigameSFXProfile to, float duration) {
            if (from != null) {
                this.stop(from, duration);
            }

            var toAudio = this.play(to);
            if (toAudio) {
                // The new sound starts silent and ramps up to the profile's volume over the same
                // duration.
                toAudio.volume = 0;
                this.StartCoroutine(this.fadeVolume(toAudio, to.volume, duration));
            }

            return toAudio;
        }

        /// <summary>
        /// Interpolates linearly with elapsed time. From 0.2 to 1 over 2 s, the volume is 0.6 after
        /// 1 s. With a duration of 0 the loop is skipped.
        /// </summary>
        IEnumerator fadeVolume (AudioSource audioSource, float targetVolume, float duration) {
            var startTime = Time.time;
            var currentTime = startTime;
            var startVolume = audioSource.volume;
            var volumeDiff = targetVolume - startVolume;

            while (currentTime < startTime + duration) {
                currentTime = Time.time;
                var ratio = (currentTime - startTime) / duration;
                // The source may be destroyed during the fade, so it is checked on every frame.
                if (audioSource) {
                    audioSource.volume = volumeDiff * ratio + startVolume;
                }

                yield return null;
            }

            // The last frame's ratio can exceed 1, so the exact target is set at the end.
            if (audioSource) {
                audioSource.volume = targetVolume;
            }
        }
    }
}
