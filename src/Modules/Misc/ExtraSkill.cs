/*
 * Wraps a skill slot number as an int so code can name slots beyond the game's enum and convert
 * both ways implicitly.
 */
using RoR2;
using System;

namespace MystMod.Modules.Misc
{
    public struct ExtraSkill
    {
        public Int32 Value { get; }
        ExtraSkill(Int32 value)
        {
            Value = value;
        }
        public static implicit operator SkillSlot(ExtraSkill extraSkillSlot)
        {
            // Narrowed through sbyte, so only -128 to 127 survive unchanged; in an unchecked
            // context 300 would become 44.
            return (SkillSlot)(sbyte)extraSkillSlot.Value;
        }
        public static implicit operator ExtraSkill(SkillSlot skillSlot)
        {
            return new ExtraSkill((Int32)skillSlot);
        }
    }
}
