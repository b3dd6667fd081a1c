// Stand-in for the game (model parts: ModelLocator, CharacterModel, skins, ChildLocator, HurtBox/HitBox groups): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Rendering;

namespace RoR2
{
    // The model stays a child of the body here (nothing detaches it), so it follows the body.
    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform;
        public Transform modelBaseTransform;
    }

    public class AimAnimator : MonoBehaviour { }

    public class CharacterModel : MonoBehaviour
    {
        [Serializable]
        public struct RendererInfo
        {
            public Renderer renderer;
            public Material defaultMaterial;
            public ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
        }

        public RendererInfo[] baseRendererInfos = new RendererInfo[0];
        public ItemDisplayRuleSet itemDisplayRuleSet;
        public SkinnedMeshRenderer mainSkinnedMeshRenderer;
        public int invisibilityCount;

        // Renderers are hidden while invisibilityCount > 0.
        private void LateUpdate()
        {
            foreach (RendererInfo info in baseRendererInfos)
                if (info.renderer) info.renderer.enabled = invisibilityCount <= 0;
        }
    }

    public class SkinDef : ScriptableObject
    {
        [Serializable]
        public struct MeshReplacement
        {
            public Renderer renderer;
            public Mesh mesh;
        }

        [Serializable]
        public struct GameObjectActivation
        {
            public GameObject gameObject;
            public bool shouldActivate;
        }

        public Sprite icon;
        public string nameToken;
        public GameObject rootObject;
        public SkinDef[] baseSkins = new SkinDef[0];
        public CharacterModel.RendererInfo[] rendererInfos = new CharacterModel.RendererInfo[0];
        public GameObjectActivation[] gameObjectActivations = new GameObjectActivation[0];
        /// <summary>
        /// This stub never applies these replacements when a skin is applied, while the game's
        /// SkinDef.Apply also puts each listed mesh on its renderer.
        /// </summary>
        public MeshReplacement[] meshReplacements = new MeshReplacement[0];

        // The skin names renderers and objects of rootObject; on another copy of that model the same paths are used.
        public void Apply(GameObject modelObject)
        {
            foreach (SkinDef b in baseSkins) if (b) b.Apply(modelObject);
            CharacterModel model = modelObject.GetComponent<CharacterModel>();
            if (model && rendererInfos.Length > 0)
            {
                var infos = new CharacterModel.RendererInfo[rendererInfos.Length];
                for (int i = 0; i < infos.Length; i++)
                {
                    infos[i] = rendererInfos[i];
                    infos[i].renderer = Map(rendererInfos[i].renderer, modelObject);
                }
                model.baseRendererInfos = infos;
            }
            foreach (GameObjectActivation a in gameObjectActivations)
            {
                Component t = Map(a.gameObject ? a.gameObject.transform : null, modelObject);
                if (t) t.gameObject.SetActive(a.shouldActivate);
            }
            StandIn.Log($"skin {modelObject.name}: {nameToken}");
        }

        private T Map<T>(T part, GameObject modelObject) where T : Component
        {
            if (!part || !rootObject || rootObject == modelObject) return part;
            var path = new List<string>();
            for (Transform t = part.transform; t && t != rootObject.transform; t = t.parent) path.Insert(0, t.name);
            Transform found = modelObject.transform;
            foreach (string n in path) { found = found ? found.Find(n) : null; }
            return found ? found.GetComponent<T>() : null;
        }
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins = new SkinDef[0];

        private void Start()
        {
            CharacterBody body = GetComponentInParent<CharacterBody>();
            if (body && !StandIn.IsPrefab(gameObject)) ApplySkin((int)body.skinIndex);
        }

        public void ApplySkin(int skinIndex)
        {
            if (skinIndex < 0 || skinIndex >= skins.Length || !skins[skinIndex]) return;
            skins[skinIndex].Apply(gameObject);
        }
    }

    // Finds named children: the explicit pairs first; with none matching it searches every descendant by name.
    public class ChildLocator : MonoBehaviour
    {
        [Serializable]
        public struct NameTransformPair
        {
            public string name;
            public Transform transform;
        }

        public NameTransformPair[] transformPairs = new NameTransformPair[0];

        public int FindChildIndex(string childName) => Array.FindIndex(transformPairs, p => p.name == childName);

        public Transform FindChild(string childName)
        {
            int i = FindChildIndex(childName);
            if (i >= 0) return transformPairs[i].transform;
            // A name that is not in transformPairs still finds a descendant in this stub, while
            // the game's ChildLocator gives null for such a name.
            var queue = new Queue<Transform>();
            queue.Enqueue(transform);
            while (queue.Count > 0)
            {
                Transform t = queue.Dequeue();
                for (int c = 0; c < t.childCount; c++)
                {
                    Transform child = t.GetChild(c);
                    if (child.name == childName) return child;
                    queue.Enqueue(child);
                }
            }
            return null;
        }
    }

    // Enabled bullseye HurtBoxes of scene objects are listed for searches. Without an explicit healthComponent the
    // one on a parent is used.
    public class HurtBox : MonoBehaviour
    {
        private static readonly List<HurtBox> bullseyes = new List<HurtBox>();
        public static readonly ReadOnlyCollection<HurtBox> readOnlyBullseyesList = bullseyes.AsReadOnly();

        public HealthComponent healthComponent;
        public HurtBoxGroup hurtBoxGroup;
        public bool isBullseye;

        public Collider collider => GetComponent<Collider>();

        // A hurtbox is a collider on the entityPrecise layer (what overlap queries look for); it is off while the hurtbox is.
        private void Awake()
        {
            if (!healthComponent) healthComponent = GetComponentInParent<HealthComponent>();
            if (!collider) gameObject.AddComponent<Collider>();
            gameObject.layer = LayerIndex.entityPrecise.intVal;
        }

        private void OnEnable()
        {
            if (collider) collider.enabled = true;
            if (isBullseye && !bullseyes.Contains(this)) bullseyes.Add(this);
        }

        private void OnDisable()
        {
            if (collider) collider.enabled = false;
            bullseyes.Remove(this);
        }
        private void OnDestroy() => bullseyes.Remove(this);

        public TeamIndex teamIndex => TeamComponent.GetObjectTeam(healthComponent ? healthComponent.gameObject : null);
    }

    public class HurtBoxGroup : MonoBehaviour
    {
        public HurtBox[] hurtBoxes = new HurtBox[0];
        public HurtBox mainHurtBox;
    }

    public class HitBox : MonoBehaviour { }

    public class HitBoxGroup : MonoBehaviour
    {
        public string groupName;
        public HitBox[] hitBoxes = new HitBox[0];
    }
}
