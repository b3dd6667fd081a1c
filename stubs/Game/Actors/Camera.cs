// Stand-in for the game (camera parameters, ForcedCamera, Indicator): plain replacement written for MystMod's host; not the real code.
using System.Collections.Generic;
using UnityEngine;

namespace RoR2
{
    public struct BlendableFloat
    {
        /// <summary>
        /// The float is dropped, since every conversion gives an empty struct. The game's
        /// BlendableFloat keeps the float as its value, so camera parameters set from numbers carry
        /// nothing here.
        /// </summary>
        public static implicit operator BlendableFloat(float v) => new BlendableFloat();
    }

    public struct BlendableVector3
    {
        /// <summary>
        /// The vector is dropped as well. The game's BlendableVector3 keeps the vector as its
        /// value.
        /// </summary>
        public static implicit operator BlendableVector3(Vector3 v) => new BlendableVector3();
    }

    public struct CharacterCameraParamsData
    {
        public BlendableFloat minPitch, maxPitch, wallCushion, pivotVerticalOffset;
        public BlendableVector3 idealLocalCameraPos;
    }

    // No camera renders here: override requests are kept until removed and each change is logged.
    public class CameraTargetParams : MonoBehaviour
    {
        public struct CameraParamsOverrideRequest
        {
            public CharacterCameraParamsData cameraParamsData;
            public float priority;
        }

        public struct CameraParamsOverrideHandle
        {
            public object target;
        }

        public float fovOverride = -1f;
        private readonly List<(object key, CameraParamsOverrideRequest request)> overrides = new List<(object, CameraParamsOverrideRequest)>();

        public CameraParamsOverrideHandle AddParamsOverride(CameraParamsOverrideRequest request, float transitionDuration = 0.2f)
        {
            object key = new object();
            overrides.Add((key, request));
            StandIn.Log($"camera {name}: params override on (priority {request.priority}, {transitionDuration} s)");
            return new CameraParamsOverrideHandle { target = key };
        }

        public CameraParamsOverrideHandle RemoveParamsOverride(CameraParamsOverrideHandle handle, float transitionDuration = 0.2f)
        {
            if (overrides.RemoveAll(o => o.key == handle.target) > 0) StandIn.Log($"camera {name}: params override off ({transitionDuration} s)");
            return default;
        }
    }

    // While enabled (after its first frame) the view is taken by this object.
    public class ForcedCamera : MonoBehaviour
    {
        public float entryLerpDuration = 1f, exitLerpDuration = 1f;
        private bool started, showing;

        private void Start() { started = true; Show(); }
        private void OnEnable() { if (started) Show(); }
        private void OnDisable()
        {
            if (!showing) return;
            showing = false;
            StandIn.Log($"camera: forced view {name} off ({exitLerpDuration} s)");
        }

        private void Show()
        {
            if (showing) return;
            showing = true;
            StandIn.Log($"camera: forced view {name} on ({entryLerpDuration} s)");
        }
    }

    // A marker shown over a target: while active and aimed at a live transform its visualizer (a scene copy of the
    // prefab) is active and placed on the target each fixed step; a change of target is logged.
    public class Indicator
    {
        private static readonly List<Indicator> all = new List<Indicator>();
        private static bool hooked;

        public readonly GameObject owner;
        public GameObject visualizerPrefab;
        public Transform visualizerTransform { get; private set; }
        public Transform targetTransform;
        private Transform shownTarget;
        private bool _active;

        public Indicator(GameObject owner, GameObject visualizerPrefab)
        {
            this.owner = owner;
            this.visualizerPrefab = visualizerPrefab;
            if (!hooked) { hooked = true; StandIn.FixedStep += UpdateAll; }
        }

        public bool active
        {
            get => _active;
            set
            {
                _active = value;
                if (value) { if (!all.Contains(this)) all.Add(this); }
                else { all.Remove(this); Refresh(); }
            }
        }

        private static void UpdateAll()
        {
            foreach (Indicator i in all.ToArray()) i.Refresh();
        }

        private void Refresh()
        {
            if (!owner) { _active = false; all.Remove(this); }
            bool show = _active && targetTransform;
            if (show && !visualizerTransform && visualizerPrefab) visualizerTransform = Object.Instantiate(visualizerPrefab).transform;
            if (visualizerTransform)
            {
                visualizerTransform.gameObject.SetActive(show);
                if (show) visualizerTransform.position = targetTransform.position;
                if (!owner) { Object.Destroy(visualizerTransform.gameObject); visualizerTransform = null; }
            }
            Transform now = show ? targetTransform : null;
            if (now != shownTarget)
            {
                shownTarget = now;
                StandIn.Log(now ? $"indicator {(visualizerPrefab ? visualizerPrefab.name : "?")}: on {now.name}" : $"indicator {(visualizerPrefab ? visualizerPrefab.name : "?")}: off");
            }
        }
    }
}
