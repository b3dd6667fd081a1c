using RoR2;
using EntityStates.WispMonster;
using EntityStates;
using UnityEngine.Networking;
using MystMod.Modules.Components;

namespace MystMod.SkillStates.Myst
{
    /// <summary>
    /// Caches both components before base.OnEnter; each is null when the body lacks that component.
    /// </summary>
    public class BaseMagiciteSkill : BaseSkillState
    {
        protected MagiciteController henryController;
        protected bool finisher;
        protected MystPassiveManager passiveManager;
        public override void OnEnter()
        {
            passiveManager = base.GetComponent<MystPassiveManager>();
            henryController = base.GetComponent<MagiciteController>();
            base.OnEnter();
        }
    }
}
