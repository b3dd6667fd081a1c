/*
 * Releases the stored reflect charge as a delayed blast and returns to the main state. On entry
 * the server spawns the effect, turns the MystReflect stack count into a damage multiplier, clears
 * those stacks and queues a MystDelayBlastDamage orb at the caster. FixedUpdate leaves on the
 * first tick, and OnExit clears the passive manager's isReflecting flag.
 */
using MystMod.Modules.Components;
using RoR2;
using RoR2.Orbs;
using UnityEngine;
using R2API.Networking.Interfaces;
using UnityEngine.Networking;
using R2API.Networking;
using RoR2.UI;
using MystMod.SkillStates.Myst.Spells.Orbs;
using MystMod.Modules;
using EntityStates;

namespace MystMod.SkillStates.Myst.Spells
{
    public class ReflExplosion : BaseSkillState
    {
        MystPassiveManager passiveManager;

        public override void OnEnter()
        {
            base.OnEnter();

            base.fixedAge = 0f;

            passiveManager = base.GetComponent<MystPassiveManager>();
            Reflexplosion();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Leaves on the first tick, since all the work is done in OnEnter.
            this.outer.SetNextStateToMain();
        }


        private void Reflexplosion()
        {
            if (NetworkServer.active)
            {
                EffectManager.SpawnEffect(Assets.SpellReflexplosion, new EffectData
                {
                    origin = characterBody.footPosition,
                    rootObject = characterBody.gameObject,
                    rotation = characterDirection.targetTransform.rotation,
                    scale = 1f,
                }, true);

                // The float cast avoids integer division. Damage scales with how full the stacks
                // are: coefficient 5 with 3 of 6 stacks gives 5 × 0.5 = 2.5 times body damage.
                float statMult = Reflect.baseDamageCoefficient * ((float)base.characterBody.GetBuffCount(Buffs.MystReflect) / Reflextend.buffstacks);
                // Cleared right after being read, so each stored charge is spent by one blast.
                base.characterBody.ClearTimedBuffs(Buffs.MystReflect);

                Debug.LogWarning(statMult);

                // A 10-unit blast centred on the caster that goes off after 0.1 s, with a crit
                // rolled from the body's crit chance.
                OrbManager.instance.AddOrb(new MystDelayBlastDamage
                {
                    attacker = base.gameObject,
                    baseForce = 0f,
                    bonusForce = Vector3.zero,
                    damageColorIndex = DamageColorIndex.Default,
                    damageType = DamageType.DoT,
                    damageValue = base.characterBody.damage * statMult,
                    isCrit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                    procChainMask = default(ProcChainMask),
                    procCoefficient = Reflect.baseProcCoefficient,
                    radius = 10f,
                    position = base.characterBody.transform.position,
                    blastDelay = 0.1f
                });
            }
        }

        public override void OnExit()
        {
            passiveManager.isReflecting = false;
            base.OnExit();
        }

        public override void OnSerialize(NetworkWriter writer)
        {
            base.OnSerialize(writer);
        }
        public override void OnDeserialize(NetworkReader reader)
        {
            base.OnDeserialize(reader);
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }

    }
}
