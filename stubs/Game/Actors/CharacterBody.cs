// Stand-in for the game (CharacterBody, BuffDef, BuffIndex): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public enum BuffIndex { None = -1 }

    public class EliteDef : ScriptableObject { }

    public class BuffDef : ScriptableObject
    {
        public BuffIndex buffIndex = BuffIndex.None;
        public Color buffColor = Color.white;
        public bool canStack, isDebuff, isCooldown;
        public Sprite iconSprite;
        public EliteDef eliteDef;
    }

    // Stats (RecalculateStats, documented formula):
    //   n = level - 1;  stat = base<Stat> + level<Stat> * n   for maxHealth, maxShield, moveSpeed, jumpPower, damage, attackSpeed, crit, armor;
    //   acceleration = baseAcceleration; maxJumpCount = baseJumpCount;
    //   then the game buffs the mod applies: Slow50 moveSpeed x0.5; Weak armor -30, moveSpeed x0.6, damage x0.6; Entangle moveSpeed and jumpPower 0;
    //   then sprinting moveSpeed x sprintingSpeedMultiplier.
    // Subscribers of On.RoR2.CharacterBody.RecalculateStats run around that and may change the public stat fields afterwards.
    // Stats are recalculated on Awake (without hooks), on Start, and whenever buffs, sprinting, level or the inventory change.
    public class CharacterBody : NetworkBehaviour
    {
        private static readonly List<CharacterBody> instances = new List<CharacterBody>();
        public static readonly ReadOnlyCollection<CharacterBody> readOnlyInstancesList = instances.AsReadOnly();
        public static event Action<CharacterBody> onBodyStartGlobal;
        public static event Action<CharacterBody> onBodyInventoryChangedGlobal;
        public event Action onInventoryChanged;

        public string baseNameToken, subtitleNameToken;
        public Color bodyColor = Color.white;
        public Texture portraitIcon;
        public GameObject _defaultCrosshairPrefab;
        public GameObject preferredPodPrefab;
        public Transform aimOriginTransform, coreTransform;
        public bool hideCrosshair;
        public uint skinIndex;
        public GameObject masterObject;

        public float baseMaxHealth = 100f, baseRegen = 1f, baseMaxShield, baseMoveSpeed = 7f, baseAcceleration = 80f, baseJumpPower = 15f,
            baseDamage = 12f, baseAttackSpeed = 1f, baseCrit = 1f, baseArmor;
        public int baseJumpCount = 1;
        public float levelMaxHealth = 30f, levelMaxShield, levelMoveSpeed, levelJumpPower, levelDamage = 2.4f,
            levelAttackSpeed, levelCrit, levelArmor;
        public float sprintingSpeedMultiplier = 1.45f;

        public float maxHealth, maxShield, moveSpeed, acceleration, jumpPower, damage, attackSpeed, crit, armor;
        public int maxJumpCount;
        private float _level = 1f;

        public float outOfCombatStopwatch, outOfDangerStopwatch, aimTimer;

        private bool sprinting, disablingHurtBoxesValue, recalculating, statsDirty;
        private Dictionary<BuffDef, int> buffCounts;
        private List<(BuffDef def, float timer)> timedBuffs;
        private Inventory subscribedInventory;

        public float level { get => _level; set { if (_level == value) return; _level = value; MarkStatsDirty(); } }
        public CharacterMaster master => masterObject ? masterObject.GetComponent<CharacterMaster>() : null;
        public Inventory inventory { get { CharacterMaster m = master; return m ? m.inventory : null; } }
        public HealthComponent healthComponent => GetComponent<HealthComponent>();
        public SkillLocator skillLocator => GetComponent<SkillLocator>();
        public ModelLocator modelLocator => GetComponent<ModelLocator>();
        public CharacterMotor characterMotor => GetComponent<CharacterMotor>();
        public CharacterDirection characterDirection => GetComponent<CharacterDirection>();
        public InputBankTest inputBank => GetComponent<InputBankTest>();
        public EquipmentSlot equipmentSlot => GetComponent<EquipmentSlot>();
        public NetworkIdentity networkIdentity => GetComponent<NetworkIdentity>();
        public bool hasEffectiveAuthority => Util.HasEffectiveAuthority(networkIdentity);
        public bool isPlayerControlled { get { CharacterMaster m = master; return m && m.playerCharacterMasterController; } }

        public HurtBoxGroup hurtBoxGroup
        {
            get
            {
                ModelLocator ml = modelLocator;
                HurtBoxGroup g = ml && ml.modelTransform ? ml.modelTransform.GetComponent<HurtBoxGroup>() : null;
                return g ? g : GetComponentInChildren<HurtBoxGroup>();
            }
        }

        public HurtBox mainHurtBox
        {
            get
            {
                HurtBoxGroup g = hurtBoxGroup;
                if (g && g.mainHurtBox) return g.mainHurtBox;
                return GetComponentInChildren<HurtBox>();
            }
        }

        // The transform stands on the ground plane; core and aim origin use their transforms when the body has them.
        public Vector3 footPosition => transform.position;
        public Vector3 corePosition => coreTransform ? coreTransform.position : transform.position;
        public Vector3 aimOrigin => aimOriginTransform ? aimOriginTransform.position : corePosition;

        public bool isSprinting
        {
            get => sprinting;
            set { if (sprinting == value) return; sprinting = value; MarkStatsDirty(); }
        }

        public bool outOfCombat => outOfCombatStopwatch >= 5f;
        public bool outOfDanger => outOfDangerStopwatch >= 7f;

        // Turning it on disables every HurtBox of the body, so searches and attacks pass it by.
        public bool disablingHurtBoxes
        {
            get => disablingHurtBoxesValue;
            set
            {
                disablingHurtBoxesValue = value;
                foreach (HurtBox hb in GetComponentsInChildren<HurtBox>()) hb.enabled = !value;
            }
        }

        private void Awake()
        {
            buffCounts = new Dictionary<BuffDef, int>();
            timedBuffs = new List<(BuffDef, float)>();
            RecalculateStatsBody();
        }

        private void OnEnable() { if (!instances.Contains(this)) instances.Add(this); }
        private void OnDisable() => instances.Remove(this);

        private void Start() => On.RoR2.CharacterBody.InvokeStart(this, self => self.StartBody());

        private void StartBody()
        {
            Inventory inv = inventory;
            if (inv) { subscribedInventory = inv; inv.onInventoryChanged += OnInventoryChanged; }
            RecalculateStats();
            CharacterMaster m = master;
            if (m) m.OnBodyStart(this);
            onBodyStartGlobal?.Invoke(this);
        }

        private void OnDestroy()
        {
            if (subscribedInventory) subscribedInventory.onInventoryChanged -= OnInventoryChanged;
            instances.Remove(this);
        }

        private void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            outOfCombatStopwatch += dt;
            outOfDangerStopwatch += dt;
            aimTimer = Mathf.Max(0f, aimTimer - dt);
            for (int i = timedBuffs.Count - 1; i >= 0; i--)
            {
                (BuffDef def, float timer) t = timedBuffs[i];
                t.timer -= dt;
                if (t.timer > 0f) { timedBuffs[i] = t; continue; }
                timedBuffs.RemoveAt(i);
                SetCount(t.def, GetBuffCount(t.def) - 1);
            }
            if (statsDirty) RecalculateStats();
        }

        public void SetAimTimer(float duration) => aimTimer = duration;

        public bool RollCrit() => Util.CheckRoll(crit, master);

        public void OnInventoryChanged() => On.RoR2.CharacterBody.InvokeOnInventoryChanged(this, self => self.OnInventoryChangedBody());

        private void OnInventoryChangedBody()
        {
            RecalculateStats();
            onInventoryChanged?.Invoke();
            onBodyInventoryChangedGlobal?.Invoke(this);
        }

        private void MarkStatsDirty()
        {
            statsDirty = true;
            if (!recalculating && buffCounts != null) RecalculateStats();
        }

        public void RecalculateStats()
        {
            if (recalculating) { statsDirty = true; return; }
            recalculating = true;
            try { On.RoR2.CharacterBody.InvokeRecalculateStats(this, self => self.RecalculateStatsBody()); }
            finally { recalculating = false; }
        }

        /// <summary>
        /// Inventory items play no part in these stats here, and no regen stat is derived from
        /// baseRegen. The game's RecalculateStats adds item effects and computes regen.
        /// </summary>
        private void RecalculateStatsBody()
        {
            statsDirty = false;
            float n = Mathf.Max(0f, level - 1f);
            maxHealth = baseMaxHealth + levelMaxHealth * n;
            maxShield = baseMaxShield + levelMaxShield * n;
            moveSpeed = baseMoveSpeed + levelMoveSpeed * n;
            jumpPower = baseJumpPower + levelJumpPower * n;
            damage = baseDamage + levelDamage * n;
            attackSpeed = baseAttackSpeed + levelAttackSpeed * n;
            crit = baseCrit + levelCrit * n;
            armor = baseArmor + levelArmor * n;
            acceleration = baseAcceleration;
            maxJumpCount = baseJumpCount;
            if (HasBuff(RoR2Content.Buffs.Slow50)) moveSpeed *= 0.5f;
            if (HasBuff(RoR2Content.Buffs.Weak)) { armor -= 30f; moveSpeed *= 0.6f; damage *= 0.6f; }
            if (HasBuff(RoR2Content.Buffs.Entangle)) { moveSpeed = 0f; jumpPower = 0f; }
            if (sprinting) moveSpeed *= sprintingSpeedMultiplier;
        }

        // Buff counts are kept per BuffDef; the BuffIndex overloads look the def up in BuffCatalog. A non-stacking buff counts at most 1.
        public int GetBuffCount(BuffDef buffDef) => buffDef && buffCounts != null && buffCounts.TryGetValue(buffDef, out int c) ? c : 0;
        public bool HasBuff(BuffDef buffDef) => GetBuffCount(buffDef) > 0;
        /// <summary>
        /// This stub never checks for the server, for plain or timed buffs. The game's AddBuff and
        /// AddTimedBuff change counts only while the server is active and warn when they are called
        /// elsewhere.
        /// </summary>
        public void AddBuff(BuffDef buffDef) => SetCount(buffDef, GetBuffCount(buffDef) + 1);
        public void RemoveBuff(BuffDef buffDef) => SetCount(buffDef, GetBuffCount(buffDef) - 1);
        public void SetBuffCount(BuffIndex buffIndex, int newCount) => SetCount(BuffCatalog.GetBuffDef(buffIndex), newCount);

        private void SetCount(BuffDef buffDef, int newCount)
        {
            if (!buffDef || buffCounts == null) return;
            newCount = Mathf.Clamp(newCount, 0, buffDef.canStack ? int.MaxValue : 1);
            int old = GetBuffCount(buffDef);
            if (newCount == old) return;
            if (newCount == 0) buffCounts.Remove(buffDef); else buffCounts[buffDef] = newCount;
            MarkStatsDirty();
        }

        // A stacking buff gets one more stack with its own timer; a non-stacking one keeps one timer, raised to the longer duration.
        public void AddTimedBuff(BuffDef buffDef, float duration)
        {
            if (!buffDef || timedBuffs == null) return;
            if (!buffDef.canStack)
            {
                int i = timedBuffs.FindIndex(t => t.def == buffDef);
                if (i >= 0) { timedBuffs[i] = (buffDef, Mathf.Max(timedBuffs[i].timer, duration)); AddBuff(buffDef); return; }
            }
            timedBuffs.Add((buffDef, duration));
            AddBuff(buffDef);
        }

        // At maxStacks the shortest timer of that buff is renewed instead of adding a stack.
        public void AddTimedBuff(BuffDef buffDef, float duration, int maxStacks)
        {
            if (!buffDef || timedBuffs == null) return;
            if (GetBuffCount(buffDef) < maxStacks) { AddTimedBuff(buffDef, duration); return; }
            int shortest = -1;
            for (int i = 0; i < timedBuffs.Count; i++)
                if (timedBuffs[i].def == buffDef && (shortest < 0 || timedBuffs[i].timer < timedBuffs[shortest].timer)) shortest = i;
            if (shortest >= 0) timedBuffs[shortest] = (buffDef, Mathf.Max(timedBuffs[shortest].timer, duration));
        }

        public void AddTimedBuff(BuffIndex buffIndex, float duration) => AddTimedBuff(BuffCatalog.GetBuffDef(buffIndex), duration);

        public void ClearTimedBuffs(BuffDef buffDef)
        {
            if (!buffDef || timedBuffs == null) return;
            int removed = timedBuffs.RemoveAll(t => t.def == buffDef);
            if (removed > 0) SetCount(buffDef, GetBuffCount(buffDef) - removed);
        }
    }
}
