// Stand-in for a content pack plug-in (its items and its item asset bundle): plain replacement written for MystMod's host; not the real code.
using System.Collections.Generic;
using System.Reflection;
using BepInEx;
using R2API;
using RoR2;
using UnityEngine;

namespace Moonstorm.Starstorm2
{
    [BepInPlugin(GUID, "Starstorm 2", "1.0.0")]
    public class Starstorm2Plugin : BaseUnityPlugin
    {
        public const string GUID = "com.TeamMoonstorm.Starstorm2";

        // The item models the pack's item bundle holds.
        private static readonly string[] itemModels =
        {
            "displayArmedBackpack", "DisplayCoffeeBag", "DisplayTrematode", "DisplayFork", "DisplaySigil", "DisplayInsecticide",
            "DisplayJetBoots", "DisplayLowQualitySpeaker", "DisplayNeedles", "PickupRelicOfTermination", "DisplaySantaHat",
            "DisplayX4", "DisplayFlowerTurret",
        };

        private void Awake()
        {
            // The item bundle is only a table of empty objects named after the models, so any
            // loaded display shows nothing.
            foreach (string name in itemModels) SS2Assets.Add(SS2Bundle.Items, name, StandIn.NewPrefab(name));
            foreach (FieldInfo f in typeof(SS2Content.Items).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // These item definitions get a name and nothing else, not even a pickup model.
                var def = ScriptableObject.CreateInstance<ItemDef>();
                def.name = f.Name;
                f.SetValue(null, def);
                ContentAddition.AddItemDef(def);
            }
        }
    }

    public enum SS2Bundle { Items }

    public static class SS2Assets
    {
        private static readonly Dictionary<(SS2Bundle, string), Object> assets = new Dictionary<(SS2Bundle, string), Object>();

        internal static void Add(SS2Bundle bundle, string name, Object asset) => assets[(bundle, name)] = asset;

        public static T LoadAsset<T>(string name, SS2Bundle bundle) where T : Object =>
            assets.TryGetValue((bundle, name), out Object asset) ? asset as T : null;
    }

    public static class SS2Content
    {
        public static class Items
        {
            public static ItemDef ArmedBackpack, CoffeeBag, DetritiveTrematode, FlowerTurret, Fork, HuntersSigil, Insecticide,
                JetBoots, LowQualitySpeakers, Needles, RelicOfTermination, SantaHat, X4;
        }
    }
}
