// Stand-in for the particle-fluid plug-in's FluidHeater (namespace Alriria.Core.Fluid): each physics step
// raises the temperature of every particle of its fluid system by degreePerSecond.
using UnityEngine;

namespace Alriria.Core.Fluid
{
    public class FluidHeater : MonoBehaviour
    {
        public FluidSystem fluidSystem;

        public float degreePerSecond { get; set; }

        private void FixedUpdate()
        {
            foreach (var p in fluidSystem.getParticles()) p.temperature += degreePerSecond * Time.fixedDeltaTime;
        }
    }
}
