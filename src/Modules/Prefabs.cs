using R2API;
using RoR2;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace MystMod.Modules
{
    /// <summary>
    /// Builds the body, display and survivor. The survivor and master lists hold what the plug-in
    /// start registers as content, so a finished survivor or master has to be added to them.
    /// </summary>
    internal static class Prefabs
    {
        internal static List<SurvivorDef> survivorDefinitions = new List<SurvivorDef>();
        internal static List<GameObject> masterPrefabs = new List<GameObject>();

        /// <summary>
        /// Clones the Commando body and swaps its model for the bundle model named modelName, which
        /// must carry a ChildLocator with a "MainHurtbox" child. Whatever BodyInfo does not name
        /// keeps Commando's value: the state machines ("Body" first, then "Weapon"), the skill
        /// locator, motor, camera and the remaining stats.
        /// </summary>
        internal static GameObject CreatePrefab(string bodyName, string modelName, BodyInfo bodyInfo)
        {
            GameObject newPrefab = PrefabAPI.InstantiateClone(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody"), bodyName, true);

            // The old model is removed at once, so later GetComponentInChildren calls find only
            // the new model's ChildLocator and CharacterModel.
            ModelLocator modelLocator = newPrefab.GetComponent<ModelLocator>();
            Object.DestroyImmediate(modelLocator.modelTransform.gameObject);

            GameObject model = PrefabAPI.InstantiateClone(Assets.mainAssetBundle.LoadAsset<GameObject>(modelName), modelName, false);
            model.transform.SetParent(modelLocator.modelBaseTransform);
            model.transform.localPosition = Vector3.zero;
            modelLocator.modelTransform = model.transform;
            // SetupCharacterModel fills in the renderers later.
            model.AddComponent<CharacterModel>();

            CharacterBody bodyComponent = newPrefab.GetComponent<CharacterBody>();
            bodyComponent.baseNameToken = bodyInfo.bodyNameToken;
            bodyComponent.subtitleNameToken = bodyInfo.subtitleNameToken;
            bodyComponent.bodyColor = bodyInfo.bodyColor;
            bodyComponent.portraitIcon = bodyInfo.characterPortrait;
            bodyComponent._defaultCrosshairPrefab = bodyInfo.crosshair;
            bodyComponent.preferredPodPrefab = bodyInfo.podPrefab;

            bodyComponent.baseMaxHealth = bodyInfo.maxHealth;
            bodyComponent.levelMaxHealth = bodyInfo.healthGrowth;
            bodyComponent.baseRegen = bodyInfo.healthRegen;
            bodyComponent.baseDamage = bodyInfo.damage;
            bodyComponent.baseArmor = bodyInfo.armor;
            bodyComponent.levelArmor = bodyInfo.armorGrowth;
            bodyComponent.baseJumpCount = bodyInfo.jumpCount;

            SetupHurtbox(newPrefab, model);

            return newPrefab;
        }

        /// <summary>
        /// One hurtbox for the whole body, on the model's "MainHurtbox" child. It is the main one
        /// and a bullseye, so searches and attacks find the body through it.
        /// </summary>
        private static void SetupHurtbox(GameObject prefab, GameObject model)
        {
            HurtBoxGroup hurtBoxGroup = model.AddComponent<HurtBoxGroup>();

            HurtBox mainHurtbox = model.GetComponent<ChildLocator>().FindChild("MainHurtbox").gameObject.AddComponent<HurtBox>();
            mainHurtbox.healthComponent = prefab.GetComponent<HealthComponent>();
            mainHurtbox.isBullseye = true;
            mainHurtbox.hurtBoxGroup = hurtBoxGroup;

            hurtBoxGroup.hurtBoxes = new HurtBox[] { mainHurtbox };
            hurtBoxGroup.mainHurtBox = mainHurtbox;
        }

        /// <summary>
        /// baseRendererInfos follows the order of rendererInfo. Each child must carry a Renderer;
        /// a missing child throws. mainSkinnedMeshRenderer is the entry at mainRendererIndex, or
        /// null when that renderer is not skinned.
        /// </summary>
        internal static void SetupCharacterModel(GameObject prefab, CustomRendererInfo[] rendererInfo, int mainRendererIndex)
        {
            CharacterModel characterModel = prefab.GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>();
            ChildLocator childLocator = characterModel.GetComponent<ChildLocator>();

            CharacterModel.RendererInfo[] rendererInfos = new CharacterModel.RendererInfo[rendererInfo.Length];
            for (int i = 0; i < rendererInfo.Length; i++)
            {
                rendererInfos[i] = new CharacterModel.RendererInfo
                {
                    renderer = childLocator.FindChild(rendererInfo[i].childName).GetComponent<Renderer>(),
                    defaultMaterial = rendererInfo[i].material,
                    defaultShadowCastingMode = ShadowCastingMode.On,
                    ignoreOverlays = false
                };
            }

            characterModel.baseRendererInfos = rendererInfos;
            characterModel.mainSkinnedMeshRenderer = rendererInfos[mainRendererIndex].renderer.GetComponent<SkinnedMeshRenderer>();
        }

        /// <summary>
        /// Loads the lobby model named displayName from the bundle and gives it a CharacterModel
        /// with the body's renderer setup, each entry pointed at the display's own renderer of the
        /// same name. Run it after SetupCharacterModel.
        /// </summary>
        internal static GameObject CreateDisplayPrefab(string displayName, GameObject prefab)
        {
            GameObject displayPrefab = PrefabAPI.InstantiateClone(Assets.mainAssetBundle.LoadAsset<GameObject>(displayName), displayName, false);
            ChildLocator childLocator = displayPrefab.GetComponent<ChildLocator>();

            CharacterModel.RendererInfo[] bodyRendererInfos = prefab.GetComponentInChildren<CharacterModel>().baseRendererInfos;
            CharacterModel.RendererInfo[] rendererInfos = new CharacterModel.RendererInfo[bodyRendererInfos.Length];
            for (int i = 0; i < bodyRendererInfos.Length; i++)
            {
                rendererInfos[i] = bodyRendererInfos[i];
                rendererInfos[i].renderer = childLocator.FindChild(bodyRendererInfos[i].renderer.name).GetComponent<Renderer>();
            }

            displayPrefab.AddComponent<CharacterModel>().baseRendererInfos = rendererInfos;

            return displayPrefab;
        }

        /// <summary>
        /// survivorName becomes the survivor's name. Its tokens share the prefix of the body's
        /// name token, e.g. "VALRODOR_MYST_BODY_" gives "VALRODOR_MYST_BODY_DESCRIPTION".
        /// </summary>
        internal static void RegisterNewSurvivor(GameObject bodyPrefab, GameObject displayPrefab, Color charColor, string survivorName)
        {
            string nameToken = bodyPrefab.GetComponent<CharacterBody>().baseNameToken;
            string tokenPrefix = nameToken.Substring(0, nameToken.Length - "NAME".Length);

            SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
            survivorDef.cachedName = survivorName;
            survivorDef.bodyPrefab = bodyPrefab;
            survivorDef.displayPrefab = displayPrefab;
            survivorDef.primaryColor = charColor;
            survivorDef.displayNameToken = nameToken;
            survivorDef.descriptionToken = tokenPrefix + "DESCRIPTION";
            survivorDef.outroFlavorToken = tokenPrefix + "OUTRO_FLAVOR";
            survivorDef.mainEndingEscapeFailureFlavorToken = tokenPrefix + "OUTRO_FAILURE";

            survivorDefinitions.Add(survivorDef);
        }

        /// <summary>
        /// Adds a HitBoxGroup named hitboxName to prefab (the model), with one HitBox on
        /// hitboxTransform. Melee attacks look the group up by that name.
        /// </summary>
        internal static void SetupHitbox(GameObject prefab, Transform hitboxTransform, string hitboxName)
        {
            HitBoxGroup hitBoxGroup = prefab.AddComponent<HitBoxGroup>();
            HitBox hitBox = hitboxTransform.gameObject.AddComponent<HitBox>();

            hitBoxGroup.hitBoxes = new HitBox[] { hitBox };
            hitBoxGroup.groupName = hitboxName;
        }
    }
}
