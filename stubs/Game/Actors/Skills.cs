// Stand-in for the game (SkillDef, SkillFamily, GenericSkill, SkillLocator): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using EntityStates;
using RoR2.Skills;
using UnityEngine;

namespace RoR2.Skills
{
    public class SkillDef : ScriptableObject
    {
        public string skillName, skillNameToken, skillDescriptionToken;
        public string[] keywordTokens = new string[0];
        public Sprite icon;
        public SerializableEntityStateType activationState;
        public string activationStateMachineName = "Weapon";
        public InterruptPriority interruptPriority = InterruptPriority.Any;
        public float baseRechargeInterval = 1f;
        public int baseMaxStock = 1, rechargeStock = 1, requiredStock = 1, stockToConsume = 1;
        public bool resetCooldownTimerOnUse, fullRestockOnAssign = true, beginSkillCooldownOnSkillEnd,
            cancelSprintingOnActivation = true, forceSprintDuringState, canceledFromSprinting, isCombatSkill = true, mustKeyPress;

        public virtual int GetMaxStock(GenericSkill skill) => baseMaxStock;
        public virtual float GetRechargeInterval(GenericSkill skill) => baseRechargeInterval;
        public virtual int GetRechargeStock(GenericSkill skill) => rechargeStock;

        public virtual bool IsReady(GenericSkill skill) => skill.stock >= requiredStock;

        public virtual bool CanExecute(GenericSkill skill)
        {
            EntityStateMachine machine = skill.stateMachine;
            return activationState.stateType != null && machine && IsReady(skill) && machine.CanInterruptState(interruptPriority);
        }

        public virtual EntityState InstantiateNextState(GenericSkill skill)
        {
            EntityState state = activationState.Instantiate();
            return state;
        }

        // Enters the activation state on the named machine, then pays the stock.
        public virtual void OnExecute(GenericSkill skill)
        {
            EntityState state = InstantiateNextState(skill);
            if (!skill.stateMachine.SetInterruptState(state, interruptPriority)) return;
            skill.lastActivationState = state;
            CharacterBody body = skill.characterBody;
            if (body)
            {
                if (cancelSprintingOnActivation) body.isSprinting = false;
                if (forceSprintDuringState) body.isSprinting = true;
                if (isCombatSkill) body.outOfCombatStopwatch = 0f;
            }
            skill.stock = (int)Math.Max(0L, (long)skill.stock - stockToConsume);
            if (resetCooldownTimerOnUse) skill.rechargeStopwatch = 0f;
        }
    }

    public class SkillFamily : ScriptableObject
    {
        [Serializable]
        public struct Variant
        {
            public SkillDef skillDef;
        }

        public Variant[] variants = new Variant[0];
        public uint defaultVariantIndex;

        public SkillDef defaultSkillDef => variants != null && defaultVariantIndex < variants.Length ? variants[defaultVariantIndex].skillDef : null;
    }
}

namespace RoR2
{
    public enum SkillSlot { None = -1, Primary, Secondary, Utility, Special }

    // One skill slot of a body. Its skill is the highest-priority override (newest first on a tie) or the base skill,
    // which comes from the family's default variant unless SetBaseSkill picks another. Recharge runs each fixed step.
    public class GenericSkill : MonoBehaviour
    {
        public enum SkillOverridePriority { Default, Loadout, Upgrade, Contextual, Replacement }

        private struct SkillOverride
        {
            public object source;
            public SkillDef skillDef;
            public SkillOverridePriority priority;
        }

        public SkillFamily _skillFamily;
        public SkillFamily skillFamily => _skillFamily;
        public SkillDef baseSkill { get; private set; }
        public SkillDef skillDef { get; private set; }
        public int stock;
        public float rechargeStopwatch;
        public float cooldownScale = 1f;
        internal EntityState lastActivationState;
        private readonly List<SkillOverride> overrides = new List<SkillOverride>();
        private EntityStateMachine machine;

        public CharacterBody characterBody => GetComponent<CharacterBody>();
        public int maxStock => skillDef ? skillDef.GetMaxStock(this) : 0;
        public float baseRechargeInterval => skillDef ? skillDef.GetRechargeInterval(this) : 0f;
        /// <summary>
        /// This stub sets no bounds on the scaled interval, while the game keeps the final interval
        /// at least half a second and never above the base interval.
        /// </summary>
        public float finalRechargeInterval => baseRechargeInterval * cooldownScale;
        public Sprite icon => skillDef ? skillDef.icon : null;
        public string skillNameToken => skillDef ? skillDef.skillNameToken : null;
        public string skillDescriptionToken => skillDef ? skillDef.skillDescriptionToken : null;

        public EntityStateMachine stateMachine
        {
            get
            {
                string wanted = skillDef ? skillDef.activationStateMachineName : null;
                if (!machine || machine.customName != wanted) machine = EntityStateMachine.FindByCustomName(gameObject, wanted);
                return machine;
            }
        }

        private void Awake()
        {
            if (!baseSkill && _skillFamily) SetBaseSkill(_skillFamily.defaultSkillDef);
        }

        public void SetBaseSkill(SkillDef newBaseSkill)
        {
            baseSkill = newBaseSkill;
            Refresh();
        }

        public void SetSkillOverride(object source, SkillDef skillDef, SkillOverridePriority priority)
        {
            overrides.Add(new SkillOverride { source = source, skillDef = skillDef, priority = priority });
            Refresh();
        }

        public void UnsetSkillOverride(object source, SkillDef skillDef, SkillOverridePriority priority)
        {
            int i = overrides.FindLastIndex(o => Equals(o.source, source) && o.skillDef == skillDef && o.priority == priority);
            if (i < 0) return;
            overrides.RemoveAt(i);
            Refresh();
        }

        private void Refresh()
        {
            SkillDef wanted = baseSkill;
            SkillOverridePriority best = SkillOverridePriority.Default;
            bool found = false;
            foreach (SkillOverride o in overrides)
                if (!found || o.priority >= best) { wanted = o.skillDef; best = o.priority; found = true; }
            if (wanted == skillDef) return;
            skillDef = wanted;
            rechargeStopwatch = 0f;
            lastActivationState = null;
            if (!skillDef) { stock = 0; return; }
            stock = skillDef.fullRestockOnAssign ? maxStock : Mathf.Min(stock, maxStock);
        }

        public bool IsReady() => skillDef && skillDef.IsReady(this);
        public bool CanExecute() => skillDef && skillDef.CanExecute(this);

        public bool ExecuteIfReady() => On.RoR2.GenericSkill.InvokeExecuteIfReady(this, self => self.ExecuteIfReadyBody());

        private bool ExecuteIfReadyBody()
        {
            if (!CanExecute()) return false;
            skillDef.OnExecute(this);
            return true;
        }

        // With beginSkillCooldownOnSkillEnd the clock waits while the state this skill started is still running.
        public void RunRecharge(float dt)
        {
            if (!skillDef) return;
            if (stock >= maxStock) { rechargeStopwatch = 0f; return; }
            if (skillDef.beginSkillCooldownOnSkillEnd && lastActivationState != null)
            {
                EntityStateMachine m = stateMachine;
                if (m && (m.state == lastActivationState || m.HasPendingState())) { rechargeStopwatch = 0f; return; }
                lastActivationState = null;
            }
            rechargeStopwatch += dt;
            float interval = finalRechargeInterval;
            if (rechargeStopwatch >= interval)
            {
                rechargeStopwatch = float.IsInfinity(interval) ? 0f : rechargeStopwatch - interval;
                stock = (int)Math.Min((long)maxStock, (long)stock + skillDef.GetRechargeStock(this));
            }
        }

        private void FixedUpdate() => RunRecharge(Time.fixedDeltaTime);
    }

    public class SkillLocator : MonoBehaviour
    {
        public GenericSkill primary, secondary, utility, special;
        public GenericSkill[] allSkills = new GenericSkill[0];

        private void Awake() => allSkills = GetComponents<GenericSkill>();

        public GenericSkill GetSkill(SkillSlot slot) => slot switch
        {
            SkillSlot.Primary => primary,
            SkillSlot.Secondary => secondary,
            SkillSlot.Utility => utility,
            SkillSlot.Special => special,
            _ => null,
        };
    }
}
