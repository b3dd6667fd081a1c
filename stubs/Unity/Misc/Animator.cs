// Stand-in for Unity (Animator): plain replacement written for MystMod's host; not the real code.
using System.Collections.Generic;

namespace UnityEngine
{
    // No animation runs: parameters, layer weights and speed are stored; playing a state writes one log line.
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        private readonly List<string> layers = new List<string> { "Base Layer" };
        private readonly List<float> weights = new List<float> { 1f };

        public void SetBool(string name, bool value) => parameters[name] = value ? 1f : 0f;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v != 0f;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;

        // There is no controller to read layers from, so a layer gets the next index the first time it is named.
        public int GetLayerIndex(string layerName)
        {
            int i = layers.IndexOf(layerName);
            if (i >= 0) return i;
            layers.Add(layerName);
            weights.Add(0f);
            return layers.Count - 1;
        }
        public void SetLayerWeight(int layerIndex, float weight) { if (layerIndex >= 0 && layerIndex < weights.Count) weights[layerIndex] = weight; }

        public void Play(string stateName, int layer) => Played(stateName);
        public void PlayInFixedTime(string stateName, int layer, float fixedTime) => Played(stateName);

        private void Played(string stateName)
        {
            if (isActiveAndEnabled) StandIn.Log($"anim {gameObject.name}: {stateName}");
        }
    }
}
