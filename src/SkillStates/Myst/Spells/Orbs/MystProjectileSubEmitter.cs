/*
 * Makes a projectile spawn sub-projectiles at intervals. On the server, FixedUpdate counts down a
 * timer that starts at initialFireDelay and resets to fireDelay after each shot. Each shot fires
 * Modules.Projectiles.DoomboltSubPrefab from the projectile's current position in a random
 * direction. The shot carries the parent's owner and crit and a scaled share of its damage.
 */
using RoR2;
using RoR2.Projectile;
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace MystMod.SkillStates.Myst.Spells.Orbs
{
    internal class MystProjectileSubEmitter : MonoBehaviour
    {
        private ProjectileDamage projDam;
        private ProjectileController projCon;

        public float damageCoefficient;
        public float initialFireDelay;
        public float fireDelay;
        public GameObject subProjectilePrefab;

        private float firetimer = 1f;
        // One generator for every emitter, so emitters firing on the same tick spread apart.
        private static readonly System.Random random = new System.Random();



        private void Awake()
        {
            this.firetimer = this.initialFireDelay;
            // Both components are read on every shot, so the projectile prefab needs
            // ProjectileDamage and ProjectileController.
            this.projDam = base.GetComponent<ProjectileDamage>();
            this.projCon = base.GetComponent<ProjectileController>();
        }

        private void FixedUpdate()
        {
            if (NetworkServer.active)
            {
                this.firetimer -= Time.fixedDeltaTime;
                if (this.firetimer <= 0f)
                {
                    // Resetting rather than adding drops any overshoot, so the gap between shots
                    // rounds up to whole physics ticks. With initialFireDelay 0.5 and fireDelay
                    // 0.25, shots come at about 0.5, 0.75 and 1.0 s.
                    this.firetimer = this.fireDelay;

                    // Each axis is a whole number from -180 to 179, and only the resulting
                    // direction matters. Damage is the parent's damage times damageCoefficient: 20
                    // × 0.5 = 10.
                    FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
                    {
                        position = base.transform.position,
                        rotation = Quaternion.LookRotation(new Vector3(random.Next(0, 360) - 180, random.Next(0, 360) - 180, random.Next(0, 360) - 180)),
                        crit = projDam.crit,
                        damage = projDam.damage * this.damageCoefficient,
                        damageColorIndex = DamageColorIndex.Default,
                        owner = projCon.Networkowner,
                        procChainMask = default(ProcChainMask),
                        force = 0f,
                        useFuseOverride = false,
                        useSpeedOverride = false,
                        projectilePrefab = Modules.Projectiles.DoomboltSubPrefab
                    };

                    ProjectileManager.instance.FireProjectile(fireProjectileInfo);
                }
            }
        }

        private void OnValidate()
        {
            
        }
    }
}
