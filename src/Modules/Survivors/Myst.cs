/*
 * Builds and registers the Myst survivor. CreateCharacter makes the body prefab from config-driven
 * stats and adds the Myst components. It then assigns materials to eight model renderers, makes a
 * display prefab and registers the survivor. After that it runs hitbox, skill, skin and
 * doppelganger setup in that order. The static fields carry results between these steps:
 * characterPrefab is the object every helper and InitializeItemDisplays reads, so CreateCharacter
 * has to run first. Skills are rebuilt from scratch as a passive slot with four class choices, one
 * primary, two secondary variants, and menu-opening utility and special skills.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using RoR2;
using RoR2.CharacterAI;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

namespace MystMod.Modules.Survivors
{
    public static partial class Myst
    {
        /// <summary>
        /// Body prefab built in CreateCharacter. Every later setup method and
        /// InitializeItemDisplays reads it, so it stays null until CreateCharacter has run.
        /// </summary>
        internal static GameObject characterPrefab;
        /// <summary>
        /// Display prefab created from characterPrefab once its renderers are set up, then given
        /// the menu sound component.
        /// </summary>
        internal static GameObject displayPrefab;

        public const string bodyName = "ValrodorMystBody";
        public const string bodyNameToken = "VALRODOR_MYST_BODY_NAME";

        /// <summary>
        /// Handed to SetupCharacterModel together with the renderer list. The value 7 counts into
        /// that eight-entry list (Model is 0), so it lands on the last entry.
        /// </summary>
        public static int bodyRendererIndex;

        /// <summary>
        /// Created and attached to the character model in InitializeItemDisplays. It starts with no
        /// rules in it.
        /// </summary>
        internal static ItemDisplayRuleSet itemDisplayRuleSet;
        internal static List<ItemDisplayRuleSet.KeyAssetRuleGroup> itemDisplayRules;

        /// <summary>
        /// Set in CreateSkills to the GenericSkill added for the passive slot. Its family ends up
        /// holding the four class variants.
        /// </summary>
        public static GenericSkill MystPassiveSkill;

        /// <summary>
        /// The steps run in a fixed order because each later helper reads characterPrefab or the
        /// model set up by an earlier step.
        /// </summary>
        internal static void CreateCharacter()
        {
            CreateUnlockables();

            // Health, regen, armor and their growth come from config entries, so they take
            // whatever values are loaded when this runs. Base damage (12) and jump count (1) are
            // fixed here.
            characterPrefab = Prefabs.CreatePrefab(bodyName, "mdlMyst", new BodyInfo
            {
                armor = Modules.Config.armor.Value,
                armorGrowth = Modules.Config.armorGrowth.Value,
                bodyName = bodyName,
                bodyNameToken = Myst.bodyNameToken,
                bodyColor = new Color(0.96f, 0.2f, 0f, 1f),
                characterPortrait = Assets.mainAssetBundle.LoadAsset<Sprite>("mysticon").texture,
                crosshair = Assets.LoadCrosshair("SimpleDot"),
                damage = 12f,
                healthGrowth = Modules.Config.healthGrowth.Value,
                healthRegen = Modules.Config.regen.Value,
                jumpCount = 1,
                maxHealth = Modules.Config.health.Value,
                subtitleNameToken = "VALRODOR_MYST_BODY_SUBTITLE",

                podPrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/SurvivorPod")
            });

            // These three components go on the root body object, not on the model child.
            characterPrefab.AddComponent<SkillStates.Myst.MystPassiveManager>();

            characterPrefab.AddComponent<Modules.Components.MystController>();
            characterPrefab.AddComponent<Modules.Components.MystTracker>();

            // Takes the first ChildLocator in the hierarchy, which is the model's. FindChild needs
            // a child registered as "TextBox" there, or the following .gameObject access fails.
            ChildLocator modelLocator = characterPrefab.GetComponentInChildren<ChildLocator>();
            GameObject textBox = modelLocator.FindChild("TextBox").gameObject;
            SkillStates.Myst.Passives.MystTextBoxHandler textBoxHandler = textBox.AddComponent<SkillStates.Myst.Passives.MystTextBoxHandler>();
            textBoxHandler.childLocator = modelLocator;

            // Sets MystMain as the main state of the first EntityStateMachine found on the root.
            // That machine falls back to this state whenever it has nothing else to run.
            characterPrefab.GetComponent<EntityStateMachine>().mainStateType = new EntityStates.SerializableEntityStateType(typeof(SkillStates.MystMain));

            // Both materials come from the same MystMat source. The sword variant passes a
            // different number (0.5 instead of 10) and adds a red-orange colour (0.7, 0.1, 0).
            Material defaultMat = Assets.CreateMaterial("MystMat", 10f);
            Material swordMat = Assets.CreateMaterial("MystMat", 0.5f, new Color(0.7f, 0.1f, 0));

            // Assigned just before use so the same value reaches SetupCharacterModel.
            bodyRendererIndex = 7;
            // Body, cape and sheathe share defaultMat. The sheathed sword and the four sword
            // models share swordMat.
            Prefabs.SetupCharacterModel(characterPrefab, new CustomRendererInfo[]
            {
                new CustomRendererInfo
                {
                    childName = "Model",
                    material = defaultMat,
                },
                new CustomRendererInfo
                {
                    childName = "CapeModel",
                    material = defaultMat,
                },
                new CustomRendererInfo
                {
                    childName = "SheatheModel",
                    material = defaultMat,
                },
                new CustomRendererInfo
                {
                    childName = "SheatheSwordModel",
                    material = swordMat,
                },
                new CustomRendererInfo
                {
                    childName = "SwordModel1",
                    material = swordMat,
                },
                new CustomRendererInfo
                {
                    childName = "SwordModel2",
                    material = swordMat,
                },
                new CustomRendererInfo
                {
                    childName = "SwordModel3",
                    material = swordMat,
                },
                new CustomRendererInfo
                {
                    childName = "SwordModel4",
                    material = swordMat,
                },

            }, bodyRendererIndex);

            //generally not necessary either, but a custom display prefab works the same as custom character model - delete this if you aren't making it
            displayPrefab = Prefabs.CreateDisplayPrefab("MystDisplay", characterPrefab);
            // The sound component is added only to the display prefab, not to characterPrefab.
            displayPrefab.AddComponent<Modules.Components.MystMenuSound>();

            // Registration needs both prefabs, so it follows the display prefab's creation.
            Prefabs.RegisterNewSurvivor(characterPrefab, displayPrefab, new Color(1f, 1f, 1f), "MYST");

            // The setup after registration runs as hitboxes, skills, skins, then doppelganger.
            // CreateSkins reads the CharacterModel's renderer infos, and it comes after the
            // SetupCharacterModel call above.
            CreateHitboxes();

            CreateSkills();

            CreateSkins();

            CreateDoppelganger();
        }

        private static void CreateUnlockables()
        {

        }

        private static void CreateDoppelganger()
        {
            // Runs last within CreateCharacter, so CreateAI receives the body after its skill
            // slots and skins are in place.
            CreateAI(characterPrefab);
        }

        private static void CreateHitboxes()
        {
            // All three hitbox groups are attached to the object that holds the ChildLocator. Each
            // named child ("SwordHitbox", "SwordHitboxWide", "SwordHitboxLarge") must be
            // registered in that locator.
            ChildLocator childLocator = characterPrefab.GetComponentInChildren<ChildLocator>();
            GameObject model = childLocator.gameObject;
            // The last argument is the group name the hitbox is filed under. Renaming a group
            // means changing every place that looks it up by that string.
            Prefabs.SetupHitbox(model, childLocator.FindChild("SwordHitbox"), "Sword");

            Prefabs.SetupHitbox(model, childLocator.FindChild("SwordHitboxWide"), "SwordWide");

            Prefabs.SetupHitbox(model, childLocator.FindChild("SwordHitboxLarge"), "SwordLarge");
        }

        private static void CreateSkills()
        {
            // GetComponentsInChildren includes the root object itself, so this collects every
            // GenericSkill on the prefab before any new slot is made.
            GenericSkill[] genericSkills = characterPrefab.GetComponentsInChildren<GenericSkill>();
            foreach (GenericSkill skill in genericSkills)
            {
                // DestroyImmediate removes each component at once. A plain Destroy is deferred, so
                // the old skills would still turn up in component lookups during the rest of this
                // setup.
                Object.DestroyImmediate(skill);
            }

            // The passive slot is added before CreateSkillFamilies runs, so it is in place ahead
            // of the regular slots.
            MystPassiveSkill = characterPrefab.AddComponent<GenericSkill>();
            RoR2.Skills.SkillFamily passiveFamily = ScriptableObject.CreateInstance<RoR2.Skills.SkillFamily>();
            // Starts with zero variants. AddExtraSkills below fills it with the four class defs.
            passiveFamily.variants = new RoR2.Skills.SkillFamily.Variant[0];
            MystPassiveSkill._skillFamily = passiveFamily;

            Skills.CreateSkillFamilies(characterPrefab);
            // Every skill name and token below is built from this prefix, so language entries must
            // use the same prefix to resolve.
            string prefix = "VALRODOR_MYST_BODY_";
            #region Passive

            #region class 1

            // The four class defs are identical apart from name, tokens, keyword and icon. None of
            // them sets an activationState or activationStateMachineName.
            SkillDefInfo skillDefInfo = new SkillDefInfo
            {
                skillName = prefix + "JOBCLASS_MYSTIC_NAME",
                skillNameToken = prefix + "JOBCLASS_MYSTIC_NAME",
                skillDescriptionToken = prefix + "JOBCLASS_MYSTIC_DESCRIPTION",
                keywordTokens = new string[] {  prefix + "JOBCLASS_MYSTIC_KEYWORD" },
                skillIcon = Assets.mainAssetBundle.LoadAsset<Sprite>("IconMysticClass"),
                baseMaxStock = 1,
                baseRechargeInterval = 0f,
                beginSkillCooldownOnSkillEnd = false,
                canceledFromSprinting = false,
                forceSprintDuringState = false,
                fullRestockOnAssign = true,
                interruptPriority = EntityStates.InterruptPriority.Skill,
                resetCooldownTimerOnUse = false,
                isCombatSkill = false,
                mustKeyPress = false,
                cancelSprintingOnActivation = false,
                rechargeStock = 1, //change these if it has a skill icon that indicates stock           
                requiredStock = 1,
                stockToConsume = Mathf.CeilToInt(float.PositiveInfinity),
            };

            // Each class def is created right after its info block, because skillDefInfo is
            // reassigned for the next class.
            RoR2.Skills.SkillDef mysticSkillDef = Skills.CreateSkillDef(skillDefInfo);

            #endregion class 1

            #region class 2

            skillDefInfo = new SkillDefInfo
            {
                skillName = prefix + "JOBCLASS_WARRIOR_NAME",
                skillNameToken = prefix + "JOBCLASS_WARRIOR_NAME",
                skillDescriptionToken = prefix + "JOBCLASS_WARRIOR_DESCRIPTION",
                keywordTokens = new string[] { prefix + "JOBCLASS_WARRIOR_KEYWORD" },
                skillIcon = Assets.mainAssetBundle.LoadAsset<Sprite>("IconWarriorClass"),
                baseMaxStock = 1,
                baseRechargeInterval = 0f,
                beginSkillCooldownOnSkillEnd = false,
                canceledFromSprinting = false,
                forceSprintDuringState = false,
                fullRestockOnAssign = true,
                interruptPriority = EntityStates.InterruptPriority.Skill,
                resetCooldownTimerOnUse = false,
                isCombatSkill = false,
                mustKeyPress = false,
                cancelSprintingOnActivation = false,
                rechargeStock = 1, //change these if it has a skill icon that indicates stock           
                requiredStock = 1,
                stockToConsume = Mathf.CeilToInt(float.PositiveInfinity),
            };

            RoR2.Skills.SkillDef warriorSkillDef = Skills.CreateSkillDef(skillDefInfo);

            #endregion class 2

            #region class 3

            skillDefInfo = new SkillDefInfo
            {
                skillName = prefix + "JOBCLASS_SORCERER_NAME",
                skillNameToken = prefix + "JOBCLASS_SORCERER_NAME",
                skillDescriptionToken = prefix + "JOBCLASS_SORCERER_DESCRIPTION",
                keywordTokens = new string[] { prefix + "JOBCLASS_SORCERER_KEYWORD" },
                skillIcon = Assets.mainAssetBundle.LoadAsset<Sprite>("IconSorcererClass"),
                baseMaxStock = 1,
                baseRechargeInterval = 0f,
                beginSkillCooldownOnSkillEnd = false,
                canceledFromSprinting = false,
                forceSprintDuringState = false,
                fullRestockOnAssign = true,
                interruptPriority = EntityStates.InterruptPriority.Skill,
                resetCooldownTimerOnUse = false,
                isCombatSkill = false,
                mustKeyPress = false,
                cancelSprintingOnActivation = false,
                rechargeStock = 1, //change these if it has a skill icon that indicates stock           
                requiredStock = 1,
                stockToConsume = Mathf.CeilToInt(float.PositiveInfinity),
            };

            RoR2.Skills.SkillDef sorcererSkillDef = Skills.CreateSkillDef(skillDefInfo);

            #endregion class 3

            #region class 4

            skillDefInfo = new SkillDefInfo
            {
                skillName = prefix + "JOBCLASS_CHAD_NAME",
                skillNameToken = prefix + "JOBCLASS_CHAD_NAME",
                skillDescriptionToken = prefix + "JOBCLASS_CHAD_DESCRIPTION",
                keywordTokens = new string[] { prefix + "JOBCLASS_CHAD_KEYWORD" },
                skillIcon = Assets.mainAssetBundle.LoadAsset<Sprite>("IconChadClass"),
                baseMaxStock = 1,
                baseRechargeInterval = 0f,
                beginSkillCooldownOnSkillEnd = false,
                canceledFromSprinting = false,
                forceSprintDuringState = false,
                fullRestockOnAssign = true,
                interruptPriority = EntityStates.InterruptPriority.Skill,
                resetCooldownTimerOnUse = false,
                isCombatSkill = false,
                mustKeyPress = false,
                cancelSprintingOnActivation = false,
                rechargeStock = 1, //change these if it has a skill icon that indicates stock           
                requiredStock = 1,
                stockToConsume = Mathf.CeilToInt(float.PositiveInfinity),
            };

            RoR2.Skills.SkillDef nomadSkillDef = Skills.CreateSkillDef(skillDefInfo);
            #endregion class 4

            // The passive family receives the classes in array order: mystic, warrior, sorcerer,
            // then the fourth def.
            Skills.AddExtraSkills(characterPrefab, passiveFamily, new RoR2.Skills.SkillDef[] { mysticSkillDef, warriorSkillDef, sorcererSkillDef, nomadSkillDef });
            #endregion Passive

            // MAIN SKILLS

            #region Primary
            skillDefInfo = new SkillDefInfo
            {
                skillName = prefix + "BASEFORM_SLASH_NAME",
                skillNameToken = prefix + "BASEFORM_SLASH_NAME",
                skillDescriptionToken = prefix + "BASEFORM_SLASH_DESCRIPTION",
                skillIcon = Assets.mainAssetBundle.LoadAsset<Sprite>("MystPrimaryIcon2"),
                activationState = new EntityStates.SerializableEntityStateType(typeof(SkillStates.Myst.MystPrimaryAttack)),
                activationStateMachineName = "Weapon",
                baseMaxStock = 1,
                baseRechargeInterval = 0f,
                beginSkillCooldownOnSkillEnd = false,
                canceledFromSprinting = false,
                forceSprintDuringState = false,
                fullRestockOnAssign = true,
                interruptPriority = EntityStates.InterruptPriority.Any,
                resetCooldownTimerOnUse = false,
                isCombatSkill = false,
                mustKeyPress = false,
                cancelSprintingOnActivation = false,
                rechargeStock = 1, //change these if it has a skill icon that indicates stock           
                requiredStock = 1,
                stockToConsume = 1,
            };

            // With interrupt priority Any, other states can cut the slash short. A recharge
            // interval of 0 and one charge spent per use allow back-to-back swings.
            SkillDef primarySlashDef = Skills.CreateSkillDef(skillDefInfo);

            // AddPrimarySkill takes a single def, so the primary slot has no alternatives.
            Skills.AddPrimarySkill(characterPrefab, primarySlashDef);


            #endregion Primary

            #region Secondary
            // An infinite recharge interval means the timer never refills this charge. Stock comes
            // back only from fullRestockOnAssign or other restocking.
            skillDefInfo = new SkillDefInfo
            {
                skillName = prefix + "BASEFORM_BLOCK_NAME",
                skillNameToken = prefix + "BASEFORM_BLOCK_NAME",
                skillDescriptionToken = prefix + "BASEFORM_BLOCK_DESCRIPTION",
                skillIcon = Assets.mainAssetBundle.LoadAsset<Sprite>("MystSecondaryParryIcon"),
                activationState = new EntityStates.SerializableEntityStateType(typeof(SkillStates.Myst.MystSecondaryAttack)),
                activationStateMachineName = "Weapon",
                baseMaxStock = 1,
                baseRechargeInterval = float.PositiveInfinity,
                cancelSprintingOnActivation = false,
                beginSkillCooldownOnSkillEnd = false,
                canceledFromSprinting = false,
                forceSprintDuringState = false,
                fullRestockOnAssign = true,
                interruptPriority = EntityStates.InterruptPriority.Skill,
                resetCooldownTimerOnUse = false,
                isCombatSkill = false,
                mustKeyPress = false,
                rechargeStock = 1, //change these if it has a skill icon that indicates stock           
                requiredStock = 1,
                stockToConsume = Mathf.CeilToInt(float.PositiveInfinity),
            };

            // Created before skillDefInfo is reused for the dash, which keeps the block settings
            // in this def.
            SkillDef secondaryBlockDef = Skills.CreateSkillDef(skillDefInfo);

            // The dash uses the same MystSecondaryAttack state as the block. Only the name, tokens
            // and icon tell the two variants apart.
            skillDefInfo = new SkillDefInfo
            {
                skillName = prefix + "BASEFORM_DASH_NAME",
                skillNameToken = prefix + "BASEFORM_DASH_NAME",
                skillDescriptionToken = prefix + "BASEFORM_DASH_DESCRIPTION",
                skillIcon = Assets.mainAssetBundle.LoadAsset<Sprite>("MystSecondaryDash"),
                activationState = new EntityStates.SerializableEntityStateType(typeof(SkillStates.Myst.MystSecondaryAttack)),
                activationStateMachineName = "Weapon",
                baseMaxStock = 1,
                baseRechargeInterval = float.PositiveInfinity,
                cancelSprintingOnActivation = false,
                beginSkillCooldownOnSkillEnd = false,
                canceledFromSprinting = false,
                forceSprintDuringState = false,
                fullRestockOnAssign = true,
                interruptPriority = EntityStates.InterruptPriority.Skill,
                resetCooldownTimerOnUse = false,
                isCombatSkill = false,
                mustKeyPress = false,
                rechargeStock = 1, //change these if it has a skill icon that indicates stock           
                requiredStock = 1,
                stockToConsume = Mathf.CeilToInt(float.PositiveInfinity),
            };

            // Like the block, the dash has an infinite recharge interval, so its single charge
            // does not refill over time.
            SkillDef secondaryDashDef = Skills.CreateSkillDef(skillDefInfo);

            // Dash is listed before block, and this array order sets their order within the
            // secondary family.
            Skills.AddSecondarySkills(characterPrefab, new RoR2.Skills.SkillDef[] { secondaryDashDef, secondaryBlockDef });
            #endregion Secondary

            #region Utility
            // The magic menu runs on the "Weapon" machine like the attacks. Its 0.5 s recharge
            // starts only once the menu state ends, because beginSkillCooldownOnSkillEnd is true.
            skillDefInfo = new SkillDefInfo
            {
                skillName = prefix + "BASEFORM_MAGICMENU_NAME",
                skillNameToken = prefix + "BASEFORM_MAGICMENU_NAME",
                skillDescriptionToken = prefix + "BASEFORM_MAGICMENU_DESCRIPTION",
                skillIcon = Assets.mainAssetBundle.LoadAsset<Sprite>("MystMagicMenu"),
                activationState = new EntityStates.SerializableEntityStateType(typeof(SkillStates.Myst.MagicMenu)),
                activationStateMachineName = "Weapon",
                baseMaxStock = 1,
                baseRechargeInterval = 0.5f,
                cancelSprintingOnActivation = true,
                beginSkillCooldownOnSkillEnd = true,
                canceledFromSprinting = false,
                forceSprintDuringState = false,
                fullRestockOnAssign = true,
                interruptPriority = EntityStates.InterruptPriority.Skill,
                resetCooldownTimerOnUse = false,
                isCombatSkill = false,
                mustKeyPress = false,
                rechargeStock = 999999, //change these if it has a skill icon that indicates stock           
                requiredStock = 1,
                stockToConsume = 999999,
            };

            // Stock values of 999999 against baseMaxStock 1 mean one use takes every charge held,
            // and a single recharge step gives back at least a full stock.
            SkillDef utilityMagicMenuDef = Skills.CreateSkillDef(skillDefInfo);

            // The utility slot gets only this one def.
            Skills.AddUtilitySkills(characterPrefab, new RoR2.Skills.SkillDef[] { utilityMagicMenuDef });
            #endregion Utility

            #region Special
            // Same settings as the magic menu: 0.5 s recharge after the state ends, sprint
            // cancelled on use, 999999 stock values. Only the tokens, icon and the LimitMenu state
            // differ.
            skillDefInfo = new SkillDefInfo
            {
                skillName = prefix + "BASEFORM_LIMITMENU_NAME",
                skillNameToken = prefix + "BASEFORM_LIMITMENU_NAME",
                skillDescriptionToken = prefix + "BASEFORM_LIMITMENU_DESCRIPTION",
                skillIcon = Assets.mainAssetBundle.LoadAsset<Sprite>("MystLimitMenu"),
                activationState = new EntityStates.SerializableEntityStateType(typeof(SkillStates.Myst.LimitMenu)),
                activationStateMachineName = "Weapon",
                baseMaxStock = 1,
                baseRechargeInterval = 0.5f,
                beginSkillCooldownOnSkillEnd = true,
                cancelSprintingOnActivation = true,
                canceledFromSprinting = false,
                forceSprintDuringState = false,
                fullRestockOnAssign = true,
                interruptPriority = EntityStates.InterruptPriority.Skill,
                resetCooldownTimerOnUse = false,
                isCombatSkill = false,
                mustKeyPress = false,
                rechargeStock = 999999, //change these if it has a skill icon that indicates stock           
                requiredStock = 1,
                stockToConsume = 999999,
            };

            SkillDef specialLimitMenuDef = Skills.CreateSkillDef(skillDefInfo);

            // The special slot also gets a single def.
            Skills.AddSpecialSkills(characterPrefab, new RoR2.Skills.SkillDef[] { specialLimitMenuDef });
            #endregion Special

        }

        private static void CreateSkins()
        {
            // Finds the model through ModelLocator.modelTransform and does not search for a
            // ChildLocator. The skin controller is therefore added to that same object.
            GameObject model = characterPrefab.GetComponentInChildren<ModelLocator>().modelTransform.gameObject;
            CharacterModel characterModel = model.GetComponent<CharacterModel>();

            ModelSkinController skinController = model.AddComponent<ModelSkinController>();
            ChildLocator childLocator = model.GetComponent<ChildLocator>();

            // The main skinned mesh renderer is passed to CreateSkinDef along with the renderer
            // infos and the model root.
            SkinnedMeshRenderer mainRenderer = characterModel.mainSkinnedMeshRenderer;

            SkinDef defaultSkin = Skins.CreateSkinDef("VALRODOR_MYST_BODY_DEFAULT_SKIN_NAME",
                Assets.mainAssetBundle.LoadAsset<Sprite>("texMainSkin"),
                characterModel.baseRendererInfos, mainRenderer, model);
            // Each replacement addresses baseRendererInfos by position 0 to 7. The array needs at
            // least eight entries, and its order decides which mesh goes to which renderer.
            defaultSkin.meshReplacements = new SkinDef.MeshReplacement[] {
                    new SkinDef.MeshReplacement { mesh = Assets.mainAssetBundle.LoadAsset<Mesh>("MystMesh"), renderer = characterModel.baseRendererInfos[0].renderer },
                    new SkinDef.MeshReplacement { mesh = Assets.mainAssetBundle.LoadAsset<Mesh>("MystCapeMesh"), renderer = characterModel.baseRendererInfos[1].renderer },
                    new SkinDef.MeshReplacement { mesh = Assets.mainAssetBundle.LoadAsset<Mesh>("MystSheatheMesh"), renderer = characterModel.baseRendererInfos[2].renderer },
                    new SkinDef.MeshReplacement { mesh = Assets.mainAssetBundle.LoadAsset<Mesh>("MystSwordSheathMesh"), renderer = characterModel.baseRendererInfos[3].renderer },
                    new SkinDef.MeshReplacement { mesh = Assets.mainAssetBundle.LoadAsset<Mesh>("MystSword1Mesh"), renderer = characterModel.baseRendererInfos[4].renderer },
                    new SkinDef.MeshReplacement { mesh = Assets.mainAssetBundle.LoadAsset<Mesh>("MystSword2Mesh"), renderer = characterModel.baseRendererInfos[5].renderer },
                    new SkinDef.MeshReplacement { mesh = Assets.mainAssetBundle.LoadAsset<Mesh>("MystSwordLMesh"), renderer = characterModel.baseRendererInfos[6].renderer },
                    new SkinDef.MeshReplacement { mesh = Assets.mainAssetBundle.LoadAsset<Mesh>("MystSwordRMesh"), renderer = characterModel.baseRendererInfos[7].renderer } };
            // Only the default skin is registered. Any further SkinDef would have to be added to
            // this list before it becomes the controller's array.
            List<SkinDef> skinDefs = new List<SkinDef>();
            skinDefs.Add(defaultSkin);
            skinController.skins = skinDefs.ToArray();
        }

        /// <summary>
        /// Reads characterPrefab, so it must run after CreateCharacter. CreateCharacter does not
        /// call it.
        /// </summary>
        public static void InitializeItemDisplays()
        {
            CharacterModel characterModel = characterPrefab.GetComponentInChildren<CharacterModel>();

            // A fresh rule set is created with no rules. It is named "idrsMyst" so it can be told
            // apart from other rule sets.
            itemDisplayRuleSet = ScriptableObject.CreateInstance<ItemDisplayRuleSet>();
            itemDisplayRuleSet.name = "idrsMyst";

            // Replaces any rule set the CharacterModel already had with this new one.
            characterModel.itemDisplayRuleSet = itemDisplayRuleSet;
        }
    }
}
