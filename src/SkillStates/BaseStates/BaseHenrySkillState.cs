/*
 * Base skill state that caches the body's MystController on entry, then runs the standard
 * skill-state setup.
 */
using MystMod.Modules.Components;

namespace MystMod.SkillStates.BaseStates
{
    public class BaseHenrySkillState : EntityStates.BaseSkillState
    {
        protected MystController mystController;
        public override void OnEnter()
        {
            mystController = GetComponent<MystController>();
            base.OnEnter();
        }
    }
}
