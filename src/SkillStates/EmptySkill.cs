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
    /// <summary>
    /// Placeholder skill state that does nothing but hand the Weapon machine back to its main state
    /// after one second.
    /// </summary>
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
        /// Builds the shared Empty skill def; call once, before anything reads Empty, since the
        /// field stays null until then.
        /// </summary>
        public static void SetUpEmpty()
        {
            SkillDefInfo Mainbuilder = new SkillDefInfo();
            Mainbuilder.skillName = "";
            Mainbuilder.skillNameToken = "";
            Mainbuilder.skillDescriptionToken = "";
            Mainbuilder.skillIcon = Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("texBazookaOutIcon");
            Mainbuilder.activationState = new SerializableEntityStateType(typeof(EmptySkill));
            Mainbuilder.activationStateMachineName = "Weapon";
            Mainbuilder.baseMaxStock = 1;
            Mainbuilder.baseRechargeInterval = 0f;
            Mainbuilder.beginSkillCooldownOnSkillEnd = false;
            Mainbuilder.canceledFromSprinting = false;
            Mainbuilder.forceSprintDuringState = false;
            Mainbuilder.fullRestockOnAssign = true;
            Mainbuilder.interruptPriority = InterruptPriority.Any;
            Mainbuilder.resetCooldownTimerOnUse = false;
            Mainbuilder.isCombatSkill = false;
            Mainbuilder.mustKeyPress = false;
            Mainbuilder.cancelSprintingOnActivation = false;
            Mainbuilder.rechargeStock = 1;
            Mainbuilder.requiredStock = 1;
            Mainbuilder.stockToConsume = 1;
            // Stock 1 with zero recharge interval means the slot is always ready to fire again.
            Empty = Skills.CreateSkillDef(Mainbuilder);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Returns to main only after more than one second, so the slot cannot be re-triggered
            // every frame.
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
