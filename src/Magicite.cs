/*
 * Holds the mod's static catalog of magicite entries and registers a Magicite Dust item through
 * R2API. MagiciteDefs.magicites is the master array, addressed by slot index. Four index lists
 * group those slots by category, and MagiciteIndex names some of the slots. AddMagiciteDef appends
 * an entry to the master array and to one category list, then SetSortOrder renumbers every entry's
 * ID so IDs run by category (Spell, Finisher, Support, Limit) and by array position inside each
 * category. Magicite is the per-entry record whose defaults fill any field an entry leaves unset,
 * and MagiciteDust.setUp prepares the item's pickup model shaders and then builds and registers
 * its ItemDef.
 */
using RoR2;
using UnityEngine;
using System;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using MystMod.Modules;
using EmotesAPI;
using UnityEngine.UI;
using R2API;

namespace MystMod
{
    /// <summary>
    /// All members are static, so the field initializers below run once, on first use of the class,
    /// in textual order. They load sprites from Modules.Assets.mainAssetBundle and read Config
    /// entry values, so the bundle must be loaded and the config bound before anything touches
    /// MagiciteDefs, or type initialization fails. Colors are copied as Color values at that
    /// moment, so later config edits do not reach the built-in entries.
    /// </summary>
    public class MagiciteDefs
    {
        /// <summary>
        /// A fixed purple (R 0.8, G 0, B 1, fully opaque); the entries below take their colors from
        /// Config instead.
        /// </summary>
        private static Color colorSpecial = new Color(0.8f, 0, 1, 1f);

        /// <summary>
        /// Shared start of every localization key built in the array below. It must stay declared
        /// above magicites: static fields initialize in textual order, and if it came later it
        /// would still be null there, and null + "FIREBALL_NAME" yields just "FIREBALL_NAME".
        /// </summary>
        private static string prefix = "VALRODOR_MYST_MAGICITE_";
        /// <summary>
        /// Names for the entries the class loadouts start with. Each value is the entry's index in
        /// magicites below (its //N comment); the loadouts list them in the order of the class kit
        /// texts in Tokens.
        /// </summary>
        public enum MagiciteIndex
        {
            /// <summary>
            /// Slot 0 is a blank entry that keeps every Magicite default, including type None, so
            /// SetSortOrder never gives it an ID.
            /// </summary>
            none = 0,
            fireball = 1,
            coneOfFrost = 2,
            callLightning = 3,
            magnet = 4,
            /// <summary>
            /// Values jump past slots that have no name here (5 and 9 are among them), so casting a
            /// MagiciteIndex to int gives an index straight into magicites, not a position within
            /// this enum.
            /// </summary>
            fortify = 6,
            haste = 7,
            mendWounds = 8,
            ultima = 10,
            magicMissile = 14,
            mpTurbo = 20,
            mpThrift = 21,
            limitSyphon = 25,
            fatedCircle = 26,
            explosion = 27,
            blastingZone = 28,
            powerWordKill = 32,
            berserkForm = 35,
            judgementCut = 36,
            challengingShout = 37,
            bladeDance = 38,
            /// <summary>
            /// Although the name resembles judgementCut (36, a Finisher), slot 41 is a Limit entry;
            /// the name alone does not tell the category.
            /// </summary>
            judgementCutEnd = 41,
            eclipseGate = 42,
            shillelagh = 43
        }
        /// <summary>
        /// Master table indexed by slot; the //N markers are those indices, and MagiciteIndex, the
        /// four category lists and AddMagiciteDef's return value all refer to them, so reordering
        /// or inserting entries shifts every reference. Each entry is built once when the class
        /// initializes: its sprite is loaded, its color copied from Config, and, for entries other
        /// than Support, a skill-state object is created and kept in the entry. Several entries
        /// reuse the IconFireball sprite.
        /// </summary>
        public static Magicite[] magicites = new Magicite[]
        {
            //0
            new Magicite()
            {
            },

            //1
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "FIREBALL_NAME",
                description = prefix + "FIREBALL_DESCRIPTION",
                info = prefix + "FIREBALL_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new MystMod.SkillStates.Myst.Spells.Fireball(),
                EXPperLevel = 20,
                levelMAX = 5
            },

            //2
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconConeOfFrost"),
                name = prefix + "CONEOFFROST_NAME",
                description = prefix + "CONEOFFROST_DESCRIPTION",
                info = prefix + "CONEOFFROST_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Spells.ConeOfFrost(),
                EXPperLevel = 20,
                levelMAX = 5
            },

            //3
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconCallLightning"),
                name = prefix + "CALLLIGHTNING_NAME",
                description = prefix + "CALLLIGHTNING_DESCRIPTION",
                info = prefix + "CALLLIGHTNING_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Spells.CallLightning(),
                EXPperLevel = 20,
                levelMAX = 5
            },

            //4
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconMagnet"),
                name = prefix + "MAGNET_NAME",
                description = prefix + "MAGNET_DESCRIPTION",
                info = prefix + "MAGNET_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Spells.Magnet(),
                EXPperLevel = 20,
                levelMAX = 5
            },

            //5
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconReflect"),
                name = prefix + "REFLECT_NAME",
                description = prefix + "REFLECT_DESCRIPTION",
                info = prefix + "REFLECT_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new MystMod.SkillStates.Myst.Spells.Reflect(),
                EXPperLevel = 25,
                levelMAX = 5
            },

            //6
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFortify"),
                name = prefix + "FORTIFY_NAME",
                description = prefix + "FORTIFY_DESCRIPTION",
                info = prefix + "FORTIFY_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Spells.Fortify(),
                EXPperLevel = 20,
                levelMAX = 5
            },

            //7
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconHaste"),
                name = prefix + "HASTE_NAME",
                description = prefix + "HASTE_DESCRIPTION",
                info = prefix + "HASTE_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Spells.Haste(),
                EXPperLevel = 20,
                levelMAX = 5
            },

            //8
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconMendWounds"),
                name = prefix + "MENDWOUNDS_NAME",
                description = prefix + "MENDWOUNDS_DESCRIPTION",
                info = prefix + "MENDWOUNDS_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Spells.MendWounds(),
                EXPperLevel = 20,
                levelMAX = 5
            },

            //9
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconAcidSplash"),
                name = prefix + "ACIDSPLASH_NAME",
                description = prefix + "ACIDSPLASH_DESCRIPTION",
                info = prefix + "ACIDSPLASH_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Spells.AcidSplash(),
                EXPperLevel = 20,
                levelMAX = 5
            },

            //10
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconUltima"),
                name = prefix + "ULTIMA_NAME",
                description = prefix + "ULTIMA_DESCRIPTION",
                info = prefix + "ULTIMA_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Spells.Ultima(),
                EXPperLevel = 40,
                levelMAX = 5
            },

            //11
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconDoombolt"),
                name = prefix + "DOOMBOLT_NAME",
                description = prefix + "DOOMBOLT_DESCRIPTION",
                info = prefix + "DOOMBOLT_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Spells.Doombolt(),
                EXPperLevel = 30,
                levelMAX = 5
            },

            //12
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconViciousMockery"),
                name = prefix + "VICIOUSMOCKERY_NAME",
                description = prefix + "VICIOUSMOCKERY_DESCRIPTION",
                info = prefix + "VICIOUSMOCKERY_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Spells.ViciousMockery(),
                EXPperLevel = 20,
                levelMAX = 5
            },

            //13
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconPot"),
                name = prefix + "POT_NAME",
                description = prefix + "POT_DESCRIPTION",
                info = prefix + "POT_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new MystMod.SkillStates.Myst.Spells.Pot(),
                EXPperLevel = 10,
                levelMAX = 5
            },

            //14
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconMagicMissile"),
                name = prefix + "MAGICMISSILE_NAME",
                description = prefix + "MAGICMISSILE_DESCRIPTION",
                info = prefix + "MAGICMISSILE_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new MystMod.SkillStates.Myst.Spells.MagicMissile(),
                EXPperLevel = 20,
                levelMAX = 5
            },

            //15
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconDispelMagic"),
                name = prefix + "DISPELMAGIC_NAME",
                description = prefix + "DISPELMAGIC_DESCRIPTION",
                info = prefix + "DISPELMAGIC_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new MystMod.SkillStates.Myst.Spells.DispelMagic(),
                EXPperLevel = 25,
                levelMAX = 5
            },

            //16
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconGust"),
                name = prefix + "GUST_NAME",
                description = prefix + "GUST_DESCRIPTION",
                info = prefix + "GUST_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new MystMod.SkillStates.Myst.Spells.Gust(),
                EXPperLevel = 15,
                levelMAX = 5
            },

            //17
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "GIGASLASH_NAME",
                description = prefix + "GIGASLASH_DESCRIPTION",
                info = prefix + "GIGASLASH_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new MystMod.SkillStates.Myst.Spells.IrresistibleDance(),
                EXPperLevel = 1000,
                levelMAX = 5
            },

            //18
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "ALL_NAME",
                description = prefix + "ALL_DESCRIPTION",
                info = prefix + "ALL_INFO",
                type = Magicite.MagiciteType.Support,
                color = Config.SupportMagicite.Value,
                Skillstate = null,
                EXPperLevel = 40,
                levelMAX = 5
            },

            //19
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "MULTI_NAME",
                description = prefix + "MULTI_DESCRIPTION",
                info = prefix + "MULTI_INFO",
                type = Magicite.MagiciteType.Support,
                color = Config.SupportMagicite.Value,
                Skillstate = null,
                EXPperLevel = 80,
                levelMAX = 5
            },

            //20
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "MPTURBO_NAME",
                description = prefix + "MPTURBO_DESCRIPTION",
                info = prefix + "MPTURBO_INFO",
                type = Magicite.MagiciteType.Support,
                color = Config.SupportMagicite.Value,
                Skillstate = null,
                EXPperLevel = 20,
                levelMAX = 5
            },

            //21
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "MPTHRIFT_NAME",
                description = prefix + "MPTHRIFT_DESCRIPTION",
                info = prefix + "MPTHRIFT_INFO",
                type = Magicite.MagiciteType.Support,
                color = Config.SupportMagicite.Value,
                Skillstate = null,
                EXPperLevel = 20,
                levelMAX = 5
            },

            //22
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "USEONCAST_NAME",
                description = prefix + "USEONCAST_DESCRIPTION",
                info = prefix + "USEONCAST_INFO",
                type = Magicite.MagiciteType.Support,
                color = Config.SupportMagicite.Value,
                Skillstate = null,
                EXPperLevel = 40,
                levelMAX = 5
            },

            //23
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "KILLONCAST_NAME",
                description = prefix + "KILLONCAST_DESCRIPTION",
                info = prefix + "KILLONCAST_INFO",
                type = Magicite.MagiciteType.Support,
                color = Config.SupportMagicite.Value,
                Skillstate = null,
                EXPperLevel = 40,
                levelMAX = 5
            },

            //24
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "HEALTHSYPHON_NAME",
                description = prefix + "HEALTHSYPHON_DESCRIPTION",
                info = prefix + "HEALTHSYPHON_INFO",
                type = Magicite.MagiciteType.Support,
                color = Config.SupportMagicite.Value,
                Skillstate = null,
                EXPperLevel = 40,
                levelMAX = 5
            },

            //25
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "LIMITSYPHON_NAME",
                description = prefix + "LIMITSYPHON_DESCRIPTION",
                info = prefix + "LIMITSYPHON_INFO",
                type = Magicite.MagiciteType.Support,
                color = Config.SupportMagicite.Value,
                Skillstate = null,
                EXPperLevel = 50,
                levelMAX = 5
            },

            //26
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "FATEDCIRCLE_NAME",
                description = prefix + "FATEDCIRCLE_DESCRIPTION",
                info = prefix + "FATEDCIRCLE_INFO",
                type = Magicite.MagiciteType.Finisher,
                color = Config.FinisherMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Finishers.FatedCircle(),
                EXPperLevel = 25,
                levelMAX = 5
            },

            //27
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "EXPLOSION_NAME",
                description = prefix + "EXPLOSION_DESCRIPTION",
                info = prefix + "EXPLOSION_INFO",
                type = Magicite.MagiciteType.Finisher,
                color = Config.FinisherMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Finishers.Explosion(),
                EXPperLevel = 25,
                levelMAX = 5
            },

            //28
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconBlastingZone"),
                name = prefix + "BLASTINGZONE_NAME",
                description = prefix + "BLASTINGZONE_DESCRIPTION",
                info = prefix + "BLASTINGZONE_INFO",
                type = Magicite.MagiciteType.Limit,
                color = Config.LimitMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Limits.BlastingZone(),
                EXPperLevel = 25,
                levelMAX = 5
            },

            //29
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconWildMagicSurge"),
                name = prefix + "WILDMAGIC_NAME",
                description = prefix + "WILDMAGIC_DESCRIPTION",
                info = prefix + "WILDMAGIC_INFO",
                type = Magicite.MagiciteType.Limit,
                color = Config.LimitMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Limits.WildMagicSurge(),
                EXPperLevel = 25,
                levelMAX = 5
            },

            //30
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "DARKPASSENGER_NAME",
                description = prefix + "DARKPASSENGER_DESCRIPTION",
                info = prefix + "DARKPASSENGER_INFO",
                type = Magicite.MagiciteType.Finisher,
                color = Config.FinisherMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Finishers.DarkPassenger(),
                EXPperLevel = 25,
                levelMAX = 5
            },

            //31
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "RIPPLEDRIVE_NAME",
                description = prefix + "RIPPLEDRIVE_DESCRIPTION",
                info = prefix + "RIPPLEDRIVE_INFO",
                type = Magicite.MagiciteType.Finisher,
                color = Config.FinisherMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Finishers.RippleDrive(),
                EXPperLevel = 20,
                levelMAX = 5
            },

            //32
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconPowerWordKill"),
                name = prefix + "POWERWORDKILL_NAME",
                description = prefix + "POWERWORDKILL_DESCRIPTION",
                info = prefix + "POWERWORDKILL_INFO",
                type = Magicite.MagiciteType.Limit,
                color = Config.LimitMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Limits.PowerWordKill(),
                EXPperLevel = 25,
                levelMAX = 5
            },

            //33
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconPyroclasm"),
                name = prefix + "PYROCLASM_NAME",
                description = prefix + "PYROCLASM_DESCRIPTION",
                info = prefix + "PYROCLASM_INFO",
                type = Magicite.MagiciteType.Limit,
                color = Config.LimitMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Limits.Pyroclasm(),
                EXPperLevel = 50,
                levelMAX = 5
            },

            //34
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconZoom"),
                name = prefix + "ZOOM_NAME",
                description = prefix + "ZOOM_DESCRIPTION",
                info = prefix + "ZOOM_INFO",
                type = Magicite.MagiciteType.Limit,
                color = Config.LimitMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Limits.Zoom(),
                EXPperLevel = 15,
                levelMAX = 5
            },

            //35
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconBerserkEnter"),
                name = prefix + "BERSERKFORM_NAME",
                description = prefix + "BERSERKFORM_DESCRIPTION",
                info = prefix + "BERSERKFORM_INFO",
                type = Magicite.MagiciteType.Limit,
                color = Config.LimitMagicite.Value,
                Skillstate = new MystMod.SkillStates.Myst.Limits.FormChangeBerserk(),
                EXPperLevel = 25,
                levelMAX = 5
            },

            //36
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "JUDGEMENTCUT_NAME",
                description = prefix + "JUDGEMENTCUT_DESCRIPTION",
                info = prefix + "JUDGEMENTCUT_INFO",
                type = Magicite.MagiciteType.Finisher,
                color = Config.FinisherMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Finishers.JudgementCut(),
                EXPperLevel = 40,
                levelMAX = 5
            },

            //37
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "CHALLENGINGSHOUT_NAME",
                description = prefix + "CHALLENGINGSHOUT_DESCRIPTION",
                info = prefix + "CHALLENGINGSHOUT_INFO",
                type = Magicite.MagiciteType.Finisher,
                color = Config.FinisherMagicite.Value,
                Skillstate = new  MystMod.SkillStates.Myst.Finishers.ChallengingShout(),
                EXPperLevel = 25,
                levelMAX = 5
            },

            //38
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "BLADEDANCE_NAME",
                description = prefix + "BLADEDANCE_DESCRIPTION",
                info = prefix + "BLADEDANCE_INFO",
                type = Magicite.MagiciteType.Finisher,
                color = Config.FinisherMagicite.Value,
                Skillstate = new MystMod.SkillStates.Myst.Finishers.BladeDance(),
                EXPperLevel = 25,
                levelMAX = 5
            },

            //39
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "FROSTFANGS_NAME",
                description = prefix + "FROSTFANGS_DESCRIPTION",
                info = prefix + "FROSTFANGS_INFO",
                type = Magicite.MagiciteType.Finisher,
                color = Config.FinisherMagicite.Value,
                Skillstate = new MystMod.SkillStates.Myst.Finishers.FrostFangs(),
                EXPperLevel = 20,
                levelMAX = 5
            },

            //40
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "HANDOFGOD_NAME",
                description = prefix + "HANDOFGOD_DESCRIPTION",
                info = prefix + "HANDOFGOD_INFO",
                type = Magicite.MagiciteType.Finisher,
                color = Config.FinisherMagicite.Value,
                Skillstate = new MystMod.SkillStates.Myst.Finishers.HandOfGod(),
                EXPperLevel = 20,
                levelMAX = 5
            },

            //41
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconJCE"),
                name = prefix + "JUDGEMENTCUTEND_NAME",
                description = prefix + "JUDGEMENTCUTEND_DESCRIPTION",
                info = prefix + "JUDGEMENTCUTEND_INFO",
                type = Magicite.MagiciteType.Limit,
                color = Config.LimitMagicite.Value,
                Skillstate = new MystMod.SkillStates.Myst.Limits.JudgementCutEnd(),
                EXPperLevel = 40,
                levelMAX = 5
            },

            //42
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconEclipseGate"),
                name = prefix + "ECLIPSEGATE_NAME",
                description = prefix + "ECLIPSEGATE_DESCRIPTION",
                info = prefix + "ECLIPSEGATE_INFO",
                type = Magicite.MagiciteType.Spell,
                color = Config.SpellMagicite.Value,
                Skillstate = new MystMod.SkillStates.Myst.Spells.EclipseGate(),
                EXPperLevel = 20,
                levelMAX = 5
            },

            //43
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "SHILLELAGH_NAME",
                description = prefix + "SHILLELAGH_DESCRIPTION",
                info = prefix + "SHILLELAGH_INFO",
                type = Magicite.MagiciteType.Finisher,
                color = Config.FinisherMagicite.Value,
                Skillstate = new MystMod.SkillStates.Myst.Finishers.Shillelagh(),
                EXPperLevel = 25,
                levelMAX = 5
            },

            //44
            new Magicite()
            {
                icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("IconFireball"),
                name = prefix + "MASS_NAME",
                description = prefix + "MASS_DESCRIPTION",
                info = prefix + "MASS_INFO",
                type = Magicite.MagiciteType.Support,
                color = Config.SupportMagicite.Value,
                Skillstate = null,
                EXPperLevel = 15,
                levelMAX = 30
            },
        };

        /// <summary>
        /// Hand-kept lists of magicites slots per category. AddMagiciteDef grows them with
        /// Array.Resize, which swaps in a new array, so code that cached one of these arrays before
        /// an addition keeps seeing the old contents. SetSortOrder does not read these lists; IDs
        /// come from each entry's type field.
        /// </summary>
        public static int[] SpellMagicites = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 42 };
        public static int[] LimitMagicites = { 28, 29, 32, 33, 34, 35, 41 };
        public static int[] FinisherMagicites = { 26, 27, 30, 31, 36, 37, 38, 39, 40, 43 };
        public static int[] SupportMagicites = { 18, 19, 20, 21, 22, 23, 24, 25, 44 };
        /// <summary>
        /// Renumbers ID on every entry: one pass over the whole array per category value from 0
        /// (Spell) up to but not including None, counting from 1. With the built-in table, the 18
        /// Spell entries (slots 1–17 and 42) get IDs 1–18, the 10 Finishers 19–28, the 9 Supports
        /// 29–37 and the 7 Limits 38–44. Entries typed None are never visited and keep whatever ID
        /// they had. Because IDs are recomputed from scratch, adding a Spell shifts every Finisher,
        /// Support and Limit ID up by one.
        /// </summary>
        public static void SetSortOrder()
        {
            // Shared across all passes so numbering continues from one category into the next; the
            // increment before assignment makes the first ID 1, not 0.
            int order = 0;
            // Uses None's numeric value (4) as the category count, so None must stay the last
            // MagiciteType member; a type declared after it would never be numbered.
            for (int i = 0; i < (int)Magicite.MagiciteType.None; i++)
            {
                foreach (Magicite magicite in magicites)
                {
                    // Compares the enum's int value with the pass number; within one pass, entries
                    // are numbered in array order.
                    if ((int)magicite.type == i)
                    {
                        order++;
                        // Overwrites the ID unconditionally, so an entry's ID is not stable once
                        // further entries are added.
                        magicite.ID = order;
                    }
                }
            }
        }

        /// <summary>
        /// Appends an entry and returns its slot index in magicites, not its sort ID.
        /// catalogOverride picks which category list receives the slot; left at None, the entry's
        /// own type is used. The override affects only the list: SetSortOrder still numbers the
        /// entry by its type field, so an entry typed None but added with an override lands in a
        /// list yet never gets an ID.
        /// </summary>
        public static int AddMagiciteDef(Magicite magiciteDef, Magicite.MagiciteType catalogOverride = Magicite.MagiciteType.None)
        {
            // The new slot is the current length, e.g. 45 when the built-in table of slots 0–44 is
            // first extended.
            int id = magicites.Length;
            // Array.Resize allocates a new array and copies the old one into it; references to the
            // previous array held elsewhere stop seeing additions.
            Array.Resize(ref magicites, id + 1);
            // Stored before the type is read, so a null magiciteDef leaves a null slot in
            // magicites and then throws on the next line.
            magicites[id] = magiciteDef;
            Magicite.MagiciteType TypeForCatalog = catalogOverride == Magicite.MagiciteType.None ? magiciteDef.type : catalogOverride;
            switch (TypeForCatalog)
            {
                // Reached when both the entry's type and the override are None. The error is only
                // logged: the entry stays in magicites without any category list, and renumbering
                // still runs.
                default:
                    UnityEngine.Debug.LogError("[MystError] Magicite added through MagiciteDef had an invalid type?");
                    break;
                case Magicite.MagiciteType.Spell:
                    // Each case grows its list by one and writes the new slot at the end, so each
                    // list stays in order of addition.
                    Array.Resize(ref SpellMagicites, SpellMagicites.Length + 1);
                    SpellMagicites[SpellMagicites.Length - 1] = id;
                    break;
                case Magicite.MagiciteType.Finisher:
                    Array.Resize(ref FinisherMagicites, FinisherMagicites.Length + 1);
                    FinisherMagicites[FinisherMagicites.Length - 1] = id;
                    break;
                case Magicite.MagiciteType.Limit:
                    Array.Resize(ref LimitMagicites, LimitMagicites.Length + 1);
                    LimitMagicites[LimitMagicites.Length - 1] = id;
                    break;
                case Magicite.MagiciteType.Support:
                    Array.Resize(ref SupportMagicites, SupportMagicites.Length + 1);
                    SupportMagicites[SupportMagicites.Length - 1] = id;
                    break;
            }
            // Runs after every addition so IDs include the new entry; each call makes a full pass
            // over the array per category, so adding n entries one at a time costs n full
            // renumberings.
            SetSortOrder();
            return id;
        }
    }
    /// <summary>
    /// Record for one catalog entry. The field defaults describe an empty entry, and slot 0 uses
    /// all of them: no type, a transparent color, no skill state, a placeholder ID that
    /// SetSortOrder leaves in place for untyped entries, and a very large EXPperLevel.
    /// </summary>
    public class Magicite
    {
        /// <summary>
        /// The initializer loads from mainAssetBundle each time a Magicite is constructed, so the
        /// bundle must be loaded before any instance is created, including instances built by
        /// callers of AddMagiciteDef.
        /// </summary>
        public Sprite icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("texBazookaOutIcon");
        /// <summary>
        /// In every built-in entry, name, description and info hold localization keys, not display
        /// text; the defaults are empty strings.
        /// </summary>
        public string name = "";
        public string description = "";
        public string info = "";
        public Color color = Color.clear;
        public MagiciteType type = MagiciteType.None;
        /// <summary>
        /// Null for every Support entry and for slot 0; code reading it must allow for null.
        /// </summary>
        public SkillStates.BaseMagiciteSkill Skillstate = null;
        /// <summary>
        /// Experience per level; the built-in entries set values from 10 up to 1000.
        /// </summary>
        public float EXPperLevel = 100000000f;
        /// <summary>
        /// Highest level; 5 for every built-in entry except slot 44, which allows 30.
        /// </summary>
        public int levelMAX = 5;
        /// <summary>
        /// Sort position assigned by SetSortOrder, starting at 1; unlike the slot index, it can
        /// change whenever entries are added.
        /// </summary>
        public int ID = 99999999;

        /// <summary>
        /// Member order matters: SetSortOrder numbers the categories in this order and stops at
        /// None, which serves both as the 'no type' value and as the category count.
        /// </summary>
        public enum MagiciteType
        {
            Spell,
            Finisher,
            Support,
            Limit,
            None
        }
    }

    /// <summary>
    /// A lighter record with icon, name, description, color and skill state, but no type, level or
    /// ID. Its defaults are placeholder text rather than localization keys, and its icon loads from
    /// the bundle on each construction.
    /// </summary>
    public class SpellDef
    {
        public Sprite icon = MystMod.Modules.Assets.mainAssetBundle.LoadAsset<Sprite>("texBazookaOutIcon");
        public string name = "Empty";
        public string description = "Nothing here";
        public Color color = Color.white;
        public SkillStates.BaseMagiciteSkill Skillstate = null;
    }
    /// <summary>
    /// setUp is static and stores the item it builds in the static itemDef; the instance fields
    /// play no part in it.
    /// </summary>
    public class MagiciteDust
    {
        /// <summary>
        /// Same key prefix as MagiciteDefs, held as a separate copy; the DUST_ keys built in setUp
        /// depend on it.
        /// </summary>
        private static string prefix = "VALRODOR_MYST_MAGICITE_";
        /// <summary>
        /// Null until setUp runs; afterwards it holds the ItemDef passed to ItemAPI.
        /// </summary>
        public static ItemDef itemDef;
        public AssetReference reference2;
        private Shader hopoo;

        /// <summary>
        /// Must run after the asset bundle is loaded. It prepares the pickup model's shaders, then
        /// builds and registers the ItemDef. If the prefab has no ChildLocator or no child named
        /// MainModel, it throws before any item is registered.
        /// </summary>
        public static void setUp()
        {
            GameObject itemPickupPrefab = Assets.mainAssetBundle.LoadAsset<GameObject>("MagiciteDust");
            GameObject eliteDisplay = itemPickupPrefab.GetComponent<ChildLocator>().FindChild("MainModel").gameObject;
            // Two game shaders are fetched: HGStandard through the legacy resource path here, and
            // HGCloudRemap through Addressables below.
            Shader hopooShader = LegacyResourcesAPI.Load<Shader>("Shaders/Deferred/HGStandard");
            AsyncOperationHandle<Shader> H = UnityEngine.AddressableAssets.Addressables.LoadAssetAsync<Shader>("RoR2/Base/Shaders/HGCloudRemap.shader");
            // WaitForCompletion blocks the calling thread until the Addressables load finishes, so
            // the shader is ready before the loop uses it.
            Shader cloudRemap = H.WaitForCompletion();
            // GetComponentsInChildren includes MainModel's own MeshRenderer as well as its
            // descendants' renderers.
            MeshRenderer[] meshRenderer = eliteDisplay.GetComponentsInChildren<MeshRenderer>();     

            foreach (MeshRenderer renderer in meshRenderer)
            {
                // Skips missing renderers or materials; Unity's overloaded bool test also treats
                // destroyed objects as false.
                if (renderer && renderer.material)
                {
                    // Reading renderer.material gives the renderer its own material instance, so
                    // the shader change applies to this renderer rather than to the shared
                    // material asset.
                    renderer.material.shader = cloudRemap;
                }
            }
            // Must come after the loop: MainModel's own renderer was given cloud remap above and
            // is switched here to HGStandard, so its children keep cloud remap while the root mesh
            // uses the standard shader. Swapping the two steps would leave the root on cloud
            // remap.
            MeshRenderer mesh = eliteDisplay.GetComponent<MeshRenderer>();
            if (mesh && mesh.material)
            {
                mesh.material.shader = hopooShader;
            }

            // A fresh ItemDef is created on each call, so calling setUp twice would build a second
            // ItemDef with the same internal name and pass it to ItemAPI as well.
            itemDef = ScriptableObject.CreateInstance<ItemDef>();
            // Internal name, separate from the localized name token set next.
            itemDef.name = "ValroDorMagiciteDust";
            itemDef.nameToken = prefix + "DUST_NAME";
            itemDef.descriptionToken = prefix + "DUST_DESCRIPTION";
            itemDef.pickupToken = prefix + "DUST_PICKUP";
            itemDef.loreToken = prefix + "DUST_LORE";
            itemDef.pickupModelPrefab = itemPickupPrefab;
            itemDef.pickupIconSprite = Assets.mainAssetBundle.LoadAsset<Sprite>("textMagiciteIcon2");
            // NoTier places the item in no rarity tier; hidden = false leaves it visible in the
            // inventory.
            itemDef.deprecatedTier = ItemTier.NoTier;
            itemDef.hidden = false;
            // An empty rule array: no per-body display rules are supplied with the item.
            ItemDisplayRule[] rules = new ItemDisplayRule[0];
            CustomItem MagiciteDust = new CustomItem(itemDef, rules);
            // Hands the item to R2API's ItemAPI, which adds it to the game's item catalog.
            ItemAPI.Add(MagiciteDust);
        }
    }
}
