// Stand-in for the game (RoR2 catalogs and content: bodies, masters, survivors, buffs, items, equipment, cost types, skills, states, Language, RoR2Content): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using EntityStates;
using RoR2.CharacterAI;
using RoR2.Skills;
using UnityEngine;

namespace RoR2.ContentManagement { internal static class StandInNamespace { } }

namespace RoR2
{
    public enum BodyIndex { }
    public enum ItemIndex { None = -1 }
    public enum EquipmentIndex { None = -1 }
    /// <summary>
    /// ItemTier stops at VoidTier1 in this stub. The game's enum also has the higher void tiers, a
    /// void boss tier and a tier assigned at runtime, so defs of those tiers can't be expressed
    /// here.
    /// </summary>
    public enum ItemTier { Tier1, Tier2, Tier3, Lunar, Boss, NoTier, VoidTier1 }
    /// <summary>
    /// CostTypeIndex here lacks the game's money, lunar coin and other purchase cost types. These
    /// members therefore don't carry the game's numeric values, and Count is 6 here.
    /// </summary>
    public enum CostTypeIndex { None, PercentHealth, WhiteItem, GreenItem, RedItem, Equipment, Count }

    public static class Language
    {
        private static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public static string GetString(string token) => token != null && strings.TryGetValue(token, out string s) ? s : token;
        public static void SetString(string token, string text) => strings[token] = text;
    }

    // Registers the base content the mod names into the catalogs once, before the first look-up.
    internal static class StandInBaseContent
    {
        private static bool started;

        internal static void Ensure()
        {
            if (started) return;
            started = true;
            foreach (BuffDef b in new[] { RoR2Content.Buffs.Blight, RoR2Content.Buffs.Entangle, RoR2Content.Buffs.HiddenInvincibility, RoR2Content.Buffs.Poisoned,
                RoR2Content.Buffs.Slow50, RoR2Content.Buffs.Weak, RoR2Content.Buffs.Bleeding, RoR2Content.Buffs.OnFire }) BuffCatalog.Register(b);
            foreach (ItemDef i in new[] { RoR2Content.Items.Crowbar, RoR2Content.Items.Syringe, RoR2Content.Items.Hoof, RoR2Content.Items.TreasureCache,
                DLC1Content.Items.TreasureCacheVoid }) ItemCatalog.Register(i);
            foreach (EquipmentDef e in new[] { RoR2Content.Equipment.Fruit, RoR2Content.Equipment.CommandMissile }) EquipmentCatalog.Register(e);
        }

        internal static BuffDef Buff(string name, bool debuff, bool stack)
        {
            BuffDef def = ScriptableObject.CreateInstance<BuffDef>();
            def.name = name;
            def.isDebuff = debuff;
            def.canStack = stack;
            return def;
        }

        internal static ItemDef Item(string name, string display, ItemTier tier)
        {
            ItemDef def = ScriptableObject.CreateInstance<ItemDef>();
            def.name = name;
            string token = "ITEM_" + name.ToUpperInvariant();
            def.nameToken = token + "_NAME";
            def.pickupToken = token + "_PICKUP";
            def.descriptionToken = token + "_DESC";
            def.loreToken = token + "_LORE";
            def.deprecatedTier = tier;
            Language.SetString(def.nameToken, display);
            return def;
        }

        internal static EquipmentDef Equipment(string name, string display, float cooldown)
        {
            EquipmentDef def = ScriptableObject.CreateInstance<EquipmentDef>();
            def.name = name;
            string token = "EQUIPMENT_" + name.ToUpperInvariant();
            def.nameToken = token + "_NAME";
            def.descriptionToken = token + "_DESC";
            def.cooldown = cooldown;
            // A blank placeholder icon (no art), named after the equipment; Sprite has no public constructor.
            def.pickupIconSprite = (Sprite)Activator.CreateInstance(typeof(Sprite), true);
            def.pickupIconSprite.name = name;
            Language.SetString(def.nameToken, display);
            return def;
        }
    }

    public static class RoR2Content
    {
        public static class Buffs
        {
            public static BuffDef Blight = StandInBaseContent.Buff("bdBlight", true, true);
            public static BuffDef Entangle = StandInBaseContent.Buff("bdEntangle", true, false);
            public static BuffDef HiddenInvincibility = StandInBaseContent.Buff("bdHiddenInvincibility", false, false);
            public static BuffDef Poisoned = StandInBaseContent.Buff("bdPoisoned", true, false);
            public static BuffDef Slow50 = StandInBaseContent.Buff("bdSlow50", true, false);
            public static BuffDef Weak = StandInBaseContent.Buff("bdWeak", true, false);
            public static BuffDef Bleeding = StandInBaseContent.Buff("bdBleeding", true, true);
            public static BuffDef OnFire = StandInBaseContent.Buff("bdOnFire", true, false);
            static Buffs() => StandInBaseContent.Ensure();
        }

        public static class Items
        {
            public static ItemDef Crowbar = StandInBaseContent.Item("Crowbar", "Crowbar", ItemTier.Tier1);
            public static ItemDef Syringe = StandInBaseContent.Item("Syringe", "Soldier's Syringe", ItemTier.Tier1);
            public static ItemDef Hoof = StandInBaseContent.Item("Hoof", "Paul's Goat Hoof", ItemTier.Tier1);
            public static ItemDef TreasureCache = StandInBaseContent.Item("TreasureCache", "Rusted Key", ItemTier.Tier1);
            static Items() => StandInBaseContent.Ensure();
        }

        public static class Equipment
        {
            public static EquipmentDef Fruit = StandInBaseContent.Equipment("Fruit", "Foreign Fruit", 45f);
            public static EquipmentDef CommandMissile = StandInBaseContent.Equipment("CommandMissile", "Disposable Missile Launcher", 45f);
            static Equipment() => StandInBaseContent.Ensure();
        }
    }

    public static class DLC1Content
    {
        public static class Items
        {
            public static ItemDef TreasureCacheVoid = StandInBaseContent.Item("TreasureCacheVoid", "Encrusted Key", ItemTier.VoidTier1);
            static Items() => StandInBaseContent.Ensure();
        }
    }

    public class ItemDef : ScriptableObject
    {
        public string nameToken, pickupToken, descriptionToken, loreToken;
        public ItemTier deprecatedTier = ItemTier.NoTier;
        public Sprite pickupIconSprite;
        public GameObject pickupModelPrefab;
        public bool canRemove = true, hidden;
        public ItemIndex itemIndex = ItemIndex.None;
    }

    public class EquipmentDef : ScriptableObject
    {
        public string nameToken, descriptionToken;
        public Sprite pickupIconSprite;
        public GameObject pickupModelPrefab;
        public float cooldown = 45f;
        public EquipmentIndex equipmentIndex = EquipmentIndex.None;
    }

    public class SurvivorDef : ScriptableObject
    {
        public GameObject bodyPrefab, displayPrefab;
        public string displayNameToken, descriptionToken, outroFlavorToken, mainEndingEscapeFailureFlavorToken, cachedName;
        public Color primaryColor;
    }

    public class ArtifactDef : ScriptableObject { }

    // A catalog of defs: registration gives each a running index; look-ups by index and by name.
    internal sealed class StandInCatalog<T> where T : class
    {
        public readonly List<T> items = new List<T>();
        private readonly Func<T, string> nameOf;
        public StandInCatalog(Func<T, string> nameOf) => this.nameOf = nameOf;

        public int Add(T item)
        {
            if (item == null || items.Contains(item)) return -1;
            string n = nameOf(item);
            if (n != null && items.Exists(i => nameOf(i) == n)) { StandIn.Log($"catalog: {typeof(T).Name} '{n}' is already registered"); return -1; }
            items.Add(item);
            return items.Count - 1;
        }

        public T Get(int index) => index >= 0 && index < items.Count ? items[index] : null;
        public int Find(string name) => name == null ? -1 : items.FindIndex(i => nameOf(i) == name);
    }

    public static class BuffCatalog
    {
        private static readonly StandInCatalog<BuffDef> catalog = new StandInCatalog<BuffDef>(b => b.name);
        static BuffCatalog() => StandInBaseContent.Ensure();

        public static BuffDef[] buffDefs => catalog.items.ToArray();

        public static bool Register(BuffDef buffDef)
        {
            int index = catalog.Add(buffDef);
            if (index < 0) return false;
            buffDef.buffIndex = (BuffIndex)index;
            return true;
        }

        public static BuffDef GetBuffDef(BuffIndex buffIndex) => catalog.Get((int)buffIndex);
    }

    public static class ItemCatalog
    {
        private static readonly StandInCatalog<ItemDef> catalog = new StandInCatalog<ItemDef>(i => i.name);
        static ItemCatalog() => StandInBaseContent.Ensure();

        public static ItemDef[] itemDefs => catalog.items.ToArray();

        public static bool Register(ItemDef itemDef)
        {
            int index = catalog.Add(itemDef);
            if (index < 0) return false;
            itemDef.itemIndex = (ItemIndex)index;
            return true;
        }

        public static ItemDef GetItemDef(ItemIndex itemIndex) => catalog.Get((int)itemIndex);
        public static ItemIndex FindItemIndex(string itemName) => (ItemIndex)catalog.Find(itemName);
    }

    public static class EquipmentCatalog
    {
        private static readonly StandInCatalog<EquipmentDef> catalog = new StandInCatalog<EquipmentDef>(e => e.name);
        static EquipmentCatalog() => StandInBaseContent.Ensure();

        public static EquipmentDef[] equipmentDefs => catalog.items.ToArray();

        public static bool Register(EquipmentDef equipmentDef)
        {
            int index = catalog.Add(equipmentDef);
            if (index < 0) return false;
            equipmentDef.equipmentIndex = (EquipmentIndex)index;
            return true;
        }

        public static EquipmentDef GetEquipmentDef(EquipmentIndex equipmentIndex) => catalog.Get((int)equipmentIndex);
        public static EquipmentIndex FindEquipmentIndex(string equipmentName) => (EquipmentIndex)catalog.Find(equipmentName);
    }

    public static class BodyCatalog
    {
        private static readonly StandInCatalog<GameObject> catalog = new StandInCatalog<GameObject>(g => g.name);

        public static bool Register(GameObject bodyPrefab)
        {
            if (!bodyPrefab.GetComponent<CharacterBody>()) throw new ArgumentException($"body prefab '{bodyPrefab.name}' has no CharacterBody");
            return catalog.Add(bodyPrefab) >= 0;
        }

        public static BodyIndex FindBodyIndex(string bodyName)
        {
            int index = catalog.Find(bodyName);
            if (index < 0 && StandInBaseContentBuilder.TryBuild("Prefabs/CharacterBodies/" + bodyName) != null) index = catalog.Find(bodyName);
            return (BodyIndex)index;
        }

        public static GameObject FindBodyPrefab(string bodyName) => catalog.Get((int)FindBodyIndex(bodyName));
    }

    public static class MasterCatalog
    {
        private static readonly StandInCatalog<GameObject> catalog = new StandInCatalog<GameObject>(g => g.name);

        // Masters driven by an AI; the base ones are built the first time the list is read.
        public static CharacterMaster[] aiMasterPrefabs
        {
            get
            {
                StandInBaseContentBuilder.BuildAllMasters();
                var list = new List<CharacterMaster>();
                foreach (GameObject g in catalog.items)
                    if (g.GetComponent<BaseAI>()) list.Add(g.GetComponent<CharacterMaster>());
                return list.ToArray();
            }
        }

        public static bool Register(GameObject masterPrefab)
        {
            if (!masterPrefab.GetComponent<CharacterMaster>()) throw new ArgumentException($"master prefab '{masterPrefab.name}' has no CharacterMaster");
            return catalog.Add(masterPrefab) >= 0;
        }

        public static GameObject FindMasterPrefab(string masterName)
        {
            int index = catalog.Find(masterName);
            if (index < 0 && StandInBaseContentBuilder.TryBuild("Prefabs/CharacterMasters/" + masterName) != null) index = catalog.Find(masterName);
            return catalog.Get(index);
        }
    }

    public static class SurvivorCatalog
    {
        private static readonly StandInCatalog<SurvivorDef> catalog = new StandInCatalog<SurvivorDef>(s => s.cachedName ?? s.name);

        public static SurvivorDef[] allSurvivorDefs => catalog.items.ToArray();

        public static bool Register(SurvivorDef survivorDef)
        {
            if (!survivorDef.bodyPrefab) throw new ArgumentException($"survivor '{survivorDef.cachedName ?? survivorDef.name}' has no bodyPrefab");
            if (string.IsNullOrEmpty(survivorDef.cachedName)) survivorDef.cachedName = survivorDef.name;
            return catalog.Add(survivorDef) >= 0;
        }
    }

    public static class SkillCatalog
    {
        private static readonly List<SkillDef> skillDefs = new List<SkillDef>();
        private static readonly List<SkillFamily> skillFamilies = new List<SkillFamily>();

        public static bool Register(SkillDef skillDef)
        {
            if (!skillDef || skillDefs.Contains(skillDef)) return false;
            skillDefs.Add(skillDef);
            return true;
        }

        public static bool Register(SkillFamily skillFamily)
        {
            if (!skillFamily || skillFamilies.Contains(skillFamily)) return false;
            skillFamilies.Add(skillFamily);
            return true;
        }
    }

    public static class EntityStateCatalog
    {
        private static readonly List<Type> stateTypes = new List<Type>();

        public static bool Register(Type stateType)
        {
            if (stateType == null || !typeof(EntityState).IsAssignableFrom(stateType) || stateTypes.Contains(stateType)) return false;
            stateTypes.Add(stateType);
            return true;
        }
    }

    public static class ArtifactCatalog
    {
        public static readonly ArtifactDef[] artifactDefs = Build();

        private static ArtifactDef[] Build()
        {
            // Only these five artifacts exist in this stub, and each carries nothing but its name.
            // The game's catalog holds every artifact, with name tokens and icons.
            string[] names = { "Command", "Sacrifice", "Glass", "Swarms", "Honor" };
            var defs = new ArtifactDef[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                defs[i] = ScriptableObject.CreateInstance<ArtifactDef>();
                defs[i].name = names[i];
            }
            return defs;
        }
    }

    public class ArtifactTrialMissionController : MonoBehaviour
    {
        public static ArtifactDef trialArtifact;
    }

    /// <summary>
    /// PayCostResults is empty in this stub. In the game, it records the items and equipment that a
    /// payment took, so callers that read those here get nothing.
    /// </summary>
    public class PayCostResults { }

    // What a purchase costs: a share of health, items of one tier, or the held equipment.
    public class CostTypeDef
    {
        public CostTypeIndex index;
        public ItemTier itemTier;

        private static CharacterBody BodyOf(Interactor activator) => activator ? activator.GetComponent<CharacterBody>() : null;

        private List<ItemIndex> TierItems(Inventory inventory, ItemIndex avoided)
        {
            var list = new List<ItemIndex>();
            foreach (ItemDef def in ItemCatalog.itemDefs)
                if (def.deprecatedTier == itemTier && def.canRemove && def.itemIndex != avoided)
                    for (int n = inventory.GetItemCount(def.itemIndex); n > 0; n--) list.Add(def.itemIndex);
            return list;
        }

        public bool IsAffordable(int cost, Interactor activator)
        {
            CharacterBody body = BodyOf(activator);
            if (!body) return false;
            Inventory inventory = body.inventory;
            switch (index)
            {
                case CostTypeIndex.PercentHealth:
                    return body.healthComponent && body.healthComponent.fullCombinedHealth > 0f
                        && body.healthComponent.combinedHealth / body.healthComponent.fullCombinedHealth * 100f > cost;
                case CostTypeIndex.Equipment:
                    return inventory && inventory.GetEquipmentIndex() != EquipmentIndex.None;
                case CostTypeIndex.None:
                    return true;
                default:
                    return inventory && TierItems(inventory, ItemIndex.None).Count >= cost;
            }
        }

        public PayCostResults PayCost(int cost, Interactor activator, GameObject purchasedObject, Xoroshiro128Plus rng, ItemIndex avoidedItemIndex)
        {
            var results = new PayCostResults();
            CharacterBody body = BodyOf(activator);
            if (!body) return results;
            Inventory inventory = body.inventory;
            switch (index)
            {
                case CostTypeIndex.PercentHealth:
                    if (body.healthComponent)
                        body.healthComponent.TakeDamage(new DamageInfo
                        {
                            damage = body.healthComponent.fullCombinedHealth * cost / 100f, attacker = purchasedObject, position = body.corePosition,
                            damageType = DamageType.NonLethal | DamageType.BypassArmor, procCoefficient = 0f,
                        });
                    break;
                case CostTypeIndex.Equipment:
                    if (inventory && inventory.GetEquipmentIndex() != EquipmentIndex.None)
                    {
                        inventory.SetEquipmentIndex(EquipmentIndex.None);
                    }
                    break;
                case CostTypeIndex.None:
                    break;
                default:
                    if (!inventory) break;
                    for (int i = 0; i < cost; i++)
                    {
                        List<ItemIndex> held = TierItems(inventory, avoidedItemIndex);
                        if (held.Count == 0) break;
                        ItemIndex taken = held[rng != null ? rng.RangeInt(0, held.Count) : 0];
                        inventory.RemoveItem(taken, 1);
                    }
                    break;
            }
            return results;
        }
    }

    public static class CostTypeCatalog
    {
        private static readonly CostTypeDef[] defs =
        {
            new CostTypeDef { index = CostTypeIndex.None },
            new CostTypeDef { index = CostTypeIndex.PercentHealth },
            new CostTypeDef { index = CostTypeIndex.WhiteItem, itemTier = ItemTier.Tier1 },
            new CostTypeDef { index = CostTypeIndex.GreenItem, itemTier = ItemTier.Tier2 },
            new CostTypeDef { index = CostTypeIndex.RedItem, itemTier = ItemTier.Tier3 },
            new CostTypeDef { index = CostTypeIndex.Equipment },
        };

        public static CostTypeDef GetCostTypeDef(CostTypeIndex costTypeIndex) => costTypeIndex >= 0 && costTypeIndex < CostTypeIndex.Count ? defs[(int)costTypeIndex] : null;
    }

    public enum ItemDisplayRuleType { ParentedPrefab }

    public struct ItemDisplayRule
    {
        public ItemDisplayRuleType ruleType;
        public GameObject followerPrefab;
        public string childName;
        public Vector3 localPos, localAngles, localScale;
    }

    public struct DisplayRuleGroup
    {
        public ItemDisplayRule[] rules;
    }

    public class ItemDisplayRuleSet : ScriptableObject
    {
        public struct KeyAssetRuleGroup
        {
            public UnityEngine.Object keyAsset;
            public DisplayRuleGroup displayRuleGroup;
        }

        public KeyAssetRuleGroup[] keyAssetRuleGroups = new KeyAssetRuleGroup[0];
        private Dictionary<UnityEngine.Object, DisplayRuleGroup> runtime;

        public void GenerateRuntimeValues()
        {
            runtime = new Dictionary<UnityEngine.Object, DisplayRuleGroup>();
            foreach (KeyAssetRuleGroup group in keyAssetRuleGroups ?? new KeyAssetRuleGroup[0])
                if (group.keyAsset) runtime[group.keyAsset] = group.displayRuleGroup;
        }

        public DisplayRuleGroup FindDisplayRuleGroup(UnityEngine.Object keyAsset)
        {
            if (runtime == null) GenerateRuntimeValues();
            return keyAsset && runtime.TryGetValue(keyAsset, out DisplayRuleGroup g) ? g : default;
        }
    }
}
