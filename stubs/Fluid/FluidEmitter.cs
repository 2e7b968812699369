// Stand-in for the particle-fluid plug-in's FluidEmitter (namespace Alriria.Core.Fluid): adds copies of
// its particle settings at its position to its fluid system, particlesPerSecond while emitting (each
// physics step) and at once on burst.
using UnityEngine;

namespace Alriria.Core.Fluid
{
    public class FluidEmitter : MonoBehaviour
    {
        public FluidSystem fluidSystem;
        public FluidParticle particle = new FluidParticle();
        public float particlesPerSecond = 10f;

        private bool emitting;
        private float owed;
        private float lastEmitTime = float.NegativeInfinity;

        public void startEmitting()
        {
            emitting = true;
        }

        public void stopEmitting()
        {
            emitting = false;
            owed = 0f;
        }

        public float getTimeSinceLastEmit()
        {
            return Time.time - lastEmitTime;
        }

        public void burst(int count)
        {
            for (int i = 0; i < count; i++)
            {
                var p = particle.Copy();
                p.position = transform.position;
                fluidSystem.addParticle(p);
            }
            lastEmitTime = Time.time;
        }

        private void FixedUpdate()
        {
            if (!emitting) return;
            owed += particlesPerSecond * Time.fixedDeltaTime;
            int count = (int)owed;
            if (count == 0) return;
            owed -= count;
            burst(count);
        }
    }
}
