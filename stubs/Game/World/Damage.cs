// Stand-in for the game (RoR2 damage: DamageInfo, DamageReport, HealthComponent, GlobalEventManager, DotController): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RoR2
{
    [Flags]
    public enum DamageType : uint
    {
        /// <summary>
        /// In this stub, the set of flags and their bit values differ from the game's DamageType.
        /// For example, the game puts ResetCooldownsOnKill at bit 2, where Stun1s sits here, so
        /// flags stored or compared as numbers won't match the game.
        /// </summary>
        Generic = 0, NonLethal = 1u << 0, BypassArmor = 1u << 1, Stun1s = 1u << 2, Freeze2s = 1u << 3, Shock5s = 1u << 4,
        WeakOnHit = 1u << 5, BleedOnHit = 1u << 6, BonusToLowHealth = 1u << 7, BypassBlock = 1u << 8,
        BypassOneShotProtection = 1u << 9, DoT = 1u << 10, AOE = 1u << 11, FlatHealth = 1u << 12, SlowOnHit = 1u << 13, IgniteOnHit = 1u << 14,
    }

    public enum DamageColorIndex { Default, Bleed, Heal, Item, Poison }

    public struct ProcChainMask
    {
    }

    public interface IOnDamageInflictedServerReceiver { void OnDamageInflictedServer(DamageReport damageReport); }
    public interface IOnKilledServerReceiver { void OnKilledServer(DamageReport damageReport); }
    public interface IInteractable { }

    public class DamageInfo
    {
        public GameObject attacker, inflictor;
        public float damage, procCoefficient = 1f;
        public bool crit, rejected, canRejectForce = true;
        public Vector3 position, force;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;
        public ProcChainMask procChainMask;
        public DotController.DotIndex dotIndex = DotController.DotIndex.None;
        public HashSet<int> standInDamageTags;
    }

    public class DamageReport
    {
        public readonly DamageInfo damageInfo;
        public readonly CharacterBody victimBody, attackerBody;
        public readonly GameObject attacker;
        public readonly TeamIndex attackerTeamIndex;
        public readonly float damageDealt;

        public DamageReport(DamageInfo damageInfo, HealthComponent victim, float damageDealt, float combinedHealthBeforeDamage)
        {
            this.damageInfo = damageInfo;
            this.damageDealt = damageDealt;
            attacker = damageInfo?.attacker;
            victimBody = victim ? victim.body : null;
            attackerBody = attacker ? attacker.GetComponent<CharacterBody>() : null;
            attackerTeamIndex = attacker ? TeamComponent.GetObjectTeam(attacker) : TeamIndex.None;
        }
    }

    public class HealthComponent : MonoBehaviour
    {
        public CharacterBody body;
        public ModelLocator modelLocator;
        public float health, shield, barrier;
        public bool godMode;
        private bool filled, dead;
        private float knownFullHealth, frozenTimer;

        public float fullHealth => body ? body.maxHealth : 0f;
        public float fullShield => body ? body.maxShield : 0f;
        public float combinedHealth => health + shield + barrier;
        public float fullCombinedHealth => fullHealth + fullShield;
        public float combinedHealthFraction => fullCombinedHealth > 0f ? combinedHealth / fullCombinedHealth : 0f;
        /// <summary>
        /// In the game, alive is simply health above zero. Here, a component whose pools have not
        /// yet been filled counts as alive even at zero health, and once Die has run it stays dead
        /// even if healed.
        /// </summary>
        public bool alive => !dead && (!filled || health > 0f);

        private void Awake()
        {
            if (!body) body = GetComponent<CharacterBody>();
            if (!modelLocator) modelLocator = GetComponent<ModelLocator>();
        }

        private void Start() => Fill();

        // The first time the body reports its stats, the pools start full; later raises of the maximum add the difference.
        private void Fill()
        {
            float full = fullHealth;
            if (!filled && full > 0f)
            {
                filled = true;
                health = full;
                shield = fullShield;
            }
            else if (filled && !dead && full > knownFullHealth) health += full - knownFullHealth;
            if (filled) { health = Mathf.Min(health, full); shield = Mathf.Min(shield, fullShield); }
            knownFullHealth = full;
        }

        private void FixedUpdate()
        {
            Fill();
            if (frozenTimer > 0f) frozenTimer -= Time.fixedDeltaTime;
        }

        public void TakeDamage(DamageInfo damageInfo) => On.RoR2.HealthComponent.InvokeTakeDamage(this, damageInfo, (self, info) => self.TakeDamageServer(info));

        private void TakeDamageServer(DamageInfo info)
        {
            if (info == null || !alive) return;
            Fill();
            if (godMode || (body && body.HasBuff(RoR2Content.Buffs.HiddenInvincibility))) info.rejected = true;
            if (info.rejected) return;
            float before = combinedHealth;
            float damage = info.damage;
            if ((info.damageType & DamageType.BonusToLowHealth) != 0) damage *= Mathf.Lerp(3f, 1f, combinedHealthFraction);
            if (info.crit) damage *= 2f;
            if ((info.damageType & DamageType.BypassArmor) == 0 && body)
            {
                float armor = body.armor;
                damage *= armor >= 0f ? 100f / (100f + armor) : 2f - 100f / (100f - armor);
            }
            damage = Mathf.Max(0f, damage);
            float rest = damage;
            float fromBarrier = Mathf.Min(barrier, rest); barrier -= fromBarrier; rest -= fromBarrier;
            float fromShield = Mathf.Min(shield, rest); shield -= fromShield; rest -= fromShield;
            float floor = (info.damageType & DamageType.NonLethal) != 0 ? Mathf.Min(1f, health) : 0f;
            health = Mathf.Max(floor, health - rest);
            if (info.force != Vector3.zero && body && body.characterMotor) body.characterMotor.ApplyForce(info.force);
            CharacterBody attackerBody = info.attacker ? info.attacker.GetComponent<CharacterBody>() : null;
            if (body) { body.outOfDangerStopwatch = 0f; body.outOfCombatStopwatch = 0f; }
            if (attackerBody) attackerBody.outOfCombatStopwatch = 0f;
            StandIn.Log($"damage {damage:0.##} to {name}{(info.crit ? " (crit)" : "")} -> {health:0.##}/{fullHealth:0.##}");

            var report = new DamageReport(info, this, damage, before);
            ApplyOnHitStatus(info, report);
            var notified = new HashSet<GameObject>();
            foreach (GameObject source in new[] { info.inflictor, info.attacker })
            {
                if (!source || !notified.Add(source)) continue;
                foreach (Component c in source.GetComponents<Component>())
                    if (c is IOnDamageInflictedServerReceiver r) r.OnDamageInflictedServer(report);
            }
            GlobalEventManager.ServerDamageDealt(report);
            if (health <= 0f && !dead) Die(report);
        }

        private void ApplyOnHitStatus(DamageInfo info, DamageReport report)
        {
            if (!body) return;
            if ((info.damageType & DamageType.WeakOnHit) != 0) body.AddTimedBuff(RoR2Content.Buffs.Weak, 6f);
            if ((info.damageType & DamageType.SlowOnHit) != 0) body.AddTimedBuff(RoR2Content.Buffs.Slow50, 2f);
            if ((info.damageType & DamageType.BleedOnHit) != 0 && info.attacker) DotController.InflictDot(gameObject, info.attacker, DotController.DotIndex.Bleed, 3f);
            if ((info.damageType & DamageType.IgniteOnHit) != 0 && info.attacker) DotController.InflictDot(gameObject, info.attacker, DotController.DotIndex.Burn, 4f);
            if ((info.damageType & DamageType.Freeze2s) != 0) { frozenTimer = 2f; StandIn.Log($"frozen {name} 2s"); }
            // Stun and shock are only logged in this stub. In the game, these flags make a victim
            // that can be stunned enter a stunned or shocked state. Freeze here only starts
            // frozenTimer, which nothing else reads.
            if ((info.damageType & DamageType.Stun1s) != 0) StandIn.Log($"stunned {name} 1s");
            if ((info.damageType & DamageType.Shock5s) != 0) StandIn.Log($"shocked {name} 5s");
        }

        private void Die(DamageReport report)
        {
            dead = true;
            health = 0f;
            StandIn.Log($"death {name}");
            foreach (Component c in GetComponents<Component>())
                if (c is IOnKilledServerReceiver r) r.OnKilledServer(report);
            if (GlobalEventManager.instance) GlobalEventManager.instance.OnCharacterDeath(report);
            else GlobalEventManager.RaiseDeath(report);
            if (body && body.master) body.master.OnBodyDeath(body);
            // This stub destroys the victim's object at once. In the game, the body enters a death
            // state, and that state removes the object later.
            Destroy(gameObject);
        }

        public float Heal(float amount, ProcChainMask procChainMask, bool nonRegen = true)
        {
            if (!alive || amount <= 0f) return 0f;
            Fill();
            float healed = Mathf.Min(amount, Mathf.Max(0f, fullHealth - health));
            health += healed;
            if (nonRegen && healed > 0f) StandIn.Log($"heal {healed:0.##} to {name}");
            return healed;
        }

        public void HealFraction(float frac, ProcChainMask procChainMask) => Heal(frac * fullHealth, procChainMask, true);
    }

    public class GlobalEventManager : MonoBehaviour
    {
        public static GlobalEventManager instance;
        public static event Action<DamageReport> onServerDamageDealt;
        public static event Action<DamageReport> onClientDamageNotified;
        public static event Action<DamageReport> onCharacterDeathGlobal;
        public static event Action<Interactor, IInteractable, GameObject> OnInteractionsGlobal;

        private void Awake() { if (!instance) instance = this; }
        private void OnDestroy() { if (instance == this) instance = null; }

        internal static void ServerDamageDealt(DamageReport report)
        {
            onServerDamageDealt?.Invoke(report);
            onClientDamageNotified?.Invoke(report);
        }

        internal static void RaiseDeath(DamageReport report) => onCharacterDeathGlobal?.Invoke(report);

        public void OnCharacterDeath(DamageReport damageReport) => RaiseDeath(damageReport);

        public void OnInteractionBegin(Interactor interactor, IInteractable interactable, GameObject interactableObject)
        {
            StandIn.Log($"interaction {(interactableObject ? interactableObject.name : "?")}");
            OnInteractionsGlobal?.Invoke(interactor, interactable, interactableObject);
        }
    }

    public class FriendlyFireManager
    {
        /// <summary>
        /// The game's friendly fire mode is ignored here. Splash and direct hits depend only on the
        /// teams differing or on the attacker having no team. In the game, a friendly fire or
        /// free-for-all mode can let hits within one team proceed.
        /// </summary>
        public static bool ShouldSplashHitProceed(HealthComponent victim, TeamIndex attackerTeamIndex)
            => victim && (attackerTeamIndex == TeamIndex.None || TeamComponent.GetObjectTeam(victim.gameObject) != attackerTeamIndex);

        public static bool ShouldDirectHitProceed(HealthComponent victim, TeamIndex attackerTeamIndex) => ShouldSplashHitProceed(victim, attackerTeamIndex);
    }

    // Damage over time: one component on the victim holds the stacks and ticks them through the victim's HealthComponent.
    public class DotController : MonoBehaviour
    {
        public enum DotIndex { None = -1, Bleed, Burn, Poison, Blight }

        private sealed class DotDef { public float interval, damageCoefficient; public Func<BuffDef> buff; public DamageColorIndex color; }
        private sealed class Stack { public DotIndex index; public GameObject attacker; public float damagePerTick, timeLeft, tickTimer; }

        private static readonly Dictionary<DotIndex, DotDef> defs = new Dictionary<DotIndex, DotDef>
        {
            [DotIndex.Bleed] = new DotDef { interval = 0.25f, damageCoefficient = 0.2f, buff = () => RoR2Content.Buffs.Bleeding, color = DamageColorIndex.Bleed },
            [DotIndex.Burn] = new DotDef { interval = 0.2f, damageCoefficient = 0.1f, buff = () => RoR2Content.Buffs.OnFire, color = DamageColorIndex.Item },
            [DotIndex.Poison] = new DotDef { interval = 0.333f, damageCoefficient = 0.333f, buff = () => RoR2Content.Buffs.Poisoned, color = DamageColorIndex.Poison },
            [DotIndex.Blight] = new DotDef { interval = 0.333f, damageCoefficient = 0.2f, buff = () => RoR2Content.Buffs.Blight, color = DamageColorIndex.Poison },
        };

        private readonly List<Stack> stacks = new List<Stack>();
        private CharacterBody victimBody;
        private HealthComponent victimHealth;

        public static void InflictDot(GameObject victimObject, GameObject attackerObject, DotIndex dotIndex, float duration = 8f, float damageMultiplier = 1f, uint? maxStacksFromAttacker = null)
        {
            if (!victimObject || !defs.TryGetValue(dotIndex, out DotDef def)) return;
            var health = victimObject.GetComponent<HealthComponent>();
            if (!health || !health.alive) return;
            var controller = victimObject.GetComponent<DotController>();
            if (!controller) controller = victimObject.AddComponent<DotController>();
            controller.victimHealth = health;
            controller.victimBody = victimObject.GetComponent<CharacterBody>();
            var attackerBody = attackerObject ? attackerObject.GetComponent<CharacterBody>() : null;
            float perTick = (attackerBody ? attackerBody.damage : 0f) * def.damageCoefficient * damageMultiplier;
            if (maxStacksFromAttacker.HasValue)
            {
                var mine = controller.stacks.FindAll(s => s.index == dotIndex && s.attacker == attackerObject);
                if (mine.Count >= maxStacksFromAttacker.Value && mine.Count > 0)
                {
                    Stack oldest = mine[0];
                    foreach (Stack s in mine) if (s.timeLeft < oldest.timeLeft) oldest = s;
                    oldest.timeLeft = Mathf.Max(oldest.timeLeft, duration);
                    oldest.damagePerTick = Mathf.Max(oldest.damagePerTick, perTick);
                    return;
                }
            }
            controller.stacks.Add(new Stack { index = dotIndex, attacker = attackerObject, damagePerTick = perTick, timeLeft = duration, tickTimer = def.interval });
            BuffDef buff = def.buff();
            if (controller.victimBody && buff) controller.victimBody.AddBuff(buff);
        }

        public static void RemoveAllDots(GameObject victimObject)
        {
            var controller = victimObject ? victimObject.GetComponent<DotController>() : null;
            if (!controller) return;
            foreach (Stack s in controller.stacks.ToArray()) controller.EndStack(s);
        }

        private void EndStack(Stack s)
        {
            stacks.Remove(s);
            BuffDef buff = defs[s.index].buff();
            if (victimBody && buff && victimBody.HasBuff(buff)) victimBody.RemoveBuff(buff);
        }

        private void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Stack s in stacks.ToArray())
            {
                DotDef def = defs[s.index];
                s.timeLeft -= dt;
                s.tickTimer -= dt;
                if (s.tickTimer <= 0f)
                {
                    s.tickTimer += def.interval;
                    if (victimHealth && victimHealth.alive && s.damagePerTick > 0f)
                        victimHealth.TakeDamage(new DamageInfo
                        {
                            attacker = s.attacker, inflictor = s.attacker, damage = s.damagePerTick, procCoefficient = 0f,
                            damageType = DamageType.DoT, dotIndex = s.index, damageColorIndex = def.color, position = transform.position,
                        });
                }
                if (s.timeLeft <= 0f) EndStack(s);
            }
        }
    }
}
