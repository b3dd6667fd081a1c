// Stand-in for the game (RoR2 effects and sound: EffectManager, EffectData, EffectCatalog, Util, AkSoundEngine, Chat): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using RoR2.Projectile;
using UnityEngine;
using UnityEngine.Networking;

public enum AkCurveInterpolation
{
    AkCurveInterpolation_Log3, AkCurveInterpolation_Sine, AkCurveInterpolation_Log1, AkCurveInterpolation_InvSCurve,
    AkCurveInterpolation_Linear,
}

// The sound engine: events are posted by name or id, each post gets a playing id that can be stopped; nothing is heard, one log line each.
public static class AkSoundEngine
{
    private static uint nextPlayingId = 1;
    private static readonly Dictionary<uint, string> playing = new Dictionary<uint, string>();

    // FNV-1 32-bit over the lower-cased name.
    public static uint GetIDFromString(string s)
    {
        uint hash = 2166136261;
        foreach (char c in (s ?? "").ToLowerInvariant()) { hash *= 16777619; hash ^= (byte)c; }
        return hash;
    }

    public static uint PostEvent(string eventName, GameObject gameObject) => Post(eventName, gameObject, "");

    internal static uint Post(string eventName, GameObject gameObject, string suffix)
    {
        // Any non-empty name gets a fresh nonzero playing id in this stub, whether or not such an
        // event exists, while Wwise returns 0 for an event it cannot find in the loaded banks.
        if (string.IsNullOrEmpty(eventName)) return 0;
        uint id = nextPlayingId++;
        playing[id] = eventName;
        GetIDFromString(eventName);
        UnityEngine.StandIn.Log($"sound {eventName}{(gameObject ? " on " + gameObject.name : "")}{suffix}");
        return id;
    }

    public static void StopPlayingID(uint playingId) => StopPlayingID(playingId, 0, AkCurveInterpolation.AkCurveInterpolation_Linear);

    public static void StopPlayingID(uint playingId, int transitionDuration, AkCurveInterpolation fadeCurve)
    {
        if (playing.TryGetValue(playingId, out string name))
        {
            playing.Remove(playingId);
            UnityEngine.StandIn.Log($"sound stop {name}{(transitionDuration > 0 ? $" (fade {transitionDuration} ms)" : "")}");
        }
    }
}

namespace AK { internal static class StandInNamespace { } }

namespace RoR2.Audio { internal static class StandInNamespace { } }

namespace RoR2
{
    public enum EffectIndex { Invalid = -1 }

    public class EffectDef
    {
        public GameObject prefab;
        public string prefabName;
        public EffectComponent prefabEffectComponent;
        public VFXAttributes prefabVfxAttributes;
        public string spawnSoundEventName;
        public EffectIndex index = EffectIndex.Invalid;

        public EffectDef() { }

        public EffectDef(GameObject effectPrefab)
        {
            prefab = effectPrefab;
            prefabName = effectPrefab ? effectPrefab.name : null;
            prefabEffectComponent = effectPrefab ? effectPrefab.GetComponent<EffectComponent>() : null;
            prefabVfxAttributes = effectPrefab ? effectPrefab.GetComponent<VFXAttributes>() : null;
            spawnSoundEventName = prefabEffectComponent ? prefabEffectComponent.soundName : null;
        }
    }

    public static class EffectCatalog
    {
        private static readonly List<EffectDef> defs = new List<EffectDef>();

        public static bool Register(EffectDef def)
        {
            if (def == null || !def.prefab || defs.Exists(d => d.prefab == def.prefab)) return false;
            def.index = (EffectIndex)defs.Count;
            if (def.prefabEffectComponent) def.prefabEffectComponent.effectIndex = def.index;
            defs.Add(def);
            return true;
        }

        public static EffectDef GetEffectDef(EffectIndex index) => index >= 0 && (int)index < defs.Count ? defs[(int)index] : null;

        public static EffectIndex FindEffectIndexFromPrefab(GameObject prefab)
        {
            EffectDef def = prefab ? defs.Find(d => d.prefab == prefab) : null;
            return def != null ? def.index : EffectIndex.Invalid;
        }
    }

    public class EffectData
    {
        public Vector3 origin, start;
        public Quaternion rotation = Quaternion.identity;
        public float scale = 1f;
        public GameObject rootObject { get; set; }

        public void SetHurtBoxReference(HurtBox hurtBox) => rootObject = hurtBox ? hurtBox.gameObject : null;

        public EffectData Clone() => (EffectData)MemberwiseClone();
    }

    public class EffectComponent : MonoBehaviour
    {
        public EffectIndex effectIndex = EffectIndex.Invalid;
        public EffectData effectData;
        public bool applyScale, parentToReferencedTransform, positionAtReferencedTransform, disregardZScale;
        public string soundName;

        private void Start()
        {
            if (!string.IsNullOrEmpty(soundName)) Util.PlaySound(soundName, gameObject);
        }
    }

    public class VFXAttributes : MonoBehaviour
    {
        public enum VFXPriority { Low, Medium }
        public VFXPriority vfxPriority;
    }

    public class DestroyOnTimer : MonoBehaviour
    {
        public float duration;
        public bool resetAgeOnDisable;
        private float age;

        private void FixedUpdate()
        {
            age += Time.fixedDeltaTime;
            if (age >= duration) Destroy(gameObject);
        }

        private void OnDisable() { if (resetAgeOnDisable) age = 0f; }
    }

    // A streak from the effect's start to its origin, advancing at `speed`; destroyed once the tail reaches the end.
    public class Tracer : MonoBehaviour
    {
        public float speed = 1f, length = 1f;
        private Vector3 start, end;
        private float travelled, total;

        private void Start()
        {
            EffectComponent ec = GetComponent<EffectComponent>();
            end = ec && ec.effectData != null ? ec.effectData.origin : transform.position;
            start = ec && ec.effectData != null ? ec.effectData.start : transform.position;
            total = Vector3.Distance(start, end);
        }

        private void Update()
        {
            travelled += speed * Time.deltaTime;
            transform.position = Vector3.Lerp(start, end, total > 0f ? Mathf.Clamp01(travelled / total) : 1f);
            if (travelled - length >= total) Destroy(gameObject);
        }
    }

    public static class EffectManager
    {
        public static void SpawnEffect(EffectIndex effectIndex, EffectData effectData, bool transmit)
        {
            EffectDef def = EffectCatalog.GetEffectDef(effectIndex);
            if (def != null) SpawnEffect(def.prefab, effectData, transmit);
        }

        /// <summary>
        /// transmit is ignored here and nothing is sent to other peers, unlike the game, where a
        /// server call with transmit true also forwards the effect to clients.
        /// </summary>
        public static void SpawnEffect(GameObject effectPrefab, EffectData effectData, bool transmit)
        {
            if (!effectPrefab) return;
            effectData ??= new EffectData();
            StandIn.Log($"effect {effectPrefab.name} at {effectData.origin}");
            // Effects that clean up after themselves are put in the scene, so their behaviours run.
            if (!effectPrefab.GetComponent<DestroyOnTimer>()) return;
            EffectComponent prefabComponent = effectPrefab.GetComponent<EffectComponent>();
            Transform root = effectData.rootObject ? effectData.rootObject.transform : null;
            Vector3 position = prefabComponent && prefabComponent.positionAtReferencedTransform && root ? root.position : effectData.origin;
            GameObject instance = UnityEngine.Object.Instantiate(effectPrefab, position, effectData.rotation);
            EffectComponent component = instance.GetComponent<EffectComponent>();
            if (component)
            {
                component.effectData = effectData.Clone();
                if (component.applyScale) instance.transform.localScale = new Vector3(effectData.scale, effectData.scale, component.disregardZScale ? 1f : effectData.scale);
                if (component.parentToReferencedTransform && root) instance.transform.SetParent(root, true);
            }
        }

        public static void SimpleImpactEffect(GameObject effectPrefab, Vector3 hitPos, Vector3 normal, bool transmit)
            => SpawnEffect(effectPrefab, new EffectData { origin = hitPos, rotation = normal == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(normal) }, transmit);
    }

    public class NetworkSoundEventDef : ScriptableObject
    {
        public string eventName;
        public uint akId;
    }

    public static class NetworkSoundEventCatalog
    {
        private static readonly List<NetworkSoundEventDef> defs = new List<NetworkSoundEventDef>();

        public static bool Register(NetworkSoundEventDef def)
        {
            if (!def || defs.Contains(def)) return false;
            if (def.akId == 0) def.akId = AkSoundEngine.GetIDFromString(def.eventName);
            defs.Add(def);
            return true;
        }
    }

    public static class Chat
    {
        public static void AddMessage(string message) => StandIn.Log($"chat {message}");
    }

    public static class Util
    {
        public static uint PlaySound(string soundString, GameObject gameObject) => AkSoundEngine.PostEvent(soundString, gameObject);

        public static uint PlayAttackSpeedSound(string soundString, GameObject gameObject, float attackSpeedStat)
            => AkSoundEngine.Post(soundString, gameObject, $" (attack speed {attackSpeedStat:0.##})");

        public static bool CheckRoll(float percentChance, float luck = 0f, CharacterMaster effectOriginMaster = null)
        {
            if (percentChance <= 0f) return false;
            float roll = RoR2Application.rng.nextNormalizedFloat * 100f;
            if (luck > 0f) for (int i = 0; i < (int)luck; i++) roll = Mathf.Min(roll, RoR2Application.rng.nextNormalizedFloat * 100f);
            if (luck < 0f) for (int i = 0; i < (int)-luck; i++) roll = Mathf.Max(roll, RoR2Application.rng.nextNormalizedFloat * 100f);
            return roll < percentChance;
        }

        /// <summary>
        /// Luck is fixed at 0 in this stub, unlike the game, where this overload takes the luck
        /// value from the given master.
        /// </summary>
        public static bool CheckRoll(float percentChance, CharacterMaster effectOriginMaster) => CheckRoll(percentChance, 0f, effectOriginMaster);

        /// <summary>
        /// On the server, every object counts as having authority in this stub, unlike the game,
        /// which also requires that no client holds authority over it.
        /// </summary>
        public static bool HasEffectiveAuthority(NetworkIdentity networkIdentity)
            => networkIdentity && (networkIdentity.hasAuthority || NetworkServer.active);

        /// <summary>
        /// removeStun is ignored in this stub, unlike the game, which clears stun through the
        /// body's SetStateOnHurt.
        /// </summary>
        public static void CleanseBody(CharacterBody characterBody, bool removeDebuffs, bool removeBuffs, bool removeCooldownBuffs, bool removeDots, bool removeStun, bool removeNearbyProjectiles)
        {
            if (!characterBody) return;
            foreach (BuffDef buff in BuffCatalog.buffDefs)
            {
                if (!buff || !characterBody.HasBuff(buff)) continue;
                bool remove = buff.isCooldown ? removeCooldownBuffs : buff.isDebuff ? removeDebuffs : removeBuffs;
                if (!remove) continue;
                characterBody.ClearTimedBuffs(buff);
                for (int n = characterBody.GetBuffCount(buff); n > 0; n--) characterBody.RemoveBuff(buff);
            }
            if (removeDots) DotController.RemoveAllDots(characterBody.gameObject);
            if (removeNearbyProjectiles)
            {
                TeamIndex team = TeamComponent.GetObjectTeam(characterBody.gameObject);
                foreach (ProjectileController p in ProjectileController.StandInInstances())
                    if (p.teamIndex != team && Vector3.Distance(p.transform.position, characterBody.transform.position) <= 6f)
                        UnityEngine.Object.Destroy(p.gameObject);
            }
        }
    }
}
