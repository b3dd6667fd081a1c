/*
 * Opens a reflect stance. OnEnter computes and charges the cost; on success it sets the passive
 * manager's isReflecting flag, roots the caster with Entangle, and plays the stance effect and
 * gesture, otherwise it returns to the main state at once. The authority ends the stance after 2.3
 * s or on a press of button 18, and OnExit clears the flag, the gesture and the root.
 * ReflExplosion also reads the damage and proc coefficients from here.
 */
using MystMod.Modules.Components;
using RoR2;
using UnityEngine;
using MystMod.SkillStates.Myst.Networking;
using UnityEngine.Networking;
using MystMod.SkillStates.Myst.Spells.Orbs;
using EntityStates;
using MystMod.Modules;

namespace MystMod.SkillStates.Myst.Spells
{
    public class Reflect : BaseMagiciteSkill
    {
        public static float baseMagicCost = Config.reflectMagic.Value;
        public static int baseLimitCost = 0;

        /// <summary>
        /// ReflExplosion multiplies this by the fraction of MystReflect stacks held.
        /// </summary>
        public static float baseDamageCoefficient = Config.reflectDamage.Value;
        public static float baseProcCoefficient = Config.reflectProc.Value;

        public static float duration = 2.3f;

        private float currentMagicCost = baseMagicCost;

        //Setting Main Spell Animation
        private Animator animator;

        public override void OnEnter()
        {
            base.OnEnter();
            passiveManager = base.GetComponent<MystPassiveManager>();
            MagicSupportMethod();
            // The cost is taken on entry, so payment has no windup, and this state never chains a
            // follow-up.
            if (passiveManager.ResourceCost(currentMagicCost, baseLimitCost))
            {
                //Animation

                base.fixedAge = 0f;
                animator = base.GetModelAnimator();
                passiveManager.isReflecting = true;

                base.characterBody.outOfCombatStopwatch = 0f;

                base.StartAimMode(duration, true);

                if (NetworkServer.active)
                {
                    base.characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, duration);
                    EffectManager.SpawnEffect(Assets.SpellReflenter, new EffectData
                    {
                        origin = characterBody.footPosition,
                        rootObject = characterBody.gameObject,
                        rotation = characterDirection.targetTransform.rotation,
                        scale = 1f,
                    }, true);
                }

                base.PlayAnimation("Gesture, Override", "SwordCastO", "SpellCast.playbackRate", 1f);

            }
            else
            {
                // OnExit still runs after a failed payment, resetting isReflecting and clearing
                // Entangle.
                outer.SetNextStateToMain();
            }
        }

        //Calculating Costs
        private void MagicSupportMethod()
        {
            // Uses the same modifier terms as Pot, scaled from the configured base: base 10 with
            // MagTurbo 2 and MagMulti 1 costs 10 × (1 + 0.4 + 1.0) = 24.
            currentMagicCost = (baseMagicCost * (1 + 0.2f * MagTurbo + (-0.1f * MagThrift) + (MagMulti > 0 ? 0.5f + 0.5f * MagMulti : 0))) + Mathf.Max((((MagUse > 0) ? (11 + MagUse * (-1)) : 0)), 0) + Mathf.Max(((MagKill > 0 ? 11f + MagKill * (-1f) : 0f)), 0f);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Only the authority ends the stance, either on timeout or on button 18.
            if (isAuthority && base.fixedAge >= duration)
            {
                this.outer.SetNextStateToMain();
                return;
            }
            else
            {
                //Exit command
                if (base.isAuthority && base.characterBody.isPlayerControlled && base.characterBody.master.playerCharacterMasterController.networkUser.inputPlayer.GetButtonDown(18))
                {
                    this.outer.SetNextStateToMain();
                    return;
                }
            }

        }

        public override void OnExit()
        {
            passiveManager.isReflecting = false;
            base.PlayAnimation("Gesture, Override", "BufferEmpty");
            if (NetworkServer.active)
            {
                base.characterBody.ClearTimedBuffs(RoR2Content.Buffs.Entangle);
            }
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
