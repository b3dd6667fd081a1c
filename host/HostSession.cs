using BepInEx;
using BepInEx.Bootstrap;
using MystMod;
using MystMod.SkillStates.Myst;
using RoR2;
using RoR2.Skills;
using RoR2.UI;
using Rewired;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MystHost
{
    /// <summary>
    /// Plays the game's part: loads the plug-ins through the BepInEx stand-in, starts a run with a
    /// local player as Myst and maps commands onto stand-in calls. One session a process: the
    /// stand-ins keep their state in statics, as the game does.
    /// </summary>
    public class HostSession
    {
        public static readonly string[] Classes = { "Mystic", "Warrior", "Sorcerer", "Nomad" };
        public static readonly Dictionary<string, Type> OtherPlugins = new Dictionary<string, Type>
        {
            ["options"] = typeof(RiskOfOptions.RiskOfOptionsPlugin),
            ["scepter"] = typeof(AncientScepter.AncientScepterMain),
            ["arena"] = typeof(NS_KingKombatArena.KingKombatArenaMainPlugin),
            ["emotes"] = typeof(CustomEmotesAPI.CustomEmotesPlugin),
            ["starstorm"] = typeof(Moonstorm.Starstorm2.Starstorm2Plugin),
            ["tiler2"] = typeof(TILER2.TILER2Plugin),
            ["tinkers"] = typeof(ThinkInvisible.TinkersSatchel.TinkersSatchelPlugin),
            ["mystics"] = typeof(MysticsItems.MysticsItemsPlugin),
        };

        public CharacterMaster master;
        public CharacterBody body => master.GetBody();
        public MystPassiveManager passiveManager => body.GetComponent<MystPassiveManager>();
        public readonly List<CharacterMaster> spawned = new List<CharacterMaster>();
        private readonly HashSet<string> heldButtons = new HashSet<string>();

        /// <summary>Loads the plug-ins (MystMod last), starts the run and spawns Myst with the class.</summary>
        public static HostSession Start(string className, IEnumerable<string> plugins, string configPath)
        {
            Paths.ConfigPath = configPath;
            Chainloader.LoadPlugin(typeof(OrographicGambitBaseMod.OrographicGambitPlugin));
            foreach (string plugin in plugins)
            {
                Chainloader.LoadPlugin(OtherPlugins[plugin]);
            }
            Chainloader.LoadPlugin(typeof(MystPlugin));

            GameObject bodyPrefab = BodyCatalog.FindBodyPrefab("ValrodorMystBody");
            SkillFamily passiveFamily = bodyPrefab.GetComponents<GenericSkill>()[0].skillFamily;
            passiveFamily.defaultVariantIndex = (uint)Array.IndexOf(Classes, className);

            Run.StartStandInRun();
            var session = new HostSession();
            GameObject masterObject = new GameObject("MystPlayerMaster");
            session.master = masterObject.AddComponent<CharacterMaster>();
            masterObject.AddComponent<Inventory>();
            PlayerCharacterMasterController controller = masterObject.AddComponent<PlayerCharacterMasterController>();
            session.master.bodyPrefab = bodyPrefab;
            session.master.teamIndex = TeamIndex.Player;
            session.master.destroyOnBodyDeath = false;
            LocalUser localUser = LocalUserManager.AddUser(ReInput.players.GetPlayer(0), new UserProfile());
            NetworkUser networkUser = new GameObject("NetworkUser").AddComponent<NetworkUser>();
            networkUser.localUser = localUser;
            networkUser.master = session.master;
            localUser.currentNetworkUser = networkUser;
            controller.networkUser = networkUser;
            session.master.SpawnBody(Vector3.zero, Quaternion.identity);
            HUD.StandInCreate(localUser, session.master);
            session.Tick(1);
            return session;
        }

        /// <summary>Advances the game by frames, pushing the held buttons into Myst's input bank each frame.</summary>
        public void Tick(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                InputBankTest inputBank = body ? body.GetComponent<InputBankTest>() : null;
                if (inputBank)
                {
                    inputBank.skill1.PushState(heldButtons.Contains("skill1"));
                    inputBank.skill2.PushState(heldButtons.Contains("skill2"));
                    inputBank.skill3.PushState(heldButtons.Contains("skill3"));
                    inputBank.skill4.PushState(heldButtons.Contains("skill4"));
                    inputBank.sprint.PushState(heldButtons.Contains("sprint"));
                    inputBank.jump.PushState(heldButtons.Contains("jump"));
                }
                StandIn.Tick(1);
            }
        }

        public CharacterBody Spawn(string side, float distance, string masterName = "LemurianMaster")
        {
            CharacterMaster spawnedMaster = Run.SpawnStandInMaster(masterName, body.transform.position + body.transform.forward * distance,
                side == "ally" ? TeamIndex.Player : TeamIndex.Monster);
            spawned.Add(spawnedMaster);
            return spawnedMaster.GetBody();
        }

        public void Aim(CharacterBody target)
        {
            body.GetComponent<InputBankTest>().aimDirection = (target.transform.position - body.transform.position).normalized;
        }

        /// <summary>Runs one command line and returns what it prints, the stand-ins' log first.</summary>
        public string Command(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string output = "";
            switch (words.Length > 0 ? words[0] : "")
            {
                case "": break;
                case "hold": heldButtons.Add(words[1]); break;
                case "release": heldButtons.Remove(words[1]); break;
                case "press":
                    KeyCode key = Enum.Parse<KeyCode>(words[1]);
                    StandIn.SetKey(key, true);
                    Tick(1);
                    StandIn.SetKey(key, false);
                    break;
                case "spawn": output = "spawned " + Spawn(words[1], float.Parse(words[2]), words.Length > 3 ? words[3] : "LemurianMaster").name; break;
                case "aim": Aim(spawned[int.Parse(words[1])].GetBody()); break;
                case "damage":
                    body.healthComponent.TakeDamage(new DamageInfo { damage = float.Parse(words[1]), position = body.transform.position, procCoefficient = 1f });
                    break;
                case "click": StandInPointer.Click(GameObject.Find(words[1])); break;
                case "hover": StandInPointer.Enter(GameObject.Find(words[1])); break;
                case "drag": StandInPointer.DragTo(GameObject.Find(words[1]), GameObject.Find(words[2])); break;
                case "tick": Tick(words.Length > 1 ? int.Parse(words[1]) : 1); break;
                case "status": output = Status(); break;
                default: output = "commands: hold|release <skill1-4|sprint|jump>, press <KeyCode>, spawn enemy|ally <distance> [master], aim <n>, damage <amount>, click|hover <ui>, drag <ui> <ui>, tick [n], status"; break;
            }
            return string.Join(Environment.NewLine, StandIn.TakeLog().Append(output).Where(s => s.Length > 0));
        }

        public string Status()
        {
            MystPassiveManager manager = passiveManager;
            string buffs = string.Join(", ", BuffCatalog.buffDefs.Where(b => body.HasBuff(b)).Select(b => b.name + " x" + body.GetBuffCount(b)));
            string texts = string.Join(", ", UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => !string.IsNullOrEmpty(t.text)).Select(t => t.name + "=" + t.text));
            return $"state {body.GetComponent<EntityStateMachine>().state?.GetType().Name}, health {body.healthComponent.health:0.#}/{body.healthComponent.fullHealth:0.#}, magic {manager.magicRN:0.#}/{manager.magicMAX:0.#}, limit {master.GetComponent<MystMasterComponent>().limitRN:0.#}\n"
                + $"buffs: {buffs}\n"
                + $"equipped: {string.Join(", ", manager.equippedMagicites.Select(m => m.magicite.name + " Lv" + m.levelRN))}\n"
                + $"inventory: {string.Join(", ", manager.inventoryMagicites.Where(m => m != null && m.magicite.name != "").Select(m => m.magicite.name))}\n"
                + $"HUD: {texts}";
        }
    }
}
