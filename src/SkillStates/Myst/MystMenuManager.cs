/*
 * Drives the character's menu screen: health and magic readouts, magicite synthesis and selling,
 * and moving magicites between equipped and inventory slots. Start looks up the panel widgets
 * through childLocator and borrows the inventory widgets and drag cursor from
 * MystRunComponent.Instance, so both must be ready before it runs. FixedUpdate refreshes the
 * vitals and keeps the cursor on the pointer. Synthesis checks the price locally, sends a
 * MystNetworkComponent message to the server, and then has passiveManager.Synthesize a random
 * magicite ID. Slot moves swap entries between passiveManager's equippedMagicites and
 * inventoryMagicites arrays, call EquipMagicite, and repaint. The order is CursorDown, then
 * CursorHover, then CursorUp, or CursorShiftDown on its own.
 */
using MystMod.Modules;
using MystMod.SkillStates.Myst.Networking;
using R2API.Networking.Interfaces;
using RoR2;
using RoR2.UI;
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.ResourceManagement.Util;

namespace MystMod.SkillStates.Myst
{
    /// <summary>
    /// MonoBehaviour whose public methods are called by the menu's slot and button handlers, and
    /// which repaints the UI after each change it makes.
    /// </summary>
    public class MystMenuManager : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned before Start, which finds every panel widget through it by child name.
        /// </summary>
        public ChildLocator childLocator;
        public CharacterBody characterBody;
        /// <summary>
        /// Owns the equipped and inventory magicite arrays that this menu reads and rearranges,
        /// plus the magicRN and magicMAX values shown in the magic bar.
        /// </summary>
        public MystPassiveManager passiveManager;

        private Text CharacterLevel;
        private Text CharacterHealthRN;
        private Text CharacterHealthMAX;
        private Image CharacterHealthBar;
        private Text CharacterMagicRN;
        private Text CharacterMagicMAX;
        private Image CharacterMagicBar;

        private Text MagiciteName;
        private Text MagiciteDescription;
        private Text MagiciteInfo;
        private Text MagiciteEXP;
        private Text MagiciteLevel;
        private Image MagiciteIcon;

        /// <summary>
        /// Sixteen icons, indexed the same way as passiveManager.equippedMagicites.
        /// SetMagiciteColours always loops over all 16.
        /// </summary>
        private Image[] EquippedMagicites;

        private RectTransform magiciteCursor;
        private Image magiciteCursorImage;
        /// <summary>
        /// SelectSlotID is the slot picked up by CursorDown and TargetSlotID is the slot last
        /// hovered; -1 means none. Each EQ flag says whether its ID indexes equippedMagicites
        /// (true) or inventoryMagicites (false). CursorUp swaps only when neither ID is -1.
        /// </summary>
        private int SelectSlotID = -1;
        private int TargetSlotID = -1;
        private bool SelectSlotEQ = false;
        private bool TargetSlotEQ = false;




        /// <summary>
        /// These widget arrays are shared from MystRunComponent.Instance rather than found here.
        /// SetMagiciteInventory reads indices 0 to 99 of each.
        /// </summary>
        private Image[] inventoryMagiciteFrame;
        private Image[] inventoryMagiciteIcon;
        private Text[] inventoryMagiciteName;
        private Text[] inventoryMagiciteLevel;
        private Text[] inventoryMagiciteLVtex;
        private Image[] inventoryMagiciteSell;
        private Image[] inventoryMagiciteSellIcon;

        /// <summary>
        /// Start caches widgets in a fixed order and finishes by clearing the info panel, so that
        /// panel starts blank.
        /// </summary>
        private void Start()
        {
            CharacterLevel = childLocator.FindChild("CharacterLevel").GetComponent<Text>();
            CharacterHealthRN = childLocator.FindChild("CharacterHealthRN").GetComponent<Text>();
            CharacterHealthMAX = childLocator.FindChild("CharacterHealthMAX").GetComponent<Text>();
            CharacterHealthBar = childLocator.FindChild("CharacterHealthBar").GetComponent<Image>();
            CharacterMagicRN = childLocator.FindChild("CharacterMagicRN").GetComponent<Text>();
            CharacterMagicMAX = childLocator.FindChild("CharacterMagicMAX").GetComponent<Text>();
            CharacterMagicBar = childLocator.FindChild("CharacterMagicBar").GetComponent<Image>();


            MagiciteName = childLocator.FindChild("SelectedMagiciteName").GetComponent<Text>();
            MagiciteDescription = childLocator.FindChild("SelectedMagiciteDescription").GetComponent<Text>();
            MagiciteInfo = childLocator.FindChild("SelectedMagiciteInfo").GetComponent<Text>();
            MagiciteEXP = childLocator.FindChild("SelectedMagiciteEXP").GetComponent<Text>();
            MagiciteLevel = childLocator.FindChild("SelectedMagiciteLevel").GetComponent<Text>();
            MagiciteIcon = childLocator.FindChild("SelectedMagiciteIcon").GetComponent<Image>();

            inventoryMagiciteFrame = MystRunComponent.Instance.inventoryMagiciteFrame;
            inventoryMagiciteIcon = MystRunComponent.Instance.inventoryMagiciteIcon;
            inventoryMagiciteName = MystRunComponent.Instance.inventoryMagiciteName;
            inventoryMagiciteLevel = MystRunComponent.Instance.inventoryMagiciteLevel;
            inventoryMagiciteLVtex = MystRunComponent.Instance.inventoryMagiciteLVtex;
            inventoryMagiciteSell = MystRunComponent.Instance.inventoryMagiciteSell;
            inventoryMagiciteSellIcon = MystRunComponent.Instance.inventoryMagiciteSellIcon;
            // Child names 1 to 16 fill indices 0 to 15, so EquippedMagiciteIcon1 draws
            // equippedMagicites[0].
            EquippedMagicites = new Image[16]{
            childLocator.FindChild("EquippedMagiciteIcon1").GetComponent<Image>(),
            childLocator.FindChild("EquippedMagiciteIcon2").GetComponent<Image>(),
            childLocator.FindChild("EquippedMagiciteIcon3").GetComponent<Image>(),
            childLocator.FindChild("EquippedMagiciteIcon4").GetComponent<Image>(),
            childLocator.FindChild("EquippedMagiciteIcon5").GetComponent<Image>(),
            childLocator.FindChild("EquippedMagiciteIcon6").GetComponent<Image>(),
            childLocator.FindChild("EquippedMagiciteIcon7").GetComponent<Image>(),
            childLocator.FindChild("EquippedMagiciteIcon8").GetComponent<Image>(),
            childLocator.FindChild("EquippedMagiciteIcon9").GetComponent<Image>(),
            childLocator.FindChild("EquippedMagiciteIcon10").GetComponent<Image>(),
            childLocator.FindChild("EquippedMagiciteIcon11").GetComponent<Image>(),
            childLocator.FindChild("EquippedMagiciteIcon12").GetComponent<Image>(),
            childLocator.FindChild("EquippedMagiciteIcon13").GetComponent<Image>(),
            childLocator.FindChild("EquippedMagiciteIcon14").GetComponent<Image>(),
            childLocator.FindChild("EquippedMagiciteIcon15").GetComponent<Image>(),
            childLocator.FindChild("EquippedMagiciteIcon16").GetComponent<Image>()};

            magiciteCursor = MystRunComponent.Instance.magiciteCursor;
            // The cursor image stays transparent until CursorDown gives it the colour of the
            // magicite being dragged.
            magiciteCursorImage = magiciteCursor.GetComponentInChildren<Image>();
            magiciteCursorImage.color = Color.clear;

            ResetMagiciteDisplayInfo();
        }

        /// <summary>
        /// Runs on each physics tick, so the vitals and cursor update at the fixed-step rate rather
        /// than once per rendered frame.
        /// </summary>
        private void FixedUpdate()
        {
            updateCharacterHealth();
            SetCursorPos();
        }

        /////////////////////
        //SYNTHESIS CHAMBER//
        /////////////////////
        public void SynthesisBuy(int slotID)
        {
            // Recipes 0 to 6 map to the buyers below. Any other value posts a chat error and
            // spends nothing.
            switch (slotID)
            {
                case 0: SynthesisEquip(slotID); break;
                case 1: SynthesisDust(slotID); break;
                case 2: SynthesisItem(slotID); break;
                case 3: SynthesisSpell(slotID); break;
                case 4: SynthesisLimit(slotID); break;
                case 5: SynthesisFinisher(slotID); break;
                case 6: SynthesisSupport(slotID); break;
                default: Chat.AddMessage("Synthesis Error 1"); break;
            }
        }

        /// <summary>
        /// Picks one ID uniformly from the list. For a 4-entry list, Next(4) gives 0 to 3. An empty
        /// list makes Next(0) return 0, and the index throws. The same Random instance is reused
        /// when the caller already drew from it.
        /// </summary>
        private void MagiciteSelect(int[] magiciteList, System.Random random)
        {
            int selection = magiciteList[random.Next(magiciteList.Length)];
            passiveManager.Synthesize(selection);
        }

        private void SynthesisEquip(int slotID)
        {
            // The equipment recipe needs only that some equipment is held. The check is local, and
            // the message carries just the recipe number and the master's netId.
            Inventory inventory = characterBody.inventory;
            if (inventory.GetEquipmentIndex() != EquipmentIndex.None)
            {
                // synthesis holds the recipe index plus one, so recipes 0 to 6 are sent as 1 to 7.
                // For example, the dust recipe sends 2.
                new MystNetworkComponent
                {
                    networkMasterID = characterBody.master.netId,
                    synthesis = slotID + 1
                }.Send(R2API.Networking.NetworkDestination.Server);
                // The magicite is granted on this side right after the message is sent, without
                // waiting for a reply.
                GrantRandomMagicite();

            }
        }

        private void SynthesisDust(int slotID)
        {
            Inventory inventory = characterBody.inventory;
            // Needs at least 3 MagiciteDust, read from this body's inventory.
            if (inventory.GetItemCount(MagiciteDust.itemDef.itemIndex) >= 3)
            {
                new MystNetworkComponent
                {
                    networkMasterID = characterBody.master.netId,
                    synthesis = slotID + 1
                }.Send(R2API.Networking.NetworkDestination.Server);
                GrantRandomMagicite();
            }
        }

        private void SynthesisItem(int slotID)
        {
            // The cost of 2 white items is checked through the game's WhiteItem cost type, the one
            // RemoveIngredients pays, using this body's Interactor.
            if(CostTypeCatalog.GetCostTypeDef(CostTypeIndex.WhiteItem).IsAffordable(2, characterBody.GetComponent<Interactor>()))
            {
                new MystNetworkComponent
                {
                    networkMasterID = characterBody.master.netId,
                    synthesis = slotID + 1
                }.Send(R2API.Networking.NetworkDestination.Server);
                GrantRandomMagicite();
            }
        }

        private void SynthesisSpell(int slotID)
        {
            Inventory inventory = characterBody.inventory;
            // Costs at least 5 dust, like Limit and Finisher, but unlike the random recipes it
            // always draws from one category, here SpellMagicites.
            if (inventory.GetItemCount(MagiciteDust.itemDef.itemIndex) >= 5)
            {
                new MystNetworkComponent
                {
                    networkMasterID = characterBody.master.netId,
                    synthesis = slotID + 1
                }.Send(R2API.Networking.NetworkDestination.Server);
                // A new Random is created per purchase and seeded from the clock.
                System.Random random = new System.Random();
                MagiciteSelect(MagiciteDefs.SpellMagicites, random);
            }
        }

        private void SynthesisLimit(int slotID)
        {
            Inventory inventory = characterBody.inventory;
            if (inventory.GetItemCount(MagiciteDust.itemDef.itemIndex) >= 5)
            {
                new MystNetworkComponent
                {
                    networkMasterID = characterBody.master.netId,
                    synthesis = slotID + 1
                }.Send(R2API.Networking.NetworkDestination.Server);
                System.Random random = new System.Random();    
                MagiciteSelect(MagiciteDefs.LimitMagicites, random);
            }
        }

        private void SynthesisFinisher(int slotID)
        {
            Inventory inventory = characterBody.inventory;
            if (inventory.GetItemCount(MagiciteDust.itemDef.itemIndex) >= 5)
            {
                new MystNetworkComponent
                {
                    networkMasterID = characterBody.master.netId,
                    synthesis = slotID + 1
                }.Send(R2API.Networking.NetworkDestination.Server);
                System.Random random = new System.Random();
                MagiciteSelect(MagiciteDefs.FinisherMagicites, random);
            }
        }

        private void SynthesisSupport(int slotID)
        {
            Inventory inventory = characterBody.inventory;
            // The Support category has the highest dust threshold, 10.
            if (inventory.GetItemCount(MagiciteDust.itemDef.itemIndex) >= 10)
            {
                new MystNetworkComponent
                {
                    networkMasterID = characterBody.master.netId,
                    synthesis = slotID + 1
                }.Send(R2API.Networking.NetworkDestination.Server);
                System.Random random = new System.Random();
                MagiciteSelect(MagiciteDefs.SupportMagicites, random);
            }
        }

        private void GrantRandomMagicite()
        {
            System.Random random = new System.Random();
            // Next(9) returns 0 to 8, which gives Spell 4/9, Limit 2/9, Finisher 2/9 and Support
            // 1/9 odds. The same generator then picks the ID inside the category.
            switch (random.Next(9))
            {
                case 0: MagiciteSelect(MagiciteDefs.SpellMagicites, random); break;
                case 1: MagiciteSelect(MagiciteDefs.SpellMagicites, random); break;
                case 2: MagiciteSelect(MagiciteDefs.SpellMagicites, random); break;
                case 3: MagiciteSelect(MagiciteDefs.SpellMagicites, random); break;
                case 4: MagiciteSelect(MagiciteDefs.LimitMagicites, random); break;
                case 5: MagiciteSelect(MagiciteDefs.LimitMagicites, random); break;
                case 6: MagiciteSelect(MagiciteDefs.FinisherMagicites, random); break;
                case 7: MagiciteSelect(MagiciteDefs.FinisherMagicites, random); break;
                case 8: MagiciteSelect(MagiciteDefs.SupportMagicites, random); break;
                default: Debug.LogError("[SynthesisFailedOnSelectingMagiciteCategory]"); break;
            }
        }

        public void DesynthesisSell(int slotID)
        {
            // Slots whose magicite type is None are ignored, so selling an empty slot does
            // nothing.
            if (passiveManager.inventoryMagicites[slotID].magicite.type != Magicite.MagiciteType.None)
            {
                float maxN = passiveManager.inventoryMagicites[slotID].levelMAX;
                float rn = passiveManager.inventoryMagicites[slotID].levelRN;
                // The refund is floor(levelRN / levelMAX * 5). Level 3 of max 5 gives 3, max level
                // gives 5, and level 1 of max 10 gives floor(0.5) = 0, so that sale is skipped.
                int value = Mathf.FloorToInt(rn * (1f / maxN) * 5);
                if (value > 0)
                {
                    // The slot is emptied and its unread frame cleared locally before the refund
                    // is sent to the server as desynthesis.
                    passiveManager.inventoryMagicites[slotID] = new ObtainedMagicite();
                    inventoryMagiciteFrame[slotID].color = Color.clear;
                    SetMagiciteColours();
                    new MystNetworkComponent
                    {
                        networkMasterID = characterBody.master.netId,
                        desynthesis = value
                    }.Send(R2API.Networking.NetworkDestination.Server);
                }
            }
        }

        /// <summary>
        /// Unlike the per-tick refresh, this also sets the level and shows magic values unrounded.
        /// The bar fill is capped at 1.
        /// </summary>
        public void updateCharacterValues()
        {
            CharacterLevel.text = characterBody.level.ToString();
            CharacterMagicRN.text = passiveManager.magicRN.ToString();
            CharacterMagicMAX.text = passiveManager.magicMAX.ToString();
            CharacterMagicBar.fillAmount = Mathf.Min(passiveManager.magicRN / passiveManager.magicMAX, 1);
        }

        private void updateCharacterHealth()
        {
            // Uses Unity's overloaded bool test, so a destroyed body also skips the refresh.
            // passiveManager is not tested here.
            if (!characterBody)
            {
                return;
            }
            else
            {
                HealthComponent healthComponent = characterBody.healthComponent;
                float healthRN = healthComponent.health;
                float healthMAX = healthComponent.fullHealth;
                // Values are floored for display, so 87.6 shows as 87. Both bar fills are capped
                // at 1 with Mathf.Min.
                CharacterHealthRN.text = Mathf.Floor(healthRN).ToString();
                CharacterHealthMAX.text = Mathf.Floor(healthMAX).ToString();
                CharacterHealthBar.fillAmount = Mathf.Min(healthRN / healthMAX, 1);

                float magicRN = passiveManager.magicRN;
                float magicMAX = passiveManager.magicMAX;
                CharacterMagicRN.text = Mathf.Floor(magicRN).ToString();
                CharacterMagicMAX.text = Mathf.Floor(magicMAX).ToString();
                CharacterMagicBar.fillAmount = Mathf.Min(magicRN / magicMAX, 1);
            }

        }

        /// <summary>
        /// A magicite's colour doubles as its icon; a clear colour draws an empty slot. The
        /// inventory grid is always repainted after the equipped icons.
        /// </summary>
        public void SetMagiciteColours()
        {
            for (int i = 0; i < 16; i++)
            {
                EquippedMagicites[i].color = passiveManager.equippedMagicites[i].magicite.color;
            }
            SetMagiciteInventory();
        }

        private void SetMagiciteInventory()
        {
            // Each of the 100 inventory slots uses Color.clear as its empty marker: the name and
            // level are blanked, the LV label hidden, and the sell button scaled to zero.
            for (int i = 0; i < 100; i++)
            {
                Color c = passiveManager.inventoryMagicites[i].magicite.color;
                inventoryMagiciteIcon[i].color = c;
                inventoryMagiciteName[i].text = (c != Color.clear) ? Language.GetString(passiveManager.inventoryMagicites[i].magicite.name) : "";
                inventoryMagiciteName[i].color = (c != Color.clear) ? c : Color.clear;
                inventoryMagiciteLevel[i].text = (c != Color.clear) ? passiveManager.inventoryMagicites[i].levelRN.ToString() : "";
                inventoryMagiciteLVtex[i].color = (c != Color.clear) ? Color.white : Color.clear;
                // Scaling to zero hides the sell button while leaving its object active.
                inventoryMagiciteSell[i].transform.localScale = (c != Color.clear) ? Vector2.one : Vector2.zero;
                inventoryMagiciteSellIcon[i].color = (c != Color.clear) ? Color.white : Color.clear;
            }

        }

        public void SetMagiciteUnread(int no)
        {
            // A yellow frame marks a new slot. SetAllMagiciteRead and DesynthesisSell clear it
            // back to transparent.
            inventoryMagiciteFrame[no].color = Color.yellow;
        }

        public void SetAllMagiciteRead()
        {
            foreach (Image image in inventoryMagiciteFrame) 
            {
                image.color = Color.clear;
            }
        }

        /////////////////////
        //EQUIP MAGICITE  ///
        /////////////////////

        public void CursorHover(int SlotID, bool Equipped)
        {
            // Records the slot under the pointer for CursorUp to use as the drop target.
            TargetSlotID = SlotID;
            TargetSlotEQ = Equipped;
        }

        /// <summary>
        /// Quick-equip: moves the clicked magicite into the first slot of the other array that
        /// holds MagiciteDefs.magicites[0], with no drag.
        /// </summary>
        public void CursorShiftDown(int SlotID, bool Equipped)
        {
            if (Equipped)
            {
                // Adding 900 ends the loop while TargetSlotID keeps the matched index. For
                // example, if slot 3 is the first match, i becomes 903 and the target is 3. With
                // no match, the target ends at the last inventory index.
                for (int i = 0; i < passiveManager.inventoryMagicites.Length; i++)
                {
                    TargetSlotID = i;
                    if(passiveManager.inventoryMagicites[i].magicite == MagiciteDefs.magicites[0])
                    {
                        i += 900;
                    }
                }
                ObtainedMagicite swapHolder = passiveManager.inventoryMagicites[TargetSlotID];
                passiveManager.inventoryMagicites[TargetSlotID] = passiveManager.equippedMagicites[SlotID];
                passiveManager.equippedMagicites[SlotID] = swapHolder;
                passiveManager.EquipMagicite();
            }
            else
            {
                // Active equipped slots are 8 by default, 10 with TreasureCache, 12 with
                // TreasureCacheVoid, and 16 with the Ancient Scepter when that mod is installed.
                int activeSlots = MystPlugin.scepterInstalled ? GetMaxSlotsScepter() : GetMaxSlots();
                for (int i = 0; i < activeSlots; i++)
                {
                    TargetSlotID = i;
                    // Same early-exit search over equipped slots. If all 8 default slots are
                    // filled, TargetSlotID ends at 7 and that slot is swapped out.
                    if (passiveManager.equippedMagicites[i].magicite == MagiciteDefs.magicites[0])
                    {
                        i += 100;
                    }
                }
                ObtainedMagicite swapHolder = passiveManager.equippedMagicites[TargetSlotID];
                passiveManager.equippedMagicites[TargetSlotID] = passiveManager.inventoryMagicites[SlotID];
                passiveManager.inventoryMagicites[SlotID] = swapHolder;
                passiveManager.EquipMagicite();
            }
            // After repainting, the info panel shows SlotID in its original array, which now holds
            // whatever came back in the swap. Both IDs are reset, so a following CursorUp does not
            // swap.
            SetMagiciteColours();
            EquippedSlotDisplayUpdate(SlotID, Equipped);
            TargetSlotID = -1;
            SelectSlotID = -1;
            TargetSlotEQ = Equipped;
            SelectSlotEQ = !Equipped;
            RoR2.Util.PlaySound("Play_UI_menuBack", RoR2Application.instance.gameObject);


        }

        /// <summary>
        /// Only called when MystPlugin.scepterInstalled is true, so the AncientScepter types are
        /// reached only then. Without a scepter it falls back to the normal count.
        /// </summary>
        private int GetMaxSlotsScepter()
        {
            if (characterBody.inventory.GetItemCount(AncientScepter.ItemBase<AncientScepter.AncientScepterItem>.instance.ItemDef) > 0)
            {
                return 16;
            }
            return GetMaxSlots();
        }

        private int GetMaxSlots()
        {
            // TreasureCacheVoid is checked first, so holding both caches gives 12.
            if (characterBody.inventory.GetItemCount(DLC1Content.Items.TreasureCacheVoid) > 0)
            {
                return 12;
            }
            else if (characterBody.inventory.GetItemCount(RoR2Content.Items.TreasureCache) > 0)
            {
                return 10;
            }
            return 8;
        }

        public void CursorDown(int SlotID, bool Equipped)
        {
            // Holding the QuickEquip key sends a click straight to the quick-equip path instead of
            // starting a drag.
            if (Config.QuickEquip.Value.IsPressed())
            {
                CursorShiftDown(SlotID, Equipped);
            }
            else
            {
                SelectSlotID = SlotID;
                SelectSlotEQ = Equipped;
                if (Equipped)
                {
                    // Starting a drag gives the cursor the magicite's colour and blanks the source
                    // slot so the item looks picked up. Equipped slots only lose their icon;
                    // inventory slots also lose their name and level text.
                    magiciteCursorImage.color = passiveManager.equippedMagicites[SlotID].magicite.color;
                    EquippedMagicites[SlotID].color = Color.clear;
                }
                else
                {
                    magiciteCursorImage.color = passiveManager.inventoryMagicites[SlotID].magicite.color;
                    inventoryMagiciteIcon[SlotID].color = Color.clear;
                    inventoryMagiciteName[SlotID].text = "";
                    inventoryMagiciteLevel[SlotID].text = "";
                }
            }
        }

        public void CursorUp()
        {
            if (TargetSlotID != -1 && SelectSlotID != -1)
            {
                // The target entry is saved first so the source can overwrite it. This works for
                // any pair: equipped to equipped, inventory to inventory, or across. Dropping onto
                // the same slot writes the entry back unchanged.
                ObtainedMagicite swapHolder = (TargetSlotEQ) ? passiveManager.equippedMagicites[TargetSlotID] : passiveManager.inventoryMagicites[TargetSlotID];
                if (TargetSlotEQ)
                {
                    passiveManager.equippedMagicites[TargetSlotID] = (SelectSlotEQ) ? passiveManager.equippedMagicites[SelectSlotID] : passiveManager.inventoryMagicites[SelectSlotID];
                }
                else
                {
                    passiveManager.inventoryMagicites[TargetSlotID] = (SelectSlotEQ) ? passiveManager.equippedMagicites[SelectSlotID] : passiveManager.inventoryMagicites[SelectSlotID];
                }
                if (SelectSlotEQ)
                {
                    passiveManager.equippedMagicites[SelectSlotID] = swapHolder;
                }
                else
                {
                    passiveManager.inventoryMagicites[SelectSlotID] = swapHolder;
                }
                passiveManager.EquipMagicite();
                // The info panel then shows the target slot, which now holds the dragged magicite.
                EquippedSlotDisplayUpdate(TargetSlotID, TargetSlotEQ);
                RoR2.Util.PlaySound("Play_UI_menuBack", RoR2Application.instance.gameObject);
            }
            // The repaint runs even when no swap happened, which restores the source slot that
            // CursorDown blanked.
            SetMagiciteColours();
            magiciteCursorImage.color = Color.clear;
        }

        private void SetCursorPos()
        {
            Vector2 cursorPos = default(Vector2);
            // Reads the pointer position from the game's combined event system each tick and
            // places the drag cursor there.
            MPEventSystemManager.combinedEventSystem.GetCursorPosition(out cursorPos);
            magiciteCursor.anchoredPosition = cursorPos;
        }

        public void EquippedSlotDisplayUpdate(int slotNo, bool slotEQ)
        {
            // slotEQ picks which array slotNo indexes, matching the EQ flags kept by the cursor
            // methods.
            if (slotEQ)
            {
                SetMagiciteDisplayInfo(passiveManager.equippedMagicites[slotNo]);
            }
            else
            {
                SetMagiciteDisplayInfo(passiveManager.inventoryMagicites[slotNo]);
            }
        }
        
        private void SetMagiciteDisplayInfo(ObtainedMagicite m)
        {
            Magicite selection = m.magicite;
            // A magicite with an empty name leaves the panel unchanged and does not open it.
            if(selection.name == "")
            {
                return;
            }
            MagiciteName.text = Language.GetString(selection.name);
            MagiciteDescription.text = Language.GetString(selection.description);
            MagiciteInfo.text = Language.GetString(selection.info);
            // Experience to the next level is floored for display, so 12.7 shows as 12.
            MagiciteEXP.text = Mathf.Floor(m.EXPtoNextLevel).ToString();
            MagiciteLevel.text = m.levelRN.ToString();
            MagiciteIcon.color = selection.color;
            // Unity null check, so the panel opens only while passiveManager exists.
            if (passiveManager)
            {
                passiveManager.OpenMagiciteInfoPanel();
            }

        }

        public void ResetMagiciteDisplayInfo()
        {
            // Closes the panel first, then blanks every field and makes the icon transparent.
            if (passiveManager)
            {
                passiveManager.CloseMagiciteInfoPanel();
            }
            MagiciteName.text = "";
            MagiciteDescription.text = "";
            MagiciteInfo.text = "";
            MagiciteEXP.text = "";
            MagiciteLevel.text = "";
            MagiciteIcon.color = Color.clear;

        }
    }

    
}
