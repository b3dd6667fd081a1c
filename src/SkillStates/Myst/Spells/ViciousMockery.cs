/*
 * Casts a quick single-target debuff spell with a spoken taunt. OnEnter captures the tracker's
 * primary and secondary targets, scales a short cast by attack speed, and fixes damage and cost.
 * FixedUpdate fires once at 60% of the cast and then, on the authority, chains another cast or
 * returns to main. Fire needs a target and, on the first cast, paid magic. It then runs the proc
 * and syphon hooks, shows a random taunt, and sends the server a MystTargetEffect message for each
 * victim, carrying damage and a Weak debuff. A failed cast shows "..." instead.
 */
using MystMod.Modules.Components;
using EntityStates;
using RoR2;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using R2API;
using R2API.Networking.Interfaces;
using MystMod.SkillStates.Myst.Networking;

namespace MystMod.SkillStates.Myst.Spells
{
    // ============================================================
    //                   VICIOUS MOCKERY v 55537
    // ============================================================
    public class ViciousMockery : BaseMagiciteSkill
    {
        // Resource Loadout
        public static float baseMagicCost = MystMod.Modules.Config.oofMagic.Value;
        /// <summary>
        /// Limit cost passed to ResourceCost alongside the magic cost; it is zero for this spell.
        /// </summary>
        public static int baseLimitCost = 0;
        public static float baseDamageCoefficient = MystMod.Modules.Config.oofDamage.Value;
        /// <summary>
        /// Seconds of Weak that each MystTargetEffect message asks for.
        /// </summary>
        public static float debuffDuration = MystMod.Modules.Config.oofDuration.Value;
        public static float procCoefficient = MystMod.Modules.Config.oofProc.Value;
        /// <summary>
        /// Cast length in seconds before scaling; firing happens at 60% of the scaled value.
        /// </summary>
        public static float baseDuration = 0.65f;
        private float currentDamageCoefficient = baseDamageCoefficient;
        /// <summary>
        /// MagicSupportMethod replaces this value on entry.
        /// </summary>
        private float currentMagicCost = baseMagicCost;
        // Control variables
        private float duration;
        private float fireTime;
        private bool hasFired = false;
        private bool succeed = false;
        // Animation locomotion variables
        private Animator animator;
        // Bullseye
        private MystTracker tracker;
        private HurtBox target;
        /// <summary>
        /// Secondary list from the tracker. Fire refreshes it only when the primary target is
        /// missing.
        /// </summary>
        private HurtBox[] targets;
        // effects
        private Transform muzzle;

        public override void OnEnter()
        {
            base.OnEnter();

            // Get reference to the tracking component.
            tracker = GetComponent<MystTracker>();
            target = tracker.GetTrackingTarget();
            // Both lists are read before fixedAge is reset, so a target chosen now is kept unless
            // it disappears before firing.
            targets = tracker.GetSecondaryTargets();

            // need this !!!!
            base.fixedAge = 0f;

            // fire vars
            this.hasFired = false;

            // scaling
            float attackSpeedCoefficient = this.spellComboIndex > 0 ? 1f / this.attackSpeedStat / 5f : 1f / this.attackSpeedStat;
            this.duration = baseDuration * attackSpeedCoefficient;
            // With attackSpeedStat 1, the cast lasts 0.65 s and fires at 0.39 s. A chained cast at
            // the same speed lasts 0.13 s and fires at 0.078 s.
            this.fireTime = 0.6f * this.duration;

            // Animation bs
            this.characterBody.SetAimTimer(2f);
            this.animator = GetModelAnimator();
            this.muzzle = this.animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");

            passiveManager = GetComponent<MystPassiveManager>();
            // This must run after passiveManager is fetched; damage and cost stay fixed for the
            // rest of the cast.
            MagicSupportMethod();
            PlayAnimation("Gesture, Override", "SwordCastO", "SpellCast.playbackRate", 1f * attackSpeedCoefficient); // No Not lmao
            // Aim mode outlasts the cast by half a second.
            StartAimMode(0.5f + this.duration, false);
            this.characterBody.outOfCombatStopwatch = 0f;
            this.animator.SetBool("attacking", true);
        }

        private void MagicSupportMethod()
        {
            // Each MagTurbo point adds a fifth of the base damage: base 3 with MagTurbo 1 gives 3
            // + 0.6 = 3.6.
            this.currentDamageCoefficient = baseDamageCoefficient + (baseDamageCoefficient * 0.2f * this.MagTurbo);
            // The base cost is scaled by 0.2 per MagTurbo point, minus 0.1 per MagThrift point,
            // plus 0.5 + 0.5 × MagMulti when MagMulti is positive. When MagUse or MagKill is
            // positive, 11 minus that value is added, floored at zero. Base 10 with MagTurbo 1,
            // MagThrift 2, MagMulti 1 and MagKill 3 gives 10 × (1 + 0.2 − 0.2 + 1.0) + 8 = 28.
            this.currentMagicCost = baseMagicCost + (baseMagicCost * (0.2f * this.MagTurbo - 0.1f * this.MagThrift + (MagMulti > 0 ? 0.5f + (0.5f * this.MagMulti) : 0f))) + Mathf.Max((MagUse > 0 ? (11) + (-1 * MagUse) : 0), 0) + Mathf.Max((this.MagKill > 0 ? (11) + (-1 * MagKill) : 0), 0);
        }
        private void MagicCastProcMethod()
        {
            // Raises the global interaction event with the manager's stored interactable, so
            // interaction-triggered effects fire.
            if (this.MagUse > 0)
            {
                var interactor = gameObject.GetComponent<Interactor>();
                GlobalEventManager.instance.OnInteractionBegin(interactor, passiveManager.interactable, characterBody.gameObject);
            }
            // On the server, a throwaway object's death is reported with the caster as attacker,
            // which runs the global on-kill handling. The object is then destroyed.
            if (NetworkServer.active && this.MagKill > 0)
            {
                DamageInfo damageInfo = new DamageInfo
                {
                    attacker = base.gameObject
                };
                var fakeBody = new GameObject();
                fakeBody.transform.position = base.transform.position;
                HealthComponent fakeHealth = fakeBody.AddComponent<HealthComponent>();
                DamageReport damageReport = new DamageReport(damageInfo, fakeHealth, 1f, healthComponent.combinedHealth);

                GlobalEventManager.instance.OnCharacterDeath(damageReport);
                Destroy(fakeBody); // destroy fake body after 1000000 years of trying to get body variable to work
            }
        }
        private void MagicSyphonMethod()
        {
            if (NetworkServer.active)
            {
                // Heals (cost / 25) × MagHsyphon × damage: cost 50, MagHsyphon 1 and damage 12
                // heal 2 × 12 = 24.
                healthComponent.Heal((currentMagicCost / 25) * (MagHsyphon * characterBody.damage), default(ProcChainMask), true);
            }
            // Grants cost / 50 limit per MagLsyphon point: 50 / 50 = 1.
            passiveManager.GrantNetworkedLimit((currentMagicCost / 50) * MagLsyphon, false);
        }

        public override void OnExit()
        {
            // Nothing to undo here, because this spell adds no root, channel effect or sound.
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // This spell has no cancel path. Fire is retried on every tick after fireTime but acts
            // only once.
            if (base.fixedAge >= this.fireTime)
            {
                this.Fire();
            }
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                // Chaining needs a successful cast and stops once spellComboIndex reaches
                // MagMulti, so MagMulti 1 allows two casts.
                if ((this.succeed && this.spellComboIndex < this.MagMulti))
                {
                    // Only spellComboIndex and MagMulti are copied. The chained cast runs at a
                    // fifth of the time and skips payment in Fire.
                    this.outer.SetNextState(new ViciousMockery
                    {
                        spellComboIndex = this.spellComboIndex + 1,
                        MagMulti = this.MagMulti
                    });
                }
                else
                {
                    this.outer.SetNextStateToMain();
                }
                return;
            }
        }

        private void Fire()
        {
            if (!this.hasFired)
            {
                this.hasFired = true;
                // succeed stays false unless the checks below pass, and that ends any chain.
                this.succeed = false;

                // lol
                if (!target)
                {
                    // idk why i have to do this twice but it no work otherwise lol
                    target = tracker.GetTrackingTarget();
                    // A primary target that is null or destroyed by fire time triggers one more
                    // query of both lists.
                    targets = tracker.GetSecondaryTargets();
                }

                // The target check comes first, so with no target ResourceCost is never called and
                // nothing is paid. Chained casts skip payment.
                if (target && (spellComboIndex > 0 || passiveManager.ResourceCost(currentMagicCost, baseLimitCost)))
                {
                    this.succeed = true;

                    MagicCastProcMethod();
                    MagicSyphonMethod();
                    // The taunt is shown only after a successful cast; FlavourText itself keeps
                    // the display to the authority.
                    FlavourText(true);

                    if (base.isAuthority && target)
                    {

                        // VFX
                        EffectManager.SpawnEffect(Modules.Assets.SpellViciousMockery, new EffectData
                        {
                            origin = target.healthComponent.body.footPosition,
                            rootObject = target.healthComponent.body.gameObject,
                            rotation = base.characterDirection.targetTransform.rotation,
                            scale = 1f
                        }, true);

                        // Asks the server to hit the primary target with flat damage of damage ×
                        // coefficient, its own crit roll, and Weak for debuffDuration.
                        new MystTargetEffect
                        {
                            attacker = characterBody.gameObject,
                            target = target.healthComponent.body.gameObject,
                            isHealing = false,
                            potencyFlat = base.characterBody.damage * this.currentDamageCoefficient,
                            isCrit = characterBody.RollCrit(),
                            status = RoR2Content.Buffs.Weak,
                            statusDuration = debuffDuration,
                            ProcCoeficient = procCoefficient
                        }.Send(R2API.Networking.NetworkDestination.Server);

                        // All Types!
                        if (target && this.MagAll > 0)
                        {
                            // Skips entry 0 of the captured secondary list and takes entries 1 to
                            // MagAll while those exist, so MagAll 3 with three entries hits
                            // entries 1 and 2.
                            for (int i = 0; (i < this.MagAll && i + 1 < targets.Length); i++)
                            {
                                // This local hides the target field inside the loop. An empty
                                // entry still uses up one of the MagAll slots.
                                HurtBox target = targets[i + 1];
                                if (target)
                                {
                                    // VFX
                                    EffectManager.SpawnEffect(Modules.Assets.SpellViciousMockery, new EffectData
                                    {
                                        origin = target.healthComponent.body.footPosition,
                                        rootObject = target.healthComponent.body.gameObject,
                                        rotation = base.characterDirection.targetTransform.rotation,
                                        scale = 1f
                                    }, true);

                                    // Each extra victim gets its own message, with its own crit
                                    // roll and the same damage and Weak duration.
                                    new MystTargetEffect
                                    {
                                        attacker = characterBody.gameObject,
                                        target = target.healthComponent.body.gameObject,
                                        isHealing = false,
                                        potencyFlat = base.characterBody.damage * this.currentDamageCoefficient,
                                        isCrit = characterBody.RollCrit(),
                                        status = RoR2Content.Buffs.Weak,
                                        statusDuration = debuffDuration,
                                        ProcCoeficient = procCoefficient
                                    }.Send(R2API.Networking.NetworkDestination.Server);

                                }
                            }
                        }
                    }
                }
                else
                {
                    // A failed cast shows "..." and leaves succeed false, so no chain follows.
                    FlavourText(false);
                }
            }
        }
        /// <summary>
        /// Pool of taunts; one is picked at random for each successful cast.
        /// </summary>
        private static string[] responses = new string[]
        {
            "Your Mother was a Hamster!",
            "Your Father smelt of Elderberries!",
            "I've fought Hermit Crabs more Fearsome than you!",
            "Sus.",
            "Deez Nuts!",
            "The 'r' in this font has a hole in it.",
            "Let me guess, someone stole your Sweetroll?",
            "You spoony Bard!",
            "I am owning you, you Fat, Bald, Fatty Fat!",
            "Adopted, Fatty... Fatty Fatty, No-Parents.",
            "Well, off to visit your mother!",
            "And another thing, you're Ugly.",
            "I'm goin' to blast ya' into thin gruel",
            "Would you like a second opinion? You're also Ugly.",
            "You are a Sad, Strange little man.",
            "Ni!",
            "You Dense, Irritating, Miniature beast of burden!",
            "You need to find yourself a girl, mate.",
            "You are without a doubt the worst creature I’ve ever seen",
            "Bazinga.",
            "Hurry up and shower, Stinky.",
            "Hatless, Statue-Posin', Tickit-Givin', Peck-Neck!",
            "Frail - and Soft.",
            "You are Nothing.",
            "Mistake.",
            "Scream, Vermin.",
            "Slow.",
            "Die, Vermin!",
            "Why are you still here?",
            "May your woes be many, and your days few!",
            "Foolishness creature, Foolishness...",
            "Come on, Wimp.",
            "You're just Dead Weight.",
            "you're about as sharp as a marble.",
            "Go back to hell!",
            "You are not worthy as my opponent.",
            "How boring!",
            "Too easy.",
            "Where's your motivation?",
            "FOOOOOOOOOOOOOOOOL!!!",
            "Such a Fool!",
            "How droll...",
            "If the fool would persist in his folly he would become wise.",
            "Little Baby Baby Baby-Man, little Baby! BABY-MAN!",
            "Watch your profanity",
            "Ya' Boring",
            "You Idiot poop-face",
            "You Silly-Goose",
            "God damn it sir, shut your cake-hole",
            "Pickle",
            "What the hell is that thing?!",
            "What the hell is that on its head?!",
            "More like 'k' for... 'kweer'",
            "You were really attractive until you made that snort",
            "You piggy @#$%!",
            "Thanks for standing still, @#$&%!",
            "Shut up, Lady!",
            "By 'Jungle', I mean 'Novel'",
            "I don't like this guy, like, at all, he's really doin' my nut in!",
            "This dude doesn't even have a laser-face, what a @#$%!",
            "You're stupid!",
            "You sodding ringworm!",
            "You're the real sham!",
            "Look at the top of his head!",
            "It'll be your head that a bear has @#%& with",
            "Good to see you, Twink",
            "You're not just wrong, you're Stupid",
            "L",
            "You are Maidenless",
            "L + Ratio",
            "Maybe if you got rid of that 'yee-yee' @#%& haircut",
            "Cry about it.",
            "Ligma Balls.",
            "Total misplay.",
            "Smeg Head!",
            "Smells worse over here than a dozen Rotten Eggs",
            "You'll be eatin' sawdust off the cell floor",
        };
        /// <summary>
        /// Sends a MystTextBoxSync to all clients, naming the caster's object and showing the text
        /// for 5 seconds.
        /// </summary>
        private void FlavourText(bool pass)
        {
            if (base.isAuthority) // let's keep this to players only!
            {
                if (pass)
                {
                    System.Random random = new System.Random();
                    // Next(Length) returns 0 to Length − 1, so any entry can be picked.
                    int responseIndex = random.Next(responses.Length);

                    // More Vanilla lol
                    new MystTextBoxSync
                    {
                        characterBody = characterBody.gameObject,
                        text = responses[responseIndex],
                        textDuration = 5f
                    }.Send(R2API.Networking.NetworkDestination.Clients);
                }
                else
                {
                    // The failure message uses the same five-second display as a taunt.
                    new MystTextBoxSync
                    {
                        characterBody = characterBody.gameObject,
                        text = "...",
                        textDuration = 5f
                    }.Send(R2API.Networking.NetworkDestination.Clients);
                }
            }
        }

        /// <summary>
        /// Only states at PrioritySkill or above can interrupt this one.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill; // Interrupt priority is counterintuitive
        }
    }
}
