// Stand-in for the game's MonoMod hook namespace (On.RoR2.*): each hooked game method runs its subscribers, newest outermost, each given `orig` and `self`; plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;

namespace On
{
    /// <summary>
    /// Hooks in this stub run only when one of the Invoke methods below is called with the body to
    /// wrap, unlike MonoMod, where subscribing detours the game method itself so that every
    /// ordinary call to it passes through the hooks.
    /// </summary>
    internal sealed class StandInHookList<THook> where THook : Delegate
    {
        private readonly List<THook> hooks = new List<THook>();
        public void Add(THook h) { if (h != null) hooks.Add(h); }
        public void Remove(THook h) => hooks.Remove(h);

        // Wraps the method body with each hook in the order they were added, so the newest runs first.
        public TOrig Chain<TOrig>(TOrig body, Func<THook, TOrig, TOrig> wrap)
        {
            TOrig f = body;
            foreach (THook h in hooks.ToArray()) f = wrap(h, f);
            return f;
        }
    }
}

namespace On.RoR2
{
    public static class InputBankTest
    {
        public delegate bool orig_CheckAnyButtonDown(global::RoR2.InputBankTest self);
        public delegate bool hook_CheckAnyButtonDown(orig_CheckAnyButtonDown orig, global::RoR2.InputBankTest self);
        private static readonly StandInHookList<hook_CheckAnyButtonDown> checkAnyButtonDown = new StandInHookList<hook_CheckAnyButtonDown>();
        public static event hook_CheckAnyButtonDown CheckAnyButtonDown { add => checkAnyButtonDown.Add(value); remove => checkAnyButtonDown.Remove(value); }

        public static bool InvokeCheckAnyButtonDown(global::RoR2.InputBankTest self, orig_CheckAnyButtonDown body)
            => checkAnyButtonDown.Chain(body, (h, o) => s => h(o, s))(self);
    }

    public static class HealthComponent
    {
        public delegate void orig_TakeDamage(global::RoR2.HealthComponent self, global::RoR2.DamageInfo damageInfo);
        public delegate void hook_TakeDamage(orig_TakeDamage orig, global::RoR2.HealthComponent self, global::RoR2.DamageInfo damageInfo);
        private static readonly StandInHookList<hook_TakeDamage> takeDamage = new StandInHookList<hook_TakeDamage>();
        public static event hook_TakeDamage TakeDamage { add => takeDamage.Add(value); remove => takeDamage.Remove(value); }

        public static void InvokeTakeDamage(global::RoR2.HealthComponent self, global::RoR2.DamageInfo damageInfo, orig_TakeDamage body)
            => takeDamage.Chain(body, (h, o) => (s, d) => h(o, s, d))(self, damageInfo);
    }

    public static class GenericSkill
    {
        public delegate bool orig_ExecuteIfReady(global::RoR2.GenericSkill self);
        public delegate bool hook_ExecuteIfReady(orig_ExecuteIfReady orig, global::RoR2.GenericSkill self);
        private static readonly StandInHookList<hook_ExecuteIfReady> executeIfReady = new StandInHookList<hook_ExecuteIfReady>();
        public static event hook_ExecuteIfReady ExecuteIfReady { add => executeIfReady.Add(value); remove => executeIfReady.Remove(value); }

        public static bool InvokeExecuteIfReady(global::RoR2.GenericSkill self, orig_ExecuteIfReady body)
            => executeIfReady.Chain(body, (h, o) => s => h(o, s))(self);
    }

    public static class CharacterBody
    {
        public delegate void orig_RecalculateStats(global::RoR2.CharacterBody self);
        public delegate void hook_RecalculateStats(orig_RecalculateStats orig, global::RoR2.CharacterBody self);
        public delegate void orig_OnInventoryChanged(global::RoR2.CharacterBody self);
        public delegate void hook_OnInventoryChanged(orig_OnInventoryChanged orig, global::RoR2.CharacterBody self);
        public delegate void orig_Start(global::RoR2.CharacterBody self);
        public delegate void hook_Start(orig_Start orig, global::RoR2.CharacterBody self);
        private static readonly StandInHookList<hook_RecalculateStats> recalculateStats = new StandInHookList<hook_RecalculateStats>();
        private static readonly StandInHookList<hook_OnInventoryChanged> onInventoryChanged = new StandInHookList<hook_OnInventoryChanged>();
        private static readonly StandInHookList<hook_Start> start = new StandInHookList<hook_Start>();
        public static event hook_RecalculateStats RecalculateStats { add => recalculateStats.Add(value); remove => recalculateStats.Remove(value); }
        public static event hook_OnInventoryChanged OnInventoryChanged { add => onInventoryChanged.Add(value); remove => onInventoryChanged.Remove(value); }
        public static event hook_Start Start { add => start.Add(value); remove => start.Remove(value); }

        public static void InvokeRecalculateStats(global::RoR2.CharacterBody self, orig_RecalculateStats body)
            => recalculateStats.Chain(body, (h, o) => s => h(o, s))(self);

        public static void InvokeOnInventoryChanged(global::RoR2.CharacterBody self, orig_OnInventoryChanged body)
            => onInventoryChanged.Chain(body, (h, o) => s => h(o, s))(self);

        public static void InvokeStart(global::RoR2.CharacterBody self, orig_Start body)
            => start.Chain(body, (h, o) => s => h(o, s))(self);
    }
}

namespace On.RoR2.UI
{
    public static class HUD
    {
        public delegate void orig_Awake(global::RoR2.UI.HUD self);
        public delegate void hook_Awake(orig_Awake orig, global::RoR2.UI.HUD self);
        private static readonly StandInHookList<hook_Awake> awake = new StandInHookList<hook_Awake>();
        public static event hook_Awake Awake { add => awake.Add(value); remove => awake.Remove(value); }

        public static void InvokeAwake(global::RoR2.UI.HUD self, orig_Awake body) => awake.Chain(body, (h, o) => s => h(o, s))(self);
    }
}
