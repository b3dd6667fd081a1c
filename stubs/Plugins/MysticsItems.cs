// Stand-in for an item pack plug-in (its item and equipment definitions): plain replacement written for MystMod's host; not the real code.
using System.Reflection;
using BepInEx;
using R2API;
using RoR2;
using UnityEngine;

namespace MysticsItems
{
    [BepInPlugin(GUID, "MysticsItems", "1.0.0")]
    public class MysticsItemsPlugin : BaseUnityPlugin
    {
        public const string GUID = "com.themysticsword.mysticsitems";

        // Each listed definition is made when the pack loads, named after its field, with a pickup model.
        private void Awake()
        {
            foreach (FieldInfo f in typeof(MysticsItemsContent.Items).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // Each item definition holds only its name and a bare pickup object. The pack's
                // real items also carry tiers, text tokens, models and effects, so none of them
                // does anything here.
                var def = ScriptableObject.CreateInstance<ItemDef>();
                def.name = f.Name;
                def.pickupModelPrefab = StandIn.NewPrefab("Pickup" + f.Name);
                f.SetValue(null, def);
                ContentAddition.AddItemDef(def);
            }
            foreach (FieldInfo f in typeof(MysticsItemsContent.Equipment).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // Equipment is made the same way. It has no cooldown and no activation effect.
                var def = ScriptableObject.CreateInstance<EquipmentDef>();
                def.name = f.Name;
                def.pickupModelPrefab = StandIn.NewPrefab("Pickup" + f.Name);
                f.SetValue(null, def);
                ContentAddition.AddEquipmentDef(def);
            }
        }
    }

    public static class MysticsItemsContent
    {
        public static class Items
        {
            public static ItemDef MysticsItems_AllyDeathRevenge, MysticsItems_BackArmor, MysticsItems_Backpack,
                MysticsItems_BuffInTPRange, MysticsItems_CoffeeBoostOnItemPickup, MysticsItems_Cookie, MysticsItems_CrystalWorld,
                MysticsItems_DasherDisc, MysticsItems_DeathCeremony, MysticsItems_DroneWires, MysticsItems_ElitePotion,
                MysticsItems_ExplosivePickups, MysticsItems_ExtraShrineUse, MysticsItems_Flow, MysticsItems_GachaponToken,
                MysticsItems_GhostApple, MysticsItems_GhostAppleWeak, MysticsItems_HealOrbOnBarrel, MysticsItems_Idol,
                MysticsItems_JudgementCut, MysticsItems_KeepShopTerminalOpen, MysticsItems_KeepShopTerminalOpenConsumed,
                MysticsItems_LimitedArmor, MysticsItems_LimitedArmorBroken, MysticsItems_Manuscript, MysticsItems_MarwanAsh1,
                MysticsItems_MarwanAsh2, MysticsItems_MarwanAsh3, MysticsItems_Moonglasses, MysticsItems_MysticSword,
                MysticsItems_Nanomachines, MysticsItems_RegenAndDifficultySpeed, MysticsItems_Rhythm, MysticsItems_RiftLens,
                MysticsItems_ScratchTicket, MysticsItems_ShieldUpgrade, MysticsItems_SnowRing, MysticsItems_SpeedGivesDamage,
                MysticsItems_Spotter, MysticsItems_StarBook, MysticsItems_ThoughtProcessor, MysticsItems_TimePiece,
                MysticsItems_TreasureMap, MysticsItems_Voltmeter, MysticsItems_VyraelCommandments;
        }

        public static class Equipment
        {
            public static EquipmentDef MysticsItems_ArchaicMask, MysticsItems_EquipmentEater, MysticsItems_FragileMask,
                MysticsItems_GateChalice, MysticsItems_MechanicalArm, MysticsItems_Microphone, MysticsItems_OmarHackTool,
                MysticsItems_PrinterHacker, MysticsItems_SirenPole, MysticsItems_TuningFork;
        }
    }
}
