using MystMod.SkillStates.Myst;
using RoR2;
using RoR2.UI;
using UnityEngine;
using UnityEngine.UI;

namespace MystMod.Modules
{
    /// <summary>
    /// Builds Myst's HUD, the magicite menu with its 100 inventory entries, and the drag cursor when
    /// the game's HUD comes up, and hands every view to MystRunComponent. MystPassiveManager.HuDSetup
    /// and MystMenuManager.Start take them from there once a Myst body of the local player binds.
    /// </summary>
    internal static class MystHuD
    {
        /// <summary>
        /// In MystMenuManager.SynthesisBuy order, so the index is the button's slotID.
        /// </summary>
        private static readonly string[] synthesisButtons = { "SynthesisEquip", "SynthesisDust", "SynthesisItem", "SynthesisSpell", "SynthesisLimit", "SynthesisFinisher", "SynthesisSupport" };

        internal static void SetUp()
        {
            On.RoR2.UI.HUD.Awake += HUDAwake;
        }

        private static void HUDAwake(On.RoR2.UI.HUD.orig_Awake orig, HUD self)
        {
            orig(self);
            GameObject hudObject = Object.Instantiate(Assets.MystHuD, self.mainContainer.transform);
            MystRunComponent run = hudObject.AddComponent<MystRunComponent>();
            // While an earlier HUD is still up it keeps its views, and the duplicate has destroyed
            // itself in Awake.
            if (MystRunComponent.Instance != run)
            {
                return;
            }
            run.hud = self;
            run.MystHuD = hudObject;
            run.childLocator = hudObject.GetComponent<ChildLocator>();
            ChildLocator cL = run.childLocator;
            run.abilityIcons = new Image[8];
            for (int i = 0; i < 8; i++)
            {
                run.abilityIcons[i] = Find<Image>(cL, "AbilityIcon" + (i + 1));
            }
            run.magicBar = Find<Image>(cL, "MagicBar");
            run.limitBars = new Image[] { Find<Image>(cL, "LimitBar1"), Find<Image>(cL, "LimitBar2"), Find<Image>(cL, "LimitBar3") };
            run.FormchangeText = Find<Text>(cL, "FormchangeText");
            run.FormchangeBar = Find<Image>(cL, "FormchangeBar");
            run.equipmentCooldown = Find<Text>(cL, "EquipmentCooldown");
            run.equipmentStock = Find<Text>(cL, "EquipmentStock");
            run.equipmentImage = Find<Image>(cL, "EquipmentImage");
            run.secondaryCooldown = Find<Text>(cL, "SecondaryCooldown");
            run.keybinds = new Text[12];
            for (int i = 0; i < 12; i++)
            {
                run.keybinds[i] = Find<Text>(cL, "Keybind" + (i + 1));
            }
            run.hotbarAnimator = Find<Animator>(cL, "Hotbar");
            // The hotbar takes the place of the game's skill and equipment cluster, which HuDSetup
            // hides while a Myst body is bound.
            run.defaultUI = self.mainUIPanel.transform.Find("SpringCanvas/BottomRightCluster");
            // Hidden until HuDSetup binds a Myst body, as MystPassiveManager.OnDestroy leaves it.
            run.HUDrectTransform = hudObject.GetComponent<RectTransform>();
            run.HUDrectTransform.localScale = Vector3.zero;
            // Config.HUDScaleChange only acts on a change, so the saved scale is applied here.
            run.HUDresourceGauges = Find<RectTransform>(cL, "ResourceGauges");
            run.HUDresourceGauges.localScale = new Vector3(1.3f * (Config.UIscale.Value / 100), 1.3f * (Config.UIscale.Value / 100), 1f);

            GameObject menu = Object.Instantiate(Assets.MystMenu, self.mainContainer.transform);
            run.menuChildLocator = menu.GetComponent<ChildLocator>();
            run.menuTransform = menu.transform;
            run.menuAnimator = menu.GetComponent<Animator>();
            run.menuManager = menu.AddComponent<MystMenuManager>();
            run.menuManager.childLocator = run.menuChildLocator;
            run.magiciteCursor = Object.Instantiate(Assets.MystCursor, self.mainContainer.transform).GetComponent<RectTransform>();

            for (int i = 0; i < 16; i++)
            {
                MenuMagiciteSlotHandler slot = Find<Transform>(run.menuChildLocator, "EquippedMagiciteSlot" + (i + 1)).gameObject.AddComponent<MenuMagiciteSlotHandler>();
                slot.menuManager = run.menuManager;
                slot.slotNo = i;
                slot.slotEQ = true;
            }
            for (int i = 0; i < synthesisButtons.Length; i++)
            {
                MenuSynthesisSlotHandler synthesis = Find<Transform>(run.menuChildLocator, synthesisButtons[i]).gameObject.AddComponent<MenuSynthesisSlotHandler>();
                synthesis.menuManager = run.menuManager;
                synthesis.slotID = i;
            }
            Find<Transform>(run.menuChildLocator, "SortButton").gameObject.AddComponent<MenuSortSlotHandler>().menuManager = run.menuManager;
            RectTransform grid = Find<RectTransform>(run.menuChildLocator, "InventoryGrid");
            Find<Transform>(run.menuChildLocator, "InventoryScroll").gameObject.AddComponent<BetterMystInventoryScroll>().content = grid;

            run.inventoryMagiciteFrame = new Image[100];
            run.inventoryMagiciteIcon = new Image[100];
            run.inventoryMagiciteName = new Text[100];
            run.inventoryMagiciteLevel = new Text[100];
            run.inventoryMagiciteLVtex = new Text[100];
            run.inventoryMagiciteSell = new Image[100];
            run.inventoryMagiciteSellIcon = new Image[100];
            for (int i = 0; i < 100; i++)
            {
                ChildLocator entry = Object.Instantiate(Assets.MystIntEnt, grid).GetComponent<ChildLocator>();
                run.inventoryMagiciteFrame[i] = Find<Image>(entry, "Frame");
                // Nothing is unread yet.
                run.inventoryMagiciteFrame[i].color = Color.clear;
                run.inventoryMagiciteIcon[i] = Find<Image>(entry, "Icon");
                run.inventoryMagiciteName[i] = Find<Text>(entry, "Name");
                run.inventoryMagiciteLevel[i] = Find<Text>(entry, "Level");
                run.inventoryMagiciteLVtex[i] = Find<Text>(entry, "LV");
                run.inventoryMagiciteSell[i] = Find<Image>(entry, "Sell");
                run.inventoryMagiciteSellIcon[i] = Find<Image>(entry, "SellIcon");

                // Numbered names let the slot and its sell button be told apart by name.
                MenuMagiciteSlotHandler slot = Find<Transform>(entry, "Slot").gameObject.AddComponent<MenuMagiciteSlotHandler>();
                slot.name = "MagiciteSlot" + i;
                slot.menuManager = run.menuManager;
                slot.slotNo = i;
                slot.slotEQ = false;
                MenuDesynthesisSlotHandler sell = run.inventoryMagiciteSell[i].gameObject.AddComponent<MenuDesynthesisSlotHandler>();
                sell.name = "MagiciteSell" + i;
                sell.menuManager = run.menuManager;
                sell.slotID = i;
            }
        }

        private static T Find<T>(ChildLocator childLocator, string childName) where T : Component
        {
            return childLocator.FindChild(childName).GetComponent<T>();
        }
    }
}
