/*
 * Drives Myst's kit through the shared host session. Each test spawns still enemies or allies,
 * presses keys with text commands and advances frames with Tick. It then checks the weapon state
 * machine and the server damage reports that Record collects. The constructor saves the equipped
 * magicites and subscribes to damage events. Dispose releases keys, removes spawned masters,
 * restores the loadout and resets position, health, magic and limit, so the next test in the
 * shared collection starts from the same Myst.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using MystHost;
using MystMod.Modules.Components;
using MystMod.SkillStates;
using MystMod.SkillStates.Myst;
using MystMod.SkillStates.Myst.Finishers;
using R2API;
using RoR2;
using RoR2.CharacterAI;
using UnityEngine;
using Xunit;

namespace MystMod.Tests
{
    /// <summary>Jobs 19, 36-41 and 43-52: tracker, Magic and Limit menus, the base kit and the finishers.</summary>
    [Collection("host")]
    public class KitTests : IDisposable
    {
        /// <summary>
        /// The eight held inputs, in slot order: the tests pair SlotKeys[slot] with list entry slot
        /// of the open menu, and Dispose releases every one of them.
        /// </summary>
        private static readonly string[] SlotKeys = { "skill1", "skill2", "skill3", "skill4", "Alpha1", "Alpha2", "Alpha3", "Alpha4" };
        private readonly HostFixture host;
        /// <summary>
        /// Copy of the equipped magicites taken in the constructor. Dispose writes these references
        /// back element by element into the manager's own array.
        /// </summary>
        private readonly ObtainedMagicite[] loadout;
        /// <summary>
        /// Masters made through Spawn. Record counts only hits on their bodies, and Dispose
        /// destroys them and takes them out of the session's list.
        /// </summary>
        private readonly List<CharacterMaster> spawned = new List<CharacterMaster>();
        /// <summary>
        /// Damage reports from Myst onto this test's spawned bodies. StartFinisher clears it, so
        /// the counts start at the finisher.
        /// </summary>
        private readonly List<DamageReport> hits = new List<DamageReport>();

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. ToArray
        /// copies the loadout before anything is equipped. The subscription here pairs with the
        /// unsubscribe in Dispose, so handlers from earlier tests do not pile up.
        /// </summary>
        public KitTests(HostFixture host)
        {
            this.host = host;
            loadout = Manager.equippedMagicites.ToArray();
            Manager.EquipMagicite();
            GlobalEventManager.onServerDamageDealt += Record;
        }

        private HostSession S => host.session;
        private CharacterBody Myst => S.body;
        private MystPassiveManager Manager => S.passiveManager;
        /// <summary>
        /// Looked up by custom name on each use, so it always reads Myst's current body object.
        /// </summary>
        private EntityStateMachine Weapon => EntityStateMachine.FindByCustomName(Myst.gameObject, "Weapon");

        private void Record(DamageReport report)
        {
            // Hits by other attackers, and hits on bodies this test did not spawn, are ignored.
            // The asserted counts therefore cover only this test's targets.
            if (report.attacker == Myst.gameObject && spawned.Any(m => m.GetBody() == report.victimBody)) hits.Add(report);
        }

        /// <summary>Puts back the class loadout and Myst as the fixture left her.</summary>
        public void Dispose()
        {
            // Keys are released first, so no held input restarts a skill while cleanup ticks.
            foreach (string key in SlotKeys) Hold(key, false);
            S.Command("release sprint");
            S.Command("move 0 0");
            foreach (CharacterMaster master in spawned)
            {
                if (master.GetBody()) UnityEngine.Object.Destroy(master.GetBody().gameObject);
                UnityEngine.Object.Destroy(master.gameObject);
                S.spawned.Remove(master);
            }
            // Writes into the existing array rather than replacing it; EquipMagicite then applies
            // the saved magicites.
            Array.Copy(loadout, Manager.equippedMagicites, loadout.Length);
            Manager.EquipMagicite();
            // Ticks 200 frames after re-equipping, so states the test left running can end before
            // the resets below.
            S.Tick(200);
            GlobalEventManager.onServerDamageDealt -= Record;
            // The finisher theory lowers this static to 0.5. This puts the configured value back
            // for later tests.
            BladeDance.procCoefficient = Modules.Config.bladeDanceProc.Value;
            Myst.transform.position = Vector3.zero;
            Myst.characterDirection.forward = Vector3.forward;
            Myst.characterMotor.velocity = Vector3.zero;
            Myst.healthComponent.Heal(Myst.healthComponent.fullHealth, default);
            // Magic goes back to full and the limit bars to zero.
            Manager.GrantMagic(Manager.magicMAX, false);
            Manager.GrantLimit(0f);
            S.Tick(1);
        }

        /// <summary>Equips these magicites (by catalog name) in order, the rest empty, through EquipMagicite.</summary>
        private void Equip(params string[] names)
        {
            // Every slot gets a fresh ObtainedMagicite. Slots past the given names keep a null
            // magicite but still go through SetUpMagicite. Single throws on a name with no catalog
            // match, so a typo fails here. Example: Equip("FATEDCIRCLE", "EXPLOSION") fills slots
            // 0 and 1 and empties the rest, and Equip() empties all.
            for (int i = 0; i < Manager.equippedMagicites.Length; i++)
            {
                var magicite = new ObtainedMagicite();
                if (i < names.Length) magicite.magicite = MagiciteDefs.magicites.Single(m => m.name == "VALRODOR_MYST_MAGICITE_" + names[i] + "_NAME");
                magicite.SetUpMagicite();
                Manager.equippedMagicites[i] = magicite;
            }
            Manager.EquipMagicite();
        }

        /// <summary>Spawns a body in front of Myst (behind when negative) that stands still, as tough as asked.</summary>
        private CharacterBody Spawn(string side, float distance, float health = 0f)
        {
            // S.Spawn appends the new master to S.spawned, so the last entry is this body's
            // master.
            CharacterBody body = S.Spawn(side, distance, "BeetleMaster");
            spawned.Add(S.spawned[S.spawned.Count - 1]);
            // With every BaseAI disabled, the target stands still, so distances and hit counts do
            // not depend on enemy behaviour.
            foreach (BaseAI ai in spawned[spawned.Count - 1].GetComponents<BaseAI>()) ai.enabled = false;
            // With health 0 the body keeps its own stats. Otherwise the new base max health takes
            // effect only after RecalculateStats.
            if (health > 0f)
            {
                body.baseMaxHealth = health;
                body.RecalculateStats();
            }
            return body;
        }

        /// <summary>Ticks frame by frame and returns every weapon state seen, in order.</summary>
        private List<EntityState> Run(int frames)
        {
            // A state is recorded only when the reference changes. A state held for many frames
            // appears once, but two back-to-back instances of the same type appear twice, which is
            // how swing counts work.
            var seen = new List<EntityState>();
            for (int i = 0; i < frames; i++)
            {
                S.Tick(1);
                if (seen.Count == 0 || !ReferenceEquals(seen[seen.Count - 1], Weapon.state)) seen.Add(Weapon.state);
            }
            return seen;
        }

        private void Hold(string key, bool held) => S.Command((held ? "hold " : "release ") + key);

        [Fact]
        public void TrackerPicksEnemiesInItsConeAndAnAllyButNothingBehindOrOutOfRange()
        {
            // Distances are metres along Myst's facing: 6 and 30 are in front, -6 is behind and 90
            // is beyond range.
            CharacterBody near = Spawn("enemy", 6), far = Spawn("enemy", 30), behind = Spawn("enemy", -6), outOfRange = Spawn("enemy", 90);
            CharacterBody ally = Spawn("ally", 4);
            // Ticks before reading, so the tracker has run with the new bodies present.
            S.Tick(7);
            MystTracker tracker = Myst.GetComponent<MystTracker>();
            List<CharacterBody> enemies = tracker.GetSecondaryTargets().Select(h => h.healthComponent.body).ToList();
            // Either enemy in the cone is accepted as the main target, so the test does not depend
            // on which one ranks first.
            Assert.Contains(tracker.GetTrackingTarget().healthComponent.body, new[] { near, far });
            Assert.True(enemies.Contains(near) && enemies.Contains(far) && !enemies.Contains(behind) && !enemies.Contains(outOfRange));
            Assert.Same(ally, tracker.GetAllyTarget().healthComponent.body);
        }

        /// <summary>Job 36, and the slot mapping job 37 shares: every key starts its slot, an empty slot waits for the key's release and re-equips.</summary>
        [Theory]
        [InlineData("skill3", typeof(MagicMenu))]
        [InlineData("skill4", typeof(LimitMenu))]
        public void MenuKeysStartTheirSlotsAndEmptySlotsWaitForReleaseThenReEquip(string menuButton, Type menu)
        {
            // Empties every slot, so each list entry is expected to be an EmptySlot state.
            Equip();
            // Each round opens the menu, presses that slot's key, checks the state, then releases
            // and checks that the list was rebuilt.
            for (int slot = 0; slot < 8; slot++)
            {
                Hold(menuButton, true);
                S.Tick(2);
                Assert.IsType(menu, Weapon.state);
                Hold(menuButton, false);
                S.Tick(1);
                // The menu is still up after its own key is released; only a slot key or another
                // exit leaves it.
                Assert.IsType(menu, Weapon.state);
                SpellDef[] list = menu == typeof(MagicMenu) ? Manager.spellList : Manager.limitList;
                Hold(SlotKeys[slot], true);
                S.Tick(5);
                // The weapon runs the very state object stored in the list entry.
                Assert.Same(list[slot].Skillstate, Weapon.state);
                Assert.IsType<EmptySlot>(Weapon.state);
                Hold(SlotKeys[slot], false);
                S.Tick(2);
                Assert.True(Weapon.IsInMainState());
                // After the slot ends, the manager holds a different list object, which shows that
                // it re-equipped.
                Assert.NotSame(list, menu == typeof(MagicMenu) ? Manager.spellList : Manager.limitList);
                // At the host's 60 frames per second, 40 frames outlast the menu's half-second
                // recharge before the next round.
                S.Tick(40);
            }
        }

        [Fact]
        public void SprintLeavesTheMagicMenu()
        {
            S.Command("hold skill3");
            S.Tick(2);
            S.Command("release skill3");
            S.Tick(1);
            Assert.IsType<MagicMenu>(Weapon.state);
            // Sprinting while the menu is open must return the weapon to its main state.
            S.Command("hold sprint");
            S.Tick(2);
            Assert.True(Weapon.IsInMainState());
        }

        [Fact]
        public void VorpalSliceSwingsThreeTimesWhileHeldHittingOnlyInsideTheSwordHitbox()
        {
            // Inside is 2 m in front and outside is 3 m behind. Health 1000 keeps both alive
            // through three swings.
            CharacterBody inside = Spawn("enemy", 2, 1000f), outside = Spawn("enemy", -3, 1000f);
            S.Tick(7);
            S.Command("hold skill1");
            // Held for 70 frames, then released for 70 more. The chain must stop at three swings.
            List<EntityState> states = Run(70);
            S.Command("release skill1");
            states.AddRange(Run(70));
            // Distinct counts swing instances, since Run records each new state once.
            Assert.Equal(3, states.OfType<MystBasicSwing>().Distinct().Count());
            Assert.Equal(3, hits.Count(h => h.victimBody == inside));
            Assert.DoesNotContain(hits, h => h.victimBody == outside);
            Assert.True(Weapon.IsInMainState());
        }

        [Fact]
        public void PrimaryDashesToATargetTenToFortyMetresAwayAndSwingsWhenNearer()
        {
            // 20 m lies inside the ten-to-forty band, so the first state must be the dash.
            CharacterBody target = Spawn("enemy", 20, 1000f);
            S.Tick(7);
            S.Command("hold skill1");
            List<EntityState> states = Run(40);
            S.Command("release skill1");
            Assert.IsType<DashAttack>(states[0]);
            Assert.IsType<DashAttackExit>(states[1]);
            // Exact equality: the hit carries the configured dash coefficient times Myst.damage.
            Assert.Contains(hits, h => h.victimBody == target && h.damageInfo.damage == Myst.damage * Modules.Config.dashAttackDamage.Value);
            Assert.InRange(Vector3.Distance(Myst.transform.position, target.transform.position), 0f, 6f);
            // After 120 idle frames the target is within reach, so a fresh press starts a plain
            // swing instead of a dash.
            Run(120);
            S.Command("hold skill1");
            Assert.IsType<MystBasicSwing>(Run(2).Last());
        }

        [Fact]
        public void SwingThreeHandsOnToEachFinisherInOrderThenSwingsAgain()
        {
            Equip("FATEDCIRCLE", "EXPLOSION");
            Spawn("enemy", 2, 10000f);
            S.Tick(7);
            S.Command("hold skill1");
            // Type names with Idle dropped, since Idle sits between states. Take(6) limits the
            // check to the first six, so later swings do not matter.
            List<string> states = Run(200).Select(s => s.GetType().Name).Where(n => n != "Idle").ToList();
            Assert.Equal(new[] { "MystBasicSwing", "MystBasicSwing", "MystBasicSwing", "FatedCircle", "Explosion", "MystBasicSwing" }, states.Take(6));
        }

        /// <summary>Equips the magicites, swings with primary held until the first finisher starts and releases; hits are counted from there.</summary>
        private BaseMagiciteSkill StartFinisher(params string[] names)
        {
            // Waits up to 100 frames for the chain to reach a BaseMagiciteSkill. If it never does,
            // the as cast returns null.
            Equip(names);
            S.Tick(7);
            S.Command("hold skill1");
            for (int i = 0; i < 100 && !(Weapon.state is BaseMagiciteSkill); i++) S.Tick(1);
            S.Command("release skill1");
            // Hits from the lead-in swings are cleared, so callers see only the finisher's hits.
            hits.Clear();
            return Weapon.state as BaseMagiciteSkill;
        }

        /// <summary>Jobs 43-52: each finisher alone, started by the chain, against a tough enemy 2 m in front.</summary>
        [Theory]
        [InlineData("FATEDCIRCLE", 2.0, DamageType.Stun1s, 2, 2)]
        [InlineData("EXPLOSION", 7.0 / 6, DamageType.Stun1s, 4, 4)]
        [InlineData("DARKPASSENGER", 7.0 / 6, DamageType.Stun1s, 3, 3)]
        [InlineData("RIPPLEDRIVE", 4.0, DamageType.Shock5s, 1, 1)]
        [InlineData("JUDGEMENTCUT", 0.7, DamageType.BonusToLowHealth, 6, 8)]
        [InlineData("CHALLENGINGSHOUT", 0.0, DamageType.Stun1s | DamageType.WeakOnHit, 1, 1)]
        [InlineData("BLADEDANCE", 0.55, DamageType.BonusToLowHealth, 20, 30)]
        [InlineData("FROSTFANGS", 0.5, DamageType.Freeze2s, 6, 6)]
        [InlineData("HANDOFGOD", 10.0 / 6, DamageType.Stun1s, 1, 1)]
        [InlineData("SHILLELAGH", 2.5, DamageType.Stun1s, 1, 1)]
        public void EachFinisherEquippedAloneDoesWhatItsTextSays(string name, double coefficient, DamageType status, int minHits, int maxHits)
        {
            // Each row gives the first hit's damage as a multiple of Myst.damage, the status bits
            // it must carry and the allowed hit count. Example: EXPLOSION expects 7/6 ×
            // Myst.damage and exactly four hits.
            CharacterBody enemy = Spawn("enemy", 2, 10000f);
            BladeDance.procCoefficient = 0.5f; // as a balance file may set it
            BaseMagiciteSkill finisher = StartFinisher(name);
            // Matches the running state's type to a catalog entry and checks that it is the named
            // magicite.
            Assert.Equal("VALRODOR_MYST_MAGICITE_" + name + "_NAME", MagiciteDefs.magicites.Single(m => m.Skillstate?.GetType() == finisher.GetType()).name);
            bool invincibleOnEveryHit = true, rooted = false;
            // seen holds the hit count from before each frame. A frame that adds hits samples
            // HiddenInvincibility, and rooted records whether Entangle appeared at any point in
            // the 200 frames.
            for (int i = 0, seen = 0; i < 200; i++, seen = hits.Count)
            {
                S.Tick(1);
                if (hits.Count > seen) invincibleOnEveryHit &= Myst.HasBuff(RoR2Content.Buffs.HiddenInvincibility);
                rooted |= Myst.HasBuff(RoR2Content.Buffs.Entangle);
            }
            Assert.All(hits, h => Assert.Same(enemy, h.victimBody));
            Assert.InRange(hits.Count, minHits, maxHits);
            // Compared to three decimal places, because the damage is a float product.
            Assert.Equal(coefficient * Myst.damage, hits[0].damageInfo.damage, 3);
            // Masking with the expected bits lets a hit carry extra damage types.
            Assert.Equal(status, hits[0].damageInfo.damageType & status);
            Vector3 last = hits[hits.Count - 1].damageInfo.force;
            switch (name)
            {
                // Myst faces +z after Dispose, so a negative z force on the first hit pulls the
                // enemy toward her, and a positive y force on the last launches it.
                case "FATEDCIRCLE": Assert.True(hits[0].damageInfo.force.z < 0f && last.y > 0f, "pull, then launch"); break;
                case "EXPLOSION": Assert.True(rooted && hits.Take(3).All(h => (h.damageInfo.damageType & DamageType.Stun1s) != 0) && last.y > 0f); break;
                case "DARKPASSENGER":
                // Both blind every hit through the modded damage type, and none of the hits is
                // flagged AOE.
                case "HANDOFGOD": Assert.All(hits, h => Assert.True(h.damageInfo.HasModdedDamageType(Modules.Buffs.Blind15s) && (h.damageInfo.damageType & DamageType.AOE) == 0)); break;
                case "RIPPLEDRIVE": Assert.True(last.y > 0f); break;
                case "JUDGEMENTCUT": Assert.True(invincibleOnEveryHit); break;
                case "CHALLENGINGSHOUT": Assert.True(enemy.HasBuff(RoR2Content.Buffs.Weak)); break;
                // Blade Dance must carry Myst past the enemy 2 m ahead, and every hit must use the
                // 0.5 proc coefficient set above.
                case "BLADEDANCE": Assert.True(Myst.transform.position.z > 2f, "slid to " + Myst.transform.position); Assert.All(hits, h => Assert.Equal(0.5f, h.damageInfo.procCoefficient)); break;
                case "FROSTFANGS": Assert.All(hits, h => Assert.Equal(DamageType.Freeze2s, h.damageInfo.damageType & DamageType.Freeze2s)); break;
            }
        }

        [Fact]
        public void ShillelaghHitsEightTimesAndGivesMagicBackWhileMagicRecharges()
        {
            Spawn("enemy", 2, 10000f);
            // Magic is emptied with the flag argument set; the test expects magicRecharge to be
            // true afterwards.
            Manager.GrantMagic(0f, true);
            StartFinisher("SHILLELAGH");
            float before = Manager.magicRN;
            Run(30);
            Assert.Equal(8f * Myst.damage, hits.Single().damageInfo.damage, 3);
            Assert.True(Manager.magicRecharge);
            // Magic must rise by at least 15% of the maximum, and up to 3 more is allowed for the
            // recharge over the same 30 frames.
            Assert.InRange(Manager.magicRN - before, 0.15f * Manager.magicMAX, 0.15f * Manager.magicMAX + 3f);
        }

        [Fact]
        public void AnAllSupportBesideAFinisherWidensItsArea()
        {
            // At 6.6 m the enemy is beyond plain Fated Circle's reach, so the first run lands
            // nothing.
            CharacterBody enemy = Spawn("enemy", 6.6f, 10000f);
            StartFinisher("FATEDCIRCLE");
            Run(120);
            Assert.Empty(hits);
            // MagAll of 1 shows that the ALL support in the next slot was applied to the finisher.
            Assert.Equal(1, StartFinisher("FATEDCIRCLE", "ALL").MagAll);
            Run(120);
            Assert.Same(enemy, hits.Single().victimBody);
        }

        [Fact]
        public void DashRollsInTheHeldDirectionInvincibleAndIsRefusedOnCooldown()
        {
            // Holds movement along +x. The roll must carry Myst more than 10 m along x while z
            // stays within 0.1 m of zero.
            S.Command("move 1 0");
            S.Command("hold skill2");
            S.Tick(2);
            S.Command("release skill2");
            Assert.IsType<DashRoll>(Weapon.state);
            Assert.True(Myst.HasBuff(RoR2Content.Buffs.HiddenInvincibility));
            float health = Myst.healthComponent.health;
            // Damage taken during the roll must leave health unchanged.
            S.Command("damage 50");
            Assert.Equal(health, Myst.healthComponent.health);
            Run(40);
            Assert.False(Myst.HasBuff(RoR2Content.Buffs.HiddenInvincibility));
            Assert.True(Myst.transform.position.x > 10f, "dash moved " + Myst.transform.position);
            Assert.InRange(Myst.transform.position.z, -0.1f, 0.1f);
            // Right after the roll the dash is on cooldown, so a new press leaves the weapon in
            // its main state.
            S.Command("hold skill2");
            S.Tick(2);
            Assert.True(Weapon.IsInMainState());
        }
    }
}
