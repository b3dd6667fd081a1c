/*
 * Placeholder skill. SetUpEmpty builds one SkillDef and stores it in the static Empty, with
 * EmptySkill as the activation state on the Weapon machine. That state does nothing but return to
 * the main state after a second.
 */
using EntityStates;
using MystMod.Modules;
using MystMod.SkillStates.Myst;
using RoR2;
using RoR2.Networking;
using RoR2.Projectile;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace MystMod.SkillStates
{
    public class EmptySkill : BaseSkillState
    {
        public static SkillDef Empty;
        
        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        /// <summary>
        /// Must run before Empty is read, since Empty stays null until then. The def holds one
        /// stock, spends one per use, has no recharge interval, is not a combat skill and is not
        /// cancelled by sprinting. The blank strings give it no name or description tokens.
        /// </summary>
        public static void SetUpEmpty()
        {
            SkillDefInfo skillDefInfo = new SkillDefInfo();
            skillDefInfo.skillName = "";
            skillDefInfo.skillNameToken = "";
            skillDefInfo.skillDescriptionToken = "";
            skillDefInfo.skillIcon = Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("texBazookaOutIcon");
            skillDefInfo.activationState = new SerializableEntityStateType(typeof(EmptySkill));
            skillDefInfo.activationStateMachineName = "Weapon";
            skillDefInfo.baseMaxStock = 1;
            skillDefInfo.baseRechargeInterval = 0f;
            skillDefInfo.beginSkillCooldownOnSkillEnd = false;
            skillDefInfo.canceledFromSprinting = false;
            skillDefInfo.forceSprintDuringState = false;
            skillDefInfo.fullRestockOnAssign = true;
            skillDefInfo.interruptPriority = InterruptPriority.Any;
            skillDefInfo.resetCooldownTimerOnUse = false;
            skillDefInfo.isCombatSkill = false;
            skillDefInfo.mustKeyPress = false;
            skillDefInfo.cancelSprintingOnActivation = false;
            skillDefInfo.rechargeStock = 1;
            skillDefInfo.requiredStock = 1;
            skillDefInfo.stockToConsume = 1;
            Empty = Skills.CreateSkillDef(skillDefInfo);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // fixedAge counts from entry, so the state lasts just over one second unless something
            // at PrioritySkill or above interrupts it.
            if (base.fixedAge > 1f)
            {
               outer.SetNextStateToMain();
            }
        }
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
