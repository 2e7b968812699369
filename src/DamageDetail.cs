/*
 * Holds a damage amount and its effectivity, defaulting to zero and Normal.
 */
using System;

[Serializable]
public class DamageDetail
{
    public int damageValue;
    public DamageEffectivity effectivity;

    public DamageDetail()
    {
        this.damageValue = 0;
        this.effectivity = DamageEffectivity.Normal;
    }
}
