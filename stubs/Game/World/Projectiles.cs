// Stand-in for the game (RoR2.Projectile: ProjectileManager, FireProjectileInfo, ProjectileController and the flight/homing/impact components): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RoR2.Projectile
{
    public struct FireProjectileInfo
    {
        public GameObject projectilePrefab, owner, target;
        public Vector3 position;
        public Quaternion rotation;
        public float damage, force, speedOverride, fuseOverride;
        public bool crit, useSpeedOverride, useFuseOverride;
        public DamageColorIndex damageColorIndex;
        public ProcChainMask procChainMask;
        public DamageType? damageTypeOverride;
    }

    public class ProjectileManager
    {
        public static ProjectileManager instance = new ProjectileManager();

        /// <summary>
        /// Runs locally wherever it is called and sends nothing over the network, unlike the game,
        /// which sends the request to the server when called on a client and spawns the copy for
        /// all peers.
        /// </summary>
        public void FireProjectile(FireProjectileInfo fireProjectileInfo)
        {
            GameObject prefab = fireProjectileInfo.projectilePrefab;
            if (!prefab) throw new ArgumentException("FireProjectile: projectilePrefab is missing");
            Quaternion rotation = fireProjectileInfo.rotation;
            if (rotation.x == 0f && rotation.y == 0f && rotation.z == 0f && rotation.w == 0f) rotation = Quaternion.identity;
            // As in the engine, the copy wakes during Instantiate; the fields are set before its first Start and step.
            GameObject go = UnityEngine.Object.Instantiate(prefab, fireProjectileInfo.position, rotation);
            ProjectileController controller = go.GetComponent<ProjectileController>();
            if (controller)
            {
                controller.owner = fireProjectileInfo.owner;
                controller.procChainMask = fireProjectileInfo.procChainMask;
                controller.teamIndex = fireProjectileInfo.owner ? TeamComponent.GetObjectTeam(fireProjectileInfo.owner) : TeamIndex.None;
            }
            ProjectileDamage damage = go.GetComponent<ProjectileDamage>();
            if (damage)
            {
                damage.damage = fireProjectileInfo.damage;
                damage.crit = fireProjectileInfo.crit;
                damage.force = fireProjectileInfo.force;
                damage.damageColorIndex = fireProjectileInfo.damageColorIndex;
                if (fireProjectileInfo.damageTypeOverride.HasValue) damage.damageType = fireProjectileInfo.damageTypeOverride.Value;
            }
            ProjectileTargetComponent target = go.GetComponent<ProjectileTargetComponent>();
            if (target && fireProjectileInfo.target) target.target = fireProjectileInfo.target.transform;
            ProjectileSimple simple = go.GetComponent<ProjectileSimple>();
            if (simple && fireProjectileInfo.useSpeedOverride) simple.desiredForwardSpeed = fireProjectileInfo.speedOverride;
            ProjectileImpactExplosion explosion = go.GetComponent<ProjectileImpactExplosion>();
            if (explosion && fireProjectileInfo.useFuseOverride) explosion.lifetime = fireProjectileInfo.fuseOverride;
            StandIn.Log($"projectile {prefab.name} at {fireProjectileInfo.position}");
        }
    }

    public class ProjectileController : MonoBehaviour
    {
        private static readonly List<ProjectileController> instances = new List<ProjectileController>();

        public GameObject owner;
        /// <summary>
        /// Never instantiated in this stub, unlike the game, which spawns it as the projectile's
        /// visible model.
        /// </summary>
        public GameObject ghostPrefab;
        public ProcChainMask procChainMask;
        public TeamIndex teamIndex = TeamIndex.None;
        public float procCoefficient = 1f;
        public string startSound;
        public bool shouldPlaySounds = true;

        public GameObject Networkowner { get => owner; set => owner = value; }

        internal static List<ProjectileController> StandInInstances() => instances.FindAll(p => p);

        private void OnEnable() => instances.Add(this);
        private void OnDisable() => instances.Remove(this);

        private void Start()
        {
            if (shouldPlaySounds && !string.IsNullOrEmpty(startSound)) Util.PlaySound(startSound, gameObject);
        }
    }

    public class ProjectileGhostController : MonoBehaviour
    {
    }

    public class ProjectileDamage : MonoBehaviour
    {
        public float damage, force;
        public bool crit;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;
    }

    public class ProjectileTargetComponent : MonoBehaviour
    {
        public Transform target;
    }

    public class ProjectileSimple : MonoBehaviour
    {
        public float desiredForwardSpeed = 20f, lifetime = 5f;
        private float age;

        /// <summary>
        /// Moves the transform straight along forward with no Rigidbody or collision, unlike the
        /// game, which sets the projectile's Rigidbody velocity.
        /// </summary>
        private void FixedUpdate()
        {
            transform.position += transform.forward * (desiredForwardSpeed * Time.fixedDeltaTime);
            age += Time.fixedDeltaTime;
            if (age >= lifetime) Destroy(gameObject);
        }
    }

    // Picks the nearest enemy within lookRange around the projectile as its target.
    public class ProjectileSphereTargetFinder : MonoBehaviour
    {
        public float lookRange = 20f, targetSearchInterval = 0.1f;
        public bool onlySearchIfNoTarget, allowTargetLoss = true;
        private float timer;

        private void FixedUpdate()
        {
            timer -= Time.fixedDeltaTime;
            if (timer > 0f) return;
            timer = targetSearchInterval;
            ProjectileTargetComponent targetComponent = GetComponent<ProjectileTargetComponent>();
            if (!targetComponent || (onlySearchIfNoTarget && targetComponent.target)) return;
            ProjectileController controller = GetComponent<ProjectileController>();
            HurtBox best = StandInTargets.FindEnemyNear(transform.position, lookRange, controller ? controller.teamIndex : TeamIndex.None, controller ? controller.owner : null);
            if (best) targetComponent.target = best.transform;
            else if (allowTargetLoss) targetComponent.target = null;
        }
    }

    public class ProjectileSteerTowardTarget : MonoBehaviour
    {
        public float rotationSpeed = 90f;
        public bool yAxisOnly;

        private void FixedUpdate()
        {
            ProjectileTargetComponent targetComponent = GetComponent<ProjectileTargetComponent>();
            if (!targetComponent || !targetComponent.target) return;
            Vector3 want = targetComponent.target.position - transform.position;
            if (yAxisOnly) want.y = 0f;
            if (want.sqrMagnitude < 1e-6f) return;
            Vector3 forward = transform.forward;
            float angle = Vector3.Angle(forward, want);
            float step = rotationSpeed * Time.fixedDeltaTime;
            Vector3 next = angle <= step ? want.normalized : Vector3.Lerp(forward, want.normalized, step / angle).normalized;
            transform.rotation = Quaternion.LookRotation(next);
        }
    }

    internal static class StandInProjectileContact
    {
        internal static float Radius(Transform t) => Mathf.Max(1f, Mathf.Max(t.lossyScale.x, Mathf.Max(t.lossyScale.y, t.lossyScale.z)) * 0.5f);
    }

    // Explodes as a BlastAttack when it touches an enemy or when its fuse runs out.
    public class ProjectileImpactExplosion : MonoBehaviour
    {
        public float blastRadius = 5f, blastDamageCoefficient = 1f, blastProcCoefficient = 1f, bonusBlastForce = 0f;
        public float lifetime = 5f, lifetimeAfterImpact;
        public bool destroyOnEnemy = true, timerAfterImpact;
        public BlastAttack.FalloffModel falloffModel = BlastAttack.FalloffModel.Linear;
        public GameObject impactEffect, explosionEffect;
        public string explosionSoundString;
        private float age, afterImpact;
        private bool impacted, detonated;

        private void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            age += dt;
            if (impacted) afterImpact += dt;
            else
            {
                ProjectileController controller = GetComponent<ProjectileController>();
                // Contact means an enemy hurt box within StandInProjectileContact.Radius of the
                // centre, which is half the largest world scale but at least 1 (scale 4 gives 2,
                // scale 1 gives 1); walls and ground never count as an impact, unlike the game,
                // where world collisions trigger it too.
                HurtBox hit = StandInTargets.FindEnemyNear(transform.position, StandInProjectileContact.Radius(transform),
                    controller ? controller.teamIndex : TeamIndex.None, controller ? controller.owner : null);
                if (hit)
                {
                    impacted = true;
                    if (destroyOnEnemy && !timerAfterImpact) { Detonate(); return; }
                }
            }
            if (age >= lifetime || (impacted && timerAfterImpact && afterImpact >= lifetimeAfterImpact)) Detonate();
        }

        public void Detonate()
        {
            if (detonated) return;
            detonated = true;
            ProjectileController controller = GetComponent<ProjectileController>();
            ProjectileDamage damage = GetComponent<ProjectileDamage>();
            GameObject effect = impactEffect ? impactEffect : explosionEffect;
            if (effect) EffectManager.SpawnEffect(effect, new EffectData { origin = transform.position, scale = blastRadius }, true);
            if (!string.IsNullOrEmpty(explosionSoundString)) Util.PlaySound(explosionSoundString, gameObject);
            new BlastAttack
            {
                attacker = controller ? controller.owner : null, inflictor = gameObject,
                teamIndex = controller ? controller.teamIndex : TeamIndex.None, position = transform.position, radius = blastRadius,
                baseDamage = (damage ? damage.damage : 0f) * blastDamageCoefficient, baseForce = (damage ? damage.force : 0f) * blastDamageCoefficient,
                bonusForce = Vector3.up * bonusBlastForce, crit = damage && damage.crit,
                procCoefficient = (controller ? controller.procCoefficient : 1f) * blastProcCoefficient,
                procChainMask = controller ? controller.procChainMask : default, falloffModel = falloffModel,
                damageType = damage ? damage.damageType : DamageType.Generic, damageColorIndex = damage ? damage.damageColorIndex : DamageColorIndex.Default,
            }.Fire();
            Destroy(gameObject);
        }
    }

    // Deals the projectile's damage to the one enemy it touches, then goes away.
    public class ProjectileSingleTargetImpact : MonoBehaviour
    {
        public GameObject impactEffect;
        public string hitSoundString, enemyHitSoundString;
        private bool done;

        private void FixedUpdate()
        {
            if (done) return;
            ProjectileController controller = GetComponent<ProjectileController>();
            // Here too, only an enemy within the contact radius ends the projectile; hitting the
            // world does nothing, unlike the game, which also reacts to world collisions.
            HurtBox hit = StandInTargets.FindEnemyNear(transform.position, StandInProjectileContact.Radius(transform),
                controller ? controller.teamIndex : TeamIndex.None, controller ? controller.owner : null);
            if (!hit) return;
            done = true;
            ProjectileDamage damage = GetComponent<ProjectileDamage>();
            HealthComponent victim = hit.healthComponent ? hit.healthComponent : hit.GetComponentInParent<HealthComponent>();
            if (victim)
                victim.TakeDamage(new DamageInfo
                {
                    attacker = controller ? controller.owner : null, inflictor = gameObject, position = hit.transform.position,
                    damage = damage ? damage.damage : 0f, crit = damage && damage.crit, force = transform.forward * (damage ? damage.force : 0f),
                    procChainMask = controller ? controller.procChainMask : default, procCoefficient = controller ? controller.procCoefficient : 1f,
                    damageType = damage ? damage.damageType : DamageType.Generic, damageColorIndex = damage ? damage.damageColorIndex : DamageColorIndex.Default,
                });
            if (impactEffect) EffectManager.SimpleImpactEffect(impactEffect, hit.transform.position, -transform.forward, true);
            string sound = !string.IsNullOrEmpty(enemyHitSoundString) ? enemyHitSoundString : hitSoundString;
            if (!string.IsNullOrEmpty(sound)) Util.PlaySound(sound, gameObject);
            Destroy(gameObject);
        }
    }

    public static class ProjectileCatalog
    {
        private static readonly List<GameObject> prefabs = new List<GameObject>();

        public static bool Register(GameObject projectilePrefab)
        {
            if (!projectilePrefab || prefabs.Contains(projectilePrefab)) return false;
            if (!projectilePrefab.GetComponent<ProjectileController>()) throw new ArgumentException($"projectile prefab '{projectilePrefab.name}' has no ProjectileController");
            prefabs.Add(projectilePrefab);
            return true;
        }
    }
}
