/*
 * An entity state that puts a full-body emote and a sound on the body when it is entered, ends
 * itself on the authority once fixedAge reaches animDuration, and clears the override animation
 * layer when it exits. Its three fields are read in OnEnter, so they must be set before the state
 * is entered.
 */
using EntityStates;
using RoR2;

namespace MystMod.SkillStates.Emotes
{
    /// <summary>
    /// Plays animString and soundString, then returns to main after animDuration.
    /// </summary>
    public class BaseEmote : BaseState
    {
        public string animString;
        public float animDuration;
        public string soundString;

        public override void OnEnter()
        {
            base.OnEnter();
            PlayAnimation("FullBody, Override", animString, "Emote.playbackRate", animDuration);
            Util.PlaySound(soundString, gameObject);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (isAuthority && fixedAge >= animDuration)
            {
                outer.SetNextStateToMain();
            }
        }

        public override void OnExit()
        {
            // Playing BufferEmpty clears the override layer, so an emote that is cut short stops
            // showing as well.
            PlayAnimation("FullBody, Override", "BufferEmpty");
            base.OnExit();
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Any is the lowest priority, so any other state may interrupt the emote.
            return InterruptPriority.Any;
        }
    }
}
