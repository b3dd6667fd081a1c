/*
 * Holds an extended reflect stance that always hands over to ReflExplosion when it ends through
 * FixedUpdate. On entry it sets isReflecting and roots the caster for 1.5 s; on the server it also
 * adds a 60-second MystReflect stack and spawns the stance effect. The authority moves on at
 * timeout, once the MystReflect count reaches buffstacks, or on a press of button 18, clearing
 * isReflecting first each time.
 */
using MystMod.Modules.Components;
using RoR2;
using UnityEngine;
using R2API.Networking.Interfaces;
using MystMod.SkillStates.Myst.Networking;
using UnityEngine.Networking;
using R2API.Networking;
using RoR2.UI;
using Rewired;
using MystMod.Modules;
using EntityStates;

namespace MystMod.SkillStates.Myst.Spells
{
    public class Reflextend : BaseSkillState
    {
        public static float duration = 1.5f;
        /// <summary>
        /// Stack cap from config; ReflExplosion divides the stack count by it, so a full set of
        /// stacks gives the whole damage coefficient.
        /// </summary>
        public static int buffstacks = Config.reflectMaxStacks.Value;

        //Setting Main Spell Animation
        private Animator animator;
        MystPassiveManager passiveManager;

        public override void OnEnter()
        {
            base.OnEnter();
            base.fixedAge = 0f;
            animator = base.GetModelAnimator();
            passiveManager = base.GetComponent<MystPassiveManager>();

            passiveManager.isReflecting = true;

            base.characterBody.outOfCombatStopwatch = 0f;

            base.StartAimMode(duration, true);

            if (NetworkServer.active)
            {
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, duration);
                // The third argument is the stack cap, so this adds one stack that counts toward
                // the limit FixedUpdate checks.
                base.characterBody.AddTimedBuff(Buffs.MystReflect, 60f, buffstacks);
                EffectManager.SpawnEffect(Assets.SpellReflextend, new EffectData
                {
                    origin = characterBody.footPosition,
                    rootObject = characterBody.gameObject,
                    rotation = characterDirection.targetTransform.rotation,
                    scale = 1f,
                }, true);
            }

            base.PlayAnimation("FullBody, Override", "BlockHit");
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Each authority exit path below sets ReflExplosion as the next state, which spends
            // the stacks gathered here.
            if (base.isAuthority && base.fixedAge >= duration)
            {
                passiveManager.isReflecting = false;
                outer.SetNextState(new ReflExplosion());
                return;
            }
            else
            {
                // On the authority the switch at the cap does not wait for the timeout.
                if (base.isAuthority && base.characterBody.GetBuffCount(Buffs.MystReflect) >= buffstacks)
                {
                    passiveManager.isReflecting = false;
                    outer.SetNextState(new ReflExplosion());
                }
                else
                {
                    //Exit command
                    if (base.isAuthority && base.characterBody.isPlayerControlled && base.characterBody.master.playerCharacterMasterController.networkUser.inputPlayer.GetButtonDown(18))
                    {
                        passiveManager.isReflecting = false;
                        outer.SetNextState(new ReflExplosion());
                        return;
                    }
                }

            }

        }

        public override void OnExit()
        {
            // Cleared again here, so leaving by any route other than FixedUpdate's exits still
            // drops the flag.
            passiveManager.isReflecting = false;
            base.PlayAnimation("FullBody, Override", "BufferEmpty");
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
