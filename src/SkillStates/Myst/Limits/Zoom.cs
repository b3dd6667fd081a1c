/*
 * Spends limit to move the whole team to another stage. After OnEnter pays the cost, Fire at 0.4 s
 * runs the support procs and syphons and makes every team member invincible on the server. It also
 * shows an effect, hides and freezes the team's bodies, and arms a transition for 0.8 s. At that
 * time the server requests either the run's next stage or, one time in ten, a pick from four
 * special scenes. The authority returns to the main state at 1.5 s.
 */
using EntityStates;
using MystMod.Modules.Components;
using R2API.Networking;
using RoR2;
using System;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Networking;
using MystMod.Modules;
using RoR2.ExpansionManagement;

namespace MystMod.SkillStates.Myst.Limits
{
    public class Zoom : BaseMagiciteSkill
    {
        public static float baseMagicCost = 0f;
        /// <summary>
        /// The limit cost is read from config once, at class initialization.
        /// </summary>
        public static int baseLimitCost = Config.zoomCost.Value;
        public static float baseDuration = 1.5f;

        private float currentMagicCost = Zoom.baseMagicCost;
        private float duration;
        private float fireTime;
        private float transitionTime;
        private bool hasFired = false;

        private Animator animator;
        private MystTracker tracker;
        private Transform muzzle;

        private bool succeed = false;
        private bool succeedCost = false;

        /// <summary>
        /// The array is rebuilt by scene name on each call, and RandomStage picks uniformly among
        /// these four.
        /// </summary>
        private SceneDef[] ValidScenes() => new SceneDef[]
        {
            SceneCatalog.GetSceneDefFromSceneName("arena"),
            SceneCatalog.GetSceneDefFromSceneName("artifactworld"),
            SceneCatalog.GetSceneDefFromSceneName("bazaar"),
            SceneCatalog.GetSceneDefFromSceneName("goldshores"),
        };

        public override void OnEnter()
        {
            base.OnEnter();
            MagicSupportMethod();
            // A wild magic cast pays nothing. Otherwise magic and limit are charged together, and
            // a failed payment ends the state at once.
            succeedCost = WildMagicCast || passiveManager.ResourceCost(currentMagicCost, baseLimitCost);
            if (!succeedCost)
            {
                outer.SetNextStateToMain();
                return;
            }

            tracker = GetComponent<MystTracker>();
            base.fixedAge = 0f;
            hasFired = false;
            duration = baseDuration;
            // Fire at 0.4 s and the exit at 1.5 s are fixed, not scaled by attack speed.
            fireTime = 0.4f;
            // transitionTime is effectively disabled until Fire sets it to 0.8 s, within the
            // 1.5 s duration; the transition is checked before the exit.
            transitionTime = 9999;
            characterBody.SetAimTimer(2f);
            animator = GetModelAnimator();
            muzzle = animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");
            passiveManager = GetComponent<MystPassiveManager>();

            PlayAnimation("Gesture, Override", "SwordCastU", "SpellCast.playbackRate", 1f);
            StartAimMode(0.5f + duration, false);
            characterBody.outOfCombatStopwatch = 0f;
            animator.SetBool("attacking", true);
        }

        private void MagicSupportMethod()
        {
            // With baseMagicCost 0 only the support terms count: 11 minus MagUse and 11 minus
            // MagKill, each only when that level is above 0, floored at 0. For example, MagUse 4
            // gives 7.
            currentMagicCost = baseMagicCost * (1 + 0.2f * MagTurbo + -0.1f * MagThrift)
                + Mathf.Max(MagUse > 0 ? 11 + (-1 * MagUse) : 0, 0)
                + Mathf.Max(MagKill > 0 ? 11f + (-1f * MagKill) : 0f, 0f);
        }

        private void MagicCastProcMethod()
        {
            // Raises the interaction event when MagUse is active. On the server it also reports a
            // kill of a temporary object so that death handlers run.
            if (MagUse > 0)
            {
                GlobalEventManager.instance.OnInteractionBegin(gameObject.GetComponent<Interactor>(), passiveManager.interactable, characterBody.gameObject);
            }
            if (NetworkServer.active && MagKill > 0)
            {
                DamageInfo damageInfo = new DamageInfo();
                damageInfo.attacker = gameObject;
                GameObject victim = new GameObject();
                victim.transform.position = transform.position;
                HealthComponent victimHealth = victim.AddComponent<HealthComponent>();
                DamageReport damageReport = new DamageReport(damageInfo, victimHealth, 1f, healthComponent.combinedHealth);
                GlobalEventManager.instance.OnCharacterDeath(damageReport);
                Destroy(victim);
            }
        }

        private void MagicSyphonMethod()
        {
            if (isAuthority)
            {
                // The heal is cost/25 per MagHsyphon level times damage, and the limit gain is
                // cost/50 per MagLsyphon level, so nothing is gained when the cost is 0.
                healthComponent.Heal((currentMagicCost / 25f * MagHsyphon) * characterBody.damage, default(ProcChainMask), true);
                passiveManager.GrantNetworkedLimit(currentMagicCost / 50f * MagLsyphon);
            }
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (!succeedCost)
            {
                outer.SetNextStateToMain();
                return;
            }

            if (base.fixedAge >= this.fireTime)
            {
                Fire();
            }

            if (base.fixedAge >= this.transitionTime)
            {
                // Disabled again at once, so the stage is rolled and requested only once.
                transitionTime = 9999;
                StageTransition();
            }

            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                outer.SetNextStateToMain();
            }
        }

        private void Fire()
        {
            if (!this.hasFired)
            {
                hasFired = true;
                succeed = false;
                if (spellComboIndex > 0 || succeedCost)
                {
                    succeed = true;
                    MagicCastProcMethod();
                    MagicSyphonMethod();
                    // Arms the stage change for 0.8 s, measured from state entry.
                    transitionTime = 0.8f;
                    // Covers every member of the caster's team, including the caster.
                    ReadOnlyCollection<TeamComponent> team = TeamComponent.GetTeamMembers(GetTeam());
                    foreach (TeamComponent item in team)
                    {
                        CharacterBody teamMember = item.body;
                        if (teamMember)
                        {
                            if (NetworkServer.active)
                            {
                                // The server-side 5 s invincibility outlasts the 1.1 s left in the
                                // state.
                                teamMember.AddTimedBuff(RoR2Content.Buffs.HiddenInvincibility, 5);
                            }
                            if (isAuthority)
                            {
                                EffectManager.SpawnEffect(Assets.LimitZoom, new EffectData
                                {
                                    origin = teamMember.transform.position,
                                    rootObject = teamMember.gameObject,
                                    rotation = Quaternion.Euler(Vector3.zero),
                                    scale = 1
                                }, true);
                            }
                            // This runs on every peer running the state: the model is hidden and
                            // the motor disabled, so bodies vanish and stop moving. This state
                            // does not restore either one.
                            if (teamMember.modelLocator && teamMember.modelLocator.modelTransform)
                            {
                                teamMember.modelLocator.modelTransform.gameObject.SetActive(false);
                            }
                            if (teamMember.characterMotor)
                            {
                                teamMember.characterMotor.enabled = false;
                            }
                        }
                    }
                }
            }
        }

        private void StageTransition()
        {
            if (NetworkServer.active)
            {
                System.Random rnd = new System.Random();
                // rnd.Next(0, 10) == 0 holds one time in ten and goes to a random special scene.
                // Otherwise the run's queued next stage is requested.
                if (rnd.Next(0, 10) == 0) RandomStage(rnd);
                else Stage.instance.BeginAdvanceStage(Run.instance.nextStageScene);
            }
        }

        private void RandomStage(System.Random random)
        {
            SceneDef[] scenes = ValidScenes();
            SceneDef scene = scenes[random.Next(scenes.Length)];
            // Rerolls by recursion when the drawn scene needs an expansion the run has not
            // enabled.
            if (scene.requiredExpansion && !Run.instance.IsExpansionEnabled(scene.requiredExpansion)) RandomStage(random);
            else
            {
                if (scene == SceneCatalog.GetSceneDefFromSceneName("artifactworld"))
                {
                    // Entering the artifact world needs a trial artifact, any of the artifact defs.
                    ArtifactTrialMissionController.trialArtifact = ArtifactCatalog.artifactDefs[random.Next(ArtifactCatalog.artifactDefs.Length)];
                }
                Stage.instance.BeginAdvanceStage(scene);
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Vehicle ranks above PrioritySkill, so skill interrupts cannot replace this state
            // while it waits for the stage change.
            return InterruptPriority.Vehicle;
        }
    }
}
