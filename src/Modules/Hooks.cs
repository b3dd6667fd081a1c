using MystMod.Modules.Components;
using MystMod.SkillStates.Myst;
using MystMod.SkillStates.Myst.Limits;
using RoR2;
using UnityEngine;

namespace MystMod.Modules
{
    /// <summary>
    /// The game hooks and events: damage taken while blocking, parrying or reflecting, limit from
    /// combat, magicite EXP from kills, the buff stats, the time lock on skills, the extra slots,
    /// the stasis and the extra button. Subscribed once, after the content is registered.
    /// </summary>
    internal static class Hooks
    {
        internal static void Init()
        {
            On.RoR2.HealthComponent.TakeDamage += HealthComponent_TakeDamage;
            On.RoR2.CharacterBody.RecalculateStats += CharacterBody_RecalculateStats;
            On.RoR2.CharacterBody.OnInventoryChanged += CharacterBody_OnInventoryChanged;
            On.RoR2.CharacterBody.Start += CharacterBody_Start;
            On.RoR2.GenericSkill.ExecuteIfReady += GenericSkill_ExecuteIfReady;
            On.RoR2.InputBankTest.CheckAnyButtonDown += CustomInputBank.CheckAnyButtonDownOverrideHook;
            GlobalEventManager.onServerDamageDealt += GlobalEventManager_onServerDamageDealt;
            GlobalEventManager.onCharacterDeathGlobal += GlobalEventManager_onCharacterDeathGlobal;
        }

        /// <summary>
        /// A parry nullifies the hit from any direction, restores magic by the damage, gains twice
        /// the limit and reflects up to 3× the damage through BlockParry's blast. A block heavily
        /// reduces a hit from the front and gains limit by the damage blocked. Reflect takes the
        /// hit and counts it in Reflextend.
        /// </summary>
        private static void HealthComponent_TakeDamage(On.RoR2.HealthComponent.orig_TakeDamage orig, HealthComponent self, DamageInfo damageInfo)
        {
            MystPassiveManager passiveManager = self.GetComponent<MystPassiveManager>();
            if (passiveManager && !damageInfo.rejected)
            {
                Vector3 fromAttacker = (damageInfo.attacker ? damageInfo.attacker.transform.position : damageInfo.position) - self.transform.position;
                if (passiveManager.isParrying)
                {
                    damageInfo.rejected = true;
                    passiveManager.GrantNetworkedMagic(damageInfo.damage);
                    passiveManager.GrantNetworkedLimit(damageInfo.damage * 2f);
                    passiveManager.EnterParryExtend(damageInfo.damage * 3f);
                    EffectManager.SpawnEffect(Assets.MystParryImpact, new EffectData { origin = self.body.corePosition, rootObject = self.gameObject }, true);
                }
                else if (passiveManager.isBlocking && Vector3.Dot(fromAttacker, self.body.inputBank.aimDirection) > 0f)
                {
                    float blocked = damageInfo.damage * 0.8f;
                    damageInfo.damage -= blocked;
                    passiveManager.GrantNetworkedLimit(blocked);
                    passiveManager.EnterBlockExtend(-fromAttacker.normalized);
                    EffectManager.SpawnEffect(Assets.MystBlockImpact, new EffectData { origin = self.body.corePosition }, true);
                }
                else if (passiveManager.isReflecting)
                {
                    damageInfo.rejected = true;
                    passiveManager.EnterReflextend();
                }
            }
            orig(self, damageInfo);
        }

        /// <summary>
        /// Limit from combat: each hit Myst lands gives its proc coefficient (in Berserk Form it
        /// lengthens the form instead), and damage she takes outside the form gives its amount.
        /// </summary>
        private static void GlobalEventManager_onServerDamageDealt(DamageReport damageReport)
        {
            MystPassiveManager attacker = damageReport.attackerBody ? damageReport.attackerBody.GetComponent<MystPassiveManager>() : null;
            MystPassiveManager victim = damageReport.victimBody ? damageReport.victimBody.GetComponent<MystPassiveManager>() : null;
            if (attacker)
            {
                attacker.GrantNetworkedLimit(damageReport.damageInfo.procCoefficient);
            }
            if (victim && !damageReport.victimBody.HasBuff(Buffs.FormchangeBerserk))
            {
                victim.GrantNetworkedLimit(damageReport.damageDealt);
            }
        }

        private static void GlobalEventManager_onCharacterDeathGlobal(DamageReport damageReport)
        {
            MystPassiveManager killer = damageReport.attackerBody ? damageReport.attackerBody.GetComponent<MystPassiveManager>() : null;
            if (killer)
            {
                killer.GrantNetworkedMagiciteEXP(1f);
            }
        }

        private static void CharacterBody_RecalculateStats(On.RoR2.CharacterBody.orig_RecalculateStats orig, CharacterBody self)
        {
            orig(self);
            if (self.HasBuff(Buffs.MystFortify))
            {
                self.armor += 100f;
            }
            if (self.HasBuff(Buffs.MystHaste))
            {
                self.moveSpeed *= 1.3f;
                self.attackSpeed *= 1.3f;
            }
            if (self.HasBuff(Buffs.FormchangeBerserk))
            {
                self.moveSpeed *= FormChangeBerserk.moveSpeedModifier;
                self.jumpPower += FormChangeBerserk.jumpPowerModifier;
                self.armor += FormChangeBerserk.armourModifier;
            }
            // Time-locked bodies can neither move nor jump (nor start a skill, see
            // GenericSkill_ExecuteIfReady).
            if (self.HasBuff(Buffs.TimeLock))
            {
                self.moveSpeed = 0f;
                self.jumpPower = 0f;
            }
        }

        /// <summary>
        /// A time-locked body, player or AI, can't start a skill; a state already running ends as usual.
        /// </summary>
        private static bool GenericSkill_ExecuteIfReady(On.RoR2.GenericSkill.orig_ExecuteIfReady orig, GenericSkill self)
        {
            if (self.characterBody && self.characterBody.HasBuff(Buffs.TimeLock))
            {
                return false;
            }
            return orig(self);
        }

        private static void CharacterBody_OnInventoryChanged(On.RoR2.CharacterBody.orig_OnInventoryChanged orig, CharacterBody self)
        {
            orig(self);
            MystPassiveManager passiveManager = self.GetComponent<MystPassiveManager>();
            if (passiveManager)
            {
                passiveManager.SetUpAccessorySlots();
            }
        }

        /// <summary>
        /// The local player's body gets the extra button. A player's Myst (any player's body with
        /// OmniStasis) starts a stasis where it spawns.
        /// </summary>
        private static void CharacterBody_Start(On.RoR2.CharacterBody.orig_Start orig, CharacterBody self)
        {
            orig(self);
            if (self.isPlayerControlled)
            {
                if (self.hasEffectiveAuthority)
                {
                    self.gameObject.AddComponent<CustomInputBank>();
                }
                if (Config.OmniStasis.Value || self.GetComponent<MystPassiveManager>())
                {
                    new GameObject("MystStasis").AddComponent<MystStasisHandler>().transform.position = self.footPosition;
                }
            }
        }
    }
}
