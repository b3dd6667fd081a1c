/*
 * A grounded slam used as a berserk finisher. It slows the user, pulls the camera out, and fires
 * one overlap attack on the SwordLarge hitbox partway through its duration. Timing is scaled by
 * attack speed at entry, and the attack's damage and crit are fixed at that point too. Only the
 * authority fires the attack, spawns the shockwave effect and picks the next state. That next
 * state is a spin follow-up when the slam was entered as a finisher, the buttons are still held
 * and the berserk buff is active; otherwise it is the main state.
 */
using System;
using System.Linq;
using EntityStates;
using MystMod.Modules.Components;
using RoR2;
using RoR2.Orbs;
using UnityEngine;
using UnityEngine.Networking;

namespace MystMod.SkillStates.Myst.Formchanges.Berserk
{
    public class BerserkImpact : BaseMagiciteSkill
    {
        /// <summary>
        /// Cleared on the first tick that both primary and secondary are released, and it stays
        /// false after that.
        /// </summary>
        private bool buttonHold = true;
        public static float baseDamageCoefficient = 15f;
        private float currentDamageCoefficient = baseDamageCoefficient;
        public static float procCoefficient = 1f;
        public static float baseDuration = 1f;
        private float duration;
        private float fireTime;
        private Animator animator;
        private Transform muzzle;
        private bool hasFired = false;
        public bool BerserkFinisher = false;
        private bool succeed = false;

        protected OverlapAttack attack;
        /// <summary>
        /// Places the camera 25 units behind the character while the slam plays.
        /// </summary>
        public static Vector3 limitCameraPosition = new Vector3(0, 0, -25);
        CameraTargetParams.CameraParamsOverrideHandle camOverrideHandle;
        private CharacterCameraParamsData limitCameraParams = new CharacterCameraParamsData
        {
            maxPitch = 70,
            minPitch = -70,
            pivotVerticalOffset = 1,
            idealLocalCameraPos = limitCameraPosition,
            wallCushion = 0.1f,
        };

        public override void OnEnter()
        {
            base.OnEnter();

            base.fixedAge = 0f;
            this.hasFired = false;

            // Holds the reciprocal of attack speed, so higher attack speed shortens everything. At
            // attack speed 2 this is 0.5, the duration becomes 0.5 seconds and the hit lands at
            // 0.2 seconds.
            float abilitySpeed = 1f / this.attackSpeedStat;

            this.duration = BerserkImpact.baseDuration * abilitySpeed;
            this.fireTime = 0.4f * this.duration;
            base.characterBody.SetAimTimer(2f);
            this.animator = base.GetModelAnimator();
            this.buttonHold = true;
            this.muzzle = this.animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");
            this.passiveManager = base.GetComponent<MystPassiveManager>();

            base.PlayAnimation("FullBody, Override", "BSK_Slam", "Slash.playbackRate", Mathf.Max(0.1f, 1f * abilitySpeed));
            base.StartAimMode(duration, true);
            base.characterBody.outOfCombatStopwatch = 0f;
            this.animator.SetBool("attacking", true);

            CameraTargetParams.CameraParamsOverrideRequest request = new CameraTargetParams.CameraParamsOverrideRequest
            {
                cameraParamsData = limitCameraParams,
                priority = 0,
            };
            // The camera blends to the wider view over 0.2 divided by that reciprocal. OnExit uses
            // the returned handle to blend back over 2 seconds.
            camOverrideHandle = base.cameraTargetParams.AddParamsOverride(request, 0.2f / abilitySpeed);
            if (NetworkServer.active)
            {
                // Timed buffs are applied on the server, so clients skip this step.
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.Slow50, this.duration);
            }

            HitBoxGroup hitBoxGroup = null;
            Transform modelTransform = base.GetModelTransform();
            if (modelTransform)
            {
                // Looks up the SwordLarge group among the model's hitbox groups. Without a model
                // transform, the group stays null.
                hitBoxGroup = System.Array.Find<HitBoxGroup>(modelTransform.GetComponents<HitBoxGroup>(), element => element.groupName == "SwordLarge");
            }
            this.attack = new OverlapAttack();
            this.attack.damageType = DamageType.Shock5s;
            this.attack.attacker = base.gameObject;
            this.attack.inflictor = base.gameObject;
            this.attack.teamIndex = GetTeam();
            // Damage and crit are locked in at entry, so stat changes during the wind-up do not
            // alter the hit.
            this.attack.damage = this.currentDamageCoefficient * this.damageStat;
            this.attack.procCoefficient = BerserkImpact.procCoefficient;
            this.attack.hitEffectPrefab = null;
            this.attack.forceVector = new Vector3(0, -3000, 0);
            this.attack.pushAwayForce = 300f;
            this.attack.hitBoxGroup = hitBoxGroup;
            this.attack.isCrit = base.RollCrit();
        }

        public override void OnExit()
        {
            base.OnExit();
            base.cameraTargetParams.RemoveParamsOverride(camOverrideHandle, 2f);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (base.fixedAge >= this.fireTime)
            {
                this.Fire();
            }

            if (!base.inputBank.skill1.down && !base.inputBank.skill2.down)
            {
                this.buttonHold = false;
            }
            // When entered as a finisher, the slam continues into a plain BerserkReave whose
            // BerserkFinisher is false. That spin then returns to the main state instead of
            // chaining further.
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                if (this.BerserkFinisher && this.buttonHold && this.characterBody.HasBuff(Modules.Buffs.FormchangeBerserk))
                {
                    outer.SetNextState(new BerserkReave());
                }
                else
                    this.outer.SetNextStateToMain();
            }
        }

        private void Fire()
        {
            // FixedUpdate calls Fire on every tick past fireTime; this flag limits it to one
            // attack per state.
            if (!this.hasFired)
            {
                this.hasFired = true;

                if (base.isAuthority)
                {
                    attack.Fire();

                    // Spawned one unit below the body and transmitted to other clients. Scale
                    // grows by 0.2 per MagAll, so a MagAll of 5 doubles it.
                    EffectManager.SpawnEffect(Modules.Assets.FormchangeBerserkImpact, new EffectData
                    {
                        origin = base.characterBody.transform.position + Vector3.down,
                        rotation = base.characterDirection.targetTransform.rotation,
                        scale = 1 + MagAll*0.2f,
                    }, true);
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // PrioritySkill keeps ordinary skills from interrupting the slam.
            return InterruptPriority.PrioritySkill;
        }
    }
}
