// Stand-in for the game (EntityStates: EntityState, BaseState, skill states, character main state): plain replacement written for MystMod's host; not the real code.
using System;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace EntityStates
{
    public enum InterruptPriority { Any, Skill, PrioritySkill, Pain, Stun, Frozen, Vehicle }

    public struct SerializableEntityStateType
    {
        private Type _stateType;
        public SerializableEntityStateType(Type stateType) { _stateType = stateType; }
        public Type stateType { get => _stateType; set => _stateType = value; }
        public EntityState Instantiate() => _stateType != null && typeof(EntityState).IsAssignableFrom(_stateType) ? (EntityState)Activator.CreateInstance(_stateType) : null;
    }

    // A state runs on the EntityStateMachine `outer`; the machine advances fixedAge through base.FixedUpdate.
    public class EntityState
    {
        public EntityStateMachine outer;
        public float fixedAge;

        public GameObject gameObject => outer.gameObject;
        public Transform transform => outer.transform;
        public CharacterBody characterBody => outer.commonBody;
        public CharacterMotor characterMotor => outer.Common(ref outer.cMotor);
        public CharacterDirection characterDirection => outer.Common(ref outer.cDirection);
        public InputBankTest inputBank => outer.Common(ref outer.cInput);
        public HealthComponent healthComponent => outer.Common(ref outer.cHealth);
        public SkillLocator skillLocator => outer.Common(ref outer.cSkills);
        public ModelLocator modelLocator => outer.Common(ref outer.cModel);
        public TeamComponent teamComponent => outer.Common(ref outer.cTeam);
        public CameraTargetParams cameraTargetParams => outer.Common(ref outer.cCamera);
        // One process is server and client: the object has authority when its identity says so (objects without one are local).
        public bool isAuthority { get { NetworkIdentity id = outer.Common(ref outer.cIdentity); return !id || Util.HasEffectiveAuthority(id); } }

        public virtual void OnEnter() { }
        public virtual void OnExit() { }
        public virtual void FixedUpdate() { fixedAge += Time.fixedDeltaTime; }
        public virtual void Update() { }
        public virtual InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Any;
        public virtual void OnSerialize(NetworkWriter writer) { }
        public virtual void OnDeserialize(NetworkReader reader) { }

        public T GetComponent<T>() where T : Component => outer.GetComponent<T>();
        public static void Destroy(UnityEngine.Object obj) => UnityEngine.Object.Destroy(obj);
        public TeamIndex GetTeam() => teamComponent ? teamComponent.teamIndex : TeamIndex.None;
        public Transform GetModelTransform() => modelLocator ? modelLocator.modelTransform : null;
        public Animator GetModelAnimator() { Transform m = GetModelTransform(); return m ? m.GetComponent<Animator>() : null; }
        public AimAnimator GetAimAnimator() { Transform m = GetModelTransform(); return m ? m.GetComponent<AimAnimator>() : null; }

        // The animator logs the state it plays; a body without one logs here.
        public void PlayAnimation(string layerName, string animationStateName)
        {
            Animator animator = GetModelAnimator();
            if (animator) animator.Play(animationStateName, animator.GetLayerIndex(layerName));
            else StandIn.Log($"anim {gameObject.name}: {animationStateName}");
        }

        // No clips here: every clip counts as one second long, so the rate parameter becomes 1/duration.
        public void PlayAnimation(string layerName, string animationStateName, string playbackRateParam, float duration)
        {
            Animator animator = GetModelAnimator();
            if (animator && !string.IsNullOrEmpty(playbackRateParam)) animator.SetFloat(playbackRateParam, duration > 0f ? 1f / duration : 1f);
            PlayAnimation(layerName, animationStateName);
        }
    }

    public class BaseState : EntityState
    {
        public float damageStat, attackSpeedStat = 1f, moveSpeedStat;
        public bool isGrounded => characterMotor && characterMotor.isGrounded;

        public override void OnEnter()
        {
            base.OnEnter();
            if (characterBody)
            {
                damageStat = characterBody.damage;
                attackSpeedStat = characterBody.attackSpeed;
                moveSpeedStat = characterBody.moveSpeed;
            }
        }

        public Ray GetAimRay() => inputBank ? inputBank.GetAimRay() : new Ray(transform.position, transform.forward);
        public bool RollCrit() => characterBody && characterBody.RollCrit();

        /// <summary>
        /// The recoil is only logged and never reaches the camera. The game's AddRecoil passes it
        /// to the body's CameraTargetParams.
        /// </summary>
        public void AddRecoil(float verticalMin, float verticalMax, float horizontalMin, float horizontalMax) =>
            StandIn.Log($"camera {gameObject.name}: recoil {verticalMin}..{verticalMax} / {horizontalMin}..{horizontalMax}");

        public void SmallHop(CharacterMotor characterMotor, float smallHopVelocity)
        {
            if (!characterMotor) return;
            characterMotor.velocity.y = Mathf.Max(characterMotor.velocity.y, smallHopVelocity);
        }

        public void StartAimMode(float duration = 2f, bool snap = false) => StartAimMode(GetAimRay(), duration, snap);

        // Turns the body to the aim and keeps it facing the aim for `duration`.
        public void StartAimMode(Ray aimRay, float duration = 2f, bool snap = false)
        {
            if (characterDirection && aimRay.direction != Vector3.zero)
            {
                characterDirection.moveVector = aimRay.direction;
                characterDirection.forward = aimRay.direction;
            }
            if (characterBody) characterBody.SetAimTimer(duration);
        }
    }

    public class BaseSkillState : BaseState { }

    public class Idle : EntityState { }

    // The body's main state: each fixed step it turns the input bank into movement, jumps, sprint and skill use.
    public class GenericCharacterMain : BaseState
    {
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (!isAuthority || !inputBank) return;
            Vector3 move = inputBank.moveVector;
            move.y = 0f;
            CharacterBody body = characterBody;
            if (characterMotor) characterMotor.moveDirection = move;
            if (characterDirection) characterDirection.moveVector = body && body.aimTimer > 0f ? inputBank.aimDirection : move;
            if (body)
            {
                bool moving = move.sqrMagnitude > 0.0001f;
                if (!moving) body.isSprinting = false;
                else if (inputBank.sprint.down) body.isSprinting = true;
                if (inputBank.jump.justPressed && characterMotor && (characterMotor.isGrounded || characterMotor.jumpCount < body.maxJumpCount))
                {
                    characterMotor.velocity.y = body.jumpPower;
                    characterMotor.jumpCount++;
                    PlayAnimation("Body", "Jump");
                }
            }
            if (skillLocator)
            {
                HandleSkill(skillLocator.primary, inputBank.skill1);
                HandleSkill(skillLocator.secondary, inputBank.skill2);
                HandleSkill(skillLocator.utility, inputBank.skill3);
                HandleSkill(skillLocator.special, inputBank.skill4);
            }
        }

        private static void HandleSkill(GenericSkill skill, InputBankTest.ButtonState button)
        {
            if (!skill || !skill.skillDef) return;
            if (skill.skillDef.mustKeyPress ? button.justPressed : button.down) skill.ExecuteIfReady();
        }

        public override void OnExit()
        {
            if (characterMotor) characterMotor.moveDirection = Vector3.zero;
            base.OnExit();
        }
    }
}

namespace EntityStates.Commando
{
    // Only the values the mod reads.
    public class DodgeState
    {
        public static float dodgeFOV = 70f;
        public static string dodgeSoundString = "Play_commando_dodge";
    }

    public class SlideState
    {
        // Forward speed over the slide's normalised time: full at the start, none at the end.
        public static AnimationCurve forwardSpeedCoefficientCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
    }
}

// Game state namespaces the mod imports with a using line.
namespace EntityStates.Commando.CommandoWeapon { internal static class StandInNamespace { } }
namespace EntityStates.Merc { internal static class StandInNamespace { } }
namespace EntityStates.Loader { internal static class StandInNamespace { } }
namespace EntityStates.VagrantMonster { internal static class StandInNamespace { } }
namespace EntityStates.JellyfishMonster.Weapon { internal static class StandInNamespace { } }
namespace EntityStates.GlobalSkills.LunarNeedle { internal static class StandInNamespace { } }
namespace EntityStates.AffixVoid { internal static class StandInNamespace { } }
