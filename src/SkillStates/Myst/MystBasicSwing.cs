/*
 * Three-step basic melee combo built on BaseMeleeAttack. On entry it first checks the utility and
 * special buttons, which can replace the swing with MagicMenu or LimitMenu, then sets damage from
 * config and picks animation, muzzle and start time from swingIndex modulo 3. When a swing ends,
 * holding the primary button chains to the next swing with swingIndex raised by one; with
 * finishers on, attackNo is raised too and at four it hands off to the first entry of the passive
 * manager's finisher list. swingIndex, areFinishers and attackNo travel over the network as byte,
 * bool and byte.
 */
using UnityEngine;
using UnityEngine.Networking;
using RoR2;
using R2API;
using MystMod.Modules;
using MystMod.SkillStates.BaseStates;
using EntityStates;
using EntityStates.VagrantMonster;
using EntityStates.GlobalSkills.LunarNeedle;
using static MonoMod.Cil.RuntimeILReferenceBag.FastDelegateInvokers;
using Rewired.UI.ControlMapper;
using RoR2.Skills;
using static UnityEngine.ParticleSystem;
using static RoR2.DotController;
using System.Runtime.CompilerServices;
using static UnityEngine.UI.GridLayoutGroup;

namespace MystMod.SkillStates.Myst
{
    public class MystBasicSwing : BaseMeleeAttack
    {
        private bool buttonHold = true;
        public bool areFinishers = false;
        /// <summary>
        /// Counts swings in a finisher chain; DashAttackExit enters with 2, other entries with the
        /// default 1.
        /// </summary>
        public int attackNo = 1;
        /// <summary>
        /// Picks which of the three swings plays; it only grows, so the cycle runs 1, 2, 0, 1, ...
        /// under modulo 3.
        /// </summary>
        public int swingIndex = 1;

        public override void OnEnter()
        {
            // Runs before any field below is set; its result goes into cancelled, and a pressed
            // utility or special has already queued a menu state.
            cancelled = SkillPriority(); //Enter a skill and don't do the basic attack.
            hitboxName = "Sword";

            damageType = DamageType.Generic;
            damageCoefficient = Config.vorpalSliceDamage.Value;
            procCoefficient = Config.vorpalSliceProc.Value;
            pushForce = Config.vorpalSliceForce.Value;
            bonusForce = new Vector3(0f, -300f, 0f);

            baseDuration = 1f;
            attackStartTime = 0.2f;
            attackEndTime = 0.4f;
            baseEarlyExitTime = 0.4f;
            hitStopDuration = 0.012f;
            attackRecoil = 0.5f;
            hitHopVelocity = Config.vorpalSliceHopVelocity.Value;

            // Every third swing (index 3, 6, ...) uses the second sound.
            swingSoundString = swingIndex % 3 == 0 ? "Attack_BasicLight2" : "Attack_BasicLight";
            hitSoundString = "";
            PlayAnimation("FullBody, Override", "BufferEmpty", "", 1f);

            swingAnimSpeed = 1f;

            switch (swingIndex % 3)
            {
                // Only a negative swingIndex lands here, since the C# remainder keeps the sign of
                // the dividend.
                default:
                    Chat.AddMessage("AttackNumberError");
                    break;

                case 1:
                    swingAnimString = "SwingA1";
                    muzzleString = "SlashMuzzleRight";
                    break;

                case 2:
                    swingAnimString = "SwingA2";
                    muzzleString = "SlashMuzzleLeft";
                    break;

                case 0:
                    swingAnimString = "SwingA3";
                    muzzleString = "SlashMuzzleUp";
                    attackStartTime = 0.3f;
                    break;
            }
            swingEffectPrefab = MystMod.Modules.Assets.MystBasicSwing;
            hitEffectPrefab = MystMod.Modules.Assets.MystBasicImpact;

            buttonHold = true;

            base.OnEnter();
        }

        public override void FixedUpdate()
        {
            // buttonHold starts true and only flips to false, so a single release during the swing
            // ends the chain when SetNextState runs.
            if (!inputBank.skill1.down) //Release the left mouse button if the player is still holding down when entering.
            {
                buttonHold = false;
            }
            base.FixedUpdate();
        }

        protected override void PlayAttackAnimation() //this is for your weapon animation
        {
            base.PlayAttackAnimation();
        }

        protected override void PlaySwingEffect() //a swing sound and effect
        {
            base.PlaySwingEffect();
        }

        protected override void OnHitEnemyAuthority() //after you hit an enemy
        {
            base.OnHitEnemyAuthority();
        }

        protected override void SetNextState()
        {
            swingIndex++;

            if (buttonHold) //start basic attack combo
            {
                if (areFinishers) //finishers
                {
                    attackNo++;
                    // e.g. a chain entered with attackNo 1 carries 2 and then 3 into the next two
                    // swings, and the third completion reaches 4 and switches to the finisher.
                    if (attackNo >= 4) //batter finisher
                    {
                        // The finisher state object comes from finisherList[0] and is entered as
                        // is, with finisherIndex set first.
                        BaseMagiciteSkill battering = passiveManager.finisherList[0].Skillstate;
                        battering.finisherIndex = 1;
                        outer.SetNextState(battering);
                    }
                    else //other 2 finishers generic refresh code
                    {
                        outer.SetNextState(new MystBasicSwing
                        {
                            swingIndex = swingIndex,
                            areFinishers = areFinishers,
                            attackNo = attackNo,
                        });
                    }
                }
                else //basic attack generic refresh code
                {
                    outer.SetNextState(new MystBasicSwing
                    {
                        swingIndex = swingIndex,
                        areFinishers = areFinishers,
                        attackNo = attackNo,
                    });
                }
            }
            else
            {
                outer.SetNextStateToMain();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        /// <summary>
        /// Utility wins over special when both are held.
        /// </summary>
        private bool SkillPriority() //For rebinding skills to mouse buttons: Check to make sure skills are prioritised. Won't do basic attack if other skills are active.
        {
            if (inputBank.skill3.down)
            {
                outer.SetNextState(new MagicMenu());
                return true;
            }
            else if (inputBank.skill4.down)
            {
                outer.SetNextState(new LimitMenu());
                return true;
            }
            return false;
        }

        public override void OnSerialize(NetworkWriter writer)
        {
            base.OnSerialize(writer);
            // Cast to byte, so only 0–255 arrive intact; a larger swingIndex reaches other peers
            // reduced modulo 256.
            writer.Write((byte)this.swingIndex);
            writer.Write(this.areFinishers);
            writer.Write((byte)this.attackNo);
        }

        public override void OnDeserialize(NetworkReader reader)
        {
            base.OnDeserialize(reader);
            this.swingIndex = reader.ReadByte();
            this.areFinishers = reader.ReadBoolean();
            this.attackNo = reader.ReadByte();
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }
}
