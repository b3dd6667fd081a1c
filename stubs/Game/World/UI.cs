// Stand-in for the game (RoR2.UI: HUD, tooltips, glyphs, the event systems): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RoR2.UI
{
    // The game's HUD: a tree of named areas under `mainContainer`. The host brings it up for the local player with StandInCreate.
    public class HUD : MonoBehaviour
    {
        /// <summary>
        /// Imitates the RoR2 UI parts the mod uses, with less in them than the game's:
        /// StandInCreate builds the HUD from empty named RectTransforms with no widgets, and Awake,
        /// run through the On.RoR2.UI.HUD hook, finds MainContainer and MainUIArea. Hovering a
        /// TooltipProvider only logs it and records it, where the game opens a tooltip panel. A
        /// glyph is the bound element name, with the keyboard map checked first, then the mouse
        /// map.
        /// </summary>
        private static readonly List<HUD> instancesList = new List<HUD>();
        public static readonly string[] StandInClusters = { "BottomLeftCluster", "BottomCenterCluster", "BottomRightCluster", "TopCenterCluster", "UpperLeftCluster", "UpperRightCluster" };

        public GameObject mainContainer, mainUIPanel;

        public static HUD StandInCreate()
        {
            var root = new GameObject("HUDSimple(Clone)", typeof(RectTransform), typeof(Canvas));
            Transform container = Child(root.transform, "MainContainer");
            Transform area = Child(container, "MainUIArea");
            Transform spring = Child(area, "SpringCanvas");
            foreach (string cluster in StandInClusters) Child(spring, cluster);
            HUD hud = root.AddComponent<HUD>();
            // The game's camera comes up with the HUD.
            new GameObject("Scene Camera").AddComponent<SceneCamera>();
            StandIn.Log("hud up");
            return hud;
        }

        private static Transform Child(Transform parent, string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        private void Awake() => On.RoR2.UI.HUD.InvokeAwake(this, self => self.AwakeBody());

        private void AwakeBody()
        {
            Transform container = transform.Find("MainContainer");
            if (container) mainContainer = container.gameObject;
            Transform area = container ? container.Find("MainUIArea") : null;
            if (area) mainUIPanel = area.gameObject;
        }

        private void OnEnable() => instancesList.Add(this);
        private void OnDisable() => instancesList.Remove(this);
    }

    public class HGTextMeshProUGUI : TMPro.TextMeshProUGUI { }

    public class TooltipProvider : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public string titleToken = "", bodyToken = "", overrideTitleText = "", overrideBodyText = "";
        public Color titleColor = Color.white;

        public static TooltipProvider shown { get; private set; }

        public string titleText => string.IsNullOrEmpty(overrideTitleText) ? Language.GetString(titleToken) : overrideTitleText;
        public string bodyText => string.IsNullOrEmpty(overrideBodyText) ? Language.GetString(bodyToken) : overrideBodyText;

        public void OnPointerEnter(PointerEventData eventData)
        {
            shown = this;
            StandIn.Log($"tooltip {titleText}: {bodyText}");
        }

        public void OnPointerExit(PointerEventData eventData) { if (shown == this) shown = null; }
    }

    public class MPEventSystem : EventSystem
    {
        public int cursorOpenerCount;
        public LocalUser localUser;

        public void GetCursorPosition(out Vector2 position)
        {
            position = StandInPointer.Data.position;
        }
    }

    public static class MPEventSystemManager
    {
        public static MPEventSystem combinedEventSystem = new GameObject("MPEventSystem Combined").AddComponent<MPEventSystem>();
    }

    // The key glyph of an action is the name of the element bound to it in the viewing user's maps.
    public static class Glyphs
    {
        public static string GetGlyphString(MPEventSystem eventSystem, string actionName, AxisRange axisRange = AxisRange.Full)
        {
            LocalUser user = eventSystem && eventSystem.localUser != null ? eventSystem.localUser : LocalUserManager.GetFirstLocalUser();
            UserProfile profile = user?.userProfile;
            int actionId = ActionIds.Find(actionName);
            if (profile == null || actionId < 0) return "?";
            ActionElementMap map = profile.keyboardMap?.GetFirstButtonMapWithAction(actionId) ?? profile.mouseMap?.GetFirstButtonMapWithAction(actionId);
            return map != null ? map.elementIdentifierName : "?";
        }
    }
}

namespace RoR2.UI.SkinControllers { internal static class StandInNamespace { } }
namespace RoR2.HudOverlay { internal static class StandInNamespace { } }
namespace RoR2.Navigation { internal static class StandInNamespace { } }
