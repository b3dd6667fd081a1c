/*
 * Successful parry state: on entry it marks the shared MystPassiveManager as parrying, blocking
 * and having parried, calls SecondaryActivate(-1f, true) and, on the authority with a positive
 * damage value, fires a stunning blast around the character. isParrying drops after duration
 * seconds while blocking continues until the secondary button is released. OnExit clears both
 * flags, removes the server-side Slow50 added on entry and sets the body sprinting.
 */
using EntityStates;
using EntityStates.Commando.CommandoWeapon;
using RoR2;
using RoR2.Audio;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace MystMod.SkillStates.Myst
{
    public class BlockParry : BaseSkillState
    {
        /// <summary>
        /// Seconds after entry that isParrying stays true.
        /// </summary>
        public static float duration = 0.15f;

        private Animator animator;
        /// <summary>
        /// Blast damage; the default 0 skips the blast, so the creator must set it for the
        /// counterattack to happen.
        /// </summary>
        public float damage = 0f;
        private MystPassiveManager passiveManager;

        public override void OnEnter()
        {
            base.OnEnter();
            base.fixedAge = 0f;
            animator = base.GetModelAnimator();
            passiveManager = base.GetComponent<MystPassiveManager>();
            passiveManager.isParrying = true;
            passiveManager.isBlocking = true;
            // Read by BlockExtend to stop re-arming the secondary with the parry cooldown; cleared
            // again whenever the button is released here or in the other block states.
            passiveManager.hasParried = true;
            passiveManager.SecondaryActivate(-1f, true); //turns off secondary ability
            if (NetworkServer.active)
            {
                base.characterBody.AddBuff(RoR2Content.Buffs.Slow50);
            }
            if (base.isAuthority && damage > 0)
            {
                new BlastAttack
                {
                    // 15-unit radius with linear falloff, so damage shrinks with distance from the
                    // body's position; every hit stuns for one second and the crit roll uses the
                    // body's crit chance.
                    attacker = base.gameObject,
                    baseDamage = damage,
                    baseForce = 0f,
                    bonusForce = new Vector3(0f, 0f, 0f),
                    crit = Util.CheckRoll(base.characterBody.crit, base.characterBody.master),
                    damageColorIndex = DamageColorIndex.Default,
                    damageType = DamageType.Stun1s | DamageType.BypassOneShotProtection,
                    falloffModel = BlastAttack.FalloffModel.Linear,
                    inflictor = null,
                    position = base.characterBody.transform.position,
                    procCoefficient = 1f,
                    radius = 15f,
                    teamIndex = TeamComponent.GetObjectTeam(base.gameObject),
                    procChainMask = default,
                }.Fire();
            }
            PlayAnimation("FullBody, Override", "BlockHit");
            PlayAnimation("Gesture, Override", "BlockHit");
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            base.characterBody.isSprinting = false;
            passiveManager.SecondaryActivate(-1f, true); //overrides any activate limits (granimus bomb throw)
            this.StartAimMode(0.1f, true);
            base.characterBody.outOfCombatStopwatch = 0f;

            // Strictly greater, so the flag clears on the first tick past 0.15 s.
            if (base.fixedAge > duration)
            {
                passiveManager.isParrying = false;
            }
            if (base.isAuthority && !base.inputBank.skill2.down)
            {
                passiveManager.hasParried = false;
                Util.PlaySound("Misc_BlockEnd", gameObject);
                this.outer.SetNextStateToMain();
                return;
            }
        }

        public override void OnExit()
        {
            passiveManager.isParrying = false;
            passiveManager.isBlocking = false;
            PlayAnimation("FullBody, Override", "BufferEmpty");
            PlayAnimation("Gesture, Override", "BufferEmpty");
            // Turns sprinting back on when leaving, after every tick of this state forced it off.
            base.characterBody.isSprinting = true;

            if (NetworkServer.active)
            {
                base.characterBody.RemoveBuff(RoR2Content.Buffs.Slow50);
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
            return InterruptPriority.PrioritySkill;
        }
    }
}
