using EntityStates;
using RoR2;
using RoR2.Skills;
using System.Collections.Generic;
using UnityEngine;

namespace MystMod.Modules
{
    /// <summary>
    /// Builds skill defs and families. Every def and family made here is kept in the lists below,
    /// which the plug-in start registers as content.
    /// </summary>
    internal static class Skills
    {
        internal static List<SkillFamily> skillFamilies = new List<SkillFamily>();
        internal static List<SkillDef> skillDefs = new List<SkillDef>();

        /// <summary>
        /// Adds the primary, secondary, utility and special slots, each with its own empty family,
        /// and points the SkillLocator at them. They are added behind any GenericSkill already on
        /// the prefab, so a slot added before this call (the passive) stays first in allSkills.
        /// </summary>
        internal static void CreateSkillFamilies(GameObject targetPrefab)
        {
            SkillLocator skillLocator = targetPrefab.GetComponent<SkillLocator>();

            skillLocator.primary = CreateGenericSkillWithSkillFamily(targetPrefab, "Primary");
            skillLocator.secondary = CreateGenericSkillWithSkillFamily(targetPrefab, "Secondary");
            skillLocator.utility = CreateGenericSkillWithSkillFamily(targetPrefab, "Utility");
            skillLocator.special = CreateGenericSkillWithSkillFamily(targetPrefab, "Special");
        }

        private static GenericSkill CreateGenericSkillWithSkillFamily(GameObject targetPrefab, string familyName)
        {
            GenericSkill skill = targetPrefab.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.name = targetPrefab.name + familyName + "Family";
            newFamily.variants = new SkillFamily.Variant[0];

            skill._skillFamily = newFamily;
            skillFamilies.Add(newFamily);

            return skill;
        }

        /// <summary>
        /// Skills are appended as variants in the order given; the first variant of a family is
        /// its default pick.
        /// </summary>
        internal static void AddPrimarySkill(GameObject targetPrefab, SkillDef skillDef)
        {
            AddSkillsToFamily(targetPrefab.GetComponent<SkillLocator>().primary.skillFamily, skillDef);
        }

        internal static void AddSecondarySkills(GameObject targetPrefab, params SkillDef[] newSkillDefs)
        {
            AddSkillsToFamily(targetPrefab.GetComponent<SkillLocator>().secondary.skillFamily, newSkillDefs);
        }

        internal static void AddUtilitySkills(GameObject targetPrefab, params SkillDef[] newSkillDefs)
        {
            AddSkillsToFamily(targetPrefab.GetComponent<SkillLocator>().utility.skillFamily, newSkillDefs);
        }

        internal static void AddSpecialSkills(GameObject targetPrefab, params SkillDef[] newSkillDefs)
        {
            AddSkillsToFamily(targetPrefab.GetComponent<SkillLocator>().special.skillFamily, newSkillDefs);
        }

        /// <summary>
        /// For a slot the caller built itself, such as the passive. Its family was not made here,
        /// so it joins skillFamilies now.
        /// </summary>
        internal static void AddExtraSkills(GameObject targetPrefab, SkillFamily skillFamily, params SkillDef[] newSkillDefs)
        {
            skillFamilies.Add(skillFamily);
            AddSkillsToFamily(skillFamily, newSkillDefs);
        }

        private static void AddSkillsToFamily(SkillFamily skillFamily, params SkillDef[] newSkillDefs)
        {
            List<SkillFamily.Variant> variants = new List<SkillFamily.Variant>(skillFamily.variants);
            foreach (SkillDef skillDef in newSkillDefs)
            {
                variants.Add(new SkillFamily.Variant { skillDef = skillDef });
            }
            skillFamily.variants = variants.ToArray();
        }

        /// <summary>
        /// Needs nothing from loading, so it also works while a run is going: FormChangeBerserk
        /// builds its form skills in field initialisers. A def made after the content was
        /// registered is still listed here, but nothing registers it.
        /// </summary>
        internal static SkillDef CreateSkillDef(SkillDefInfo skillDefInfo)
        {
            SkillDef skillDef = ScriptableObject.CreateInstance<SkillDef>();
            skillDef.name = skillDefInfo.skillName;

            skillDef.skillName = skillDefInfo.skillName;
            skillDef.skillNameToken = skillDefInfo.skillNameToken;
            skillDef.skillDescriptionToken = skillDefInfo.skillDescriptionToken;
            skillDef.keywordTokens = skillDefInfo.keywordTokens;
            skillDef.icon = skillDefInfo.skillIcon;

            skillDef.activationState = skillDefInfo.activationState;
            skillDef.activationStateMachineName = skillDefInfo.activationStateMachineName;
            skillDef.interruptPriority = skillDefInfo.interruptPriority;

            skillDef.baseMaxStock = skillDefInfo.baseMaxStock;
            skillDef.baseRechargeInterval = skillDefInfo.baseRechargeInterval;
            skillDef.rechargeStock = skillDefInfo.rechargeStock;
            skillDef.requiredStock = skillDefInfo.requiredStock;
            skillDef.stockToConsume = skillDefInfo.stockToConsume;

            skillDef.beginSkillCooldownOnSkillEnd = skillDefInfo.beginSkillCooldownOnSkillEnd;
            skillDef.canceledFromSprinting = skillDefInfo.canceledFromSprinting;
            skillDef.cancelSprintingOnActivation = skillDefInfo.cancelSprintingOnActivation;
            skillDef.forceSprintDuringState = skillDefInfo.forceSprintDuringState;
            skillDef.fullRestockOnAssign = skillDefInfo.fullRestockOnAssign;
            skillDef.resetCooldownTimerOnUse = skillDefInfo.resetCooldownTimerOnUse;
            skillDef.isCombatSkill = skillDefInfo.isCombatSkill;
            skillDef.mustKeyPress = skillDefInfo.mustKeyPress;

            skillDefs.Add(skillDef);

            return skillDef;
        }
    }

    /// <summary>
    /// Everything CreateSkillDef copies onto a new SkillDef. A def with no activationState, like
    /// the class passives, starts no state when its slot is used.
    /// </summary>
    internal class SkillDefInfo
    {
        public string skillName;
        public string skillNameToken;
        public string skillDescriptionToken;
        public string[] keywordTokens = new string[0];
        public Sprite skillIcon;

        public SerializableEntityStateType activationState;
        public string activationStateMachineName;
        public InterruptPriority interruptPriority;

        public int baseMaxStock = 1;
        public float baseRechargeInterval;
        public int rechargeStock = 1;
        public int requiredStock = 1;
        public int stockToConsume = 1;

        public bool beginSkillCooldownOnSkillEnd;
        public bool canceledFromSprinting;
        public bool cancelSprintingOnActivation = true;
        public bool forceSprintDuringState;
        public bool fullRestockOnAssign = true;
        public bool resetCooldownTimerOnUse;
        public bool isCombatSkill = true;
        public bool mustKeyPress;
    }
}
