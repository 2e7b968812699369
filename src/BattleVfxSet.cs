/*
 * Stores the resource names of a skill's four battle effect prefabs (cast, projectile, hit and
 * after-effect) and loads each one on demand from Resources under Prefabs/Battle/VFX/.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleVfxSet
{
    public string vfxSkillCast_id;
    public string vfxSkillProjectile_id;
    public string vfxSkillHit_id;
    public string vfxSkillAfterEffect_id;

    public GameObject vfxSkillCast
    {
        get
        {
            // An empty name means the stage has no effect, so null comes back without a load.
            // Otherwise every read calls Resources.Load again, and a missing or non-GameObject
            // asset also yields null.
            if (this.vfxSkillCast_id == string.Empty)
                return null;
            return Resources.Load("Prefabs/Battle/VFX/" + this.vfxSkillCast_id) as GameObject;
        }
    }
    public GameObject vfxSkillProjectile
    {
        get
        {
            if (this.vfxSkillProjectile_id == string.Empty)
                return null;
            return Resources.Load("Prefabs/Battle/VFX/" + this.vfxSkillProjectile_id) as GameObject;
        }
    }
    public GameObject vfxSkillHit
    {
        get
        {
            if (this.vfxSkillHit_id == string.Empty)
                return null;
            return Resources.Load("Prefabs/Battle/VFX/" + this.vfxSkillHit_id) as GameObject;
        }
    }
    public GameObject vfxSkillAfterEffect
    {
        get
        {
            if (this.vfxSkillAfterEffect_id == string.Empty)
                return null;
            return Resources.Load("Prefabs/Battle/VFX/" + this.vfxSkillAfterEffect_id) as GameObject;
        }
    }
}
