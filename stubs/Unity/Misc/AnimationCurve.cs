// Stand-in for Unity (AnimationCurve, Keyframe): plain replacement written for MystMod's host; not the real code.
using System;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        private Keyframe[] sorted = new Keyframe[0];

        public AnimationCurve(params Keyframe[] keys)
        {
            sorted = (Keyframe[])(keys ?? new Keyframe[0]).Clone();
            Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
        }

        // Straight lines between keys; before the first / after the last key the end value holds.
        public float Evaluate(float t)
        {
            if (sorted.Length == 0) return 0f;
            if (t <= sorted[0].time) return sorted[0].value;
            for (int i = 1; i < sorted.Length; i++)
            {
                Keyframe a = sorted[i - 1], b = sorted[i];
                if (t <= b.time) return b.time <= a.time ? b.value : a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
            }
            return sorted[sorted.Length - 1].value;
        }
    }
}
