// Stand-in for R2API (language, prefabs, sound banks, items, modded damage types, content registration): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using EntityStates;
using RoR2;
using RoR2.Projectile;
using RoR2.Skills;
using UnityEngine;

namespace R2API
{
    public static class LanguageAPI
    {
        public static void Add(string key, string value)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentException("language token is empty");
            Language.SetString(key, value ?? "");
        }
    }

    public static class PrefabAPI
    {
        // One process is server and client here, so network registration needs no further step.
        public static GameObject InstantiateClone(GameObject g, string nameToSet, bool registerNetwork = true)
        {
            if (!g) throw new ArgumentNullException(nameof(g), $"cannot clone a missing prefab as '{nameToSet}'");
            return StandIn.ClonePrefab(g, nameToSet);
        }
    }

    public static class SoundAPI
    {
        public static class SoundBanks
        {
            private static readonly List<byte[]> banks = new List<byte[]>();

            /// <summary>
            /// The bank is only stored as a copy, so its events play no sound. R2API loads the bank
            /// into the Wwise sound engine, while this stub returns a running count instead of a
            /// bank ID.
            /// </summary>
            public static uint Add(byte[] bank)
            {
                if (bank == null) throw new ArgumentNullException(nameof(bank));
                banks.Add((byte[])bank.Clone());
                return (uint)banks.Count;
            }
        }
    }

    public class CustomItem
    {
        public ItemDef ItemDef { get; }

        /// <summary>
        /// The display rules are ignored here, so the item appears on no character. R2API keeps
        /// these rules to place the item's display on bodies.
        /// </summary>
        public CustomItem(ItemDef itemDef, ItemDisplayRule[] itemDisplayRules) { ItemDef = itemDef; }
    }

    public static class ItemAPI
    {
        public static bool Add(CustomItem item) => item?.ItemDef != null && ItemCatalog.Register(item.ItemDef);
    }

    public static class DamageAPI
    {
        public enum ModdedDamageType { }

        private static int reserved;

        public static ModdedDamageType ReserveDamageType() => (ModdedDamageType)reserved++;

        // The types ride on the game's plain tag sets, which attacks copy into the DamageInfo they make.
        private static HashSet<int> Tags(ref HashSet<int> set) => set ??= new HashSet<int>();

        public static void AddModdedDamageType(this BulletAttack d, ModdedDamageType t) => Tags(ref d.standInDamageTags).Add((int)t);
        public static bool HasModdedDamageType(this DamageInfo d, ModdedDamageType t) => d.standInDamageTags != null && d.standInDamageTags.Contains((int)t);
    }

    // Content registration: each call forwards into the game stand-in's catalogs; false when already there.
    public static class ContentAddition
    {
        public static bool AddBody(GameObject bodyPrefab) => bodyPrefab && BodyCatalog.Register(bodyPrefab);
        public static bool AddMaster(GameObject masterPrefab) => masterPrefab && MasterCatalog.Register(masterPrefab);
        public static bool AddProjectile(GameObject projectilePrefab) => projectilePrefab && ProjectileCatalog.Register(projectilePrefab);
        public static bool AddSurvivorDef(SurvivorDef survivorDef) => survivorDef != null && SurvivorCatalog.Register(survivorDef);
        public static bool AddItemDef(ItemDef itemDef) => itemDef != null && ItemCatalog.Register(itemDef);
        public static bool AddEquipmentDef(EquipmentDef equipmentDef) => equipmentDef != null && EquipmentCatalog.Register(equipmentDef);
        public static bool AddBuffDef(BuffDef buffDef) => buffDef != null && BuffCatalog.Register(buffDef);
        public static bool AddSkillDef(SkillDef skillDef) => skillDef != null && SkillCatalog.Register(skillDef);
        public static bool AddSkillFamily(SkillFamily skillFamily) => skillFamily != null && SkillCatalog.Register(skillFamily);
        public static bool AddNetworkSoundEventDef(NetworkSoundEventDef networkSoundEventDef)
            => networkSoundEventDef != null && NetworkSoundEventCatalog.Register(networkSoundEventDef);

        public static bool AddEffect(GameObject effectPrefab)
        {
            if (!effectPrefab) return false;
            EffectComponent component = effectPrefab.GetComponent<EffectComponent>();
            if (!component)
            {
                StandIn.Log($"[Error  :R2API] effect prefab '{effectPrefab.name}' has no EffectComponent; not added");
                return false;
            }
            return EffectCatalog.Register(new EffectDef
            {
                prefab = effectPrefab,
                prefabName = effectPrefab.name,
                prefabEffectComponent = component,
                prefabVfxAttributes = effectPrefab.GetComponent<VFXAttributes>(),
                spawnSoundEventName = component.soundName,
            });
        }

        public static SerializableEntityStateType AddEntityState(Type entityStateType, out bool wasAdded)
        {
            if (entityStateType == null || !typeof(EntityState).IsAssignableFrom(entityStateType))
                throw new ArgumentException($"{entityStateType} is not an EntityState type");
            wasAdded = !entityStateType.IsAbstract && EntityStateCatalog.Register(entityStateType);
            return new SerializableEntityStateType(entityStateType);
        }
    }
}
