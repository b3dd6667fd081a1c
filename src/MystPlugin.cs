/*
 * BepInEx entry point that records which optional plug-ins are present, runs each module's setup
 * in a fixed order, and then hands the lists those modules filled to R2API's ContentAddition. The
 * builders write into static lists on Prefabs, Skills, Buffs, Assets and Projectiles, and
 * RegisterContent only reads them. So it has to run after every builder, and anything added to
 * those lists later is never registered.
 */
using BepInEx;
using BepInEx.Bootstrap;
using EntityStates;
using MystMod.Modules;
using MystMod.Modules.Survivors;
using MystMod.SkillStates;
using MystMod.SkillStates.Myst;
using MystMod.SkillStates.Myst.Networking;
using R2API;
using R2API.Networking;
using RoR2;
using RoR2.Skills;
using System;
using UnityEngine;

namespace MystMod
{
    /// <summary>
    /// The plug-in start. Awake loads the assets and config first, since everything after reads
    /// them, then builds the buffs, projectiles, items and the character, numbers the magicites
    /// for sorting, adds the tokens, and registers the messages and the content.
    /// </summary>
    [BepInDependency(OrographicGambitGUID, BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency(RiskOfOptionsGUID, BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency(ScepterGUID, BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency(KingKombatArenaGUID, BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency(EmotesGUID, BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency(StarstormGUID, BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency(TinkersSatchelGUID, BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency(MysticsItemsGUID, BepInDependency.DependencyFlags.SoftDependency)]
    [BepInPlugin(MODUID, MODNAME, MODVERSION)]
    public class MystPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// BepInEx identifies the plug-in by this GUID, and any plug-in that declares a dependency
        /// on it refers to it by this value.
        /// </summary>
        public const string MODUID = "com.ValroDor.MystMod";
        public const string MODNAME = "MystMod";
        public const string MODVERSION = "1.0.0";

        /// <summary>
        /// Only this plug-in is a hard dependency, so BepInEx will not load MystMod without it. The
        /// others are soft dependencies, which only make them load first when they are present.
        /// </summary>
        public const string OrographicGambitGUID = "com.OrographicGambit.BaseMod";
        public const string RiskOfOptionsGUID = "com.rune580.riskofoptions";
        public const string ScepterGUID = "com.DestroyedClone.AncientScepter";
        public const string KingKombatArenaGUID = "com.Kingpinush.KingKombatArena";
        public const string EmotesGUID = "com.weliveinasociety.CustomEmotesAPI";
        public const string StarstormGUID = "com.TeamMoonstorm.Starstorm2";
        public const string TinkersSatchelGUID = "com.ThinkInvisible.TinkersSatchel";
        public const string MysticsItemsGUID = "com.themysticsword.mysticsitems";

        /// <summary>
        /// Set at the start of Awake and null before the plug-in loads.
        /// </summary>
        public static MystPlugin instance;
        public static bool RiskOfOptionsInstalled;
        public static bool scepterInstalled;

        private void Awake()
        {
            instance = this;
            // Soft dependencies load ahead of this plug-in, so these lookups in Awake see them
            // when they are installed.
            RiskOfOptionsInstalled = Chainloader.PluginInfos.ContainsKey(RiskOfOptionsGUID);
            scepterInstalled = Chainloader.PluginInfos.ContainsKey(ScepterGUID);
            MystPassiveManager.isKKAInstalled = Chainloader.PluginInfos.ContainsKey(KingKombatArenaGUID);

            Assets.PopulateAssets();
            Modules.Config.ReadConfig();
            Buffs.RegisterBuffs();
            Projectiles.RegisterProjectiles();
            MagiciteDust.setUp();
            EmptySkill.SetUpEmpty();
            // Fills Prefabs.survivorDefinitions and the Skills lists that RegisterContent reads
            // later.
            Myst.CreateCharacter();
            ItemDisplays.SetUp();
            MagiciteDefs.SetSortOrder();
            Tokens.AddTokens();
            MystHuD.SetUp();

            // Each message type must be registered before a message of that type is sent or
            // received.
            NetworkingAPI.RegisterMessageType<MystNetworkComponent>();
            NetworkingAPI.RegisterMessageType<MystTargetEffect>();
            NetworkingAPI.RegisterMessageType<MystTextBoxSync>();

            RegisterContent();
            Hooks.Init();
        }

        private static void RegisterContent()
        {
            ContentAddition.AddBody(Myst.characterPrefab);
            // Only the first survivor is added, so this throws if CreateCharacter registered none.
            ContentAddition.AddSurvivorDef(Prefabs.survivorDefinitions[0]);
            foreach (GameObject master in Prefabs.masterPrefabs)
            {
                ContentAddition.AddMaster(master);
            }
            // Only defs created before this call are registered.
            foreach (SkillDef skillDef in Skills.skillDefs)
            {
                ContentAddition.AddSkillDef(skillDef);
            }
            foreach (SkillFamily skillFamily in Skills.skillFamilies)
            {
                ContentAddition.AddSkillFamily(skillFamily);
            }
            // Every concrete EntityState subclass in this assembly is registered, whether or not a
            // skill uses it; the out value is discarded.
            foreach (Type type in typeof(MystPlugin).Assembly.GetTypes())
            {
                if (typeof(EntityState).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    ContentAddition.AddEntityState(type, out _);
                }
            }
            foreach (BuffDef buffDef in Buffs.buffDefs)
            {
                ContentAddition.AddBuffDef(buffDef);
            }
            foreach (EffectDef effectDef in Assets.effectDefs)
            {
                ContentAddition.AddEffect(effectDef.prefab);
            }
            foreach (NetworkSoundEventDef soundEventDef in Assets.networkSoundEventDefs)
            {
                ContentAddition.AddNetworkSoundEventDef(soundEventDef);
            }
            foreach (GameObject projectile in Projectiles.projectilePrefabs)
            {
                ContentAddition.AddProjectile(projectile);
            }
        }
    }
}
