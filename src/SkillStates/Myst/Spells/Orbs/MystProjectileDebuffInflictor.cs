/*
 * Applies a fixed set of debuffs, on the server, to each body that the projectile carrying this
 * component damages. Each entry in buffDefs is handled in turn: Poisoned and Blight become damage
 * over time through DotController, while Weak and Slow50 become timed buffs. All of them last
 * duration seconds.
 */
using RoR2;
using RoR2.Projectile;
using UnityEngine;

namespace MystMod.SkillStates.Myst.Spells.Orbs
{
    internal class MystProjectileDebuffInflictor : MonoBehaviour, IOnDamageInflictedServerReceiver
    {
        private BuffDef[] buffDefs = new BuffDef[]
        {
            RoR2Content.Buffs.Poisoned,
            RoR2Content.Buffs.Blight,
            RoR2Content.Buffs.Weak,
            RoR2Content.Buffs.Slow50
        };

        /// <summary>
        /// Seconds that each debuff or DoT lasts; it stays zero unless assigned.
        /// </summary>
        public float duration;

        public void OnDamageInflictedServer(DamageReport damageReport)
        {
            CharacterBody victimBody = damageReport.victimBody;
            if (victimBody)
            {
                for (int i = 0; i < buffDefs.Length; i++)
                {
                    BuffDef buffDef = buffDefs[i];
                    if (buffDef == RoR2Content.Buffs.Poisoned)
                    {
                        // Both DoTs pass 0.4 as the damage multiplier and 1 as the cap on stacks
                        // from this attacker.
                        DotController.InflictDot(victimBody.gameObject, damageReport.attacker, DotController.DotIndex.Poison, duration, 0.4f, 1);
                    }
                    else if (buffDef == RoR2Content.Buffs.Blight)
                    {
                        // Blight takes the same duration, multiplier and stack cap as Poison.
                        DotController.InflictDot(victimBody.gameObject, damageReport.attacker, DotController.DotIndex.Blight, duration, 0.4f, 1);
                    }
                    else victimBody.AddTimedBuff(buffDef.buffIndex, duration);
                }
            }
        }

        private void OnValidate()
        {
            // Only the first entry is checked, during the editor's validation pass.
            if (!this.buffDefs[0])
            {
                Debug.LogWarningFormat(this, "ProjectileInflictTimedBuff {0} has no buff specified.", new object[]
                {
                    this
                });
            }
        }
    }
}
