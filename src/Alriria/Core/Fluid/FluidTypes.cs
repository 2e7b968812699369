/*
 * Bit values for fluid particle group types, and a listener that is called with a particle-body
 * contact.
 */
namespace Alriria.Core.Fluid {
    public enum FluidParticleGroupType {
        SolidParticleGroup = 1,
        RigidParticleGroup = 2,
        ParticleGroupCanBeEmpty = 4,
        ParticleGroupWillBeDestroyed = 8,
        ParticleGroupNeedsUpdateDepth = 16,
        /// <summary>
        /// 24 is 8 + 16, so ANDing a value with this mask keeps only the WillBeDestroyed and
        /// NeedsUpdateDepth bits.
        /// </summary>
        ParticleGroupInternalMask = 24,
    }

    public interface IFluidFixtureTriggerListener {
        void fluidOnTrigger(FluidParticleBodyContact bodyContact);
    }
}
