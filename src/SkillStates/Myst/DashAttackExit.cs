/*
 * Follow-up slash after a dash attack: OnEnter fills the BaseMeleeAttack settings from config
 * (damage, proc, push force, hop velocity) with a downward bonus force, then hops the character
 * with DashAttack.hopForce. FireAttack plays the swing sound and effect once, then on the
 * authority fires the hitbox on each call, collecting hurt boxes and setting killCheck when any
 * target hit has no health component or no health left. When the state ends, a kill returns to the
 * main state; otherwise the combo carries on with the second basic swing.
 */
using EntityStates;
using RoR2;
using UnityEngine;
using static UnityEngine.UI.GridLayoutGroup;
using MystMod.SkillStates.BaseStates;
using System.Collections.Generic;

namespace MystMod.SkillStates.Myst
{
    public class DashAttackExit : BaseMeleeAttack
    {
        private bool buttonHold = true;
        private bool killCheck = false;
        public bool areFinishers = false;
        public int attackNo = 1;
        private bool hasFired;
        private int swingIndex = 1;
        private List<HurtBox> HitResults = new List<HurtBox>();

        public override void OnEnter()
        {
            hitboxName = "Sword";

            damageType = DamageType.Generic;
            damageCoefficient = Modules.Config.dashAttackDamage.Value;
            procCoefficient = Modules.Config.dashAttackProc.Value;
            pushForce = Modules.Config.dashAttackForce.Value;
            // Straight down by 500 units, pressing hit targets toward the ground.
            bonusForce = new Vector3(0f, -500f, 0f);

            baseDuration = 1f;
            attackStartTime = 0.1f;
            attackEndTime = 0.4f;
            baseEarlyExitTime = 0.4f;
            hitStopDuration = 0.012f;
            attackRecoil = 0.5f;
            hitHopVelocity = Modules.Config.dashAttackHopVelocity.Value;

            swingSoundString = "Attack_DashSlash";
            hitSoundString = "";

            swingAnimSpeed = 2f;

            swingAnimString = "DashSlash";
            muzzleString = "SlashMuzzleRight";

            swingEffectPrefab = MystMod.Modules.Assets.MystBasicSwing;
            hitEffectPrefab = MystMod.Modules.Assets.MystBasicImpact;

            buttonHold = true;
            killCheck = false;

            base.OnEnter();
            base.SmallHop(base.characterMotor, DashAttack.hopForce);
        }

        public override void PlayAttackAnimation(string AttackAnimation, float AnimationSpeed) //this overrides the normal basicswing animation playing code and plays whatever we want
        {

            // Always plays DashSlash whatever animation name is passed; the playback rate is
            // duration divided by AnimationSpeed, floored at 0.1, e.g. a duration of 1 with speed
            // 2 gives 0.5.
            base.PlayAnimation("FullBody, Override", "DashSlash", "Slash.playbackRate", Mathf.Max(0.1f, this.duration / AnimationSpeed));
        }

        public override void FixedUpdate()
        {
            if (!inputBank.skill1.down) //Release the left mouse button if the player is still holding down when entering.
            {
                buttonHold = false;
            }
            base.FixedUpdate();
        }

        protected override void FireAttack()
        {
            // hasFired limits sound, swing effect and recoil to the first call, while the hitbox
            // fire below runs on every call.
            if (!hasFired)
            {
                hasFired = true;
                Util.PlayAttackSpeedSound(this.swingSoundString, gameObject, this.attackSpeedStat);
                if (base.isAuthority)
                {
                    this.PlaySwingEffect();
                    base.AddRecoil(-1f * this.attackRecoil, -2f * this.attackRecoil, -0.5f * this.attackRecoil, 0.5f * this.attackRecoil);
                }
            }
            if (base.isAuthority)
            {
                if (this.attack.Fire(HitResults))
                {
                    if (HitResults.Count > 0)
                    {
                        foreach (HurtBox target in HitResults)
                        {
                            // A target without a health component counts the same as one with zero
                            // or less health.
                            if (!(target.healthComponent && target.healthComponent.health > 0))
                            {
                                killCheck = true;
                            }
                        }
                    }
                }
            }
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

            // The new swing always starts at swingIndex 2 and attackNo 2, whatever this state's
            // own swingIndex has reached.
            if (!killCheck)
            {
                outer.SetNextState(new MystBasicSwing
                {
                    swingIndex = 2,
                    areFinishers = areFinishers,
                    attackNo = 2,
                });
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

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }


    }
}
