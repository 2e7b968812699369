// Stand-in for the Unity engine's animation (Animator, AnimatorStateInfo, AnimationCurve): nothing
// moves. An Animator keeps its parameters, its speed and the state last played or cross-faded to;
// an AnimationCurve is evaluated from its keys.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private const string BaseLayer = "Base Layer";

        [NonSerialized] private Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] private int stateHash;

        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) { parameters[name] = value; }

        public bool GetBool(string name)
        {
            object v;
            return parameters.TryGetValue(name, out v) && v is bool && (bool)v;
        }

        public void SetInteger(string name, int value) { parameters[name] = value; }

        /// <summary>The trigger stays set until a transition would use it; there is no state machine
        /// here to use it.</summary>
        public void SetTrigger(string name) { parameters[name] = true; }

        /// <summary>A state name without its layer is taken in the base layer.</summary>
        public void Play(string stateName)
        {
            Play(StringToHash(stateName.Contains(".") ? stateName : BaseLayer + "." + stateName), -1, 0f);
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            stateHash = stateNameHash;
        }

        public void CrossFade(int stateNameHash, float normalizedTransitionDuration)
        {
            Play(stateNameHash, -1, 0f);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(stateHash);
        }

        /// <summary>The CRC-32 of the name, as a signed int.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return unchecked((int)~crc);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly int hash;

        internal AnimatorStateInfo(int fullPathHash)
        {
            hash = fullPathHash;
        }

        public int fullPathHash { get { return hash; } }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>The value at time, straight between the keys and held flat before the first and
        /// after the last; an empty curve gives 0.</summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            var sorted = (Keyframe[])keys.Clone();
            Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
            if (time <= sorted[0].time) return sorted[0].value;
            for (int i = 1; i < sorted.Length; i++)
            {
                if (time <= sorted[i].time)
                {
                    var a = sorted[i - 1];
                    var b = sorted[i];
                    float span = b.time - a.time;
                    return span <= 0f ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
                }
            }
            return sorted[sorted.Length - 1].value;
        }
    }
}
