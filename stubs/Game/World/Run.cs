// Stand-in for the game (RoR2 run and stage: Run, Stage, SceneDef, SceneCatalog, Xoroshiro128Plus, RoR2Application, Console): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using RoR2.ExpansionManagement;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2.ExpansionManagement
{
    /// <summary>
    /// Imitates the RoR2 run flow with no scenes loaded. StartStandInRun seeds three generators
    /// from one seed and enters the first stage, and each stage entry picks the next scene by stage
    /// order from a fixed list. Stage.BeginAdvanceStage counts down before Run.AdvanceStage, which
    /// adds a cleared stage only when leaving a normal stage. ExpansionDef is an empty
    /// ScriptableObject here, while the game's carries fields of its own.
    /// </summary>
    public class ExpansionDef : ScriptableObject { }
}

namespace RoR2
{
    // xoroshiro128+ seeded through splitmix64.
    public class Xoroshiro128Plus
    {
        private ulong s0, s1;

        public Xoroshiro128Plus(ulong seed)
        {
            ulong x = seed;
            s0 = SplitMix(ref x);
            s1 = SplitMix(ref x);
        }

        private static ulong SplitMix(ref ulong x)
        {
            ulong z = x += 0x9E3779B97F4A7C15UL;
            z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
            z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
            return z ^ (z >> 31);
        }

        private static ulong Rotl(ulong v, int k) => (v << k) | (v >> (64 - k));

        public ulong nextUlong
        {
            get
            {
                ulong a = s0, b = s1, result = a + b;
                b ^= a;
                s0 = Rotl(a, 24) ^ b ^ (b << 16);
                s1 = Rotl(b, 37);
                return result;
            }
        }

        public float nextNormalizedFloat => (nextUlong >> 40) / (float)(1UL << 24);
        public int RangeInt(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : minInclusive + (int)(nextUlong % (ulong)(maxExclusive - minInclusive));
        public T NextElementUniform<T>(IList<T> list) => list[RangeInt(0, list.Count)];
    }

    public enum SceneType { Invalid, Stage, Intermission }

    public class SceneDef : ScriptableObject
    {
        public string cachedName;
        public SceneType sceneType;
        public int stageOrder;
        public ExpansionDef requiredExpansion;
    }

    public static class SceneCatalog
    {
        public static readonly ExpansionDef dlc1 = MakeExpansion("DLC1");
        /// <summary>
        /// A fixed list of twelve scenes, where only sulfurpools needs DLC1; the game fills its
        /// catalog from its content and has many more scenes.
        /// </summary>
        private static readonly List<SceneDef> scenes = new List<SceneDef>
        {
            Scene("golemplains", SceneType.Stage, 1), Scene("blackbeach", SceneType.Stage, 1), Scene("goolake", SceneType.Stage, 2),
            Scene("foggyswamp", SceneType.Stage, 2), Scene("sulfurpools", SceneType.Stage, 2, dlc1), Scene("frozenwall", SceneType.Stage, 3),
            Scene("dampcavesimple", SceneType.Stage, 4), Scene("skymeadow", SceneType.Stage, 5),
            Scene("arena", SceneType.Intermission, 0), Scene("artifactworld", SceneType.Intermission, 0),
            Scene("bazaar", SceneType.Intermission, 0), Scene("goldshores", SceneType.Intermission, 0),
        };

        private static ExpansionDef MakeExpansion(string n)
        {
            ExpansionDef e = ScriptableObject.CreateInstance<ExpansionDef>();
            e.name = n;
            return e;
        }

        private static SceneDef Scene(string n, SceneType type, int order, ExpansionDef expansion = null)
        {
            SceneDef s = ScriptableObject.CreateInstance<SceneDef>();
            s.name = s.cachedName = n;
            s.sceneType = type;
            s.stageOrder = order;
            s.requiredExpansion = expansion;
            return s;
        }

        public static SceneDef GetSceneDefFromSceneName(string sceneName) => scenes.Find(s => s.cachedName == sceneName);

        // The first normal stage after `current` in stage order, wrapping round after the last.
        internal static SceneDef NextStage(SceneDef current, Xoroshiro128Plus rng, Run run)
        {
            int order = current && current.sceneType == SceneType.Stage ? current.stageOrder : 0;
            int maxOrder = 0;
            foreach (SceneDef s in scenes) if (s.sceneType == SceneType.Stage) maxOrder = Math.Max(maxOrder, s.stageOrder);
            int next = order % maxOrder + 1;
            var options = scenes.FindAll(s => s.sceneType == SceneType.Stage && s.stageOrder == next && (!s.requiredExpansion || run.IsExpansionEnabled(s.requiredExpansion)));
            return rng.NextElementUniform(options);
        }
    }

    public class Run : NetworkBehaviour
    {
        public static Run instance;
        public Xoroshiro128Plus runRNG, nextStageRng, treasureRng;
        public int stageClearCount;
        public SceneDef nextStageScene;
        private float runStopwatch;
        private bool runStopwatchPaused;
        private int pauseAskedFrame = -1;
        private readonly HashSet<ExpansionDef> enabledExpansions = new HashSet<ExpansionDef>();

        public bool isRunStopwatchPaused => runStopwatchPaused;

        // Host-facing: puts a run (and the managers it needs) in the scene and enters the first stage.
        public static Run StartStandInRun(ulong seed = 1, string firstSceneName = "golemplains")
        {
            if (!RoR2Application.instance) RoR2Application.instance = new GameObject("RoR2Application").AddComponent<RoR2Application>();
            if (!GlobalEventManager.instance) new GameObject("GlobalEventManager").AddComponent<GlobalEventManager>();
            if (instance) Destroy(instance.gameObject);
            var go = new GameObject("Run");
            go.AddComponent<NetworkIdentity>();
            Run run = go.AddComponent<Run>();
            run.runRNG = new Xoroshiro128Plus(seed);
            run.nextStageRng = new Xoroshiro128Plus(run.runRNG.nextUlong);
            run.treasureRng = new Xoroshiro128Plus(run.runRNG.nextUlong);
            // DLC1 is always enabled here, whereas the game takes the enabled expansions from the
            // run's rules.
            run.enabledExpansions.Add(SceneCatalog.dlc1);
            StandIn.Log($"run start (seed {seed})");
            run.EnterStage(SceneCatalog.GetSceneDefFromSceneName(firstSceneName) ?? throw new ArgumentException($"no scene '{firstSceneName}'"));
            return run;
        }

        // Host-facing: spawns a master prefab (by catalog name) on a team and its body at a position.
        public static CharacterMaster SpawnStandInMaster(string masterName, Vector3 position, TeamIndex teamIndex)
        {
            GameObject prefab = MasterCatalog.FindMasterPrefab(masterName) ?? throw new ArgumentException($"no master '{masterName}'");
            CharacterMaster master = Instantiate(prefab, position, Quaternion.identity).GetComponent<CharacterMaster>();
            master.teamIndex = teamIndex;
            master.SpawnBody(position, Quaternion.identity);
            return master;
        }

        private void Awake() => instance = this;
        private void OnDestroy() { if (instance == this) instance = null; }

        private void FixedUpdate()
        {
            // The game works the pause out again every tick, so a pause holds only while something asks for it each tick.
            if (runStopwatchPaused && pauseAskedFrame < Time.frameCount - 1) SetRunStopwatchPaused(false);
            if (!runStopwatchPaused) runStopwatch += Time.fixedDeltaTime;
        }

        public float GetRunStopwatch() => runStopwatch;

        public void SetRunStopwatchPaused(bool isPaused)
        {
            if (isPaused) pauseAskedFrame = Time.frameCount;
            if (runStopwatchPaused == isPaused) return;
            runStopwatchPaused = isPaused;
            StandIn.Log(isPaused ? "run timer paused" : "run timer resumed");
        }

        public bool IsExpansionEnabled(ExpansionDef expansionDef) => !expansionDef || enabledExpansions.Contains(expansionDef);

        private void EnterStage(SceneDef sceneDef)
        {
            if (Stage.instance) Destroy(Stage.instance.gameObject);
            Stage stage = new GameObject("Stage").AddComponent<Stage>();
            stage.sceneDef = sceneDef;
            nextStageScene = SceneCatalog.NextStage(sceneDef, nextStageRng, this);
            StandIn.Log($"stage {sceneDef.cachedName} (cleared {stageClearCount}, next {nextStageScene.cachedName})");
        }

        public void AdvanceStage(SceneDef nextScene)
        {
            if (!nextScene) return;
            if (Stage.instance && Stage.instance.sceneDef && Stage.instance.sceneDef.sceneType == SceneType.Stage) stageClearCount++;
            EnterStage(nextScene);
        }
    }

    public class Stage : NetworkBehaviour
    {
        public static Stage instance;
        public SceneDef sceneDef;

        private void Awake() => instance = this;
        private void OnDestroy() { if (instance == this) instance = null; }

        private SceneDef destination;
        private float transitionLeft;

        // Advancing fades the stage out first (1 s); the run enters the destination when the fade ends. A stage that is
        // already advancing ignores further calls.
        public void BeginAdvanceStage(SceneDef destinationStage)
        {
            if (destination || !Run.instance || !destinationStage) return;
            destination = destinationStage;
            transitionLeft = 1f;
            StandIn.Log($"advancing to {destinationStage.cachedName}");
        }

        private void FixedUpdate()
        {
            if (destination && Run.instance && (transitionLeft -= Time.fixedDeltaTime) <= 0f) Run.instance.AdvanceStage(destination);
        }
    }

    public class RoR2Application : MonoBehaviour
    {
        public static RoR2Application instance;
        public static readonly Xoroshiro128Plus rng = new Xoroshiro128Plus((ulong)DateTime.UtcNow.Ticks);

        private void Awake() { if (!instance) instance = this; }
    }

    // The game's console: commands by name; `pause` opens and closes the pause screen.
    public class Console
    {
        public static Console instance = new Console();
        public bool paused;
        private readonly Dictionary<string, Action<string[]>> commands;

        public Console()
        {
            // Only these two commands exist here, while the game's console registers many more.
            commands = new Dictionary<string, Action<string[]>>(StringComparer.OrdinalIgnoreCase)
            {
                ["pause"] = args => { paused = !paused; StandIn.Log(paused ? "pause screen opened" : "pause screen closed"); },
                ["say"] = args => Chat.AddMessage(string.Join(" ", args)),
            };
        }

        public void SubmitCmd(NetworkUser sender, string cmd, bool recordSubmit = false)
        {
            string[] parts = (cmd ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return;
            if (!commands.TryGetValue(parts[0], out Action<string[]> run)) { StandIn.Log($"console: unknown command '{parts[0]}'"); return; }
            run(parts[1..]);
        }
    }

    public class DummyPingableInteraction : MonoBehaviour, IInteractable { }

    public class SceneCamera : MonoBehaviour { }
}

namespace RoR2.Networking
{
    public static class NetworkExtensions
    {
        public static void WriteBuffIndex(this NetworkWriter writer, BuffIndex buffIndex) => writer.Write((int)buffIndex);
        public static BuffIndex ReadBuffIndex(this NetworkReader reader) => (BuffIndex)reader.ReadInt32();
    }
}

namespace HG { internal static class StandInNamespace { } }
namespace MonoMod.RuntimeDetour { internal static class StandInNamespace { } }

namespace MonoMod.Cil
{
    public class RuntimeILReferenceBag
    {
        public static class FastDelegateInvokers { }
    }
}
