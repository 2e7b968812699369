// Stand-in for the particle-fluid plug-in's FluidParticleDestroyer (namespace Alriria.Core.Fluid): while
// enabled, each physics step destroys the particles of every fluid system that lie inside a Collider2D
// of its own object.
using System.Linq;
using UnityEngine;

namespace Alriria.Core.Fluid
{
    public class FluidParticleDestroyer : MonoBehaviour
    {
        private void FixedUpdate()
        {
            var colliders = GetComponents<Collider2D>();
            foreach (var system in FindObjectsOfType<FluidSystem>())
            {
                foreach (var p in system.getParticles())
                {
                    if (colliders.Any(c => FluidSystem.Contains(c, p.position))) system.destroyParticle(p, true);
                }
            }
        }
    }
}
