/*
 * Taunt emote: sets its animation name, a 1.4-second length and a jingle sound, then runs the
 * shared emote entry.
 */
using MystMod.Modules;
using EntityStates;

namespace MystMod.SkillStates.Emotes
{
    public class MystTaunt : BaseEmote
    {
        public override void OnEnter()
        {
            this.animString = "Myst_Taunt";
            this.animDuration = 1.4f;
            this.soundString = "Misc_Taunt_RandomJingle";

            base.OnEnter();
        }
    }
}
