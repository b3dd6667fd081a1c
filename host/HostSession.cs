/*
 * Runs one game session from text commands. Start loads the plug-ins and sets Myst's class. It
 * wires a player master to a local and network user, spawns the body, creates the HUD and runs one
 * frame. Command then splits each line and sends it to helpers that change input, spawn
 * characters, give items, set options or report status. heldButtons is filled by Command and read
 * by Tick on every frame. Start must come before any other member, because body, passiveManager
 * and limit are all read through master.
 */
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
        /// <summary>
        /// The order here is the passive variant index: "Sorcerer" is at index 2, so Start sets the
        /// passive family's default variant to 2.
        /// </summary>
        public static readonly string[] Classes = { "Mystic", "Warrior", "Sorcerer", "Nomad" };
        /// <summary>
        /// The keys are the names accepted after --with; Start looks each one up with the indexer,
        /// so a name that is not listed throws KeyNotFoundException.
        /// </summary>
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
        /// <summary>
        /// Read again on every access, so these follow whatever body master has at the time.
        /// </summary>
        public CharacterBody body => master.GetBody();
        public MystPassiveManager passiveManager => body.GetComponent<MystPassiveManager>();
        /// <summary>Myst's limit as her passive manager keeps it (the master's copy is written back only when the body goes).</summary>
        public float limit => (float)typeof(MystPassiveManager).GetField("limitRN", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(passiveManager);
        /// <summary>
        /// Filled in spawn order, so "aim 0" targets the first character spawned.
        /// </summary>
        public readonly List<CharacterMaster> spawned = new List<CharacterMaster>();
        /// <summary>
        /// Holds button names added by hold and use; Tick only checks seven of them, so any other
        /// name stays in the set with no effect.
        /// </summary>
        private readonly HashSet<string> heldButtons = new HashSet<string>();
        /// <summary>
        /// Commands that need a body; Command answers "no body" for these before reaching their own
        /// cases.
        /// </summary>
        private static readonly string[] BodyCommands = { "spawn", "aim", "loadout", "move", "damage", "status", "limit", "equip", "items", "arena" };

        /// <summary>Loads the plug-ins (MystMod last), starts the run and spawns Myst with the class.</summary>
        public static HostSession Start(string className, IEnumerable<string> plugins, string configPath)
        {
            // Set before any plug-in loads, so their config files go under this path.
            Paths.ConfigPath = configPath;
            Chainloader.LoadPlugin(typeof(OrographicGambitBaseMod.OrographicGambitPlugin));
            foreach (string plugin in plugins)
            {
                // A plug-in named twice is loaded twice; an unknown name throws before MystPlugin
                // is loaded.
                Chainloader.LoadPlugin(OtherPlugins[plugin]);
            }
            Chainloader.LoadPlugin(typeof(MystPlugin));

            GameObject bodyPrefab = BodyCatalog.FindBodyPrefab("ValrodorMystBody");
            // The body's first GenericSkill is taken as the passive slot; setting the default
            // variant before SpawnBody makes the new body start with the chosen class.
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
            // The master outlives its body, so session.master stays usable after death and body
            // commands answer "no body" instead of failing.
            session.master.destroyOnBodyDeath = false;
            // Player 0 here is the same Rewired player whose Sprint button Tick sets on every
            // frame.
            LocalUser localUser = LocalUserManager.AddUser(ReInput.players.GetPlayer(0), new UserProfile());
            NetworkUser networkUser = new GameObject("NetworkUser").AddComponent<NetworkUser>();
            networkUser.localUser = localUser;
            networkUser.master = session.master;
            localUser.currentNetworkUser = networkUser;
            controller.networkUser = networkUser;
            session.master.SpawnBody(Vector3.zero, Quaternion.identity);
            HUD.StandInCreate();
            // One frame runs before the session is returned, so the first status already sees a
            // started body and HUD.
            session.Tick(1);
            return session;
        }

        /// <summary>Advances the game by frames, pushing the held buttons into Myst's input bank each frame.</summary>
        public void Tick(int frames)
        {
            // The input bank is looked up again on every frame. Without a body, only the sprint
            // button and StandIn.Tick run. A button held across "tick 5" reads as pressed for all
            // five frames.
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
                    inputBank.activateEquipment.PushState(heldButtons.Contains("equipment"));
                }
                // Sprint is also set on the Rewired player, for code that reads the action rather
                // than the input bank.
                ReInput.players.GetPlayer(0).SetButton(ActionIds.Sprint, heldButtons.Contains("sprint"));
                StandIn.Tick(1);
            }
        }

        public CharacterBody Spawn(string side, float distance, string masterName = "LemurianMaster")
        {
            // The spawn point is distance units along Myst's forward direction, for example 10
            // ahead for "spawn enemy 10"; "ally" gives the player team and any other word gives
            // the monster team.
            CharacterMaster spawnedMaster = Run.SpawnStandInMaster(masterName, body.transform.position + body.transform.forward * distance,
                side == "ally" ? TeamIndex.Player : TeamIndex.Monster);
            spawned.Add(spawnedMaster);
            return spawnedMaster.GetBody();
        }

        public void Aim(CharacterBody target)
        {
            // Set once, so the aim does not follow the target if it moves.
            body.GetComponent<InputBankTest>().aimDirection = (target.transform.position - body.transform.position).normalized;
        }

        /// <summary>Runs one command line and returns what it prints, the stand-ins' log first.</summary>
        public string Command(string line)
        {
            // Empty entries are removed, so extra spaces between words do not shift the arguments.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string output = "";
            switch (words.Length > 0 ? words[0] : "")
            {
                case "": break;
                // This guard comes before the other cases, so body commands never run without a
                // body, while tick, give, hold and the rest still do.
                case string bodyCommand when !body && BodyCommands.Contains(bodyCommand): output = "no body"; break;
                // A word that parses as a KeyCode becomes a key state; anything else, such as
                // skill1, becomes a button name for Tick.
                case "hold": if (Enum.TryParse(words[1], out KeyCode heldKey)) StandIn.SetKey(heldKey, true); else heldButtons.Add(words[1]); break;
                case "release": if (Enum.TryParse(words[1], out KeyCode releasedKey)) StandIn.SetKey(releasedKey, false); else heldButtons.Remove(words[1]); break;
                case "press":
                    // Unlike hold, the word must be a KeyCode, or Enum.Parse throws; the key is
                    // down for exactly one frame.
                    KeyCode key = Enum.Parse<KeyCode>(words[1]);
                    StandIn.SetKey(key, true);
                    Tick(1);
                    StandIn.SetKey(key, false);
                    break;
                case "use": heldButtons.Add("equipment"); Tick(1); heldButtons.Remove("equipment"); break;
                case "spawn": output = "spawned " + Spawn(words[1], float.Parse(words[2]), words.Length > 3 ? words[3] : "LemurianMaster").name; break;
                case "aim": Aim(spawned[int.Parse(words[1])].GetBody()); break;
                // The slot indexes the body's GenericSkill components in order, with 0 being the
                // passive family from Start; the variant indexes that slot's family.
                case "loadout": GenericSkill loadoutSlot = body.GetComponents<GenericSkill>()[int.Parse(words[1])]; loadoutSlot.SetBaseSkill(loadoutSlot.skillFamily.variants[int.Parse(words[2])].skillDef); break;
                // The vector stays set until the next move, so "move 0 0" is needed to stop.
                case "move": body.GetComponent<InputBankTest>().moveVector = new Vector3(float.Parse(words[1]), 0f, float.Parse(words[2])); break;
                case "damage":
                    // With no attacker, Hooks measures the direction from this position, which is
                    // the body's own position. The dot product is then 0, so a block never reduces
                    // this hit, while a parry or reflect still takes it.
                    body.healthComponent.TakeDamage(new DamageInfo { damage = float.Parse(words[1]), position = body.transform.position, procCoefficient = 1f });
                    break;
                case "click": StandInPointer.Click(GameObject.Find(words[1])); break;
                case "hover": StandInPointer.Enter(GameObject.Find(words[1])); break;
                case "drag": StandInPointer.DragTo(GameObject.Find(words[1]), GameObject.Find(words[2])); break;
                // With no count, one frame runs.
                case "tick": Tick(words.Length > 1 ? int.Parse(words[1]) : 1); break;
                case "status": output = Status(); break;
                case "limit": passiveManager.GrantNetworkedLimit(float.Parse(words[1]), true); break;
                case "equip": Equip(int.Parse(words[1]), int.Parse(words[2])); break;
                case "give": Give(words[1], words.Length > 2 ? int.Parse(words[2]) : 1); break;
                case "items": output = Items(); break;
                // The last word is the value and the words between are the key: "option Some Key
                // 1,0,0" sets "Some Key" to a colour.
                case "option": output = SetOption(string.Join(" ", words.Skip(1).SkipLast(1)), words.Last()); break;
                case "arena": Arena(words[1]); break;
                case "show":
                    GameObject shown = GameObject.Find(words[1]);
                    output = shown ? $"{shown.name}: scale {shown.transform.localScale}" : "no active " + words[1];
                    break;
                default: output = "commands: hold|release <skill1-4|sprint|jump|KeyCode>, press <KeyCode>, use (the equipment key), spawn enemy|ally <distance> [master], aim <n>, loadout <skill 0-4> <variant>, move <x> <z>, damage <amount>, click|hover <ui>, drag <ui> <ui>, tick [n], status, give <item|equipment> [count], items, option <key> <value|r,g,b>, arena <waiting-area radius>|off, show <object>, limit <amount>, equip <slot 0-15> <magicite #>"; break;
            }
            // Log lines come first and empty strings are dropped, so a silent command returns "".
            return string.Join(Environment.NewLine, StandIn.TakeLog().Append(output).Where(s => s.Length > 0));
        }

        /// <summary>Gives Myst's master an item (a negative count takes it), or sets its equipment.</summary>
        public void Give(string name, int count)
        {
            // The name is tried as an item first and only then as equipment; a negative count goes
            // to GiveItem as it is.
            ItemIndex item = ItemCatalog.FindItemIndex(name);
            if (item != ItemIndex.None) master.inventory.GiveItem(item, count);
            else master.inventory.SetEquipmentIndex(EquipmentCatalog.FindEquipmentIndex(name));
        }

        /// <summary>
        /// Held items and equipment, each with the model children its display rules on Myst's body attach to,
        /// and the equipped slots the menu shows (8, and 2 more per ExtraSlots step).
        /// </summary>
        public string Items()
        {
            ItemDisplayRuleSet rules = body.GetComponentInChildren<CharacterModel>().itemDisplayRuleSet;
            // Items come in acquisition order, then the current equipment; the truthiness filter
            // drops null defs, such as when no equipment is held.
            var held = master.inventory.itemAcquisitionOrder.Select(i => (UnityEngine.Object)ItemCatalog.GetItemDef(i))
                .Append(EquipmentCatalog.GetEquipmentDef(master.inventory.currentEquipmentIndex)).Where(d => d);
            // A missing rule set prints "no rule set"; a missing rule group prints empty brackets.
            return "items: " + string.Join(", ", held.Select(d => d.name + " shown on [" + (rules ? string.Join(" ", (rules.FindDisplayRuleGroup(d).rules
                ?? new ItemDisplayRule[0]).Select(r => r.childName)) : "no rule set") + "]"))
                + $"\nmenu slots {8 + 2 * MystRunComponent.Instance.menuAnimator.GetInteger("ExtraSlots")}";
        }

        /// <summary>Changes a settings-menu option as the menu does (a colour as r,g,b); without the menu plug-in there is none.</summary>
        public static string SetOption(string key, string text)
        {
            if (RiskOfOptions.ModSettingsManager.Find(key) == null) return "no settings option " + key;
            // A comma makes the value a colour: "1,0.5,0" becomes Color(1, 0.5, 0). Fewer than
            // three parts throws at rgb[2], and a value with no comma is passed on as text.
            float[] rgb = text.Contains(',') ? text.Split(',').Select(float.Parse).ToArray() : null;
            RiskOfOptions.ModSettingsManager.SetOption(key, rgb != null ? new Color(rgb[0], rgb[1], rgb[2]) : text);
            return "";
        }

        /// <summary>Turns the arena mode on with its waiting area centred on Myst, or off.</summary>
        public void Arena(string radius)
        {
            NS_KingKombatArena.KingKombatArenaMainPlugin.s_GAME_MODE_ACTIVE = radius != "off";
            // The centre moves to Myst even for "off", where the radius becomes 0.
            NS_KingKombatArena.KingKombatArenaMainPlugin.waitingAreaCenter = body.transform.position;
            NS_KingKombatArena.KingKombatArenaMainPlugin.waitingAreaRadius = radius == "off" ? 0f : float.Parse(radius);
        }

        /// <summary>Puts catalog magicite #index into an equipped slot and re-equips, as a drop in the menu does.</summary>
        public void Equip(int slot, int index)
        {
            passiveManager.equippedMagicites[slot] = new MystMod.SkillStates.ObtainedMagicite { magicite = MagiciteDefs.magicites[index] };
            // The new entry is set up before EquipMagicite reads the equipped slots.
            passiveManager.equippedMagicites[slot].SetUpMagicite();
            passiveManager.EquipMagicite();
        }

        public string Status()
        {
            MystPassiveManager manager = passiveManager;
            // Buffs are listed in catalog order with their stack counts.
            string buffs = string.Join(", ", BuffCatalog.buffDefs.Where(b => body.HasBuff(b)).Select(b => b.name + " x" + body.GetBuffCount(b)));
            // Every active Text with non-empty text, as name=text, gathered from the whole scene
            // rather than only Myst's HUD.
            string texts = string.Join(", ", UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => !string.IsNullOrEmpty(t.text)).Select(t => t.name + "=" + t.text));
            // The body's first state machine and the one named "Weapon"; the null-conditional
            // operator prints an empty name when either has no state.
            return $"state {body.GetComponent<EntityStateMachine>().state?.GetType().Name}, weapon {EntityStateMachine.FindByCustomName(body.gameObject, "Weapon").state?.GetType().Name}, at {body.transform.position}, health {body.healthComponent.health:0.#}/{body.healthComponent.fullHealth:0.#}, magic {manager.magicRN:0.#}/{manager.magicMAX:0.#}, limit {limit:0.#}\n"
                + $"buffs: {buffs}\n"
                + $"equipped: {string.Join(", ", manager.equippedMagicites.Select(m => Language.GetString(m.magicite.name) + " Lv" + m.levelRN))}\n"
                + $"inventory: {string.Join(", ", manager.inventoryMagicites.Where(m => m != null && m.magicite.name != "").Select(m => Language.GetString(m.magicite.name)))}\n"
                + $"HUD: {texts}";
        }
    }
}
