// Stand-in for a shared base plug-in (its generic stat buffs, blinding damage type and volume fader): plain replacement written for MystMod's host; not the real code.
using BepInEx;
using R2API;
using RoR2;
using UnityEngine;

namespace OrographicGambitBaseMod
{
    // Loaded before MystMod; its Awake creates and registers the shared buffs the mod's Buffs.RegisterBuffs copies.
    [BepInPlugin(GUID, "OrographicGambitBaseMod", "1.0.0")]
    public class OrographicGambitPlugin : BaseUnityPlugin
    {
        public const string GUID = "com.OrographicGambit.BaseMod";

        private void Awake() => Modules.Buffs.RegisterBuffs();
    }
}

namespace OrographicGambitBaseMod.Modules
{
    public static class Buffs
    {
        public static BuffDef GenericASPlus, GenericASMinus, GenericDamagePlus, GenericDamageMinus, GenericMSPlus, GenericMSMinus,
            GenericArmorPlus, GenericArmorMinus, GenericRegenPlus, GenericRegenMinus;
        public static DamageAPI.ModdedDamageType Blind15s;

        public static void RegisterBuffs()
        {
            if (GenericASPlus) return;
            GenericASPlus = Add("GenericASPlus", false);
            GenericASMinus = Add("GenericASMinus", true);
            GenericDamagePlus = Add("GenericDamagePlus", false);
            GenericDamageMinus = Add("GenericDamageMinus", true);
            GenericMSPlus = Add("GenericMSPlus", false);
            GenericMSMinus = Add("GenericMSMinus", true);
            GenericArmorPlus = Add("GenericArmorPlus", false);
            GenericArmorMinus = Add("GenericArmorMinus", true);
            GenericRegenPlus = Add("GenericRegenPlus", false);
            GenericRegenMinus = Add("GenericRegenMinus", true);
            Blind15s = DamageAPI.ReserveDamageType();
        }

        private static BuffDef Add(string name, bool isDebuff)
        {
            BuffDef def = ScriptableObject.CreateInstance<BuffDef>();
            def.name = name;
            def.canStack = true;
            def.isDebuff = isDebuff;
            def.buffColor = isDebuff ? Color.red : Color.green;
            ContentAddition.AddBuffDef(def);
            return def;
        }
    }
}

namespace OrographicGambitBaseMod.Modules.Components
{
    // Fades the game's sound-effect and music volumes down between the fade-out times and back up between the
    // fade-in times (seconds since it was added), then removes itself; removed early, it restores full volume.
    public class VolumeController : MonoBehaviour
    {
        public static float sfxVolume = 1f, msxVolume = 1f;

        public float fadeOutStartTime, fadeOutEndTime, fadeInStartTime, fadeInEndTime;
        public bool fadeSFX, fadeMSX;
        private float age;
        private int phase;
        private static readonly string[] phaseNames = { "full", "fading out", "silent", "fading in", "restored" };

        private void Update()
        {
            age += Time.deltaTime;
            float level = age < fadeInStartTime
                ? 1f - Ramp(age, fadeOutStartTime, fadeOutEndTime)
                : Ramp(age, fadeInStartTime, fadeInEndTime);
            Apply(level);
            int now = age < fadeOutStartTime ? 0 : age < fadeOutEndTime ? 1 : age < fadeInStartTime ? 2 : age < fadeInEndTime ? 3 : 4;
            if (now != phase)
            {
                phase = now;
                StandIn.Log($"Volume fade: {phaseNames[phase]} (sfx {sfxVolume:0.00}, music {msxVolume:0.00})");
            }
            if (phase == 4) Destroy(this);
        }

        private void OnDestroy() => Apply(1f);

        private static float Ramp(float t, float start, float end) => end <= start ? (t >= start ? 1f : 0f) : Mathf.Clamp01((t - start) / (end - start));

        private void Apply(float level)
        {
            if (fadeSFX) sfxVolume = level;
            if (fadeMSX) msxVolume = level;
        }
    }
}
