/*
 * Action id whose state CustomInputBank samples each tick for weapon swapping.
 */
namespace MystMod.Modules.Misc
{
    public static class RewiredActions
    {
        public const int WeaponSwapSkill = 100;
    }
}
