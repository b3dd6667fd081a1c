/*
 * A damage orb whose travel time is set to strikeDelay. Begin picks a strike point. OnArrival
 * spawns the lightning effect there and then takes one of two paths. With a target, it deals the
 * orb's single-target damage through GenericDamageOrb and pushes the victim's motor downward.
 * Without one, it fires a blast attack at the stored ground point.
 */
using RoR2;
using RoR2.Orbs;
using UnityEngine;

namespace MystMod.SkillStates.Myst.Spells.Orbs
{
    /// <summary>
    /// A lightning strike on the target after strikeDelay. With no target it strikes the ground
    /// missDistance ahead of where the attacker faces, hitting anything within blastRadius. Either
    /// hit knocks its targets down with knockDownForce.
    /// </summary>
    public class MystCallLightningOrb : GenericDamageOrb
    {
        public static float strikeDelay = 0.3f;
        public static float missDistance = 10f;
        public static float blastRadius = 3f;
        public static float knockDownForce = 1500f;

        private Vector3 strikePosition;

        public override void Begin()
        {
            duration = strikeDelay;
            // With no target, the point is missDistance along the attacker's facing at launch: an
            // attacker at (0,0,0) facing +z strikes (0,0,10). The attacker needs a CharacterBody
            // for this branch.
            strikePosition = target ? target.transform.position : attacker.transform.position + attacker.GetComponent<CharacterBody>().characterDirection.forward * missDistance;
        }

        public override void OnArrival()
        {
            if (target)
            {
                // The position is read again on arrival, so the strike follows a target that moved
                // during the delay.
                strikePosition = target.transform.position;
            }
            EffectManager.SpawnEffect(Modules.Assets.SpellCallLightning, new EffectData
            {
                origin = strikePosition,
            }, true);
            if (target)
            {
                base.OnArrival();
                // A target without a HealthComponent or a CharacterMotor still takes the damage
                // but gets no downward push.
                CharacterMotor motor = target.healthComponent ? target.healthComponent.body.characterMotor : null;
                if (motor)
                {
                    motor.ApplyForce(Vector3.down * knockDownForce, true);
                }
                return;
            }
            new BlastAttack
            {
                attacker = attacker,
                inflictor = attacker,
                teamIndex = TeamComponent.GetObjectTeam(attacker),
                baseDamage = damageValue,
                crit = isCrit,
                procCoefficient = procCoefficient,
                procChainMask = procChainMask,
                damageColorIndex = damageColorIndex,
                damageType = damageType,
                position = strikePosition,
                radius = blastRadius,
                bonusForce = Vector3.down * knockDownForce,
                falloffModel = BlastAttack.FalloffModel.None,
            }.Fire();
        }
    }
}
