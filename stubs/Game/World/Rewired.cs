// Stand-in for Rewired (players, buttons by action id, keyboard and mouse maps): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// Imitates Rewired with plain in-memory state: GetPlayer creates a player for any id on first
    /// use, each player keeps its held action ids and the StandIn.FixedStep count at which each
    /// went down, and the keyboard and mouse maps start with fixed default element names per action
    /// id. AxisRange has only Full here, where Rewired also has Positive and Negative.
    /// </summary>
    public enum AxisRange { Full }

    public class ActionElementMap
    {
        public int actionId;
        public string elementIdentifierName;
        public bool enabled = true;
    }

    public class ControllerMap
    {
        private readonly List<ActionElementMap> maps = new List<ActionElementMap>();
        public bool enabled = true;

        public ActionElementMap GetFirstButtonMapWithAction(int actionId, bool skipDisabledMaps = false)
        {
            if (skipDisabledMaps && !enabled) return null;
            return maps.Find(m => m.actionId == actionId && (!skipDisabledMaps || m.enabled));
        }

        // Host-facing: binds (or rebinds) an action to an element name; null unbinds it.
        public void SetButtonMap(int actionId, string elementIdentifierName)
        {
            maps.RemoveAll(m => m.actionId == actionId);
            if (elementIdentifierName != null) maps.Add(new ActionElementMap { actionId = actionId, elementIdentifierName = elementIdentifierName });
        }
    }

    // The default binds of the game's actions (ids as in RoR2's action table used by the mod).
    public class KeyboardMap : ControllerMap
    {
        public KeyboardMap()
        {
            SetButtonMap(ActionIds.Jump, "Space"); SetButtonMap(ActionIds.Interact, "E"); SetButtonMap(ActionIds.Equipment, "Q");
            SetButtonMap(ActionIds.UtilitySkill, "Left Shift"); SetButtonMap(ActionIds.SpecialSkill, "R");
            SetButtonMap(ActionIds.Sprint, "Left Control"); SetButtonMap(ActionIds.Info, "Tab"); SetButtonMap(ActionIds.Ping, "Mouse Button 3");
        }
    }

    public class MouseMap : ControllerMap
    {
        public MouseMap()
        {
            SetButtonMap(ActionIds.PrimarySkill, "Left Mouse Button"); SetButtonMap(ActionIds.SecondarySkill, "Right Mouse Button");
        }
    }

    public static class ActionIds
    {
        public const int Jump = 4, Interact = 5, Equipment = 6, PrimarySkill = 7, SecondarySkill = 8, UtilitySkill = 9, SpecialSkill = 10,
            Sprint = 18, Info = 19, Ping = 28;

        private static readonly Dictionary<string, int> byName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            ["Jump"] = Jump, ["Interact"] = Interact, ["Equipment"] = Equipment, ["PrimarySkill"] = PrimarySkill, ["SecondarySkill"] = SecondarySkill,
            ["UtilitySkill"] = UtilitySkill, ["SpecialSkill"] = SpecialSkill, ["Sprint"] = Sprint, ["Info"] = Info, ["Ping"] = Ping,
        };

        public static int Find(string actionName) => actionName != null && byName.TryGetValue(actionName, out int id) ? id : -1;
    }

    // A player's buttons by action id. The host holds and releases them; "down" and "up" last for the frame after the change.
    public class Player
    {
        private static int frame;
        static Player() => StandIn.FixedStep += () => frame++;

        private readonly HashSet<int> held = new HashSet<int>();
        private readonly Dictionary<int, int> pressedAt = new Dictionary<int, int>();

        public void SetButton(int actionId, bool isHeld)
        {
            if (isHeld == held.Contains(actionId)) return;
            if (isHeld) { held.Add(actionId); pressedAt[actionId] = frame; }
            else held.Remove(actionId);
        }

        public bool GetButton(int actionId) => held.Contains(actionId);
        public bool GetButtonDown(int actionId) => held.Contains(actionId) && pressedAt.TryGetValue(actionId, out int f) && f == frame - 1;
    }

    public static class ReInput
    {
        public sealed class PlayerHelper
        {
            private readonly List<Player> players = new List<Player>();

            public Player GetPlayer(int playerId)
            {
                while (players.Count <= playerId) players.Add(new Player());
                return players[playerId];
            }
        }

        public static readonly PlayerHelper players = new PlayerHelper();
    }
}

namespace Rewired.UI.ControlMapper { internal static class StandInNamespace { } }
