/*
 * Checks what the mod's start-up leaves in the running game: the plug-in instance and Myst's body
 * in the session, effects in the EffectCatalog, config files on disk, the body, display and
 * survivor, skill families, language tokens, buffs, the magicite catalog and the monster master.
 * The earlier tests only read state already built by the shared host fixture. The last one spawns
 * a monster and removes its master and body before it asserts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MystMod.Modules;
using MystMod.Modules.Survivors;
using MystMod.SkillStates;
using MystMod.SkillStates.Myst;
using RoR2;
using RoR2.CharacterAI;
using UnityEngine;
using Xunit;

namespace MystMod.Tests
{
    /// <summary>Jobs 1-3, 5-9 and 11: what the plug-in start registers (job 10's messages: HookTests).</summary>
    [Collection("host")]
    public class StartTests
    {
        private readonly HostFixture host;
        public StartTests(HostFixture host) { this.host = host; }

        [Fact]
        public void PluginStartSpawnsMystInARun()
        {
            Assert.NotNull(MystPlugin.instance);
            Assert.True(MystPlugin.RiskOfOptionsInstalled);
            Assert.False(MystPlugin.scepterInstalled);
            Assert.Equal("ValrodorMystBody(Clone)", host.session.body.name);
            Assert.IsType<MystMain>(host.session.body.GetComponent<EntityStateMachine>().state);
        }

        [Fact]
        public void EveryLoadedEffectIsRegistered()
        {
            Assert.NotNull(Assets.mainAssetBundle);
            Assert.NotEmpty(Assets.effectDefs);
            // Each effect prefab must map to a valid index, not merely be present in the list.
            Assert.All(Assets.effectDefs, def => Assert.NotEqual(EffectIndex.Invalid, EffectCatalog.FindEffectIndexFromPrefab(def.prefab)));
            Assert.Contains(Assets.effectDefs, def => def.prefab == Assets.MystBlockImpact);
        }

        [Fact]
        public void ConfigFilesAreWrittenAndBalanceIsResetWhenNotEnabled()
        {
            // The main config file is named after MODUID; balance values live in a second file,
            // where health must read 160.
            string main = File.ReadAllText(Path.Combine(host.configPath, MystPlugin.MODUID + ".cfg"));
            Assert.Contains("OpenMenu = ", main);
            Assert.Contains("Resource Meter Scale = ", main);
            Assert.Equal(160f, Modules.Config.health.Value);
            Assert.Contains("Health = 160", File.ReadAllText(Path.Combine(host.configPath, "com.ValroDor.MystMod-Balance.cfg")));
        }

        [Fact]
        public void BodyDisplayAndSurvivorAreBuilt()
        {
            CharacterBody body = BodyCatalog.FindBodyPrefab("ValrodorMystBody").GetComponent<CharacterBody>();
            Assert.Equal(Modules.Config.health.Value, body.baseMaxHealth);
            CharacterModel model = body.GetComponentInChildren<CharacterModel>();
            Assert.Equal(8, model.baseRendererInfos.Length);
            // The hit box group names must appear in this order.
            Assert.Equal(new[] { "Sword", "SwordWide", "SwordLarge" }, model.GetComponents<HitBoxGroup>().Select(g => g.groupName));
            SurvivorDef survivor = SurvivorCatalog.allSurvivorDefs.Single(s => s.cachedName == "MYST");
            Assert.NotNull(survivor.displayPrefab.GetComponent<Modules.Components.MystMenuSound>());
        }

        [Fact]
        public void SkillSlotsHoldTheirFamilies()
        {
            GenericSkill[] skills = BodyCatalog.FindBodyPrefab("ValrodorMystBody").GetComponents<GenericSkill>();
            // Taking the substring from "JOBCLASS" drops whatever prefix the tokens carry, so only
            // the class part is compared, in variant order.
            Assert.Equal(new[] { "JOBCLASS_MYSTIC_NAME", "JOBCLASS_WARRIOR_NAME", "JOBCLASS_SORCERER_NAME", "JOBCLASS_CHAD_NAME" },
                skills[0].skillFamily.variants.Select(v => v.skillDef.skillNameToken.Substring(v.skillDef.skillNameToken.IndexOf("JOBCLASS"))));
            SkillLocator locator = host.session.body.skillLocator;
            Assert.EndsWith("BASEFORM_SLASH_NAME", locator.primary.skillDef.skillNameToken);
            Assert.Equal(2, locator.secondary.skillFamily.variants.Length);
            Assert.Equal(typeof(MagicMenu), locator.utility.skillDef.activationState.stateType);
            Assert.Equal(typeof(LimitMenu), locator.special.skillDef.activationState.stateType);
            Assert.NotNull(EmptySkill.Empty);
        }

        [Fact]
        public void TokensResolve()
        {
            Assert.Equal("Jobclass: Mystic", Language.GetString(host.session.body.skillLocator.allSkills[0].skillDef.skillNameToken));
            Assert.NotEqual(host.session.body.baseNameToken, Language.GetString(host.session.body.baseNameToken));
        }

        [Fact]
        public void BuffsAreRegistered()
        {
            Assert.All(Buffs.buffDefs, buff => Assert.Same(buff, BuffCatalog.GetBuffDef(buff.buffIndex)));
        }

        [Fact]
        public void MagiciteCatalogIsSortedAndDustIsAnItem()
        {
            Assert.Equal(45, MagiciteDefs.magicites.Length);
            // Entry 0 is skipped; no other entry may carry ID 99999999.
            Assert.DoesNotContain(MagiciteDefs.magicites.Skip(1), m => m.ID == 99999999);
            // FinisherMagicites must list exactly the indexes of Finisher-type entries, in
            // ascending order.
            Assert.Equal(Enumerable.Range(0, 45).Where(i => MagiciteDefs.magicites[i].type == Magicite.MagiciteType.Finisher), MagiciteDefs.FinisherMagicites);
            Assert.Same(MagiciteDust.itemDef, ItemCatalog.GetItemDef(MagiciteDust.itemDef.itemIndex));
        }

        [Fact]
        public void MonsterMasterHasItsSixDriversAndClosesIn()
        {
            Assert.Equal(6, MasterCatalog.FindMasterPrefab("MystMonsterMaster").GetComponents<AISkillDriver>().Length);
            // Spawned as on a headless server, with no local users.
            var users = (List<LocalUser>)typeof(LocalUserManager).GetField("users", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            LocalUser[] localUsers = users.ToArray();
            users.Clear();
            CharacterBody monster = host.session.Spawn("enemy", 50f, "MystMonsterMaster");
            host.session.Tick(1);
            users.AddRange(localUsers);
            // The main state's entry runs to its end: it finds the Weapon machine.
            object weapon = typeof(MystMain).GetField("weaponStateMachine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(monster.GetComponent<EntityStateMachine>().state);
            // After 49 more ticks the monster, spawned 50 units away, must be within 45 of Myst.
            host.session.Tick(49);
            float distance = Vector3.Distance(monster.transform.position, host.session.body.transform.position);
            // ^1 is the master that Spawn just added; it is taken out of spawned and destroyed
            // with its body before the asserts, so a failure leaves nothing behind.
            CharacterMaster master = host.session.spawned[^1];
            host.session.spawned.Remove(master);
            Object.Destroy(monster.gameObject);
            Object.Destroy(master.gameObject);
            host.session.Tick(1);
            Assert.InRange(distance, 0f, 45f);
            Assert.NotNull(weapon);
        }
    }
}
