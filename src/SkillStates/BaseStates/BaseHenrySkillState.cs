using MystMod.Modules.Components;

namespace MystMod.SkillStates.BaseStates
{
    /// <summary>
    /// Caches MystController before base.OnEnter; null when the body lacks one.
    /// </summary>
    public class BaseHenrySkillState : EntityStates.BaseSkillState
    {
        protected MystController henryController;
        public override void OnEnter()
        {
            henryController = GetComponent<MystController>();
            base.OnEnter();
        }
    }
}
