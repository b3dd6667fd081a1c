using MystMod.SkillStates.Myst.Spells;
using MystMod.SkillStates.Myst.Spells.Orbs;
using R2API;
using RoR2;
using RoR2.Projectile;
using System.Collections.Generic;
using UnityEngine;

namespace MystMod.Modules
{
    /// <summary>
    /// The spell projectiles, each a clone of a game projectile with Myst's visuals. Every field
    /// stays null until RegisterProjectiles has run, which needs PopulateAssets (the visuals) and
    /// ReadConfig (the proc coefficients the spells read from config) first.
    /// </summary>
    internal static class Projectiles
    {
        internal static GameObject FireballPrefab;
        internal static GameObject AcidSplashPrefab;
        internal static GameObject DoomboltMainPrefab;
        internal static GameObject DoomboltSubPrefab;
        internal static GameObject MagnetPrefab;
        internal static GameObject MagicMissilePrefab;

        /// <summary>
        /// Every projectile built here, in build order, for content registration.
        /// </summary>
        internal static List<GameObject> projectilePrefabs = new List<GameObject>();

        /// <summary>
        /// Run this once. Fireball, Magnet and Doombolt pass damage / 100 when they fire, while
        /// their info texts show the coefficient itself, so their blasts multiply by 100 again.
        /// Acid Splash and Magic Missile pass their full damage.
        /// </summary>
        internal static void RegisterProjectiles()
        {
            // Explodes on impact and burns everything in the blast.
            FireballPrefab = CloneProjectile("MageFireboltBasic", "MystFireballProjectile", Fireball.procCoefficient, DamageType.IgniteOnHit);
            SetGhost(FireballPrefab, Assets.SpellFireball);
            SetFlight(FireballPrefab, 40f, 6f);
            AddHoming(FireballPrefab, 180f);
            SetExplosion(FireballPrefab, 6f, 100f, Fireball.procCoefficient, Assets.SpellFireballExplosion, 5f);

            // A single hit on the target; the debuffs ride on it.
            AcidSplashPrefab = CloneProjectile("CrocoSpit", "MystAcidSplashProjectile", AcidSplash.procCoefficient, DamageType.Generic);
            SetGhost(AcidSplashPrefab, Assets.SpellAcidSplash);
            SetFlight(AcidSplashPrefab, 40f, 5f);
            AddHoming(AcidSplashPrefab, 180f);
            AcidSplashPrefab.AddComponent<MystProjectileDebuffInflictor>().duration = 8f;

            // The sub-bolts are fired in random directions with no target, so each looks for the
            // nearest enemy itself.
            DoomboltSubPrefab = CloneProjectile("MageFireboltBasic", "MystDoomboltSubProjectile", Doombolt.procCoefficient, DamageType.Generic);
            SetFlight(DoomboltSubPrefab, 30f, 4f);
            AddHoming(DoomboltSubPrefab, 360f);
            DoomboltSubPrefab.AddComponent<ProjectileSphereTargetFinder>().lookRange = 30f;
            SetExplosion(DoomboltSubPrefab, 3f, 100f, Doombolt.procCoefficient, null, 3f);

            // The slow main bolt drifts toward the target, firing sub-bolts until it bursts.
            DoomboltMainPrefab = CloneProjectile("LemurianBigFireball", "MystDoomboltMainProjectile", Doombolt.procCoefficient, DamageType.Generic);
            SetFlight(DoomboltMainPrefab, 8f, 6f);
            AddHoming(DoomboltMainPrefab, 90f);
            SetExplosion(DoomboltMainPrefab, 10f, 100f, Doombolt.procCoefficient, Assets.SpellDoomboltBlast, 5f);
            MystProjectileSubEmitter subEmitter = DoomboltMainPrefab.AddComponent<MystProjectileSubEmitter>();
            subEmitter.initialFireDelay = 0.5f;
            subEmitter.fireDelay = 0.5f;
            // A sub-bolt carries half the main bolt's damage, and its own blast multiplies by 100
            // as well, so each deals half the shown coefficient.
            subEmitter.damageCoefficient = 0.5f;
            subEmitter.subProjectilePrefab = DoomboltSubPrefab;

            // The field stays where it is placed, above its target, and pulls enemies in for its
            // whole lifetime. Its damage coefficient is 0, so it has no blast to scale.
            MagnetPrefab = CloneProjectile("GravSphere", "MystMagnetProjectile", Magnet.procCoefficient, DamageType.Generic);
            SetGhost(MagnetPrefab, Assets.SpellMagnet);
            SetFlight(MagnetPrefab, 0f, 5f);

            // Each missile starts on its own rolled path and curves onto its target.
            MagicMissilePrefab = CloneProjectile("MageFireboltBasic", "MystMagicMissileProjectile", MagicMissile.procCoefficient, DamageType.Generic);
            SetGhost(MagicMissilePrefab, Assets.SpellMagicMissile);
            SetFlight(MagicMissilePrefab, 35f, 6f);
            AddHoming(MagicMissilePrefab, 360f);
            SetExplosion(MagicMissilePrefab, 2f, 1f, MagicMissile.procCoefficient, Assets.SpellMagicMissileExplosion, 5f);

            projectilePrefabs.Add(FireballPrefab);
            projectilePrefabs.Add(AcidSplashPrefab);
            projectilePrefabs.Add(DoomboltSubPrefab);
            projectilePrefabs.Add(DoomboltMainPrefab);
            projectilePrefabs.Add(MagnetPrefab);
            projectilePrefabs.Add(MagicMissilePrefab);
        }

        private static GameObject CloneProjectile(string projectileName, string newName, float procCoefficient, DamageType damageType)
        {
            GameObject prefab = PrefabAPI.InstantiateClone(LegacyResourcesAPI.Load<GameObject>("Prefabs/Projectiles/" + projectileName), newName, true);
            prefab.GetComponent<ProjectileController>().procCoefficient = procCoefficient;
            prefab.GetComponent<ProjectileDamage>().damageType = damageType;
            return prefab;
        }

        /// <summary>
        /// The bundle visuals come without a ghost controller, so one is added to the bundle
        /// prefab itself.
        /// </summary>
        private static void SetGhost(GameObject prefab, GameObject ghost)
        {
            ghost.AddComponent<ProjectileGhostController>();
            prefab.GetComponent<ProjectileController>().ghostPrefab = ghost;
        }

        private static void SetFlight(GameObject prefab, float speed, float lifetime)
        {
            ProjectileSimple projectileSimple = prefab.GetComponent<ProjectileSimple>();
            projectileSimple.desiredForwardSpeed = speed;
            projectileSimple.lifetime = lifetime;
        }

        /// <summary>
        /// ProjectileManager hands FireProjectileInfo.target to the target component, and the
        /// projectile turns toward it at rotationSpeed degrees per second.
        /// </summary>
        private static void AddHoming(GameObject prefab, float rotationSpeed)
        {
            prefab.AddComponent<ProjectileTargetComponent>();
            prefab.AddComponent<ProjectileSteerTowardTarget>().rotationSpeed = rotationSpeed;
        }

        /// <summary>
        /// The blast deals the projectile's damage times damageCoefficient when it hits an enemy,
        /// or when lifetime runs out.
        /// </summary>
        private static void SetExplosion(GameObject prefab, float radius, float damageCoefficient, float procCoefficient, GameObject impactEffect, float lifetime)
        {
            ProjectileImpactExplosion impactExplosion = prefab.GetComponent<ProjectileImpactExplosion>();
            impactExplosion.blastRadius = radius;
            impactExplosion.blastDamageCoefficient = damageCoefficient;
            impactExplosion.blastProcCoefficient = procCoefficient;
            impactExplosion.impactEffect = impactEffect;
            impactExplosion.destroyOnEnemy = true;
            impactExplosion.lifetime = lifetime;
        }
    }
}
