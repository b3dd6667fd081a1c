/*
 * Creates the mod's own BuffDefs through AddNewBuff, which records each one in buffDefs. It also
 * copies references to shared buffs and a damage type from the OrographicGambitBaseMod Buffs
 * module. Icons are read from Assets.mainAssetBundle, so Assets.PopulateAssets must run before
 * RegisterBuffs. The copied fields take whatever the other module's fields hold at call time, so
 * that module's values must already be set.
 */
using OrographicGambitBaseMod.Modules;
using R2API;
using RoR2;
using System.Collections.Generic;
using UnityEngine;

namespace MystMod.Modules
{
    public static class Buffs
    {
        internal static BuffDef LimitLock;
        internal static BuffDef MystFortify;
        internal static BuffDef MystHaste;
        internal static BuffDef MystReflect;
        internal static BuffDef TimeLock;
        internal static BuffDef FormchangeBerserk;
        internal static BuffDef MystASPlus;
        internal static BuffDef MystASMinus;
        internal static BuffDef MystDamagePlus;
        internal static BuffDef MystDamageMinus;
        internal static BuffDef MystMSPlus;
        internal static BuffDef MystMSMinus;
        internal static BuffDef MystArmorPlus;
        internal static BuffDef MystArmorMinus;
        internal static BuffDef MystRegenPlus;
        internal static BuffDef MystRegenMinus;

        //Uses orographic's for these
        internal static DamageAPI.ModdedDamageType Blind15s;

        internal static List<BuffDef> buffDefs = new List<BuffDef>();

        internal static void RegisterBuffs()
        {
            // LimitLock and TimeLocked are the only debuffs here; Reflect is the only buff that
            // can stack.
            LimitLock = AddNewBuff("LimitLock", Assets.mainAssetBundle.LoadAsset<Sprite>("LimitLockIcon"), Color.yellow, false, true);
            MystFortify = AddNewBuff("Fortify", Assets.mainAssetBundle.LoadAsset<Sprite>("FortifyBuffIcon"), Color.cyan, false, false);
            MystHaste = AddNewBuff("Haste", Assets.mainAssetBundle.LoadAsset<Sprite>("HasteBuffIcon"), Color.cyan, false, false);
            // Reflect reuses the LimitLock sprite, and TimeLocked reuses the Haste sprite.
            MystReflect = AddNewBuff("Reflect", Assets.mainAssetBundle.LoadAsset<Sprite>("LimitLockIcon"), Color.cyan, true, false);
            TimeLock = AddNewBuff("TimeLocked", Assets.mainAssetBundle.LoadAsset<Sprite>("HasteBuffIcon"), Color.red, false, true);
            FormchangeBerserk = AddNewBuff("BerserkForm", Assets.mainAssetBundle.LoadAsset<Sprite>("FleurDeLisIcon"), Color.red, false, false);

            // These are the same BuffDef objects as in the other module, not new defs, so they are
            // never added to buffDefs.
            MystASPlus = OrographicGambitBaseMod.Modules.Buffs.GenericASPlus;
            MystASMinus = OrographicGambitBaseMod.Modules.Buffs.GenericASMinus;

            MystDamagePlus = OrographicGambitBaseMod.Modules.Buffs.GenericDamagePlus;
            MystDamageMinus = OrographicGambitBaseMod.Modules.Buffs.GenericDamageMinus;

            MystMSPlus = OrographicGambitBaseMod.Modules.Buffs.GenericMSPlus;
            MystMSMinus = OrographicGambitBaseMod.Modules.Buffs.GenericMSMinus;

            MystArmorPlus = OrographicGambitBaseMod.Modules.Buffs.GenericArmorPlus;
            MystArmorMinus = OrographicGambitBaseMod.Modules.Buffs.GenericArmorMinus;

            MystRegenPlus = OrographicGambitBaseMod.Modules.Buffs.GenericRegenPlus;
            MystRegenMinus = OrographicGambitBaseMod.Modules.Buffs.GenericRegenMinus;

            // Blind15s is a damage type, not a buff, and is copied the same way.
            Blind15s = OrographicGambitBaseMod.Modules.Buffs.Blind15s;
        }

        /// <summary>
        /// Sets name, colour, stacking, debuff flag and icon, with no elite link, then appends the
        /// def to buffDefs. A sprite missing from the bundle arrives as null and becomes a null
        /// icon.
        /// </summary>
        internal static BuffDef AddNewBuff(string buffName, Sprite buffIcon, Color buffColor, bool canStack, bool isDebuff)
        {
            BuffDef buffDef = ScriptableObject.CreateInstance<BuffDef>();

            //We don't wanna be dumb and incorrectly fill in the name of a buff in multiple separate areas :)
            buffDef.name = buffName;

            buffDef.buffColor = buffColor;
            buffDef.canStack = canStack;
            buffDef.isDebuff = isDebuff;
            buffDef.eliteDef = null;
            buffDef.iconSprite = buffIcon;

            buffDefs.Add(buffDef);

            return buffDef;
        }
    }
}
