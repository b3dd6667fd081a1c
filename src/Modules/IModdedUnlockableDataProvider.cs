/*
 * A read-only contract pairing an achievement with an unlockable: identifier and token strings, a
 * prerequisite identifier, a sprite, and two delegates that produce strings only when invoked.
 */
using System;
using UnityEngine;

namespace MystMod.Modules
{
    internal interface IModdedUnlockableDataProvider
    {
        String AchievementIdentifier { get; }
        String UnlockableIdentifier { get; }
        String AchievementNameToken { get; }
        String PrerequisiteUnlockableIdentifier { get; }
        String UnlockableNameToken { get; }
        String AchievementDescToken { get; }
        Sprite Sprite { get; }
        Func<string> GetHowToUnlock { get; }
        Func<string> GetUnlocked { get; }
    }
}
