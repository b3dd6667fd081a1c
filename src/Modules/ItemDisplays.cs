using BepInEx.Bootstrap;
using MystMod.Modules.Survivors;
using RoR2;
using System.Collections.Generic;

namespace MystMod.Modules
{
    /// <summary>
    /// Builds Myst's item display rules once, after CreateCharacter. Each item pack's displays are
    /// added only when that pack is loaded, since those methods read the pack's own types.
    /// </summary>
    internal static class ItemDisplays
    {
        internal static void SetUp()
        {
            Myst.itemDisplayRules = new List<ItemDisplayRuleSet.KeyAssetRuleGroup>();
            Myst.InitializeItemDisplays();

            if (MystPlugin.scepterInstalled)
            {
                Myst.SetUpAncientScepterDisplay();
            }
            if (Chainloader.PluginInfos.ContainsKey(MystPlugin.StarstormGUID))
            {
                Myst.SetUpStarstormDisplays();
            }
            if (Chainloader.PluginInfos.ContainsKey(MystPlugin.TinkersSatchelGUID))
            {
                Myst.SetUpTinkersSatchelDisplays();
            }
            if (Chainloader.PluginInfos.ContainsKey(MystPlugin.MysticsItemsGUID))
            {
                Myst.SetUpMysticsItemsDisplays();
            }

            Myst.itemDisplayRuleSet.keyAssetRuleGroups = Myst.itemDisplayRules.ToArray();
        }
    }
}
