/*
 * xUnit tests that drive one running Myst session shared through the "host" collection fixture,
 * each working on the session's body, master and MystPassiveManager and stepping the game with
 * S.Tick and S.Command lines. The constructor saves the equipped magicite array and puts a fresh
 * Fireball in slot 0. Dispose then undoes each test's changes in order: it releases the four skill
 * buttons, destroys spawned masters and bodies, copies the loadout back, ticks, and refills health
 * and magic while emptying limit. Private manager fields such as the limit gauge are read by
 * reflection through Field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MystHost;
using MystMod.Modules;
using MystMod.Modules.Components;
using MystMod.Modules.Misc;
using MystMod.SkillStates;
using MystMod.SkillStates.Myst;
using MystMod.SkillStates.Myst.Networking;
using MystMod.SkillStates.Myst.Spells;
using R2API.Networking;
using R2API.Networking.Interfaces;
using Rewired;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace MystMod.Tests
{
    /// <summary>Jobs 15, 16, 20-26, 35, 42 and the buff effects, through the hooks of the plug-in start.</summary>
    [Collection("host")]
    public class HookTests : IDisposable
    {
        private readonly HostFixture host;
        /// <summary>
        /// Masters spawned by this test, destroyed in Dispose along with their bodies.
        /// </summary>
        private readonly List<CharacterMaster> spawned = new List<CharacterMaster>();
        /// <summary>
        /// Copy of the equipped magicites taken before slot 0 is overwritten, so Dispose can put
        /// them back.
        /// </summary>
        private readonly ObtainedMagicite[] loadout;

        public HookTests(HostFixture host)
        {
            this.host = host;
            loadout = Manager.equippedMagicites.ToArray();
            // Single throws unless exactly one magicite name ends in _FIREBALL_NAME.
            Manager.equippedMagicites[0] = new ObtainedMagicite { magicite = MagiciteDefs.magicites.Single(m => m.name.EndsWith("_FIREBALL_NAME")) };
            Manager.equippedMagicites[0].SetUpMagicite();
            // Re-equipping makes slot 0's new magicite reach the manager's spell list, which the
            // exp test reads through spellList[0].
            Manager.EquipMagicite();
        }

        private HostSession S => host.session;
        private CharacterBody Myst => S.body;
        private MystPassiveManager Manager => S.passiveManager;
        /// <summary>
        /// GetField gives null for a renamed or missing field, and the GetValue call then throws
        /// NullReferenceException.
        /// </summary>
        private T Field<T>(string name) => (T)typeof(MystPassiveManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Manager);
        private float Limit => Field<float>("limitRN");

        public void Dispose()
        {
            // Releases buttons a failed test may have left held, so the next test starts with all
            // skills up.
            foreach (string button in new[] { "skill1", "skill2", "skill3", "skill4" }) S.Command("release " + button);
            foreach (CharacterMaster master in spawned.Where(m => m))
            {
                Object.Destroy(master.GetBodyObject());
                Object.Destroy(master.gameObject);
                // Keeps the session's own spawned list in step with the masters destroyed here.
                S.spawned.Remove(master);
            }
            // Copies into the manager's existing array rather than replacing it, then re-equips so
            // the spells follow.
            Array.Copy(loadout, Manager.equippedMagicites, loadout.Length);
            Manager.EquipMagicite();
            S.Tick(200);
            // Health and resources are reset only after the ticks, so nothing still running from
            // the test changes them afterwards.
            Myst.healthComponent.Heal(Myst.healthComponent.fullHealth, default);
            Manager.GrantMagic(Manager.magicMAX, false);
            Manager.GrantLimit(0f);
            S.Tick(1);
        }

        private CharacterBody Spawn(string side, float distance, string masterName = "LemurianMaster")
        {
            CharacterBody body = S.Spawn(side, distance, masterName);
            spawned.Add(body.master);
            // With AI off the spawned body neither moves nor attacks, so the exact health and
            // limit sums the tests compare are not disturbed.
            body.master.GetComponent<RoR2.CharacterAI.BaseAI>().enabled = false;
            return body;
        }

        /// <summary>
        /// Damage is applied directly with no proc coefficient; a null attacker gives a sourceless
        /// hit, and position lets the block test strike from behind.
        /// </summary>
        private static void Hit(CharacterBody victim, CharacterBody attacker, float damage, Vector3 position = default)
            => victim.healthComponent.TakeDamage(new DamageInfo { attacker = attacker ? attacker.gameObject : null, damage = damage, position = position });

        [Fact]
        public void BuffEffectsChangeTheStatsUntilTheBuffEnds()
        {
            (float armor, float move, float attack, float jump) = (Myst.armor, Myst.moveSpeed, Myst.attackSpeed, Myst.jumpPower);
            Myst.AddTimedBuff(Buffs.MystFortify, 0.5f);
            Myst.AddTimedBuff(Buffs.MystHaste, 0.5f);
            // Fortify adds a flat 100 armor and Haste multiplies move and attack speed by 1.3,
            // e.g. move 7 becomes 9.1.
            Assert.Equal((armor + 100f, move * 1.3f, attack * 1.3f), (Myst.armor, Myst.moveSpeed, Myst.attackSpeed));
            S.Tick(40);
            // After 40 ticks both 0.5 s buffs have run out and every stat is back to its saved
            // value.
            Assert.Equal((armor, move, attack), (Myst.armor, Myst.moveSpeed, Myst.attackSpeed));

            Myst.AddBuff(Buffs.FormchangeBerserk);
            // Berserk takes 60 armor, multiplies move speed by 1.5 and adds 16 jump power, all
            // undone when the buff is removed.
            Assert.Equal((armor - 60f, move * 1.5f, jump + 16f), (Myst.armor, Myst.moveSpeed, Myst.jumpPower));
            Myst.RemoveBuff(Buffs.FormchangeBerserk);
            Assert.Equal((armor, move, jump), (Myst.armor, Myst.moveSpeed, Myst.jumpPower));

            CharacterBody enemy = Spawn("enemy", 20);
            // One tick gives the new enemy computed stats before they are saved.
            S.Tick(1);
            (float enemyMove, float enemyAttack) = (enemy.moveSpeed, enemy.attackSpeed);
            enemy.AddTimedBuff(Buffs.TimeLock, 0.5f);
            // TimeLock zeroes move speed and jump power but leaves attack speed as it was.
            Assert.Equal((0f, 0f, enemyAttack), (enemy.moveSpeed, enemy.jumpPower, enemy.attackSpeed));
            S.Tick(40);
            Assert.Equal(enemyMove, enemy.moveSpeed);
        }

        [Fact]
        public void WeaponSwapButtonAloneCountsAsAnyButtonDown()
        {
            Player player = ReInput.players.GetPlayer(0);
            Assert.NotNull(Myst.GetComponent<CustomInputBank>());
            Assert.False(Myst.inputBank.CheckAnyButtonDown());
            // Only the weapon-swap action is held, so a true result shows it counts on its own.
            player.SetButton(RewiredActions.WeaponSwapSkill, true);
            S.Tick(1);
            Assert.True(Myst.inputBank.CheckAnyButtonDown());
            player.SetButton(RewiredActions.WeaponSwapSkill, false);
            S.Tick(1);
            Assert.False(Myst.inputBank.CheckAnyButtonDown());
        }

        /// <summary>A player's non-Myst body starts a stasis only with OmniStasis; a stasis left by every player pulses 4 times and ends.</summary>
        [Fact]
        public void StasisPausesTheRunTimerUntilItsPulsesEnd()
        {
            // A commando body whose master gets a PlayerCharacterMasterController sharing the
            // local network user, so it counts as a player's non-Myst body.
            CharacterBody SpawnPlayer()
            {
                CharacterBody body = Spawn("ally", 5, "CommandoMonsterMaster");
                body.master.gameObject.AddComponent<PlayerCharacterMasterController>().networkUser = S.master.playerCharacterMasterController.networkUser;
                S.Tick(1);
                return body;
            }
            MystStasisHandler before = MystStasisHandler.instance;
            SpawnPlayer();
            // Without OmniStasis the handler instance is unchanged, so no stasis began.
            Assert.Same(before, MystStasisHandler.instance);
            Modules.Config.OmniStasis.Value = true;
            // The finally resets OmniStasis even if spawning throws, so other tests run with it
            // off.
            try { SpawnPlayer(); }
            finally { Modules.Config.OmniStasis.Value = false; }
            Assert.NotSame(before, MystStasisHandler.instance);
            S.Tick(1);
            Assert.True(Run.instance.isRunStopwatchPaused);

            // Every handler is moved 500 units away along z, leaving it with no player near.
            foreach (MystStasisHandler handler in Object.FindObjectsOfType<MystStasisHandler>()) handler.transform.position = new Vector3(0f, 0f, 500f);
            S.Tick(60 * 12);
            // Still paused after 12 × 60 ticks; by 2 × 60 ticks more every handler has gone.
            Assert.True(Run.instance.isRunStopwatchPaused);
            S.Tick(60 * 2);
            Assert.Empty(Object.FindObjectsOfType<MystStasisHandler>());
            float time = Run.instance.GetRunStopwatch();
            S.Tick(60);
            Assert.False(Run.instance.isRunStopwatchPaused);
            // The stopwatch has moved past the time saved after the handlers ended, so the run
            // timer is running again.
            Assert.True(Run.instance.GetRunStopwatch() > time);
        }

        [Fact]
        public void SpellCostLowersMagicAndRechargeRunsUntilFull()
        {
            void CastFirstSpell()
            {
                // Holds skill3 then skill1 for 2 ticks each and runs 60 ticks for the cast to
                // finish.
                foreach (string line in new[] { "hold skill3", "tick 2", "release skill3", "hold skill1", "tick 2", "release skill1", "tick 60" }) S.Command(line);
            }
            CastFirstSpell();
            Assert.Equal(Manager.magicMAX - Fireball.baseMagicCost, Manager.magicRN, 2);
            // With magic granted down to 1, the next cast uses it up and starts the recharge.
            Manager.GrantMagic(1f, false);
            CastFirstSpell();
            Assert.True(Manager.magicRecharge);
            S.Tick(60 * 20);
            Assert.False(Manager.magicRecharge);
            // Recharge stops only once magic is back at its maximum.
            Assert.Equal(Manager.magicMAX, Manager.magicRN);
            // A negative cost (Wild Magic's free spell) refunds mana, never past the maximum.
            Assert.True(Manager.ResourceCost(-50f, 0));
            Assert.Equal(Manager.magicMAX, Manager.magicRN);
        }

        [Fact]
        public void CombatFillsLimitUnlessLockedOrBreaking()
        {
            CharacterBody enemy = Spawn("enemy", 5);
            S.Tick(1);
            Manager.GrantLimit(0f);
            // One point of damage with proc coefficient 1 dealt by Myst adds exactly 1 limit.
            enemy.healthComponent.TakeDamage(new DamageInfo { attacker = Myst.gameObject, damage = 1f, procCoefficient = 1f });
            Assert.Equal(1f, Limit);
            Hit(Myst, enemy, 10f);
            float taken = Myst.healthComponent.fullHealth - Myst.healthComponent.health;
            // Damage taken adds its amount as measured from health, not the raw 10, so armor
            // reduction is already counted.
            Assert.Equal(1f + taken, Limit, 3);

            Manager.GrantLimit(250f);
            // From 250, a cost of level 2 leaves 50, so each level costs 100; level 1 then fails
            // because 50 is short of 100.
            Assert.True(Manager.ResourceCost(0f, 2));
            Assert.Equal(50f, Limit);
            Assert.False(Manager.ResourceCost(0f, 1));

            Myst.AddBuff(Buffs.LimitLock);
            Hit(Myst, enemy, 10f);
            Myst.RemoveBuff(Buffs.LimitLock);
            Manager.isLimitBreaking = true;
            Hit(Myst, enemy, 10f);
            Manager.isLimitBreaking = false;
            // Hits taken under LimitLock or while limit breaking add nothing, so limit stays at
            // 50.
            Assert.Equal(50f, Limit);

            // In Berserk Form a hit lengthens the form by 3 s a point instead; a hit taken does not.
            Manager.EnterFormchange(40f, Buffs.FormchangeBerserk, null, null, null, null, Color.red, Color.red, Array.Empty<GameObject>());
            Myst.AddBuff(Buffs.FormchangeBerserk);
            S.Tick(60 * 10);
            enemy.healthComponent.TakeDamage(new DamageInfo { attacker = Myst.gameObject, damage = 1f, procCoefficient = 1f });
            Hit(Myst, enemy, 5f);
            float formLeft = Field<float>("formchangeRN");
            Manager.ExitFormchange();
            // The form starts at 40; for 40 − elapsed + 3 to equal 33 the 600 ticks use up 10, the
            // point dealt adds 3, and the hit taken adds nothing.
            Assert.Equal(33f, formLeft, 2);
            // Limit stays at 50 because in Berserk Form the hits feed the form instead.
            Assert.Equal(50f, Limit);
        }

        [Fact]
        public void SecondaryStockComesBackWhenItsTimerEnds()
        {
            GenericSkill secondary = Myst.skillLocator.secondary;
            Assert.EndsWith("DASH_NAME", secondary.skillNameToken);
            S.Command("hold skill2");
            S.Tick(2);
            S.Command("release skill2");
            // Pressing and releasing skill2 enters DashRoll.
            Assert.IsType<DashRoll>(Manager.skillStateMachine.state);
            S.Tick(60);
            Assert.Equal(0, secondary.stock);
            S.Tick(60 * 3);
            // Stock is empty 60 ticks after the dash and back to maxStock after 180 more.
            Assert.Equal(secondary.maxStock, secondary.stock);
        }

        [Fact]
        public void KeysGiveExtraSlots()
        {
            Animator menu = MystRunComponent.Instance.menuAnimator;
            Inventory inventory = S.master.inventory;
            inventory.GiveItem(RoR2Content.Items.TreasureCache);
            // Each ExtraSlots step adds two slots to 8: one TreasureCache gives 1 step, so 10.
            Assert.Equal(10, 8 + 2 * menu.GetInteger("ExtraSlots"));
            inventory.GiveItem(DLC1Content.Items.TreasureCacheVoid);
            // The void key adds a second step, giving 12; removing both keys returns it to 0.
            Assert.Equal(12, 8 + 2 * menu.GetInteger("ExtraSlots"));
            inventory.RemoveItem(RoR2Content.Items.TreasureCache);
            inventory.RemoveItem(DLC1Content.Items.TreasureCacheVoid);
            Assert.Equal(0, menu.GetInteger("ExtraSlots"));

            // A key gained before the new body binds to the HUD opens its slots once it binds.
            S.master.Respawn(Vector3.zero, Quaternion.identity);
            inventory.GiveItem(RoR2Content.Items.TreasureCache);
            S.Tick(40);
            // After the respawn and 40 ticks, the key given before binding shows as one step.
            Assert.Equal(1, menu.GetInteger("ExtraSlots"));
            inventory.RemoveItem(RoR2Content.Items.TreasureCache);
        }

        [Fact]
        public void KillsRaiseEquippedMagiciteExpUpToTheCap()
        {
            ObtainedMagicite fireball = Manager.equippedMagicites[0];
            (int level, float toNext) = (fireball.levelRN, fireball.EXPtoNextLevel);
            // A fresh enemy hit for 100000 dies at once, counting as one kill by Myst.
            void Kill() => Hit(Spawn("enemy", 5), Myst, 100000f);
            Kill();
            // One kill takes 1 from the exp still needed.
            Assert.Equal(toNext - 1f, fireball.EXPtoNextLevel);
            // With 1 exp left, the next kill levels the magicite, and the new level reaches
            // spellList[0]'s skill state too.
            fireball.EXPtoNextLevel = 1f;
            Kill();
            Assert.Equal(level + 1, fireball.levelRN);
            Assert.Equal(level + 1, Manager.spellList[0].Skillstate.Level);
            fireball.levelRN = fireball.levelMAX;
            Kill();
            // At levelMAX a further kill leaves the level where it is.
            Assert.Equal(fireball.levelMAX, fireball.levelRN);
        }

        /// <summary>Parry on Mystic's second secondary: a timed parry, then a block from the front and a hit from behind.</summary>
        [Fact]
        public void ParryNullifiesAndBlockReducesFromTheFront()
        {
            GenericSkill secondary = Myst.skillLocator.secondary;
            // Single picks the one variant whose token ends in BLOCK_NAME and throws if there is
            // none or more than one.
            SkillDef parry = secondary.skillFamily.variants.Select(v => v.skillDef).Single(d => d.skillNameToken.EndsWith("BLOCK_NAME"));
            secondary.SetBaseSkill(parry);
            try
            {
                CharacterBody enemy = Spawn("enemy", 5);
                // Aiming at the enemy makes its hits come from the front of the block.
                S.Aim(enemy);
                Manager.GrantMagic(50f, false);
                Manager.GrantLimit(0f);
                S.Command("hold skill2");
                S.Tick(2);
                Assert.IsType<BlockEnter>(Manager.skillStateMachine.state);
                float health = Myst.healthComponent.health;
                Hit(Myst, enemy, 20f);
                S.Tick(1);
                Assert.IsType<BlockParry>(Manager.skillStateMachine.state);
                Assert.Equal(health, Myst.healthComponent.health);
                // The parry takes no health, raises magic from the 50 granted to 70, puts limit
                // between 40 and 41 and damages the enemy.
                Assert.Equal(70f, Manager.magicRN);
                Assert.InRange(Limit, 40f, 41f);
                Assert.True(enemy.healthComponent.health < enemy.healthComponent.fullHealth);

                S.Tick(30);
                Manager.GrantLimit(0f);
                Hit(Myst, enemy, 20f);
                S.Tick(1);
                float front = health - Myst.healthComponent.health;
                Assert.IsType<BlockExtend>(Manager.skillStateMachine.state);
                // The hit 30 ticks later is blocked: the state becomes BlockExtend and limit is 16
                // plus the damage taken.
                Assert.Equal(16f + front, Limit, 3);
                // A sourceless hit placed 5 units behind Myst, opposite the aim, is not blocked.
                Hit(Myst, null, 20f, Myst.transform.position - Myst.inputBank.aimDirection * 5f);
                float behind = health - Myst.healthComponent.health - front;
                // The hit from behind does five times the blocked damage: if the front hit took 4,
                // the rear hit takes 20.
                Assert.Equal(5f * front, behind, 3);
            }
            finally
            {
                // The finally releases the button, lets the block states run out, and puts the
                // default secondary back even when an assertion fails.
                S.Command("release skill2");
                S.Tick(150);
                secondary.SetBaseSkill(secondary.skillFamily.defaultSkillDef);
            }
        }

        [Fact]
        public void MasterMessagesArriveWholeAndTakeEffect()
        {
            Inventory inventory = S.master.inventory;
            new MystNetworkComponent { networkMasterID = S.master.netId, Magic = 30, MagicRecharge = true, desynthesis = 5 }.Send(NetworkDestination.Clients);
            // The values are read straight after Send, so the message has already been applied to
            // the local master.
            Assert.Equal((30f, true), (Manager.magicRN, Manager.magicRecharge));
            Assert.Equal(5, inventory.GetItemCount(MagiciteDust.itemDef));
            new MystNetworkComponent { networkMasterID = S.master.netId, Limit = 150, synthesis = 2 }.Send(NetworkDestination.Clients);
            Assert.Equal(150f, Limit);
            Assert.Equal(2, inventory.GetItemCount(MagiciteDust.itemDef));
            // The remaining dust is removed so later tests start with none.
            inventory.RemoveItem(MagiciteDust.itemDef, 2);
            // A loss below 0 (Wild Magic's -111) empties the bar and starts the recharge.
            new MystNetworkComponent { networkMasterID = S.master.netId, Magic = -111 }.Send(NetworkDestination.Clients);
            Assert.Equal((0f, true), (Manager.magicRN, Manager.magicRecharge));
        }

        [Fact]
        public void OverheadTextIsShownThenCleared()
        {
            UnityEngine.UI.Text main = Manager.textBoxHandler.childLocator.FindChild("MainText").GetComponent<UnityEngine.UI.Text>();
            new MystTextBoxSync { characterBody = Myst.gameObject, text = "I need a target", textDuration = 1f }.Send(NetworkDestination.Clients);
            Assert.Equal("I need a target", main.text);
            S.Tick(70);
            // The 1 s text has been cleared after 70 ticks.
            Assert.Equal("", main.text);
        }

        [Fact]
        public void TargetEffectsTakeEffectAfterTheRoundTrip()
        {
            CharacterBody ally = Spawn("ally", 5);
            S.Tick(1);
            float full = ally.healthComponent.fullHealth;
            void Send(MystTargetEffect effect) { effect.attacker = Myst.gameObject; effect.target = ally.gameObject; effect.Send(NetworkDestination.Clients); }
            float limit = S.limit;
            Send(new MystTargetEffect { potencyFlat = 28.8f, ProcCoeficient = 0.5f });
            // A damaging effect with proc coefficient 0.5 sent by Myst adds 0.5 to the session's
            // limit.
            Assert.Equal(limit + 0.5f, S.limit, 3);
            Send(new MystTargetEffect { isHealing = true, potencyFlat = 10f });
            // 28.8 damage followed by a 10 heal leaves full − 18.8, so the whole 28.8 landed.
            Assert.Equal(full - 18.8f, ally.healthComponent.health, 2);
            Send(new MystTargetEffect { potencyPercentile = 12.5f });
            // 12.5 percent of full health comes off: full × 0.875 − 18.8.
            Assert.Equal(full * 0.875f - 18.8f, ally.healthComponent.health, 2);
            Send(new MystTargetEffect { isHealing = true, potencyPercentile = 100f });
            Assert.Equal(full, ally.healthComponent.health, 2);

            Send(new MystTargetEffect { status = Buffs.MystHaste, statusDuration = 2f });
            Send(new MystTargetEffect { status = RoR2Content.Buffs.Weak, statusDuration = 2f });
            Assert.True(ally.HasBuff(Buffs.MystHaste) && ally.HasBuff(RoR2Content.Buffs.Weak));
            Send(new MystTargetEffect { dispel = true });
            // Dispel removes the Weak debuff but keeps Haste; purge then removes Haste as well.
            Assert.True(ally.HasBuff(Buffs.MystHaste) && !ally.HasBuff(RoR2Content.Buffs.Weak));
            Send(new MystTargetEffect { purge = true });
            Assert.False(ally.HasBuff(Buffs.MystHaste));
        }
    }
}
