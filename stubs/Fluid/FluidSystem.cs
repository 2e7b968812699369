// Stand-in for the 2D particle-fluid plug-in the minigames use (namespace Alriria.Core.Fluid): FluidSystem,
// FluidSystemDef, FluidParticle, FluidParticleType, FluidParticleBodyContact and a particle proxy. No fluid
// dynamics: a particle only moves by its own velocity each physics step. A particle lying inside an enabled
// trigger Collider2D of an active object is in contact with it; getTriggerContacts lists those contacts,
// and each step the system sends every contact by name ("fluidOnTrigger", the IFluidFixtureTriggerListener
// call of src/Alriria/Core/Fluid/FluidTypes.cs, which the stand-ins cannot name) to the trigger's object
// and its parents.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alriria.Core.Fluid
{
    [Flags]
    public enum FluidParticleType
    {
        TensileParticle = 1
    }

    [Serializable]
    public class FluidSystemDef
    {
        public float densityStrength = 1f;
    }

    [Serializable]
    public class FluidParticle
    {
        public Vector2 position;
        public Vector2 velocity;
        public float temperature = 20f;
        public float boilingTemperature = 100f;
        public float mass = 1f;
        public FluidParticleType flags;
        public Color color = Color.white;

        internal FluidParticle Copy()
        {
            return (FluidParticle)MemberwiseClone();
        }
    }

    public class FluidParticleBodyContact
    {
        public Collider2D body;
        public FluidParticle fp;
    }

    public class FluidParticleProxy
    {
        public FluidParticle fp;
    }

    public class FluidSystem : MonoBehaviour
    {
        public FluidSystemDef fluidSystemDef = new FluidSystemDef();

        private readonly List<FluidParticle> particles = new List<FluidParticle>();

        internal void addParticle(FluidParticle particle)
        {
            particles.Add(particle);
        }

        public List<FluidParticle> getParticles()
        {
            return new List<FluidParticle>(particles);
        }

        public List<FluidParticleProxy> getParticleProxies()
        {
            return particles.Select(p => new FluidParticleProxy { fp = p }).ToList();
        }

        public int getParticleCount()
        {
            return particles.Count;
        }

        /// <summary>Removes the particle; there is no destruction listener to call here.</summary>
        public void destroyParticle(FluidParticle particle, bool callDestructionListener)
        {
            particles.Remove(particle);
        }

        public List<FluidParticleBodyContact> getTriggerContacts()
        {
            var triggers = FindObjectsOfType<Collider2D>().Where(c => c.isTrigger && c.enabled).ToList();
            var contacts = new List<FluidParticleBodyContact>();
            foreach (var p in particles)
            {
                foreach (var trigger in triggers)
                {
                    if (Contains(trigger, p.position)) contacts.Add(new FluidParticleBodyContact { body = trigger, fp = p });
                }
            }
            return contacts;
        }

        internal static bool Contains(Collider2D collider, Vector2 point)
        {
            float distance;
            return collider.Intersect(point, Vector2.zero, out distance);
        }

        private void FixedUpdate()
        {
            foreach (var p in particles) p.position += p.velocity * Time.fixedDeltaTime;

            foreach (var contact in getTriggerContacts())
            {
                if (!particles.Contains(contact.fp)) continue;
                for (var t = contact.body.transform; t != null; t = t.parent)
                {
                    t.gameObject.SendMessage("fluidOnTrigger", contact);
                }
            }
        }
    }
}
