namespace MystMod.CompatDLL
{
    /// <summary>
    /// Values for MystDelayBeamDamage.moddedDamageType. 0 adds no modded type; lunar (1) adds the
    /// blinding status.
    /// </summary>
    public static class DamageTypes
    {
        public const int lunar = 1;
    }
}
