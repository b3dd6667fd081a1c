/*
 * Builds the AI master for the Myst body. It clones an existing monster master, points the clone
 * at the given body prefab, replaces all its skill drivers with six new ones, and registers the
 * clone in Prefabs.masterPrefabs. The game's AI checks drivers in component order and takes the
 * first whose conditions match. That makes the order here the priority list: magic when hurt and
 * at range, dash and melee when healthy and close, chase otherwise, flee when low.
 */
using BepInEx.Configuration;
using R2API;
using RoR2;
using RoR2.Audio;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using static RoR2.CharacterAI.AISkillDriver;

namespace MystMod.Modules.Survivors
{
    public static partial class Myst
    {
        private static void CreateAI(GameObject bodyPrefab)
        {
            // The final true registers the clone as a networked prefab, so it can be spawned by
            // the server and appear on clients.
            GameObject aiMasterObject = PrefabAPI.InstantiateClone(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterMasters/LoaderMonsterMaster"), "MystMonsterMaster", true);
            aiMasterObject.GetComponent<CharacterMaster>().bodyPrefab = bodyPrefab;

            foreach (RoR2.CharacterAI.AISkillDriver existingDriver in aiMasterObject.GetComponents<RoR2.CharacterAI.AISkillDriver>())
            {
                // DestroyImmediate removes the old drivers at once, so the added drivers are the
                // only ones and their order holds. A deferred Destroy would leave the old ones in
                // place until the end of the frame.
                Object.DestroyImmediate(existingDriver);
            }

            // Below 30% health, 41 to 79 units from its enemy and with line of sight, it holds
            // utility while backing away. noRepeat stops it being picked twice in a row.
            RoR2.CharacterAI.AISkillDriver magicDriver = aiMasterObject.AddComponent<RoR2.CharacterAI.AISkillDriver>();
            magicDriver.customName = "MystMagicDriver";
            magicDriver.skillSlot = SkillSlot.Utility;
            magicDriver.moveTargetType = TargetType.CurrentEnemy;
            magicDriver.movementType = MovementType.FleeMoveTarget;
            magicDriver.aimType = AimType.AtCurrentEnemy;
            magicDriver.activationRequiresAimTargetLoS = true;
            magicDriver.maxUserHealthFraction = 0.3f;
            magicDriver.minUserHealthFraction = 0.0f;
            magicDriver.shouldSprint = false;
            magicDriver.noRepeat = true;
            magicDriver.maxDistance = 79.0f;
            magicDriver.minDistance = 41.0f;
            magicDriver.buttonPressType = ButtonPressType.Hold;
            magicDriver.ignoreNodeGraph = false;

            // From 30% health up and 10 to 37 units away, it taps primary while sprinting straight
            // at the enemy, off the node graph.
            RoR2.CharacterAI.AISkillDriver dashDriver = aiMasterObject.AddComponent<RoR2.CharacterAI.AISkillDriver>();
            dashDriver.customName = "MystDashDriver";
            dashDriver.skillSlot = SkillSlot.Primary;
            dashDriver.moveTargetType = TargetType.CurrentEnemy;
            dashDriver.movementType = MovementType.ChaseMoveTarget;
            dashDriver.aimType = AimType.AtCurrentEnemy;
            dashDriver.activationRequiresAimTargetLoS = true;
            dashDriver.maxUserHealthFraction = 1.0f;
            dashDriver.minUserHealthFraction = 0.3f;
            dashDriver.shouldSprint = true;
            dashDriver.buttonPressType = ButtonPressType.TapContinuous;
            dashDriver.maxDistance = 37.0f;
            dashDriver.minDistance = 10.0f;
            dashDriver.ignoreNodeGraph = true;

            // Same health band within 5 units: it holds primary for close combat. The dash
            // driver's 10-unit minimum leaves this range to it.
            RoR2.CharacterAI.AISkillDriver meleeComboDriver = aiMasterObject.AddComponent<RoR2.CharacterAI.AISkillDriver>();
            meleeComboDriver.customName = "MystMeleeComboDriver";
            meleeComboDriver.skillSlot = SkillSlot.Primary;
            meleeComboDriver.moveTargetType = TargetType.CurrentEnemy;
            meleeComboDriver.movementType = MovementType.ChaseMoveTarget;
            meleeComboDriver.aimType = AimType.AtCurrentEnemy;
            meleeComboDriver.activationRequiresAimTargetLoS = true;
            meleeComboDriver.maxUserHealthFraction = 1.0f;
            meleeComboDriver.minUserHealthFraction = 0.3f;
            meleeComboDriver.shouldSprint = true;
            meleeComboDriver.buttonPressType = ButtonPressType.Hold;
            meleeComboDriver.maxDistance = 5.0f;
            meleeComboDriver.ignoreNodeGraph = true;

            // Has no skill and no distance limits, so it moves only and matches in any state from
            // 30% health up; below that the flee driver after it takes over.
            RoR2.CharacterAI.AISkillDriver chaseDriver = aiMasterObject.AddComponent<RoR2.CharacterAI.AISkillDriver>();
            chaseDriver.customName = "MystChaseDriver";
            chaseDriver.skillSlot = SkillSlot.None;
            chaseDriver.moveTargetType = TargetType.CurrentEnemy;
            chaseDriver.movementType = MovementType.ChaseMoveTarget;
            chaseDriver.aimType = AimType.AtMoveTarget;
            chaseDriver.minUserHealthFraction = 0.3f;
            chaseDriver.shouldSprint = true;
            chaseDriver.ignoreNodeGraph = false;

            // Below 30% health, when the magic driver is out of range, lacks line of sight or is
            // blocked by noRepeat, this makes the body run from the enemy.
            RoR2.CharacterAI.AISkillDriver fleeDriver = aiMasterObject.AddComponent<RoR2.CharacterAI.AISkillDriver>();
            fleeDriver.customName = "MystFleeDriver";
            fleeDriver.skillSlot = SkillSlot.None;
            fleeDriver.moveTargetType = TargetType.CurrentEnemy;
            fleeDriver.movementType = MovementType.FleeMoveTarget;
            fleeDriver.aimType = AimType.AtMoveTarget;
            fleeDriver.maxUserHealthFraction = 0.3f;
            fleeDriver.minUserHealthFraction = 0.0f;
            fleeDriver.shouldSprint = true;
            fleeDriver.ignoreNodeGraph = false;

            // It comes after the chase and flee drivers, which between them match every health
            // level, so it is mainly reached through the override set on the magic driver.
            RoR2.CharacterAI.AISkillDriver magicFireballDriver = aiMasterObject.AddComponent<RoR2.CharacterAI.AISkillDriver>();
            magicFireballDriver.customName = "MystMagicFireballDriver";
            magicFireballDriver.skillSlot = SkillSlot.Primary;
            magicFireballDriver.moveTargetType = TargetType.CurrentEnemy;
            magicFireballDriver.movementType = MovementType.StrafeMovetarget;
            magicFireballDriver.aimType = AimType.AtCurrentEnemy;
            magicFireballDriver.activationRequiresAimTargetLoS = true;
            magicFireballDriver.shouldSprint = false;
            magicFireballDriver.buttonPressType = ButtonPressType.TapContinuous;
            magicFireballDriver.noRepeat = true;
            // When the magic driver's turn ends, the AI tries this fireball driver next, before
            // the usual ordered search.
            magicDriver.nextHighPriorityOverride = magicFireballDriver;

            Prefabs.masterPrefabs.Add(aiMasterObject);
        }
    }
}
