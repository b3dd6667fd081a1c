// Stand-in for an arena game-mode plug-in (its mode flag and waiting area): plain replacement written for MystMod's host; not the real code.
using BepInEx;
using UnityEngine;

namespace NS_KingKombatArena
{
    [BepInPlugin(GUID, "King Kombat Arena", "1.0.0")]
    public class KingKombatArenaMainPlugin : BaseUnityPlugin
    {
        public const string GUID = "com.Kingpinush.KingKombatArena";

        // Host-facing: the mode is on, and the waiting area is a sphere the host places.
        public static bool s_GAME_MODE_ACTIVE;
        public static Vector3 waitingAreaCenter;
        public static float waitingAreaRadius;

        public static bool IsInWaitingArea(GameObject g) =>
            g && (g.transform.position - waitingAreaCenter).magnitude <= waitingAreaRadius;
    }
}
