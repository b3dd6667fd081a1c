// Stand-in for the game (RoR2 attacks: BlastAttack, OverlapAttack, BulletAttack, LayerIndex): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RoR2
{
    // The live bodies and their hurtboxes, as the attacks see them.
    internal static class StandInTargets
    {
        internal static List<CharacterBody> LiveBodies()
        {
            var list = new List<CharacterBody>();
            foreach (CharacterBody b in CharacterBody.readOnlyInstancesList)
                if (b && b.gameObject.activeInHierarchy && b.healthComponent && b.healthComponent.alive) list.Add(b);
            return list;
        }

        internal static HashSet<int> CopyTags(HashSet<int> tags) => tags != null ? new HashSet<int>(tags) : null;

        // The enabled hurtboxes of a body (a body turning its hurtboxes off cannot be hit).
        internal static List<HurtBox> HurtBoxes(CharacterBody body)
        {
            var list = new List<HurtBox>();
            HurtBoxGroup group = body.hurtBoxGroup;
            if (group && group.hurtBoxes != null)
                foreach (HurtBox h in group.hurtBoxes) if (h && h.enabled) list.Add(h);
            HurtBox main = body.mainHurtBox;
            if (list.Count == 0 && main && main.enabled) list.Add(main);
            return list;
        }

        internal static HurtBox Nearest(CharacterBody body, Vector3 point, out float distance)
        {
            HurtBox best = null;
            distance = float.PositiveInfinity;
            foreach (HurtBox h in HurtBoxes(body))
            {
                float d = Vector3.Distance(h.transform.position, point);
                if (d < distance) { distance = d; best = h; }
            }
            return best;
        }

        // The nearest enemy hurtbox of `team` within `radius` of `point`, skipping `ignore`; with a cone,
        // only one within coneAngle (full width, degrees) around coneForward.
        internal static HurtBox FindEnemyNear(Vector3 point, float radius, TeamIndex team, GameObject ignore, Vector3 coneForward = default, float coneAngle = 360f)
        {
            HurtBox best = null;
            float bestDistance = float.PositiveInfinity;
            foreach (CharacterBody body in LiveBodies())
            {
                if (body.gameObject == ignore || !FriendlyFireManager.ShouldDirectHitProceed(body.healthComponent, team)) continue;
                HurtBox h = Nearest(body, point, out float d);
                if (!h || d > radius || d >= bestDistance) continue;
                if (coneAngle < 360f && Vector3.Angle(coneForward, h.transform.position - point) > coneAngle * 0.5f) continue;
                best = h; bestDistance = d;
            }
            return best;
        }
    }

    public struct LayerIndex
    {
        public int intVal;
        public static readonly LayerIndex world = new LayerIndex { intVal = 11 };
        public static readonly LayerIndex entityPrecise = new LayerIndex { intVal = 22 };
        public LayerMask mask => (LayerMask)(1 << intVal);
    }

    public class BlastAttack
    {
        public enum FalloffModel { None, Linear, SweetSpot }
        public enum LoSType { None }
        public struct HitPoint { public HurtBox hurtBox; public Vector3 hitPosition, hitNormal; public float distanceSqr; }
        public struct Result { public HitPoint[] hitPoints; }

        public GameObject attacker, inflictor;
        public TeamIndex teamIndex;
        public Vector3 position, bonusForce;
        public float radius, baseDamage, baseForce, procCoefficient = 1f;
        public bool crit;
        public FalloffModel falloffModel = FalloffModel.Linear;
        public LoSType losType;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;
        public ProcChainMask procChainMask;
        public EffectIndex impactEffect = EffectIndex.Invalid;
        public HashSet<int> standInDamageTags;

        private float Falloff(float distance)
        {
            float t = radius > 0f ? Mathf.Clamp01(distance / radius) : 0f;
            switch (falloffModel)
            {
                case FalloffModel.Linear: return 1f - t;
                case FalloffModel.SweetSpot: return t <= 0.25f ? 1f : 0.25f;
                default: return 1f;
            }
        }

        /// <summary>
        /// Reach is measured to the centre of each body's nearest enabled hurtbox, not to collider
        /// surfaces as the game's sphere overlap does, so a body is struck only when that centre
        /// lies within radius; losType is never read, so walls never shield anyone from the blast.
        /// </summary>
        public Result Fire()
        {
            var hits = new List<HitPoint>();
            foreach (CharacterBody body in StandInTargets.LiveBodies())
            {
                if (!FriendlyFireManager.ShouldSplashHitProceed(body.healthComponent, teamIndex)) continue;
                HurtBox hurtBox = StandInTargets.Nearest(body, position, out float distance);
                if (!hurtBox || distance > radius) continue;
                Vector3 p = hurtBox.transform.position;
                hits.Add(new HitPoint { hurtBox = hurtBox, hitPosition = p, hitNormal = (p - position).normalized, distanceSqr = distance * distance });
            }
            foreach (HitPoint hit in hits)
            {
                HealthComponent victim = hit.hurtBox.healthComponent ? hit.hurtBox.healthComponent : hit.hurtBox.GetComponentInParent<HealthComponent>();
                if (!victim || !victim.alive) continue;
                float falloff = Falloff(Mathf.Sqrt(hit.distanceSqr));
                victim.TakeDamage(new DamageInfo
                {
                    attacker = attacker, inflictor = inflictor, damage = baseDamage * falloff, crit = crit,
                    force = (hit.hitNormal * baseForce + bonusForce) * falloff, position = hit.hitPosition,
                    procChainMask = procChainMask, procCoefficient = procCoefficient, damageType = damageType | DamageType.AOE,
                    damageColorIndex = damageColorIndex, standInDamageTags = StandInTargets.CopyTags(standInDamageTags),
                });
                if (impactEffect != EffectIndex.Invalid) EffectManager.SpawnEffect(impactEffect, new EffectData { origin = hit.hitPosition }, true);
            }
            return new Result { hitPoints = hits.ToArray() };
        }
    }

    public class OverlapAttack
    {
        public GameObject attacker, inflictor, hitEffectPrefab;
        public TeamIndex teamIndex;
        public float damage = 1f, procCoefficient = 1f, pushAwayForce;
        public bool isCrit;
        public Vector3 forceVector;
        public HitBoxGroup hitBoxGroup;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;
        public ProcChainMask procChainMask;
        public HashSet<int> standInDamageTags;
        private readonly List<HealthComponent> ignoredHealthComponentList = new List<HealthComponent>();

        private static bool Inside(HitBox box, Vector3 point)
        {
            // A hitbox is a unit cube under its transform: inside when every local coordinate is within half a unit.
            Vector3 local = box.transform.InverseTransformPoint(point);
            return Mathf.Abs(local.x) <= 0.5f && Mathf.Abs(local.y) <= 0.5f && Mathf.Abs(local.z) <= 0.5f;
        }

        /// <summary>
        /// A hurtbox counts only when its transform position lies inside an active hitbox, whereas
        /// the game tests hitbox volumes against hurtbox colliders, so a hurtbox that merely
        /// overlaps a hitbox at its edge is missed here.
        /// </summary>
        public bool Fire(List<HurtBox> hitResults = null)
        {
            if (!hitBoxGroup || hitBoxGroup.hitBoxes == null) return false;
            bool any = false;
            foreach (CharacterBody body in StandInTargets.LiveBodies())
            {
                HealthComponent victim = body.healthComponent;
                if (body.gameObject == attacker || ignoredHealthComponentList.Contains(victim)) continue;
                if (!FriendlyFireManager.ShouldDirectHitProceed(victim, teamIndex)) continue;
                HurtBox hurtBox = null;
                foreach (HurtBox h in StandInTargets.HurtBoxes(body))
                {
                    foreach (HitBox box in hitBoxGroup.hitBoxes)
                        if (box && box.gameObject.activeInHierarchy && Inside(box, h.transform.position)) { hurtBox = h; break; }
                    if (hurtBox) break;
                }
                if (!hurtBox) continue;
                ignoredHealthComponentList.Add(victim);
                any = true;
                hitResults?.Add(hurtBox);
                Vector3 p = hurtBox.transform.position;
                Vector3 push = attacker ? (p - attacker.transform.position).normalized * pushAwayForce : Vector3.zero;
                victim.TakeDamage(new DamageInfo
                {
                    attacker = attacker, inflictor = inflictor, damage = damage, crit = isCrit, force = forceVector + push, position = p,
                    procChainMask = procChainMask, procCoefficient = procCoefficient, damageType = damageType, damageColorIndex = damageColorIndex,
                    standInDamageTags = StandInTargets.CopyTags(standInDamageTags),
                });
                if (hitEffectPrefab) EffectManager.SimpleImpactEffect(hitEffectPrefab, p, -push, true);
            }
            return any;
        }
    }

    public class BulletAttack
    {
        public enum FalloffModel { None, DefaultBullet, Buckshot }
        public struct BulletHit
        {
            public Vector3 direction, point, surfaceNormal;
            public float distance;
            public HurtBox hitHurtBox;
        }
        public delegate bool HitCallback(BulletAttack bulletAttack, ref BulletHit hitInfo);

        public GameObject owner, weapon, hitEffectPrefab, tracerEffectPrefab;
        public Vector3 origin, aimVector;
        public float maxDistance = 200f, radius, damage = 1f, force, procCoefficient = 1f, minSpread, maxSpread;
        public bool isCrit, smartCollision;
        public FalloffModel falloffModel = FalloffModel.DefaultBullet;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;
        public ProcChainMask procChainMask;
        public LayerMask hitMask = (LayerMask)((1 << LayerIndex.entityPrecise.intVal) | (1 << LayerIndex.world.intVal));
        public LayerMask stopperMask = LayerIndex.world.mask;
        public HitCallback hitCallback = defaultHitCallback;
        public HashSet<int> standInDamageTags;

        private float Falloff(float distance)
        {
            switch (falloffModel)
            {
                case FalloffModel.DefaultBullet: return Mathf.Lerp(1f, 0.5f, Mathf.Clamp01((distance - 25f) / 35f));
                case FalloffModel.Buckshot: return Mathf.Lerp(1f, 0.25f, Mathf.Clamp01((distance - 15f) / 10f));
                default: return 1f;
            }
        }

        public static bool defaultHitCallback(BulletAttack bulletAttack, ref BulletHit hitInfo)
        {
            HurtBox hurtBox = hitInfo.hitHurtBox;
            if (!hurtBox) return false;
            HealthComponent victim = hurtBox.healthComponent ? hurtBox.healthComponent : hurtBox.GetComponentInParent<HealthComponent>();
            if (!victim) return false;
            victim.TakeDamage(new DamageInfo
            {
                attacker = bulletAttack.owner, inflictor = bulletAttack.weapon, damage = bulletAttack.damage * bulletAttack.Falloff(hitInfo.distance),
                crit = bulletAttack.isCrit, force = hitInfo.direction * bulletAttack.force, position = hitInfo.point,
                procChainMask = bulletAttack.procChainMask, procCoefficient = bulletAttack.procCoefficient, damageType = bulletAttack.damageType,
                damageColorIndex = bulletAttack.damageColorIndex,
                standInDamageTags = StandInTargets.CopyTags(bulletAttack.standInDamageTags),
            });
            if (bulletAttack.hitEffectPrefab) EffectManager.SimpleImpactEffect(bulletAttack.hitEffectPrefab, hitInfo.point, hitInfo.surfaceNormal, true);
            return true;
        }

        /// <summary>
        /// Unlike the game's bullet, which is cast through physics and spread between minSpread and
        /// maxSpread, this shot flies exactly along aimVector, ignoring spread and smartCollision.
        /// It never meets world geometry: hits come only from hurtbox centres within max(radius,
        /// 0.5) of the line. Walls therefore neither stop it nor reach hitCallback, and the tracer
        /// runs the full maxDistance unless an entity stops it.
        /// </summary>
        public void Fire()
        {
            Vector3 dir = aimVector.sqrMagnitude > 0f ? aimVector.normalized : Vector3.forward;
            bool hitsEntities = (hitMask.value & (1 << LayerIndex.entityPrecise.intVal)) != 0;
            bool entitiesStop = (stopperMask.value & (1 << LayerIndex.entityPrecise.intVal)) != 0;
            TeamIndex team = owner ? TeamComponent.GetObjectTeam(owner) : TeamIndex.None;
            var hits = new List<BulletHit>();
            if (hitsEntities)
                foreach (CharacterBody body in StandInTargets.LiveBodies())
                {
                    if (body.gameObject == owner || !FriendlyFireManager.ShouldDirectHitProceed(body.healthComponent, team)) continue;
                    foreach (HurtBox h in StandInTargets.HurtBoxes(body))
                    {
                        Vector3 p = h.transform.position;
                        float along = Vector3.Dot(p - origin, dir);
                        if (along < 0f || along > maxDistance) continue;
                        Vector3 closest = origin + dir * along;
                        if (Vector3.Distance(closest, p) > Mathf.Max(radius, 0.5f)) continue;
                        hits.Add(new BulletHit { direction = dir, point = closest, surfaceNormal = -dir, distance = along, hitHurtBox = h });
                        break;
                    }
                }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            Vector3 end = origin + dir * maxDistance;
            for (int i = 0; i < hits.Count; i++)
            {
                BulletHit hit = hits[i];
                hitCallback?.Invoke(this, ref hit);
                if (entitiesStop) { end = hit.point; break; }
            }
            if (tracerEffectPrefab) EffectManager.SpawnEffect(tracerEffectPrefab, new EffectData { origin = end, start = origin }, true);
        }
    }
}
