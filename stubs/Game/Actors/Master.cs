// Stand-in for the game (CharacterMaster, Inventory, EquipmentSlot, players and local users): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RoR2.CharacterAI;
using RoR2.UI;
using Rewired;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    // Owns a body: SpawnBody instantiates bodyPrefab in the scene, links it to this master and puts it on the master's team.
    public class CharacterMaster : NetworkBehaviour
    {
        public GameObject bodyPrefab;
        public TeamIndex teamIndex = TeamIndex.Neutral;
        public bool destroyOnBodyDeath = true;
        public event Action<CharacterBody> onBodyStart;
        private GameObject bodyInstance;

        public Inventory inventory => GetComponent<Inventory>();
        public PlayerCharacterMasterController playerCharacterMasterController => GetComponent<PlayerCharacterMasterController>();
        public MonoBehaviour[] aiComponents => GetComponents<BaseAI>();
        public GameObject GetBodyObject() => bodyInstance ? bodyInstance : null;
        public CharacterBody GetBody() => bodyInstance ? bodyInstance.GetComponent<CharacterBody>() : null;

        public CharacterBody SpawnBody(Vector3 position, Quaternion rotation)
        {
            if (!bodyPrefab) { StandIn.Log($"spawn error: master {name} has no bodyPrefab"); return null; }
            GameObject obj = Instantiate(bodyPrefab, position, rotation);
            CharacterBody body = obj.GetComponent<CharacterBody>();
            if (!body) { StandIn.Log($"spawn error: {bodyPrefab.name} has no CharacterBody"); Destroy(obj); return null; }
            body.masterObject = gameObject;
            TeamComponent team = obj.GetComponent<TeamComponent>();
            if (team) team.teamIndex = teamIndex;
            bodyInstance = obj;
            body.RecalculateStats();
            StandIn.Log($"spawn {obj.name} for {name} ({teamIndex}) at {position}");
            return body;
        }

        // The old body goes away at once, then a new one is spawned.
        public CharacterBody Respawn(Vector3 footPosition, Quaternion rotation)
        {
            if (bodyInstance) DestroyImmediate(bodyInstance);
            bodyInstance = null;
            return SpawnBody(footPosition, rotation);
        }

        public void OnBodyStart(CharacterBody body) => onBodyStart?.Invoke(body);

        // A player's master stays (it keeps the player's run state for a respawn); others go when destroyOnBodyDeath.
        public void OnBodyDeath(CharacterBody body)
        {
            if (destroyOnBodyDeath && !playerCharacterMasterController) Destroy(gameObject);
        }
    }

    public class PlayerCharacterMasterController : MonoBehaviour
    {
        public NetworkUser networkUser;
    }

    public class NetworkUser : NetworkBehaviour
    {
        private static readonly List<NetworkUser> instances = new List<NetworkUser>();
        public static readonly ReadOnlyCollection<NetworkUser> readOnlyInstancesList = instances.AsReadOnly();
        public CharacterMaster master;
        public LocalUser localUser;
        public Player inputPlayer => localUser != null && localUser.inputPlayer != null ? localUser.inputPlayer : ReInput.players.GetPlayer(0);

        private void OnEnable() { if (!instances.Contains(this)) instances.Add(this); }
        private void OnDisable() => instances.Remove(this);
    }

    public class UserProfile
    {
        public KeyboardMap keyboardMap = new KeyboardMap();
        public MouseMap mouseMap = new MouseMap();
    }

    // isUIFocused is set by whoever gives another UI the keyboard (the host); the game's menus read it.
    public class LocalUser
    {
        public Player inputPlayer;
        public UserProfile userProfile;
        public MPEventSystem eventSystem = MPEventSystemManager.combinedEventSystem;
        public NetworkUser currentNetworkUser;
        public bool isUIFocused;
    }

    public static class LocalUserManager
    {
        private static readonly List<LocalUser> users = new List<LocalUser>();
        public static readonly ReadOnlyCollection<LocalUser> readOnlyLocalUsersList = users.AsReadOnly();
        public static LocalUser GetFirstLocalUser() => users.Count > 0 ? users[0] : null;

        public static LocalUser AddUser(Player inputPlayer, UserProfile userProfile)
        {
            LocalUser user = new LocalUser { inputPlayer = inputPlayer ?? ReInput.players.GetPlayer(0), userProfile = userProfile ?? new UserProfile() };
            users.Add(user);
            return user;
        }
    }

    // Item stacks are kept per ItemIndex (per ItemDef for a def not yet in the catalog). Every change raises onInventoryChanged.
    public class Inventory : NetworkBehaviour
    {
        public event Action onInventoryChanged;
        public List<ItemIndex> itemAcquisitionOrder = new List<ItemIndex>();
        private Dictionary<object, int> stacks = new Dictionary<object, int>();
        private EquipmentIndex equipmentIndex = EquipmentIndex.None;

        private static object Key(ItemDef def) => def.itemIndex != ItemIndex.None ? (object)def.itemIndex : def;

        public EquipmentIndex currentEquipmentIndex => equipmentIndex;
        public int GetItemCount(ItemIndex itemIndex) => stacks.TryGetValue(itemIndex, out int c) ? c : 0;
        public int GetItemCount(ItemDef itemDef) => itemDef && stacks.TryGetValue(Key(itemDef), out int c) ? c : 0;
        public void GiveItem(ItemIndex itemIndex, int count = 1) => Change(itemIndex, itemIndex, count);
        public void GiveItem(ItemDef itemDef, int count = 1) { if (itemDef) Change(Key(itemDef), itemDef.itemIndex, count); }
        public void RemoveItem(ItemIndex itemIndex, int count = 1) => Change(itemIndex, itemIndex, -count);
        public void RemoveItem(ItemDef itemDef, int count = 1) { if (itemDef) Change(Key(itemDef), itemDef.itemIndex, -count); }

        private void Change(object key, ItemIndex index, int delta)
        {
            if (delta == 0 || (key is ItemIndex i && i == ItemIndex.None)) return;
            int old = stacks.TryGetValue(key, out int c) ? c : 0;
            int now = Mathf.Max(0, old + delta);
            if (now == old) return;
            if (now == 0) { stacks.Remove(key); itemAcquisitionOrder.Remove(index); }
            else { stacks[key] = now; if (old == 0 && index != ItemIndex.None) itemAcquisitionOrder.Add(index); }
            onInventoryChanged?.Invoke();
        }

        public EquipmentIndex GetEquipmentIndex() => equipmentIndex;

        public void SetEquipmentIndex(EquipmentIndex newEquipmentIndex)
        {
            if (equipmentIndex == newEquipmentIndex) return;
            equipmentIndex = newEquipmentIndex;
            onInventoryChanged?.Invoke();
        }
    }

    // The body's equipment: what its master's inventory holds, with its one charge when it arrives. The equipment key
    // (InputBankTest.activateEquipment) spends the charge and starts the equipment's cooldown, which counts down each fixed
    // step and gives the charge back; while the charge is there the cooldown is not running (Infinity).
    public class EquipmentSlot : MonoBehaviour
    {
        private EquipmentIndex held = EquipmentIndex.None;
        private int charges;
        private float cooldown = float.PositiveInfinity;

        private Inventory inventory { get { CharacterBody b = GetComponent<CharacterBody>(); return b ? b.inventory : null; } }
        public EquipmentIndex equipmentIndex { get { Inventory inv = inventory; return inv ? inv.GetEquipmentIndex() : EquipmentIndex.None; } }
        public int stock { get { Follow(); return charges; } }
        public float cooldownTimer { get { Follow(); return cooldown; } }

        // A changed equipment starts with full stock and no cooldown.
        private void Follow()
        {
            if (equipmentIndex == held) return;
            held = equipmentIndex;
            charges = held == EquipmentIndex.None ? 0 : 1;
            cooldown = float.PositiveInfinity;
        }

        private void FixedUpdate()
        {
            Follow();
            if (charges == 0 && (cooldown -= Time.fixedDeltaTime) <= 0f)
            {
                charges = 1;
                cooldown = float.PositiveInfinity;
            }
            InputBankTest bank = GetComponent<InputBankTest>();
            if (bank && bank.activateEquipment.justPressed && charges > 0)
            {
                EquipmentDef def = EquipmentCatalog.GetEquipmentDef(held);
                charges--;
                if (float.IsPositiveInfinity(cooldown)) cooldown = def.cooldown;
                StandIn.Log($"equipment {def.name} used");
            }
        }
    }

    public class Interactor : MonoBehaviour { }
}
