// Stand-in for the game (EntityStateMachine): plain replacement written for MystMod's host; not the real code.
using System;
using EntityStates;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    // Runs one EntityState at a time. A state set during the machine's FixedUpdate/Update (or from outside) is entered
    // at the end of that step, and again before the next one, so a change takes effect within the same frame. One entered
    // at the end of FixedUpdate has its first Update in the next frame, as in the game, which enters it at the next FixedUpdate.
    public class EntityStateMachine : MonoBehaviour
    {
        public string customName;
        public SerializableEntityStateType initialStateType;
        public SerializableEntityStateType mainStateType;

        public EntityState state { get; private set; }
        private EntityState nextState;
        private EntityState enteredAfterFixedUpdate;

        internal CharacterBody cBody;
        internal CharacterMotor cMotor;
        internal CharacterDirection cDirection;
        internal InputBankTest cInput;
        internal HealthComponent cHealth;
        internal SkillLocator cSkills;
        internal ModelLocator cModel;
        internal TeamComponent cTeam;
        internal CameraTargetParams cCamera;
        internal NetworkIdentity cIdentity;

        internal T Common<T>(ref T cache) where T : Component => cache ? cache : (cache = GetComponent<T>());
        internal CharacterBody commonBody => Common(ref cBody);

        private void Start()
        {
            if (state != null) return;
            EntityState first = nextState ?? initialStateType.Instantiate() ?? mainStateType.Instantiate() ?? new Idle();
            nextState = null;
            SetState(first);
        }

        private void FixedUpdate()
        {
            ApplyNextState();
            state?.FixedUpdate();
            EntityState ran = state;
            ApplyNextState();
            enteredAfterFixedUpdate = state != ran ? state : null;
        }

        private void Update()
        {
            ApplyNextState();
            if (state != enteredAfterFixedUpdate) state?.Update();
            ApplyNextState();
        }

        private void ApplyNextState()
        {
            for (int guard = 0; nextState != null && guard < 64; guard++)
            {
                EntityState s = nextState;
                nextState = null;
                SetState(s);
            }
        }

        public void SetState(EntityState newState)
        {
            if (newState == null) return;
            if (ReferenceEquals(nextState, newState)) nextState = null;
            EntityState old = state;
            state = null;
            old?.OnExit();
            newState.outer = this;
            state = newState;
            newState.OnEnter();
        }

        public void SetNextState(EntityState newNextState)
        {
            if (newNextState == null) return;
            newNextState.outer = this;
            nextState = newNextState;
        }

        public void SetNextStateToMain() => SetNextState(mainStateType.Instantiate() ?? new Idle());

        public bool CanInterruptState(InterruptPriority interruptPriority)
        {
            EntityState current = nextState ?? state;
            return current == null || current.GetMinimumInterruptPriority() <= interruptPriority;
        }

        public bool SetInterruptState(EntityState newNextState, InterruptPriority interruptPriority)
        {
            if (!CanInterruptState(interruptPriority)) return false;
            SetNextState(newNextState);
            return true;
        }

        public bool HasPendingState() => nextState != null;

        public bool IsInMainState() => state != null && mainStateType.stateType != null && state.GetType() == mainStateType.stateType;

        private void OnDestroy()
        {
            EntityState old = state;
            state = null;
            nextState = null;
            old?.OnExit();
        }

        public static EntityStateMachine FindByCustomName(GameObject gameObject, string customName)
        {
            if (!gameObject) return null;
            foreach (EntityStateMachine m in gameObject.GetComponents<EntityStateMachine>())
                if (string.Equals(m.customName, customName, StringComparison.Ordinal)) return m;
            return null;
        }
    }
}
