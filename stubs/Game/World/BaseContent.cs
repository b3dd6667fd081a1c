// Stand-in for the game (base content loaded by path or key: LegacyResourcesAPI, the Addressables resolver, bodies, masters, projectiles, effects, crosshairs, shaders): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using EntityStates;
using RoR2.CharacterAI;
using RoR2.Projectile;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public static class LegacyResourcesAPI
    {
        /// <summary>
        /// Unlike the game, which loads the authored asset at that path, this builds a bare object
        /// only for the paths Build knows. Any other path gives null and a log line, and the cast
        /// also gives null when T does not match what was built.
        /// </summary>
        public static T Load<T>(string path) where T : UnityEngine.Object => StandInBaseContentBuilder.TryBuild(path) as T;
    }

    // Builds each piece of base content plainly the first time its path is asked for; later asks get the same object.
    internal static class StandInBaseContentBuilder
    {
        private sealed class BodySpec { public string model; public float health, levelHealth, damage, armor, speed; public TeamIndex team; public bool monster; }
        private static readonly Dictionary<string, BodySpec> bodies = new Dictionary<string, BodySpec>
        {
            ["CommandoBody"] = new BodySpec { model = "mdlCommandoDualies", health = 110f, levelHealth = 33f, damage = 12f, speed = 7f, team = TeamIndex.Player },
            ["LoaderBody"] = new BodySpec { model = "mdlLoader", health = 160f, levelHealth = 48f, damage = 12f, armor = 20f, speed = 7f, team = TeamIndex.Player },
            ["LemurianBody"] = new BodySpec { model = "mdlLemurian", health = 80f, levelHealth = 24f, damage = 11f, speed = 6f, team = TeamIndex.Monster, monster = true },
            ["BeetleBody"] = new BodySpec { model = "mdlBeetle", health = 80f, levelHealth = 24f, damage = 12f, speed = 6f, team = TeamIndex.Monster, monster = true },
        };
        private static readonly Dictionary<string, string> masters = new Dictionary<string, string>
        {
            ["LoaderMonsterMaster"] = "LoaderBody", ["LemurianMaster"] = "LemurianBody", ["BeetleMaster"] = "BeetleBody", ["CommandoMonsterMaster"] = "CommandoBody",
        };
        private static readonly Dictionary<string, UnityEngine.Object> built = new Dictionary<string, UnityEngine.Object>();

#pragma warning disable CA2255 // the resolver must be in place before the mod's first Addressables call
        [ModuleInitializer]
        internal static void Init() => StandIn.AddressableResolver = Resolve;
#pragma warning restore CA2255

        internal static UnityEngine.Object TryBuild(string path)
        {
            path = (path ?? "").Replace('\\', '/');
            if (built.TryGetValue(path, out UnityEngine.Object o) && o) return o;
            o = Build(path);
            if (o) built[path] = o;
            else StandIn.Log($"resources: nothing at '{path}'");
            return o;
        }

        internal static void BuildAllMasters() { foreach (string m in masters.Keys) TryBuild("Prefabs/CharacterMasters/" + m); }

        // Addressable keys: shaders and materials by file name, prefabs by their base-content name.
        private static object Resolve(string key, Type type)
        {
            if (string.IsNullOrEmpty(key)) return null;
            string file = key.Substring(key.LastIndexOf('/') + 1);
            string bare = file.Contains(".") ? file.Substring(0, file.LastIndexOf('.')) : file;
            if (key.EndsWith(".shader") || type == typeof(Shader)) return Shader.Find(bare);
            // Each material key yields a new, untextured HGStandard material named after the file,
            // not the game's asset, and a fresh one on every call rather than one shared loaded
            // asset.
            if (key.EndsWith(".mat") || type == typeof(Material)) return new Material(Shader.Find("HGStandard")) { name = bare };
            if (bodies.ContainsKey(bare)) return TryBuild("Prefabs/CharacterBodies/" + bare);
            if (masters.ContainsKey(bare)) return TryBuild("Prefabs/CharacterMasters/" + bare);
            if (bare.EndsWith("Projectile")) return TryBuild("Prefabs/Projectiles/" + bare);
            StandIn.Log($"addressables: nothing at '{key}'");
            return null;
        }

        private static UnityEngine.Object Build(string path)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (path.StartsWith("Shaders/")) return Shader.Find(name);
            if (path.StartsWith("Prefabs/CharacterBodies/"))
            {
                GameObject body = name == "ExplosivePotDestructibleBody" ? BuildPot() : bodies.TryGetValue(name, out BodySpec spec) ? BuildBody(name, spec) : null;
                if (body) BodyCatalog.Register(body);
                return body;
            }
            if (path.StartsWith("Prefabs/CharacterMasters/"))
            {
                GameObject master = masters.TryGetValue(name, out string bodyName) ? BuildMaster(name, bodyName) : null;
                if (master) MasterCatalog.Register(master);
                return master;
            }
            if (path.StartsWith("Prefabs/Projectiles/")) return BuildProjectile(name);
            if (path.StartsWith("Prefabs/Effects/")) return BuildEffect(name, path.StartsWith("Prefabs/Effects/Tracers/"));
            if (path.StartsWith("Prefabs/Crosshair/")) return BuildCrosshair(name);
            if (path == "Prefabs/NetworkedObjects/SurvivorPod") return BuildPod();
            return null;
        }

        private static Transform Child(Transform parent, string name, Vector3 localPosition)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            return go.transform;
        }

        private static SkillDef Skill(string name, Type state, string machine, float recharge)
        {
            SkillDef def = ScriptableObject.CreateInstance<SkillDef>();
            def.name = name;
            def.skillNameToken = name.ToUpperInvariant() + "_NAME";
            def.activationState = new SerializableEntityStateType(state);
            def.activationStateMachineName = machine;
            def.baseRechargeInterval = recharge;
            return def;
        }

        private static GenericSkill AddSkill(GameObject body, string slot, SkillDef def)
        {
            SkillFamily family = ScriptableObject.CreateInstance<SkillFamily>();
            family.name = body.name + slot + "Family";
            family.variants = new[] { new SkillFamily.Variant { skillDef = def } };
            GenericSkill skill = body.AddComponent<GenericSkill>();
            skill._skillFamily = family;
            return skill;
        }

        /// <summary>
        /// Every body gets a single primary skill (a pistol shot, or a bite for monsters), one
        /// hurtbox without a collider, a skinned mesh renderer with no mesh and an Animator with no
        /// controller. The game's bodies carry four skills, real meshes and animations.
        /// </summary>
        private static GameObject BuildBody(string name, BodySpec spec)
        {
            GameObject body = StandIn.NewPrefab(name);
            body.AddComponent<NetworkIdentity>();
            CharacterBody cb = body.AddComponent<CharacterBody>();
            cb.baseNameToken = name.Replace("Body", "").ToUpperInvariant() + "_BODY_NAME";
            cb.baseMaxHealth = spec.health;
            cb.levelMaxHealth = spec.levelHealth;
            cb.baseDamage = spec.damage;
            cb.levelDamage = spec.damage * 0.2f;
            cb.baseArmor = spec.armor;
            cb.baseMoveSpeed = spec.speed;
            cb.baseCrit = 1f;
            cb._defaultCrosshairPrefab = TryBuild("Prefabs/Crosshair/StandardCrosshair") as GameObject;
            cb.preferredPodPrefab = spec.monster ? null : TryBuild("Prefabs/NetworkedObjects/SurvivorPod") as GameObject;
            HealthComponent health = body.AddComponent<HealthComponent>();
            health.body = cb;
            body.AddComponent<TeamComponent>().teamIndex = spec.team;
            body.AddComponent<InputBankTest>();
            body.AddComponent<CharacterMotor>();
            CharacterDirection direction = body.AddComponent<CharacterDirection>();
            body.AddComponent<CameraTargetParams>();
            body.AddComponent<Interactor>();
            body.AddComponent<EquipmentSlot>();

            Transform modelBase = Child(body.transform, "ModelBase", Vector3.zero);
            Transform model = Child(modelBase, spec.model, Vector3.zero);
            Transform core = Child(body.transform, "Core", new Vector3(0f, 1f, 0f));
            Transform aim = Child(body.transform, "AimOrigin", new Vector3(0f, 1.5f, 0f));
            cb.coreTransform = core;
            cb.aimOriginTransform = aim;
            direction.targetTransform = modelBase;
            ModelLocator locator = body.AddComponent<ModelLocator>();
            locator.modelBaseTransform = modelBase;
            locator.modelTransform = model;

            health.modelLocator = locator;
            model.gameObject.AddComponent<Animator>();
            model.gameObject.AddComponent<ChildLocator>();
            CharacterModel characterModel = model.gameObject.AddComponent<CharacterModel>();
            SkinnedMeshRenderer mesh = Child(model, spec.model.Replace("mdl", "") + "Mesh", Vector3.zero).gameObject.AddComponent<SkinnedMeshRenderer>();
            Material material = new Material(Shader.Find("HGStandard")) { name = "mat" + spec.model.Replace("mdl", "") };
            mesh.sharedMaterial = material;
            characterModel.baseRendererInfos = new[] { new CharacterModel.RendererInfo { renderer = mesh, defaultMaterial = material } };
            characterModel.mainSkinnedMeshRenderer = mesh;
            foreach (string muzzle in new[] { "MuzzleLeft", "MuzzleRight", "Head", "Chest" }) Child(model, muzzle, new Vector3(0f, 1.2f, 0.5f));

            HurtBoxGroup hurtBoxGroup = model.gameObject.AddComponent<HurtBoxGroup>();
            HurtBox hurtBox = Child(model, "MainHurtbox", new Vector3(0f, 1f, 0f)).gameObject.AddComponent<HurtBox>();
            hurtBox.healthComponent = health;
            hurtBox.hurtBoxGroup = hurtBoxGroup;
            hurtBox.isBullseye = true;
            hurtBoxGroup.hurtBoxes = new[] { hurtBox };
            hurtBoxGroup.mainHurtBox = hurtBox;

            EntityStateMachine bodyMachine = body.AddComponent<EntityStateMachine>();
            bodyMachine.customName = "Body";
            bodyMachine.mainStateType = new SerializableEntityStateType(typeof(GenericCharacterMain));
            EntityStateMachine weapon = body.AddComponent<EntityStateMachine>();
            weapon.customName = "Weapon";
            weapon.initialStateType = weapon.mainStateType = new SerializableEntityStateType(typeof(Idle));

            SkillLocator skills = body.AddComponent<SkillLocator>();
            if (spec.monster)
            {
                HitBox bite = Child(model, "BiteHitbox", new Vector3(0f, 1f, 1.5f)).gameObject.AddComponent<HitBox>();
                bite.transform.localScale = new Vector3(3f, 2f, 3f);
                HitBoxGroup group = model.gameObject.AddComponent<HitBoxGroup>();
                group.groupName = "Bite";
                group.hitBoxes = new[] { bite };
                skills.primary = AddSkill(body, "Primary", Skill(name + "Bite", typeof(StandInMonsterBite), "Weapon", 1.5f));
            }
            else skills.primary = AddSkill(body, "Primary", Skill(name + "Shot", typeof(StandInPistolShot), "Weapon", 0f));
            skills.allSkills = body.GetComponents<GenericSkill>();
            return body;
        }

        private static GameObject BuildPot()
        {
            GameObject pot = StandIn.NewPrefab("ExplosivePotDestructibleBody");
            pot.AddComponent<NetworkIdentity>();
            CharacterBody cb = pot.AddComponent<CharacterBody>();
            cb.baseNameToken = "EXPLOSIVEPOT_BODY_NAME";
            cb.baseMaxHealth = 30f;
            cb.levelMaxHealth = 0f;
            cb.baseDamage = 0f;
            cb.baseMoveSpeed = 0f;
            HealthComponent health = pot.AddComponent<HealthComponent>();
            health.body = cb;
            pot.AddComponent<TeamComponent>().teamIndex = TeamIndex.Neutral;
            pot.AddComponent<StandInExplodeOnDeath>();
            Transform model = Child(pot.transform, "mdlExplosivePot", Vector3.zero);
            ModelLocator locator = pot.AddComponent<ModelLocator>();
            locator.modelTransform = locator.modelBaseTransform = model;
            health.modelLocator = locator;
            HurtBoxGroup group = model.gameObject.AddComponent<HurtBoxGroup>();
            HurtBox hurtBox = Child(model, "MainHurtbox", new Vector3(0f, 0.5f, 0f)).gameObject.AddComponent<HurtBox>();
            hurtBox.healthComponent = health;
            hurtBox.hurtBoxGroup = group;
            group.hurtBoxes = new[] { hurtBox };
            group.mainHurtBox = hurtBox;
            return pot;
        }

        /// <summary>
        /// Every master, the survivor-named ones included, is put on the monster team and given
        /// just two skill drivers. It holds the primary within 4 units of its enemy and otherwise
        /// chases, where the game's masters carry fuller driver lists.
        /// </summary>
        private static GameObject BuildMaster(string name, string bodyName)
        {
            GameObject master = StandIn.NewPrefab(name);
            master.AddComponent<NetworkIdentity>();
            CharacterMaster cm = master.AddComponent<CharacterMaster>();
            cm.bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
            cm.teamIndex = TeamIndex.Monster;
            master.AddComponent<Inventory>();
            master.AddComponent<BaseAI>();
            AISkillDriver attack = master.AddComponent<AISkillDriver>();
            attack.customName = "Attack";
            attack.skillSlot = SkillSlot.Primary;
            attack.maxDistance = 4f;
            attack.movementType = AISkillDriver.MovementType.ChaseMoveTarget;
            attack.aimType = AISkillDriver.AimType.AtCurrentEnemy;
            attack.buttonPressType = AISkillDriver.ButtonPressType.Hold;
            AISkillDriver chase = master.AddComponent<AISkillDriver>();
            chase.customName = "Chase";
            chase.movementType = AISkillDriver.MovementType.ChaseMoveTarget;
            chase.aimType = AISkillDriver.AimType.AtCurrentEnemy;
            return master;
        }

        // Every projectile flies straight; CrocoSpit hits one target, GravSphere is a pulling field, the rest explode.
        private static GameObject BuildProjectile(string name)
        {
            GameObject projectile = StandIn.NewPrefab(name);
            projectile.AddComponent<NetworkIdentity>();
            ProjectileController controller = projectile.AddComponent<ProjectileController>();
            GameObject ghost = StandIn.NewPrefab(name + "Ghost");
            ghost.AddComponent<ProjectileGhostController>();
            controller.ghostPrefab = ghost;
            projectile.AddComponent<ProjectileDamage>();
            ProjectileSimple simple = projectile.AddComponent<ProjectileSimple>();
            simple.desiredForwardSpeed = 40f;
            simple.lifetime = 10f;
            if (name == "CrocoSpit")
                projectile.AddComponent<ProjectileSingleTargetImpact>().impactEffect = TryBuild("Prefabs/Effects/ImpactEffects/CrocoSpitImpact") as GameObject;
            else if (name == "GravSphere")
            {
                simple.desiredForwardSpeed = 0f;
                simple.lifetime = 5f;
                RadialForce pull = projectile.AddComponent<RadialForce>();
                pull.radius = 15f;
                pull.forceMagnitude = -1500f;
            }
            else
            {
                ProjectileImpactExplosion explosion = projectile.AddComponent<ProjectileImpactExplosion>();
                explosion.blastRadius = 5f;
                explosion.lifetime = 5f;
                explosion.explosionEffect = TryBuild("Prefabs/Effects/OmniEffect/OmniExplosionVFX") as GameObject;
            }
            return projectile;
        }

        /// <summary>
        /// Effects are empty objects that only destroy themselves after 1 s, or 2 s for tracers,
        /// and show nothing, unlike the game's particle and tracer visuals.
        /// </summary>
        private static GameObject BuildEffect(string name, bool tracer)
        {
            GameObject effect = StandIn.NewPrefab(name);
            effect.AddComponent<EffectComponent>();
            effect.AddComponent<VFXAttributes>().vfxPriority = VFXAttributes.VFXPriority.Medium;
            effect.AddComponent<DestroyOnTimer>().duration = tracer ? 2f : 1f;
            if (tracer) effect.AddComponent<Tracer>();
            EffectCatalog.Register(new EffectDef(effect));
            return effect;
        }

        private static GameObject BuildCrosshair(string name)
        {
            GameObject crosshair = StandIn.NewPrefab(name);
            crosshair.AddComponent<RectTransform>();
            Transform dot = Child(crosshair.transform, "Dot", Vector3.zero);
            dot.gameObject.AddComponent<RectTransform>();
            dot.gameObject.AddComponent<UnityEngine.UI.Image>();
            return crosshair;
        }

        /// <summary>
        /// The pod only idles in its Main machine; it neither descends, lands nor releases a
        /// passenger as the game's survivor pod does.
        /// </summary>
        private static GameObject BuildPod()
        {
            GameObject pod = StandIn.NewPrefab("SurvivorPod");
            pod.AddComponent<NetworkIdentity>();
            EntityStateMachine machine = pod.AddComponent<EntityStateMachine>();
            machine.customName = "Main";
            machine.initialStateType = machine.mainStateType = new SerializableEntityStateType(typeof(Idle));
            Child(pod.transform, "Base", Vector3.zero);
            Child(pod.transform, "mdlEscapePod", Vector3.zero);
            return pod;
        }
    }

    // Pushes (positive force) or pulls (negative) the bodies of other teams within radius, weaker toward the edge: one
    // impulse each fixed step, strong enough to move a body standing on the ground.
    public class RadialForce : MonoBehaviour
    {
        public float radius = 10f, forceMagnitude = -1000f, forceCoefficientAtEdge = 0.5f;

        private void FixedUpdate()
        {
            ProjectileController controller = GetComponent<ProjectileController>();
            TeamIndex team = controller ? controller.teamIndex : TeamComponent.GetObjectTeam(gameObject);
            foreach (CharacterBody body in StandInTargets.LiveBodies())
            {
                if (!body.characterMotor || !FriendlyFireManager.ShouldSplashHitProceed(body.healthComponent, team)) continue;
                Vector3 offset = body.corePosition - transform.position;
                float distance = offset.magnitude;
                if (distance > radius || distance < 0.01f) continue;
                float scale = Mathf.Lerp(1f, forceCoefficientAtEdge, distance / radius);
                body.characterMotor.ApplyForce(offset / distance * (forceMagnitude * scale));
            }
        }
    }

    // A monster's bite: faces the aim, strikes its "Bite" hitboxes once after a wind-up, then returns to main.
    internal class StandInMonsterBite : BaseState
    {
        private const float duration = 1f, fireTime = 0.4f, damageCoefficient = 2f;
        private OverlapAttack attack;
        private bool fired;

        public override void OnEnter()
        {
            base.OnEnter();
            StartAimMode(duration);
            PlayAnimation("Gesture", "Bite");
            HitBoxGroup group = null;
            Transform model = GetModelTransform();
            if (model) foreach (HitBoxGroup g in model.GetComponents<HitBoxGroup>()) if (g.groupName == "Bite") group = g;
            attack = new OverlapAttack
            {
                attacker = gameObject, inflictor = gameObject, teamIndex = GetTeam(), damage = damageCoefficient * damageStat,
                hitBoxGroup = group, isCrit = RollCrit(), procCoefficient = 1f,
            };
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (!fired && fixedAge >= fireTime) { fired = true; attack.Fire(); }
            if (fixedAge >= duration && isAuthority) outer.SetNextStateToMain();
        }

        public override InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Skill;
    }

    // A survivor body's attack: one pistol shot along the aim for its damage, then back to main.
    internal class StandInPistolShot : BaseState
    {
        private const float duration = 0.5f;

        public override void OnEnter()
        {
            base.OnEnter();
            if (!isAuthority) return;
            Ray aim = GetAimRay();
            new BulletAttack { owner = gameObject, weapon = gameObject, origin = aim.origin, aimVector = aim.direction, damage = damageStat, force = 100f, isCrit = RollCrit() }.Fire();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (fixedAge >= duration / attackSpeedStat && isAuthority) outer.SetNextStateToMain();
        }

        public override InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Skill;
    }

    // The explosive pot: when killed it bursts, hurting whoever is not on its killer's team.
    internal class StandInExplodeOnDeath : MonoBehaviour, IOnKilledServerReceiver
    {
        public float radius = 10f, damageCoefficient = 4f;

        public void OnKilledServer(DamageReport damageReport)
        {
            CharacterBody killer = damageReport.attackerBody;
            StandIn.Log($"effect ExplosivePotExplosion at {transform.position}");
            new BlastAttack
            {
                attacker = damageReport.attacker, inflictor = gameObject, teamIndex = damageReport.attackerTeamIndex, position = transform.position,
                radius = radius, baseDamage = (killer ? killer.damage : 12f) * damageCoefficient, procCoefficient = 0f,
                falloffModel = BlastAttack.FalloffModel.Linear, crit = false,
            }.Fire();
        }
    }
}
