// Stand-in for the item framework plug-in and the item pack built on it (items, equipment, their displays): plain replacement written for MystMod's host; not the real code.
using System;
using System.Linq;
using BepInEx;
using R2API;
using RoR2;
using UnityEngine;

namespace TILER2
{
    [BepInPlugin(GUID, "TILER2", "1.0.0")]
    public class TILER2Plugin : BaseUnityPlugin
    {
        public const string GUID = "com.ThinkInvisible.TILER2";
    }

    public abstract class CatalogBoilerplate
    {
        public GameObject idrPrefab;
        public string name => GetType().Name;
        /// <summary>
        /// The display prefab is a bare object named after the class. It has none of the pack's
        /// models.
        /// </summary>
        public virtual void SetupAttributes() => idrPrefab = StandIn.NewPrefab("Display" + name);
    }

    public abstract class Item : CatalogBoilerplate
    {
        public ItemDef itemDef;

        public override void SetupAttributes()
        {
            base.SetupAttributes();
            // Items get only a name and a bare pickup object. They have no tier, text tokens or
            // stats.
            itemDef = ScriptableObject.CreateInstance<ItemDef>();
            itemDef.name = name;
            itemDef.pickupModelPrefab = StandIn.NewPrefab("Pickup" + name);
            ContentAddition.AddItemDef(itemDef);
        }
    }

    public abstract class Item<T> : Item where T : Item<T>
    {
        public static T instance;
        protected Item() { instance = (T)this; }
    }

    public abstract class Equipment : CatalogBoilerplate
    {
        public EquipmentDef equipmentDef;

        public override void SetupAttributes()
        {
            base.SetupAttributes();
            equipmentDef = ScriptableObject.CreateInstance<EquipmentDef>();
            equipmentDef.name = name;
            equipmentDef.pickupModelPrefab = StandIn.NewPrefab("Pickup" + name);
            ContentAddition.AddEquipmentDef(equipmentDef);
        }
    }

    public abstract class Equipment<T> : Equipment where T : Equipment<T>
    {
        public static T instance;
        protected Equipment() { instance = (T)this; }
    }
}

namespace ThinkInvisible.TinkersSatchel
{
    using TILER2;

    [BepInPlugin(GUID, "Tinker's Satchel", "1.0.0")]
    [BepInDependency(TILER2Plugin.GUID)]
    public class TinkersSatchelPlugin : BaseUnityPlugin
    {
        public const string GUID = "com.ThinkInvisible.TinkersSatchel";

        // Every item and equipment class of the pack is made and set up when the pack loads.
        private void Awake()
        {
            foreach (Type t in typeof(TinkersSatchelPlugin).Assembly.GetTypes()
                .Where(t => t.Namespace == typeof(TinkersSatchelPlugin).Namespace && !t.IsAbstract && typeof(CatalogBoilerplate).IsAssignableFrom(t)))
                ((CatalogBoilerplate)Activator.CreateInstance(t)).SetupAttributes();
        }
    }

    /// <summary>
    /// These classes have empty bodies here. Each one only makes and registers its definition, so
    /// none of the pack's item or equipment effects ever happen.
    /// </summary>
    public class BismuthFlask : Item<BismuthFlask> { }
    public class BrambleRing : Item<BrambleRing> { }
    public class DamageBuffer : Item<DamageBuffer> { }
    public class Defib : Item<Defib> { }
    public class ExtendoArms : Item<ExtendoArms> { }
    public class ExtraEquipment : Item<ExtraEquipment> { }
    public class GupRay : Item<GupRay> { }
    public class Headset : Item<Headset> { }
    public class HealsToDamage : Item<HealsToDamage> { }
    public class Kintsugi : Item<Kintsugi> { }
    public class KleinBottle : Item<KleinBottle> { }
    public class Loom : Item<Loom> { }
    public class MotionTracker : Item<MotionTracker> { }
    public class Moustache : Item<Moustache> { }
    public class Mug : Item<Mug> { }
    public class ObsidianBrooch : Item<ObsidianBrooch> { }
    public class Pinball : Item<Pinball> { }
    public class PixieTube : Item<PixieTube> { }
    public class ShootToHeal : Item<ShootToHeal> { }
    public class ShrinkRay : Item<ShrinkRay> { }
    public class Skein : Item<Skein> { }
    public class TimelostRum : Item<TimelostRum> { }
    public class TriBrooch : Item<TriBrooch> { }
    public class VillainousVisage : Item<VillainousVisage> { }
    public class VoidwispHive : Item<VoidwispHive> { }
    public class Wrangler : Item<Wrangler> { }
    public class Compass : Equipment<Compass> { }
    public class EMP : Equipment<EMP> { }
    public class Lodestone : Equipment<Lodestone> { }
    public class MonkeysPaw : Equipment<MonkeysPaw> { }
    public class PackBox : Equipment<PackBox> { }
    public class Recombobulator : Equipment<Recombobulator> { }
    public class ReviveOnce : Equipment<ReviveOnce> { }
    public class UnstableBomb : Equipment<UnstableBomb> { }
}
