/*
 * Leaves the current form change. On entry it asks the passive manager to exit the form, and on
 * the first fixed update it returns to the main state. Leaving also clears the manager's
 * reflecting flag. Network serialization adds no data of its own.
 */
using EntityStates;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace MystMod.SkillStates.Myst.Formchanges
{
    public class ExitFormchange : BaseSkillState
    {
        private MystPassiveManager passiveManager;

        public override void OnEnter()
        {
            base.OnEnter();
            base.fixedAge = 0f;
            this.passiveManager = base.GetComponent<MystPassiveManager>();
            this.ExitForm();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // A single tick in this state is enough, since the form was already exited on entry.
            outer.SetNextStateToMain();
        }

        private void ExitForm()
        {
            this.passiveManager.ExitFormchange();
        }

        public override void OnExit()
        {
            this.passiveManager.isReflecting = false;
            base.OnExit();
        }

        public override void OnSerialize(NetworkWriter writer)
        {
            base.OnSerialize(writer);
        }

        public override void OnDeserialize(NetworkReader reader)
        {
            base.OnDeserialize(reader);
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
