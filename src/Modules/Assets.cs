/*
 * Loads the mod's embedded asset bundle and sound bank, then fills the static fields below with
 * prefabs taken from that bundle. Most prefabs go through LoadEffect, which adds a DestroyOnTimer,
 * a NetworkIdentity, VFXAttributes and an EffectComponent, and records an EffectDef in effectDefs.
 * The others are kept exactly as they come from the bundle. CreateNetworkSoundEventDef collects
 * sound defs in networkSoundEventDefs in the same way. PopulateAssets has to run before anything
 * that reads mainAssetBundle, including the material helpers, LoadCharacterIcon and
 * Buffs.RegisterBuffs.
 */
using BepInEx.Configuration;
using R2API;
using R2API.Networking;
using R2API.Networking.Interfaces;
using RoR2;
using RoR2.Navigation;
using RoR2.Networking;
using RoR2.Projectile;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace MystMod.Modules
{
    internal static class Assets
    {
        /// <summary>
        /// Set by PopulateAssets and read by every LoadAsset call here and in Buffs, so those calls
        /// fail with a null reference until PopulateAssets has run.
        /// </summary>
        internal static AssetBundle mainAssetBundle;
        /// <summary>
        /// Gets one entry per CreateNetworkSoundEventDef call and nothing here removes entries, so
        /// calling it twice with the same name adds two defs.
        /// </summary>
        internal static List<NetworkSoundEventDef> networkSoundEventDefs = new List<NetworkSoundEventDef>();
        /// <summary>
        /// Gets one EffectDef per LoadEffect or CreateTracer call, in call order.
        /// </summary>
        internal static List<EffectDef> effectDefs = new List<EffectDef>();

        // Magicite resources
        internal static GameObject MystHuD;
        /// <summary>
        /// The menu, cursor and entry objects are loaded as plain bundle prefabs, with no effect
        /// components added.
        /// </summary>
        internal static GameObject MystMenu;
        internal static GameObject MystCursor;
        internal static GameObject MystIntEnt;

        // Basic attacks
        internal static GameObject MystBasicSwing;

        // Finishers
        internal static GameObject FinisherFatedCircle;
        internal static GameObject FinisherExplosion;
        internal static GameObject FinisherExplosionImpact;
        internal static GameObject FinisherDarkPassenger;
        internal static GameObject FinisherDarkPassengerImpact;
        internal static GameObject FinisherRippleDrive;
        internal static GameObject FinisherJudgementCut;
        internal static GameObject FinisherJudgementHit;
        internal static GameObject FinisherChallengingShout;
        internal static GameObject FinisherBladeDance;
        internal static GameObject FinisherBladeDanceHit;
        internal static GameObject FinisherHandOfGodBuild;
        internal static GameObject FinisherHandOfGodRelease;
        internal static GameObject FinisherShillelaghDull;
        internal static GameObject FinisherShillelaghFull;
        internal static GameObject FinisherShillelaghHit;
        internal static GameObject FinisherFrostFangs;

        // Impacts
        internal static GameObject MystBasicImpact;
        internal static GameObject MystBlockImpact;
        internal static GameObject MystParryImpact;

        // Card Castings
        internal static GameObject MystChannelDamage;
        internal static GameObject MystChannelSupport;
        internal static GameObject MystChannelMisc;

        // Spells
        internal static GameObject SpellFireball;
        internal static GameObject SpellFireballExplosion;
        internal static GameObject SpellConeOfFrost;
        internal static GameObject SpellConeOfFrostImpact;
        internal static GameObject SpellCallLightning;
        internal static GameObject SpellMagnet;
        internal static GameObject SpellReflenter;
        internal static GameObject SpellReflextend;
        internal static GameObject SpellReflexplosion;
        internal static GameObject SpellBarrier;
        internal static GameObject SpellHaste;
        internal static GameObject SpellMendWounds;
        internal static GameObject SpellAcidSplash;
        internal static GameObject SpellUltima;
        internal static GameObject SpellGust;
        internal static GameObject SpellMagicMissile;
        internal static GameObject SpellMagicMissileExplosion;
        internal static GameObject SpellViciousMockery;
        internal static GameObject SpellDispelMagic;
        internal static GameObject SpellDoomboltBlast;
        internal static GameObject SpellEclipseGate;
        internal static GameObject SpellIrresistableDance;

        // Limits
        internal static GameObject LimitBlastingZone;
        internal static GameObject LimitPyroclasm;
        internal static GameObject LimitWildMagic;
        internal static GameObject LimitPowerWordKill;
        internal static GameObject LimitZoom;
        internal static GameObject LimitJudgementCutEnd;

        // Formchanges
        internal static GameObject FormchangeExit;
        internal static GameObject FormchangeBerserkEnter;
        internal static GameObject FormchangeBerserkSwordFX;
        internal static GameObject FormchangeBerserkRootFX;
        internal static GameObject FormchangeBerserkFang;
        internal static GameObject FormchangeBerserkReave;
        internal static GameObject FormchangeBerserkHit;
        internal static GameObject FormchangeBerserkHit2;
        internal static GameObject FormchangeBerserkImpact;

        // FX
        internal static GameObject MystSynthesis;
        internal static GameObject MystDesynthesis;
        internal static GameObject MystStasis;
        internal static GameObject MystStasisPulse;

        // Projectiles
        internal static GameObject trackerPrefab;
        internal static GameObject trackerAllyPrefab;
        internal static GameObject trackerSubPrefab;

        /// <summary>
        /// Loaded in the static initializer, so the lookup happens on first access to Assets,
        /// before PopulateAssets runs; ConvertAllRenderersToHopooShader assigns this shader.
        /// </summary>
        public static Shader hotpoo = LegacyResourcesAPI.Load<Shader>("Shaders/Deferred/HGStandard");

        /// <summary>
        /// Cache filled on the first CreateMaterial call; each call works on an Instantiate copy,
        /// so this cached material is never edited.
        /// </summary>
        public static Material commandoMat;

        /// <summary>
        /// Only the bundle load is guarded. The sound bank and every LoadEffect run again on each
        /// call, which adds another SoundBanks entry, another set of components and another
        /// EffectDef per effect.
        /// </summary>
        internal static void PopulateAssets()
        {
            // Skips loading when a bundle is already held, so a second call reuses the first
            // bundle.
            if (!mainAssetBundle)
            {
                using (var assetStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("MystMod.mystassetsvalrodor"))
                {
                    mainAssetBundle = AssetBundle.LoadFromStream(assetStream);
                }
            }

            // The whole bank goes into a byte array sized to the stream length and is handed to
            // R2API's SoundAPI.SoundBanks.
            using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("MystMod.ValroDorMystSoundBank.bnk"))
            {
                byte[] soundBankBytes = new byte[manifestResourceStream.Length];
                manifestResourceStream.Read(soundBankBytes, 0, soundBankBytes.Length);
                SoundAPI.SoundBanks.Add(soundBankBytes);
            }

            MystHuD = mainAssetBundle.LoadAsset<GameObject>("MystHuD");
            MystMenu = mainAssetBundle.LoadAsset<GameObject>("Magicite Menu 2");
            MystCursor = mainAssetBundle.LoadAsset<GameObject>("MagiciteCursor");
            MystIntEnt = mainAssetBundle.LoadAsset<GameObject>("MagiciteEntryAlternate");

            // Basic attacks
            MystBasicSwing = LoadEffect("MystBasicSwingVFX", "", true, 0.75f, false);

            // Finishers
            FinisherFatedCircle = LoadEffect("FatedCircleVFX", "Finisher_FatedCircle", false, 5f, false);
            FinisherExplosion = LoadEffect("ExplosionVFX", "Finisher_Explosion", false, 5f, false);
            FinisherExplosionImpact = LoadEffect("ExplosionImpactVFX", "Finisher_ExplosionImpact", false, 5f, false);
            FinisherDarkPassenger = LoadEffect("DarkPassenger", "Finisher_DarkPassenger", false, 5f, false);
            FinisherDarkPassengerImpact = LoadEffect("DarkPassengerExplosion", "", false, 5f, false);
            FinisherRippleDrive = LoadEffect("RippleDrive", "Finisher_RippleDrive", false, 5f, false);
            // The two-argument overload gives sound, no parenting, a 20-second lifetime and no
            // scaling: ("JudgementCut", "Play_merc_shift_start") becomes (…, false), then (…,
            // false, 20f), then applyScale false.
            FinisherJudgementCut = LoadEffect("JudgementCut", "Play_merc_shift_start");
            FinisherJudgementHit = LoadEffect("JudgementHit", "Play_merc_shift_slice");
            FinisherChallengingShout = LoadEffect("ChallengingShout", "Play_item_use_gainArmor", true);
            // Loaded directly, so BladeDance gets none of the components or the EffectDef that
            // LoadEffect adds.
            FinisherBladeDance = mainAssetBundle.LoadAsset<GameObject>("BladeDance");
            FinisherBladeDanceHit = LoadEffect("BladeDanceHit", "Play_merc_shift_slice", false, 5f, false);
            FinisherHandOfGodBuild = LoadEffect("HandOfGodBuild", "Play_merc_shift_slice", true, 5f, false);
            FinisherHandOfGodRelease = LoadEffect("HandOfGodRelease", "Play_merc_shift_slice", false, 5f, false);
            FinisherFrostFangs = LoadEffect("Frost Fangs", "Magic_ConeOfFrostBlast", false, 5f, false);
            FinisherShillelaghDull = LoadEffect("ShillelaghDullVFX", "Attack_DashSlash", false, 5f, false);
            FinisherShillelaghFull = LoadEffect("ShillelaghFullVFX", "Finisher_ShillelaghSwing", false, 5f, false);
            FinisherShillelaghHit = LoadEffect("ShillelaghHitVFX", "Finisher_ShillelaghHit", false, 5f, false);

            // Impacts
            MystBasicImpact = LoadEffect("ImpactMystSlash", "Misc_HitLight", false, 5f, false);
            MystBlockImpact = LoadEffect("BlockImpactVFX", "Misc_BlockImpact", false, 5f, false);
            MystParryImpact = LoadEffect("ParryImpactVFX", "Misc_BlockParry", true, 5f, false);

            // Card Castings
            MystChannelDamage = mainAssetBundle.LoadAsset<GameObject>("ChannelCastDamage");
            MystChannelSupport = mainAssetBundle.LoadAsset<GameObject>("ChannelCastSupport");
            MystChannelMisc = mainAssetBundle.LoadAsset<GameObject>("ChannelCastMisc");

            // Spells
            SpellFireball = mainAssetBundle.LoadAsset<GameObject>("Fireball");
            SpellFireballExplosion = LoadEffect("FireballExplosion", "Magic_FireballExplode");
            SpellConeOfFrost = LoadEffect("Cone of Frost", "Magic_ConeOfFrostBlast");
            SpellConeOfFrostImpact = LoadEffect("ConeOfFrostImpact", "Magic_ConeOfFrostHit");
            SpellCallLightning = LoadEffect("Call Lightning", "Magic_CallLightningStrike");
            SpellMagnet = mainAssetBundle.LoadAsset<GameObject>("Magnet");
            SpellReflenter = LoadEffect("Reflect", "Magic_ReflectEnter", true);
            SpellReflextend = LoadEffect("Reflextend", "Misc_BlockImpact", true);
            SpellReflexplosion = LoadEffect("Reflexplosion", "Magic_ReflectFinisher");
            SpellBarrier = LoadEffect("Barrier", "Magic_Fortify", true);
            SpellHaste = LoadEffect("Haste", "Magic_Haste", true);
            SpellMendWounds = LoadEffect("MendWounds", "Magic_MendWounds", true);
            SpellAcidSplash = mainAssetBundle.LoadAsset<GameObject>("Acid Splash Bubble");
            SpellUltima = LoadEffect("Ultima", "Magic_Ultima");
            SpellGust = LoadEffect("Gust", "Magic_FireballShoot");
            SpellMagicMissile = mainAssetBundle.LoadAsset<GameObject>("MagicMissileVFX");
            SpellMagicMissileExplosion = LoadEffect("MagicMissileImpactVFX", "Magic_MagicMissileHit");
            SpellViciousMockery = LoadEffect("ViciousMockeryVFX", "Magic_ViciousMockery");
            SpellDispelMagic = LoadEffect("DispelMagic", "Magic_DispelMagic", true);
            SpellDoomboltBlast = LoadEffect("DoomboltBlast", "Play_lemurianBruiser_m1_explode", true);
            SpellEclipseGate = LoadEffect("EclipseGateVFX", "Magic_EclipseGate");
            // The only effect here with applyScale true, so its EffectComponent applies the scale
            // from the spawn data; it lives 12 seconds.
            SpellIrresistableDance = LoadEffect("IrresistableDanceVFX", "", false, 12f, true);

            // Limits
            LimitBlastingZone = LoadEffect("BlastingZone", "Limit_BlastingZone", false, 25f);
            LimitPyroclasm = LoadEffect("Pyroclasm", "Limit_Pyroclasm", false, 40f);
            // Parented to the referenced transform and, through the three-argument overload,
            // destroyed after the 20-second default.
            LimitWildMagic = LoadEffect("WildMagicSurge", "Limit_WildMagic", true);
            LimitPowerWordKill = LoadEffect("PowerWordKill", "Limit_PowerWordKill");
            LimitZoom = LoadEffect("ZoomVFX", "Limit_Zoom", true);
            LimitJudgementCutEnd = LoadEffect("JudgementCutEndLimit", "Limit_JudgementCutEnd", true);

            // Formchanges
            FormchangeExit = LoadEffect("FormchangeExitVFX", "Misc_FormchangeExit", true, 5f, false);
            // Not parented, lives 8 seconds; the sword and root particles after it are raw bundle
            // prefabs.
            FormchangeBerserkEnter = LoadEffect("BerserkFormChange", "Limit_Form_BerserkEnter", false, 8f);
            FormchangeBerserkSwordFX = mainAssetBundle.LoadAsset<GameObject>("BerserkFormSwordParticle");
            FormchangeBerserkRootFX = mainAssetBundle.LoadAsset<GameObject>("BerserkFormRootParticle");
            FormchangeBerserkFang = LoadEffect("BerserkFang", "", true, 0.75f, false);
            FormchangeBerserkHit = LoadEffect("BerserkCollideVFX", "Limit_Form_BerserkHit");
            FormchangeBerserkReave = LoadEffect("BerserkReave", "Limit_Form_BerserkReave", true, 5f, false);
            FormchangeBerserkImpact = LoadEffect("BerserkImpact", "Limit_Form_BerserkImpact", false, 5f, false);

            // FX
            MystSynthesis = LoadEffect("Synthesis", "Misc_Craft_Synth", true);
            MystDesynthesis = LoadEffect("DeSynthesis", "Misc_Craft_Desynth", true);
            MystStasis = mainAssetBundle.LoadAsset<GameObject>("StasisVFX");
            MystStasisPulse = LoadEffect("StasisPulseVFX", "Misc_StasisExit", true);

            // Projectiles
            trackerPrefab = mainAssetBundle.LoadAsset<GameObject>("MystTracker");
            trackerAllyPrefab = mainAssetBundle.LoadAsset<GameObject>("MystTrackerAlly");
            trackerSubPrefab = mainAssetBundle.LoadAsset<GameObject>("MystTrackerSub");
        }

        /// <summary>
        /// Clones a base-game tracer from the legacy resource path with PrefabAPI.InstantiateClone,
        /// passing true so the clone is network-registered. It adds only the effect components the
        /// clone lacks, sets tracer speed 250 and length 50, and records an EffectDef with no
        /// sound. The source prefab must carry a Tracer component, or the speed line throws.
        /// </summary>
        private static GameObject CreateTracer(string originalTracerName, string newTracerName)
        {
            GameObject newTracer = PrefabAPI.InstantiateClone(LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/Tracers/" + originalTracerName), newTracerName, true);

            if (!newTracer.GetComponent<EffectComponent>()) newTracer.AddComponent<EffectComponent>();
            if (!newTracer.GetComponent<VFXAttributes>()) newTracer.AddComponent<VFXAttributes>();
            if (!newTracer.GetComponent<NetworkIdentity>()) newTracer.AddComponent<NetworkIdentity>();

            newTracer.GetComponent<Tracer>().speed = 250f;
            newTracer.GetComponent<Tracer>().length = 50f;

            AddNewEffectDef(newTracer);

            return newTracer;
        }

        /// <summary>
        /// The Wwise ID comes from AkSoundEngine.GetIDFromString of the same name, so akId and
        /// eventName always describe one event; the def is also added to networkSoundEventDefs.
        /// </summary>
        internal static NetworkSoundEventDef CreateNetworkSoundEventDef(string eventName)
        {
            NetworkSoundEventDef networkSoundEventDef = ScriptableObject.CreateInstance<NetworkSoundEventDef>();

            networkSoundEventDef.akId = AkSoundEngine.GetIDFromString(eventName);
            networkSoundEventDef.eventName = eventName;

            networkSoundEventDefs.Add(networkSoundEventDef);

            return networkSoundEventDef;
        }

        /// <summary>
        /// Walks every MeshRenderer, then every SkinnedMeshRenderer, found by
        /// GetComponentsInChildren under the object. Each renderer that has a material ends up with
        /// its own new CreateMaterial("MystMat", 5f) copy, which has emission power 5, white
        /// emission and normal strength 0. Renderers with no material are left unchanged.
        /// </summary>
        internal static void ConvertAllRenderersToHopooShader(GameObject objectToConvert)
        {
            foreach (MeshRenderer meshRenderer in objectToConvert.GetComponentsInChildren<MeshRenderer>())
            {
                if (meshRenderer)
                {
                    if (meshRenderer.material)
                    {
                        meshRenderer.material.shader = hotpoo;
                        meshRenderer.material = CreateMaterial("MystMat", 5f);
                    }
                }
            }
            foreach (SkinnedMeshRenderer skinnedMeshRenderer in objectToConvert.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                if (skinnedMeshRenderer)
                {
                    if (skinnedMeshRenderer.material)
                    {
                        skinnedMeshRenderer.material.shader = hotpoo;
                        skinnedMeshRenderer.material = CreateMaterial("MystMat", 5f);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one RendererInfo per MeshRenderer, in GetComponentsInChildren order, with shadows
        /// on and overlays allowed. SkinnedMeshRenderers are not included, so an object with three
        /// MeshRenderers and one skinned mesh gives an array of three.
        /// </summary>
        internal static CharacterModel.RendererInfo[] SetupRendererInfos(GameObject obj)
        {
            MeshRenderer[] meshes = obj.GetComponentsInChildren<MeshRenderer>();
            CharacterModel.RendererInfo[] rendererInfos = new CharacterModel.RendererInfo[meshes.Length];

            for (int i = 0; i < meshes.Length; i++)
            {
                rendererInfos[i] = new CharacterModel.RendererInfo
                {
                    defaultMaterial = meshes[i].material,
                    renderer = meshes[i],
                    defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                    ignoreOverlays = false
                };
            }

            return rendererInfos;
        }

        internal static Texture LoadCharacterIcon(string characterName)
        {
            // Name pattern: "Myst" looks up "texMystIcon" in the bundle; LoadAsset returns null if
            // no texture has that name.
            return mainAssetBundle.LoadAsset<Texture>("tex" + characterName + "Icon");
        }

        internal static GameObject LoadCrosshair(string crosshairName)
        {
            // "Standard" loads "Prefabs/Crosshair/StandardCrosshair" from the game's legacy
            // resources, not from the mod bundle.
            return LegacyResourcesAPI.Load<GameObject>("Prefabs/Crosshair/" + crosshairName + "Crosshair");
        }

        /// <summary>
        /// The short overloads all end at the full method; missing values default to an empty
        /// sound, no parenting, a 20-second lifetime and no scaling.
        /// </summary>
        private static GameObject LoadEffect(string resourceName) => LoadEffect(resourceName, "");
        private static GameObject LoadEffect(string resourceName, string soundName) => LoadEffect(resourceName, soundName, false);
        private static GameObject LoadEffect(string resourceName, bool parentToTransform) => LoadEffect(resourceName, "", parentToTransform);

        private static GameObject LoadEffect(string resourceName, string soundName, bool parentToTransform) => LoadEffect(resourceName, soundName, parentToTransform, 20f);

        /// <summary>
        /// Changes the bundle prefab itself, not a clone, and adds each component without checking
        /// whether one is already there. Every effect is placed at the referenced transform and
        /// gets Medium VFX priority. effectIndex is left Invalid here.
        /// </summary>
        private static GameObject LoadEffect(string resourceName, string soundName, bool parentToTransform, float effectDuration, bool applyScale = false)
        {
            GameObject newEffect = mainAssetBundle.LoadAsset<GameObject>(resourceName);
            newEffect.AddComponent<DestroyOnTimer>().duration = effectDuration;
            newEffect.AddComponent<NetworkIdentity>();
            newEffect.AddComponent<VFXAttributes>().vfxPriority = VFXAttributes.VFXPriority.Medium;
            EffectComponent effectComponent = newEffect.AddComponent<EffectComponent>();
            effectComponent.applyScale = applyScale;
            effectComponent.effectIndex = EffectIndex.Invalid;
            effectComponent.parentToReferencedTransform = parentToTransform;
            effectComponent.positionAtReferencedTransform = true;
            // The sound name is stored on the EffectComponent and again as the EffectDef's
            // spawnSoundEventName.
            effectComponent.soundName = soundName;

            AddNewEffectDef(newEffect, soundName);

            return newEffect;
        }

        private static void AddNewEffectDef(GameObject effectPrefab) => AddNewEffectDef(effectPrefab, "");
        /// <summary>
        /// Fills the def from the EffectComponent and VFXAttributes already on the prefab, so both
        /// must be added before this call, as LoadEffect and CreateTracer do; a missing component
        /// leaves that field null.
        /// </summary>
        private static void AddNewEffectDef(GameObject effectPrefab, string soundName)
        {
            EffectDef newEffectDef = new EffectDef();
            newEffectDef.prefab = effectPrefab;
            newEffectDef.prefabEffectComponent = effectPrefab.GetComponent<EffectComponent>();
            newEffectDef.prefabName = effectPrefab.name;
            newEffectDef.prefabVfxAttributes = effectPrefab.GetComponent<VFXAttributes>();
            newEffectDef.spawnSoundEventName = soundName;

            effectDefs.Add(newEffectDef);
       }

        /// <summary>
        /// Copies the base-game body's first default material, which is cached in commandoMat, then
        /// overlays values from the same-named bundle material. Colour and main texture come from
        /// the bundle material; emission colour, emission power and normal strength come from the
        /// arguments; the emission texture is read from the bundle's _EmissionMap. Example:
        /// ("MystMat", 5f) gives white emission at power 5 and normal strength 0.
        /// </summary>
        public static Material CreateMaterial(string materialName, float emission, Color emissionColor, float normalStrength)
        {
            if (!commandoMat) commandoMat = LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial;
            Material newMat = UnityEngine.Object.Instantiate<Material>(commandoMat);
            Material tempMat = mainAssetBundle.LoadAsset<Material>(materialName);
            // When the bundle has no material with this name, the plain copy of the base material
            // is returned.
            if (!tempMat) return newMat;

            // Target property names are those of the base-game shader, while the bundle material
            // is read with its own names, such as _EmissionMap.
            newMat.name = materialName;
            newMat.SetColor("_Color", tempMat.GetColor("_Color"));
            newMat.SetTexture("_MainTex", tempMat.GetTexture("_MainTex"));
            newMat.SetColor("_EmColor", emissionColor);
            newMat.SetFloat("_EmPower", emission);
            newMat.SetTexture("_EmTex", tempMat.GetTexture("_EmissionMap"));
            newMat.SetFloat("_NormalStrength", normalStrength);

            return newMat;
        }

        /// <summary>
        /// Overload defaults: emission 0, emission colour white, normal strength 0.
        /// </summary>
        public static Material CreateMaterial(string materialName) => CreateMaterial(materialName, 0f);
        public static Material CreateMaterial(string materialName, float emission) => CreateMaterial(materialName, emission, Color.white);
        public static Material CreateMaterial(string materialName, float emission, Color emissionColor) => CreateMaterial(materialName, emission, emissionColor, 0f);
    }
}
