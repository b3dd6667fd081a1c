/*
 * A repeating sword combo for the berserk form. Each swing is one state, and when a swing ends
 * with the primary button still held and the berserk buff present, it queues a fresh copy that
 * carries the advanced swing and attack counters. The counters alternate the left and right swing
 * animations. Once the count reaches nine, the combo hands off to a finishing spin. Both counters
 * travel with the state over the network, so remote copies pick the same animation.
 */
using EntityStates;
using MystMod.SkillStates.BaseStates;
using RoR2;
using RoR2.Orbs;
using UnityEngine;
using UnityEngine.Networking;

namespace MystMod.SkillStates.Myst.Formchanges.Berserk
{
    public class BerserkFang : BaseMeleeAttack
    {
        /// <summary>
        /// Starts true, and FixedUpdate clears it on the first tick the primary button is up. It
        /// never turns back on within one swing, so a single release ends the chain.
        /// </summary>
        private bool buttonHold = true;

        /// <summary>
        /// Counts swings in the chain. Starting from 1, the state holding 8 moves on to
        /// BerserkReave, so a fully held chain is eight swings followed by the spin.
        /// </summary>
        public int attackNo = 1;

        /// <summary>
        /// Picks the swing animation: 1 is the opening swing, then even values swing from the left
        /// muzzle and odd values from the right.
        /// </summary>
        public int swingIndex = 1;

        public override void OnEnter()
        {
            this.hitboxName = "SwordWide";

            this.damageType = DamageType.Generic;
            this.damageCoefficient = 2.5f;
            this.procCoefficient = 1f;
            this.pushForce = 300f;
            this.bonusForce = new Vector3(0f, -300f, 0f);
            this.baseDuration = 0.5f;

            this.attackStartTime = 0.1f;
            this.attackEndTime = 0.2f;
            this.baseEarlyExitTime = 0.25f;
            this.hitStopDuration = 0.012f;
            this.attackRecoil = 0.5f;
            this.hitHopVelocity = 7f;

            this.swingSoundString = "Limit_Form_BerserkFang";
            this.hitSoundString = "";
            // Resets the full-body override layer to an empty state before the swing plays.
            base.PlayAnimation("FullBody, Override", "BufferEmpty", "", 1f);
            this.swingAnimSpeed = 2f; //the lower this is, the slower the anim
            if (swingIndex == 1)
            {
                this.swingAnimString = "BSK_SwingLE";
                this.muzzleString = "SlashMuzzleRight";
            }
            else
            {
                // After the opener, parity alternates the swings: index 2 plays BSK_SwingL1 on the
                // left, 3 plays BSK_SwingL2 on the right, 4 goes back to the left, and so on.
                switch (swingIndex % 2)
                {
                    case 1:
                        this.swingAnimString = "BSK_SwingL2";
                        this.muzzleString = "SlashMuzzleRight";
                        break;

                    case 0:
                        this.swingAnimString = "BSK_SwingL1";
                        this.muzzleString = "SlashMuzzleLeft";
                        break;

                    default:
                        Chat.AddMessage("AttackNumberError");
                        break;
                }
            }
            this.swingEffectPrefab = Modules.Assets.FormchangeBerserkFang;
            this.hitEffectPrefab = Modules.Assets.FormchangeBerserkHit;

            this.buttonHold = true;

            base.OnEnter();
        }

        public override void FixedUpdate()
        {
            // Only a release clears the flag; pressing again later in the same swing does not
            // restore it.
            if (!base.inputBank.skill1.down)
            {
                this.buttonHold = false;
            }

            base.FixedUpdate();
        }

        protected override void PlayAttackAnimation()
        {
            base.PlayAttackAnimation();
        }

        protected override void PlaySwingEffect()
        {
            base.PlaySwingEffect();
        }

        protected override void OnHitEnemyAuthority()
        {
            base.OnHitEnemyAuthority();
        }

        protected override void SetNextState()
        {
            // Incremented before the next state is built, so the copy receives the following
            // animation.
            swingIndex++;
            // Continuing needs both the held button and the berserk buff. Losing either one drops
            // back to the main state.
            if (buttonHold && base.characterBody.HasBuff(Modules.Buffs.FormchangeBerserk))
            {
                this.attackNo += 1;
                if (this.attackNo >= 9)
                {
                    outer.SetNextState(new BerserkReave()
                    {
                        BerserkFinisher = true,
                    });
                }
                else
                    outer.SetNextState(new BerserkFang()
                    {
                        swingIndex = this.swingIndex,
                        attackNo = this.attackNo,
                    });
            }
            else
            {
                this.outer.SetNextStateToMain();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void OnSerialize(NetworkWriter writer)
        {
            base.OnSerialize(writer);

            // Each value is written as a single byte. Both stay small because the chain ends once
            // attackNo reaches nine.
            writer.Write((byte)this.swingIndex);
            writer.Write((byte)this.attackNo);
        }

        public override void OnDeserialize(NetworkReader reader)
        {
            base.OnDeserialize(reader);

            this.swingIndex = reader.ReadByte();
            this.attackNo = reader.ReadByte();
        }

        /// <summary>
        /// Skill priority lets other skills cut a swing short.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }
}
