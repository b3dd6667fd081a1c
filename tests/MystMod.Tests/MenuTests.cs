/*
 * Drives the shared host session through Myst's magicite loadouts, HUD, menu keys, synthesis,
 * selling, sorting and settings. Assertions read the passive manager's arrays and the UI that the
 * run component's menu child locator finds. Input is sent to the session as text commands, and
 * many checks depend on the ticks run between those commands. xUnit builds a new instance for
 * every test, so the constructor and Dispose bracket each test. The constructor snapshots both
 * magicite arrays, and Dispose writes them back along with dust, items, equipment, settings,
 * position, health, magic and limit.
 */
using System;
using System.Linq;
using MystHost;
using MystMod.SkillStates;
using MystMod.SkillStates.Myst;
using RoR2;
using RoR2.Skills;
using RoR2.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Image = UnityEngine.UI.Image;
using ModConfig = MystMod.Modules.Config;

namespace MystMod.Tests
{
    /// <summary>Jobs 13, 14, 18, 27-34 and the HUD part of 4: loadouts, equipping, the HUD, the magicite menu and inventory.</summary>
    [Collection("host")]
    public class MenuTests : IDisposable
    {
        private readonly HostFixture host;
        /// <summary>
        /// ToArray makes new arrays, so slot assignments a test makes in the manager's arrays do
        /// not reach these snapshots.
        /// </summary>
        private readonly ObtainedMagicite[] equipped, inventory;

        public MenuTests(HostFixture host)
        {
            this.host = host;
            // Waits up to 60 ticks for the run component to point at the session's current passive
            // manager, which a respawn in another test replaces. If it never does, the loop just
            // ends and the snapshots are taken anyway.
            for (int i = 0; i < 60 && Run.passiveManager != Manager; i++) S.Tick(1);
            equipped = Manager.equippedMagicites.ToArray();
            inventory = Manager.inventoryMagicites.ToArray();
        }

        private HostSession S => host.session;
        private MystPassiveManager Manager => S.passiveManager;
        private MystRunComponent Run => MystRunComponent.Instance;
        private ChildLocator Menu => Run.menuChildLocator;
        private EntityStateMachine Body => S.body.GetComponent<EntityStateMachine>();
        private int Dust => S.master.inventory.GetItemCount(MagiciteDust.itemDef);
        private string Text(string name) => Menu.FindChild(name).GetComponent<UnityEngine.UI.Text>().text;
        private Image EquippedIcon(int n) => Menu.FindChild("EquippedMagiciteIcon" + n).GetComponent<Image>();

        /// <summary>
        /// Definition 0 is the empty magicite; cleared or unused slots are compared against it.
        /// </summary>
        private static Magicite Empty => MagiciteDefs.magicites[0];
        /// <summary>
        /// Single throws when no definition, or more than one, has the built name, so a misspelt
        /// name fails the test at once.
        /// </summary>
        private static Magicite Def(string name) => MagiciteDefs.magicites.Single(m => m.name == "VALRODOR_MYST_MAGICITE_" + name + "_NAME");

        /// <summary>
        /// Tests put these straight into the manager's arrays, so each is set up before it is
        /// placed.
        /// </summary>
        private static ObtainedMagicite Obtained(Magicite magicite)
        {
            var m = new ObtainedMagicite { magicite = magicite };
            m.SetUpMagicite();
            return m;
        }

        /// <summary>Closes the menu and puts back loadout, inventory, items, settings and Myst as the fixture left her.</summary>
        public void Dispose()
        {
            // Releases the shift and sprint keys a test may still hold and stops movement before
            // forcing the main state, so an open menu or emote does not outlive the test.
            foreach (string key in new[] { "LeftShift", "sprint" }) S.Command("release " + key);
            S.Command("move 0 0");
            if (!Body.IsInMainState()) Body.SetNextStateToMain();
            S.Tick(1);
            // Copies into the manager's existing arrays rather than replacing them, using the
            // snapshot lengths (16 equipped, 100 inventory in these tests).
            Array.Copy(equipped, Manager.equippedMagicites, equipped.Length);
            Array.Copy(inventory, Manager.inventoryMagicites, inventory.Length);
            // Rebuilds the spell list from the restored slots, then refreshes the menu's colours
            // and clears its unread marks to match.
            Manager.EquipMagicite();
            Run.menuManager.SetMagiciteColours();
            Run.menuManager.SetAllMagiciteRead();
            // Giving the negative of the current count removes all of it; syringes are cleared the
            // same way.
            S.Command("give ValroDorMagiciteDust " + -Dust);
            S.Command("give Syringe " + -S.master.inventory.GetItemCount(RoR2Content.Items.Syringe));
            S.master.inventory.SetEquipmentIndex(EquipmentIndex.None);
            var settings = new BepInEx.Configuration.ConfigEntryBase[] { ModConfig.SpellMagicite, ModConfig.UIscale, ModConfig.MagicBarColour, ModConfig.LimitBarColour, ModConfig.LegacyMysticLO };
            // Only entries that differ from their default are written back.
            foreach (var entry in settings.Where(e => !Equals(e.BoxedValue, e.DefaultValue))) entry.BoxedValue = entry.DefaultValue;
            S.body.transform.position = Vector3.zero;
            S.body.characterMotor.velocity = Vector3.zero;
            // Health, magic and limit return to full, full and empty, then 200 ticks let the
            // session settle before the next test.
            S.body.healthComponent.Heal(S.body.healthComponent.fullHealth, default);
            Manager.GrantMagic(Manager.magicMAX, false);
            Manager.GrantLimit(0f);
            S.Tick(200);
        }

        [Fact]
        public void ClassLoadoutsComeFromThePassiveAndSurviveARespawn()
        {
            // The first GenericSkill on the body prefab holds the class family; its default
            // variant picks the loadout a newly spawned Myst master gets.
            SkillFamily classes = BodyCatalog.FindBodyPrefab("ValrodorMystBody").GetComponents<GenericSkill>()[0].skillFamily;
            uint chosen = classes.defaultVariantIndex;
            // Expected definition indices for the first eight equipped slots on each pass. Passes
            // 0 to 3 use class variants 0 to 3, and pass 3 is all zeros, meaning all empty. Pass 4
            // is variant 0 again (4 % 4) with the legacy mystic setting on, which orders the first
            // four as 1,2,3,4 rather than 1,3,4,2 and swaps 26 and 27.
            int[][] loadouts =
            {
                new[] { 1, 3, 4, 2, 26, 27, 28, 35 }, new[] { 37, 38, 36, 7, 6, 25, 41, 35 },
                new[] { 14, 21, 42, 8, 10, 20, 43, 32 }, new int[8], new[] { 1, 2, 3, 4, 27, 26, 28, 35 },
            };
            for (int i = 0; i < loadouts.Length; i++)
            {
                classes.defaultVariantIndex = (uint)(i % 4);
                ModConfig.LegacyMysticLO.Value = i == 4;
                // One tick after spawning lets the ally's master component build its loadout.
                CharacterMaster ally = S.Spawn("ally", 3, "MystMonsterMaster").master;
                S.Tick(1);
                MystMasterComponent loadout = ally.GetComponent<MystMasterComponent>();
                // The 16 equipped slots must be the eight listed definitions followed by eight
                // empties, and the inventory must hold 100 empty slots.
                Assert.Equal(loadouts[i].Select(n => MagiciteDefs.magicites[n]).Concat(Enumerable.Repeat(Empty, 8)), loadout.equippedMagicites.Select(m => m.magicite));
                Assert.Equal(100, loadout.inventoryMagicites.Count(m => m.magicite == Empty));
                // Destroy takes effect at the end of the frame, so the tick below lets both
                // objects go before the next spawn. The master is also dropped from the session's
                // spawned list.
                foreach (GameObject dead in new[] { ally.GetBody().gameObject, ally.gameObject }) UnityEngine.Object.Destroy(dead);
                S.spawned.Remove(ally);
                S.Tick(1);
            }
            // Restores the prefab's default class, which the loop changed, so later spawns are
            // unaffected.
            classes.defaultVariantIndex = chosen;

            // Moves the first equipped magicite, Fireball by the assertion below, into inventory
            // slot 0 and puts Ultima in its place. After the respawn, a new manager object must
            // carry both changes.
            Manager.inventoryMagicites[0] = Manager.equippedMagicites[0];
            Manager.equippedMagicites[0] = Obtained(Def("ULTIMA"));
            MystPassiveManager before = Manager;
            S.master.Respawn(Vector3.zero, Quaternion.identity);
            S.Tick(40);
            Assert.NotSame(before, Manager);
            Assert.Same(Run.passiveManager, Manager);
            Assert.Equal(Def("ULTIMA"), Manager.equippedMagicites[0].magicite);
            Assert.Equal(Def("FIREBALL"), Manager.inventoryMagicites[0].magicite);
        }

        [Fact]
        public void SupportsRaiseTheirNeighbourAndDuplicatesOrANinthSpellAreIgnored()
        {
            string[] names = { "MULTI", "FIREBALL", "FIREBALL", "CONEOFFROST", "CALLLIGHTNING", "MAGNET", "REFLECT", "FORTIFY", "HASTE", "MENDWOUNDS", "ACIDSPLASH" };
            // Fills all 16 equipped slots: the 11 names first, then empties.
            for (int i = 0; i < 16; i++) Manager.equippedMagicites[i] = Obtained(i < names.Length ? Def(names[i]) : Empty);
            Manager.EquipMagicite();
            // The expected spell list is names 2 to 9. It holds eight entries with a single
            // Fireball, so the duplicate adds nothing. Multi is absent, and Acid Splash, which
            // would be ninth, is dropped.
            Assert.Equal(names.Skip(2).Take(8).Select(n => Def(n).name), Manager.spellList.Select(s => s.name));
            // Multi sits just before the first Fireball, so only that spell gets MagMulti 1 and
            // Cone of Frost, the next one, stays at 0.
            Assert.Equal(1, Manager.spellList[0].Skillstate.MagMulti);
            Assert.Equal(0, Manager.spellList[1].Skillstate.MagMulti);
        }

        [Fact]
        public void HudShowsIconsBarsKeysEquipmentAndCooldowns()
        {
            // Default-setting scales: the game's own UI is shrunk to nothing and the resource
            // gauges sit at 1.3.
            Assert.Equal(new Vector3(1f, 1f, 0f), Run.HUDrectTransform.localScale);
            Assert.Equal(Vector3.zero, Run.defaultUI.localScale);
            Assert.Equal(new Vector3(1.3f, 1.3f, 1f), Run.HUDresourceGauges.localScale);
            SkillLocator skills = S.body.skillLocator;
            Assert.Equal(new[] { skills.primary.icon, skills.secondary.icon, skills.utility.icon, skills.special.icon }, Run.abilityIcons.Take(4).Select(i => i.sprite));
            Assert.Equal(new[] { "M1", "M2", "Shift", "R", "1", "2", "3", "4", "Tab", "Ctrl", "4", "Q" }, Run.keybinds.Select(t => t.text));
            Manager.GrantMagic(30f, false);
            Assert.Equal(0.3f, Run.magicBar.fillAmount, 3);
            Manager.GrantLimit(150f);
            // The expected fills treat each of the three limit bars as 100: 150 gives 1, 0.5 and
            // 0, with the full bar in the full colour and the partly filled one in the charge
            // colour.
            Assert.Equal(new[] { 1f, 0.5f, 0f }, Run.limitBars.Select(b => b.fillAmount));
            Assert.Equal(new[] { ModConfig.LimitBarColour.Value, ModConfig.LimitChargeColour.Value }, Run.limitBars.Take(2).Select(b => b.color));

            S.Command("give CommandMissile");
            Manager.SecondaryActivate(2f);
            S.Tick(1);
            Assert.Same(EquipmentCatalog.GetEquipmentDef(S.master.inventory.GetEquipmentIndex()).pickupIconSprite, Run.equipmentImage.sprite);
            Assert.Equal("1", Run.equipmentStock.text);
            Assert.Equal("2", Run.secondaryCooldown.text);
            // Ninety ticks after use, the stock is blank and the cooldown reads 44. Another 60 ×
            // 44 ticks let that count run out, so the stock returns to 1 and the cooldown blanks.
            S.Command("use");
            S.Tick(90);
            Assert.Equal((" ", "44"), (Run.equipmentStock.text, Run.equipmentCooldown.text));
            S.Tick(60 * 44);
            Assert.Equal(("1", " "), (Run.equipmentStock.text, Run.equipmentCooldown.text));
            // Removing the equipment must clear its icon and stock within 130 ticks; by then the
            // secondary cooldown text is blank too.
            S.master.inventory.SetEquipmentIndex(EquipmentIndex.None);
            S.Tick(130);
            Assert.Null(Run.equipmentImage.sprite);
            Assert.Equal(" ", Run.equipmentStock.text);
            Assert.Equal(" ", Run.secondaryCooldown.text);
            // The same equipment picked up again shows its icon again.
            S.Command("give CommandMissile");
            S.Tick(1);
            Assert.Same(EquipmentCatalog.GetEquipmentDef(S.master.inventory.GetEquipmentIndex()).pickupIconSprite, Run.equipmentImage.sprite);
        }

        [Fact]
        public void MenuAndEmoteKeysWorkOnlyStandingStill()
        {
            // Standing still, Alpha3 starts the taunt, which is back in the main state after 90
            // ticks. Once moving, neither the menu key nor the emote key leaves the main state.
            S.Command("press Alpha3");
            Assert.IsType<SkillStates.Emotes.MystTaunt>(Body.state);
            S.Tick(90);
            Assert.IsType<MystMain>(Body.state);
            S.Command("move 1 0");
            S.Tick(5);
            S.Command("press Alpha4");
            S.Command("press Alpha3");
            Assert.IsType<MystMain>(Body.state);
        }

        [Theory]
        [InlineData("press Alpha4")]
        [InlineData("hold sprint")]
        [InlineData("press Escape")]
        public void MagiciteMenuOpensByItsKeyAndClosesByItsKeySprintOrEscape(string close)
        {
            // The cursor count is compared with its value before opening: opening must add exactly
            // one, and each way of closing must remove it again.
            int cursors = MPEventSystemManager.combinedEventSystem.cursorOpenerCount;
            S.Command("press Alpha4");
            Assert.IsType<MagiciteMenu>(Body.state);
            Assert.True(Run.menuAnimator.GetBool("MenuOpen"));
            Assert.Equal(cursors + 1, MPEventSystemManager.combinedEventSystem.cursorOpenerCount);
            S.Command(close);
            S.Tick(1);
            Assert.IsType<MystMain>(Body.state);
            Assert.False(Run.menuAnimator.GetBool("MenuOpen"));
            Assert.Equal(cursors, MPEventSystemManager.combinedEventSystem.cursorOpenerCount);
            // Only Escape also pauses the game; the pause is lifted by hand so later tests run.
            Assert.Equal(close.EndsWith("Escape"), RoR2.Console.instance.paused);
            RoR2.Console.instance.paused = false;
        }

        [Fact]
        public void MenuShowsCharacterMagicitesHoverInfoAndUnreadMarks()
        {
            // 10.5 damage leaves a fractional health, so the shown health is checked against the
            // floored value.
            S.body.healthComponent.TakeDamage(new DamageInfo { damage = 10.5f, position = S.body.transform.position });
            S.Command("press Alpha4");
            HealthComponent health = S.body.healthComponent;
            // Expected menu values for the fixture's Myst: level 1, 160 max health, and magic 100
            // of 100.
            Assert.Equal(new[] { "1", Mathf.Floor(health.health).ToString(), "160", "100", "100" }, new[] { "CharacterLevel", "CharacterHealthRN", "CharacterHealthMAX", "CharacterMagicRN", "CharacterMagicMAX" }.Select(Text));
            // Icons are numbered from 1 while the array starts at 0, so icon i shows slot i − 1's
            // colour.
            Assert.Equal(Manager.equippedMagicites.Select(m => m.magicite.color), Enumerable.Range(1, 16).Select(i => EquippedIcon(i).color));
            Assert.All(Run.inventoryMagiciteName, t => Assert.Equal("", t.text));

            S.Command("hover EquippedMagiciteSlot1");
            ObtainedMagicite first = Manager.equippedMagicites[0];
            Assert.Equal(new[] { Language.GetString(first.magicite.name), Language.GetString(first.magicite.description), Language.GetString(first.magicite.info), Mathf.Floor(first.EXPtoNextLevel).ToString(), first.levelRN.ToString() },
                new[] { "SelectedMagiciteName", "SelectedMagiciteDescription", "SelectedMagiciteInfo", "SelectedMagiciteEXP", "SelectedMagiciteLevel" }.Select(Text));
            Assert.True(Run.menuAnimator.GetBool("InfoOpen"));
            // Leaving the slot clears the info name again.
            StandInPointer.Exit(GameObject.Find("EquippedMagiciteSlot1"));
            Assert.Equal("", Text("SelectedMagiciteName"));

            // This call is expected to give Reflect in inventory slot 0, marked unread by a yellow
            // frame, while slot 1 keeps a clear frame.
            Manager.Synthesize(5);
            Assert.Equal(Color.yellow, Run.inventoryMagiciteFrame[0].color);
            Assert.Equal(Language.GetString(Def("REFLECT").name), Run.inventoryMagiciteName[0].text);
            Assert.Equal(Color.clear, Run.inventoryMagiciteFrame[1].color);
        }

        [Fact]
        public void SlotsSwapByDragQuickEquipToFreeSlotsAndADropOutsideRestores()
        {
            S.Command("press Alpha4");
            Manager.Synthesize(5);
            Magicite second = Manager.equippedMagicites[1].magicite;
            // Dragging equipped slot 2 onto inventory slot 0 swaps the two, and the spell list
            // picks up Reflect at once.
            S.Command("drag EquippedMagiciteSlot2 MagiciteSlot0");
            Assert.Equal(Def("REFLECT"), Manager.equippedMagicites[1].magicite);
            Assert.Equal(second, Manager.inventoryMagicites[0].magicite);
            Assert.Contains(Manager.spellList, s => s.name == Def("REFLECT").name);

            Magicite third = Manager.equippedMagicites[2].magicite;
            // CharacterInfo is not a slot, so the drop restores slot 3 and its icon colour and
            // hides the drag cursor.
            S.Command("drag EquippedMagiciteSlot3 CharacterInfo");
            Assert.Equal(third, Manager.equippedMagicites[2].magicite);
            Assert.Equal(third.color, EquippedIcon(3).color);
            Assert.Equal(Color.clear, Run.magiciteCursor.GetComponentInChildren<Image>().color);

            Magicite first = Manager.equippedMagicites[0].magicite;
            // With shift held, a click moves a magicite to the first free slot on the other side.
            // Equipped slot 1 goes to inventory slot 1, because 0 is taken by the earlier swap.
            // Inventory slot 0 then fills the now empty equipped slot 0.
            S.Command("hold LeftShift");
            S.Command("click EquippedMagiciteSlot1");
            Assert.Equal(Empty, Manager.equippedMagicites[0].magicite);
            Assert.Equal(first, Manager.inventoryMagicites[1].magicite);
            S.Command("click MagiciteSlot0");
            Assert.Equal(second, Manager.equippedMagicites[0].magicite);
            Assert.Equal(Empty, Manager.inventoryMagicites[0].magicite);
        }

        [Fact]
        public void SynthesisRecipesTakeTheirIngredientsAndGiveTheirCategoryOrAreRefused()
        {
            S.Command("press Alpha4");
            S.Command("give ValroDorMagiciteDust 28");
            S.Command("give Syringe 2");
            S.Command("give CommandMissile");
            // Button, expected dust cost and required category, where null allows any non-empty
            // one. Results land in inventory slots 0 to 6 in click order. The 28 dust given is
            // exactly 3 + 5 + 5 + 5 + 10, and the missile and both syringes are used up along the
            // way.
            var recipes = new (string button, int dust, Magicite.MagiciteType? type)[]
            {
                ("SynthesisEquip", 0, null), ("SynthesisDust", 3, null), ("SynthesisItem", 0, null), ("SynthesisSpell", 5, Magicite.MagiciteType.Spell),
                ("SynthesisLimit", 5, Magicite.MagiciteType.Limit), ("SynthesisFinisher", 5, Magicite.MagiciteType.Finisher), ("SynthesisSupport", 10, Magicite.MagiciteType.Support),
            };
            for (int i = 0; i < recipes.Length; i++)
            {
                int dust = Dust;
                S.Command("click " + recipes[i].button);
                Assert.Equal(dust - recipes[i].dust, Dust);
                Assert.NotEqual(Magicite.MagiciteType.None, Manager.inventoryMagicites[i].magicite.type);
                if (recipes[i].type != null) Assert.Equal(recipes[i].type, Manager.inventoryMagicites[i].magicite.type);
            }
            Assert.Equal(EquipmentIndex.None, S.master.inventory.GetEquipmentIndex());
            Assert.Equal(0, S.master.inventory.GetItemCount(RoR2Content.Items.Syringe));

            S.Command("give ValroDorMagiciteDust 4");
            // With 4 dust and no items or equipment, all four are refused, since 4 is below the 5
            // and 10 costs. Dust stays at 4 and slot 7 stays empty.
            foreach (string refused in new[] { "SynthesisItem", "SynthesisEquip", "SynthesisSpell", "SynthesisSupport" }) S.Command("click " + refused);
            Assert.Equal(4, Dust);
            Assert.Equal(Empty, Manager.inventoryMagicites[recipes.Length].magicite);
        }

        [Fact]
        public void DesynthesisSellsForDustAndRefusesAnEmptySlot()
        {
            S.Command("press Alpha4");
            // Selling the magicite synthesized into slot 0 empties the slot for 1 dust; selling
            // the now empty slot adds nothing.
            Manager.Synthesize(1);
            S.Command("click MagiciteSell0");
            Assert.Equal(Empty, Manager.inventoryMagicites[0].magicite);
            Assert.Equal(1, Dust);
            S.Command("click MagiciteSell0");
            Assert.Equal(1, Dust);
        }

        [Fact]
        public void SortOrdersSpellFinisherSupportLimitEmptiesLastWithThreeSecondCooldown()
        {
            S.Command("press Alpha4");
            (int slot, string name)[] scattered = { (5, "BLASTINGZONE"), (9, "MULTI"), (20, "FATEDCIRCLE"), (50, "FIREBALL") };
            foreach (var (slot, name) in scattered) Manager.inventoryMagicites[slot] = Obtained(Def(name));
            S.Command("click SortButton");
            Assert.Equal(new[] { "FIREBALL", "FATEDCIRCLE", "MULTI", "BLASTINGZONE" }.Select(Def).Concat(Enumerable.Repeat(Empty, 96)), Manager.inventoryMagicites.Select(m => m.magicite));
            // Reading the three seconds as 180 ticks at 60 a second: a click 170 ticks after the
            // first sort is ignored, leaving Cone of Frost in slot 99. At 185 ticks the sort works
            // and puts it after Fireball in slot 1.
            Manager.inventoryMagicites[99] = Obtained(Def("CONEOFFROST"));
            S.Tick(170);
            S.Command("click SortButton");
            Assert.Equal(Def("CONEOFFROST"), Manager.inventoryMagicites[99].magicite);
            S.Tick(15);
            S.Command("click SortButton");
            Assert.Equal(Def("CONEOFFROST"), Manager.inventoryMagicites[1].magicite);
        }

        [Fact]
        public void SettingsRecolourMagicitesAndReachTheHudLive()
        {
            S.Command("option SpellColour 1,0,1");
            S.Command("press Alpha4");
            // The first equipped magicite is a spell here, so its icon takes the new spell colour
            // at once.
            Assert.Equal(new Color(1, 0, 1), EquippedIcon(1).color);
            Assert.All(MagiciteDefs.SpellMagicites, n => Assert.Equal(new Color(1, 0, 1), MagiciteDefs.magicites[n].color));
            S.Command("option Resource Meter Scale 50");
            // A scale of 50 halves the default 1.3 gauge scale to 0.65.
            Assert.Equal(new Vector3(0.65f, 0.65f, 1f), Run.HUDresourceGauges.localScale);
            S.Command("option Magic Bar Colour 1,0,0");
            Assert.Equal(Color.red, Run.magicBar.color);
            // 100 limit fills the first bar so it shows the full colour being changed.
            Manager.GrantLimit(100f);
            S.Command("option Limit Full Colour 0,0,1");
            Assert.Equal(Color.blue, Run.limitBars[0].color);
        }
    }
}
