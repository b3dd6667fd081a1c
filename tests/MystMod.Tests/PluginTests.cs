/*
 * Checks the mod with optional plug-ins present and absent. Facts about the shared session are
 * read directly. Other facts come from two child runs of the host over one fixed script, parsed
 * into per-command blocks of output. Each run is a lazy static, so it starts at most once and
 * every test that reads it shares its output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BepInEx;
using BepInEx.Bootstrap;
using MystHost;
using MystMod.Modules.Survivors;
using MystMod.SkillStates;
using RiskOfOptions;
using RoR2;
using UnityEngine;
using Xunit;

namespace MystMod.Tests
{
    /// <summary>
    /// Jobs 4, 12, 18, 21 and 69: the mod with the other plug-ins present and absent. The shared
    /// session has only the settings menu, so the host also runs once with every other plug-in and
    /// once with none, as a separate process playing the same script (with its own config folder).
    /// </summary>
    [Collection("host")]
    public class PluginTests
    {
        /// <summary>
        /// Commands run in order, one per line. The host's output is later split on its "&gt; "
        /// prompt, so each block starts with the command it answers.
        /// </summary>
        private const string Script = "tick 40\ngive AncientScepter\ngive FlowerTurret\ngive Mug\ngive MysticsItems_TuningFork\nitems\n"
            + "arena 5\ntick 2\nshow BottomRightCluster\narena off\ntick 2\nshow MystHuD(Clone)\n"
            + "option SpellColour 0,0,1\n";

        /// <summary>
        /// Lazy's default mode also caches an exception, so a failed host run fails every test that
        /// reads that run.
        /// </summary>
        private static readonly Lazy<string[]> withAll = new Lazy<string[]>(() => RunHost("options,scepter,arena,emotes,starstorm,tiler2,tinkers,mystics"));
        private static readonly Lazy<string[]> withNone = new Lazy<string[]>(() => RunHost(null));

        private readonly HostFixture host;
        public PluginTests(HostFixture host) { this.host = host; }

        /// <summary>Runs the host (copied beside this assembly) on the script; returns what each command printed, in order.</summary>
        private static string[] RunHost(string plugins)
        {
            // A fresh folder per run holds the script and becomes the child's TMPDIR; it is
            // deleted once the child exits.
            string dir = Path.Combine(Path.GetTempPath(), "MystPluginTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "script.txt"), Script);
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(typeof(HostSession).Assembly.Location);
            if (plugins != null) { start.ArgumentList.Add("--with"); start.ArgumentList.Add(plugins); }
            start.ArgumentList.Add(Path.Combine(dir, "script.txt"));
            start.Environment["TMPDIR"] = dir;
            using Process process = Process.Start(start);
            // Standard error is read asynchronously while standard output is read to the end, so
            // neither pipe can fill and stall the child.
            var error = process.StandardError.ReadToEndAsync();
            string output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(120000), "host timed out");
            // The folder is removed before the exit-code check, so it goes even when the host
            // fails; on failure the message carries both streams.
            Directory.Delete(dir, true);
            Assert.True(process.ExitCode == 0, output + error.Result);
            // The leading "\n" lets the first command split like the rest, and carriage returns
            // are dropped first. For example, "> items\nx" yields the block "items\nx". Anything
            // printed before the first prompt forms block 0.
            return ("\n" + output.Replace("\r", "")).Split("\n> ");
        }

        /// <summary>What the first run of the command printed.</summary>
        private static string Printed(string[] run, string command) =>
            run.First(block => block.StartsWith(command + "\n") || block == command).Substring(command.Length);

        [Fact]
        public void ItemDisplaysComeFromThePacksPresent()
        {
            CharacterModel model = host.session.body.GetComponentInChildren<CharacterModel>();
            Assert.Same(Myst.itemDisplayRuleSet, model.itemDisplayRuleSet);
            // The shared session loads no item packs, so the rule set has no groups.
            Assert.Empty(Myst.itemDisplayRuleSet.keyAssetRuleGroups);

            string items = Printed(withAll.Value, "items");
            Assert.Contains("AncientScepter shown on [LeftSword RightSword]", items);
            Assert.Contains("FlowerTurret shown on [Head]", items);
            Assert.Contains("Mug shown on [Cape2]", items);
            Assert.Contains("MysticsItems_TuningFork shown on [LeftSword]", items);
            // With no plug-ins, items lists nothing and the menu has 8 slots.
            Assert.Contains("items: \nmenu slots 8", Printed(withNone.Value, "items"));
        }

        [Fact]
        public void SettingsMenuOptionsReachTheMod()
        {
            Assert.Equal(18, ModSettingsManager.Options.Count(o => o.ModName == "MystMod"));
            Assert.Contains("no settings option SpellColour", Printed(withNone.Value, "option SpellColour 0,0,1"));
        }

        [Fact]
        public void ScepterOpensSixteenSlots()
        {
            Assert.Contains("menu slots 16", Printed(withAll.Value, "items"));
        }

        [Fact]
        public void ArenaWaitingAreaShowsTheGameHud()
        {
            Assert.Contains("BottomRightCluster: scale (1.00, 1.00", Printed(withAll.Value, "show BottomRightCluster"));
            Assert.Contains("MystHuD(Clone): scale (1.00, 1.00", Printed(withAll.Value, "show MystHuD(Clone)"));
            Assert.Contains("BottomRightCluster: scale (0.00, 0.00", Printed(withNone.Value, "show BottomRightCluster"));
        }

        [Fact]
        public void IrresistibleDanceMakesHitBodiesDanceWithEmotes()
        {
            HostSession s = host.session;
            // The emotes plug-in is loaded into the shared session for this test only and
            // destroyed in the finally block.
            BaseUnityPlugin emotes = Chainloader.LoadPlugin(typeof(CustomEmotesAPI.CustomEmotesPlugin));
            ObtainedMagicite first = s.passiveManager.equippedMagicites[0];
            CharacterBody enemy = s.Spawn("enemy", 3);
            CharacterMaster master = s.spawned[^1];
            // AI is switched off so the enemy stays where it is aimed at.
            master.GetComponent<RoR2.CharacterAI.BaseAI>().enabled = false;
            try
            {
                s.Aim(enemy);
                // Equips a magicite into slot 0, uses skill3 then skill1, and waits 80 ticks for
                // the hit to land.
                foreach (string line in new[] { "equip 0 17", "hold skill3", "tick 2", "release skill3", "tick 2", "hold skill1", "tick 2", "release skill1", "tick 80" }) s.Command(line);
                // "none" is the clip name of a body that is not dancing.
                Assert.NotEqual("none", enemy.modelLocator.modelTransform.GetComponentInChildren<BoneMapper>().currentClipName);
            }
            finally
            {
                foreach (GameObject gone in new[] { emotes.gameObject, enemy.gameObject, master.gameObject }) UnityEngine.Object.Destroy(gone);
                s.spawned.Remove(master);
                // Restores slot 0, rebuilds the spell list and refills magic, undoing the equip
                // and casts above.
                s.passiveManager.equippedMagicites[0] = first;
                s.passiveManager.EquipMagicite();
                s.passiveManager.GrantMagic(s.passiveManager.magicMAX, false);
                s.Tick(1);
            }
        }
    }
}
