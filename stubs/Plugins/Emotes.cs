// Stand-in for the custom emotes plug-in (emote API, bone mapper): plain replacement written for MystMod's host; not the real code.
using BepInEx;
using RoR2;
using UnityEngine;

// The emote plug-in's component on a character model; it holds the emote that model is playing.
public class BoneMapper : MonoBehaviour
{
    public string currentClipName = "none";
}

namespace EmotesAPI
{
    public static class CustomEmotesAPI
    {
        public static void PlayAnimation(string animationName, BoneMapper mapper, int pos = -2)
        {
            if (!mapper) throw new System.ArgumentNullException(nameof(mapper));
            mapper.currentClipName = animationName;
            StandIn.Log($"Emote: {mapper.gameObject.name} dances {animationName}");
        }
    }
}

namespace CustomEmotesAPI
{
    // While loaded, every character model in the scene gets a BoneMapper, as the real plug-in rigs every body.
    [BepInPlugin(GUID, "Custom Emotes API", "1.0.0")]
    public class CustomEmotesPlugin : BaseUnityPlugin
    {
        public const string GUID = "com.weliveinasociety.CustomEmotesAPI";

        private void Awake() => StandIn.FixedStep += AttachMappers;
        private void OnDestroy() => StandIn.FixedStep -= AttachMappers;

        private static void AttachMappers()
        {
            foreach (ModelLocator locator in Object.FindObjectsOfType<ModelLocator>())
            {
                Transform model = locator.modelTransform;
                if (model && !model.GetComponentInChildren<BoneMapper>()) model.gameObject.AddComponent<BoneMapper>();
            }
        }
    }
}
