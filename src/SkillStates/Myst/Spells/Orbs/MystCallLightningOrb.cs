using RoR2;
using RoR2.Orbs;
using UnityEngine;

namespace MystMod.SkillStates.Myst.Spells.Orbs
{
    /// <summary>
    /// A lightning strike on the target after strikeDelay. With no target it strikes the ground
    /// missDistance ahead of the attacker, hitting anything within blastRadius.
    /// </summary>
    public class MystCallLightningOrb : GenericDamageOrb
    {
        public static float strikeDelay = 0.3f;
        public static float missDistance = 10f;
        public static float blastRadius = 3f;

        private Vector3 strikePosition;

        public override void Begin()
        {
            duration = strikeDelay;
            strikePosition = target ? target.transform.position : attacker.transform.position + attacker.transform.forward * missDistance;
        }

        public override void OnArrival()
        {
            if (target)
            {
                strikePosition = target.transform.position;
            }
            EffectManager.SpawnEffect(Modules.Assets.SpellCallLightning, new EffectData
            {
                origin = strikePosition,
            }, true);
            if (target)
            {
                base.OnArrival();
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
                falloffModel = BlastAttack.FalloffModel.None,
            }.Fire();
        }
    }
}
