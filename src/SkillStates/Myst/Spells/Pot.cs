/*
 * Casts a short spell that spawns an explosive pot where the caster aims. OnEnter scales a 0.65 s
 * base duration by attack speed, roots the caster with a timed Entangle buff and plays the cast
 * animation. From 60% of the duration FixedUpdate calls Fire, whose hasFired guard lets it run
 * once; it charges the cost on the first cast of a chain, runs the proc and syphon helpers, and on
 * the server raycasts to place and network-spawn the pot. At the end, a successful cast chains
 * into a new Pot while spellComboIndex is below MagMulti.
 */
using MystMod.Modules.Components;
using RoR2;
using UnityEngine;
using MystMod.SkillStates.Myst.Networking;
using UnityEngine.Networking;
using EntityStates;
using MystMod.Modules;

namespace MystMod.SkillStates.Myst.Spells
{
    public class Pot : BaseMagiciteSkill
    {
        public static float baseMagicCost = Config.potMagic.Value;

        public static int baseLimitCost = 0;
        public static float baseDuration = 0.65f;

        private float duration;
        private float fireTime;
        private float currentMagicCost = baseMagicCost;

        //Setting Main Spell Animation
        private Animator animator;
        private MystTracker tracker;
        private HurtBox target;
        private Transform muzzle;

        //Make sure it can't do nothing
        private bool hasFired = false;
        private bool succeed = false;

        public override void OnEnter()
        {
            base.OnEnter();
            //Fetch Data
            tracker = GetComponent<MystTracker>();
            target = tracker.GetTrackingTarget();
            base.fixedAge = 0f;
            this.hasFired = false;

            // Combo follow-ups run five times faster; with attackSpeedStat 1 a first cast lasts
            // 0.65 s and fires at 0.39 s.
            float attackSpeedMultiplier = spellComboIndex > 0 ? 1f / this.attackSpeedStat / 5f : 1f / this.attackSpeedStat;
            duration = baseDuration * attackSpeedMultiplier;
            fireTime = 0.6f * duration;
            base.characterBody.SetAimTimer(2f);
            animator = base.GetModelAnimator();
            muzzle = animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");

            //Reference Passive Stuff
            passiveManager = base.GetComponent<MystPassiveManager>();

            MagicSupportMethod();

            //Anim
            base.PlayAnimation("FullBody, Override", "SwordCastU", "SpellCast.playbackRate", 1f * attackSpeedMultiplier);
            base.StartAimMode(0.5f + duration, false);
            base.characterBody.outOfCombatStopwatch = 0f;
            animator.SetBool("attacking", true);

            if (NetworkServer.active)
            {
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.Entangle, duration);
            }
        }

        //Calculating Costs
        private void MagicSupportMethod()
        {
            // Starts from the configured base: +20% per MagTurbo, −10% per MagThrift and, with any
            // MagMulti, +50% plus 50% per level, then adds 11 minus the level for MagUse and for
            // MagKill, each floored at 0. Example: base 10, MagTurbo 1, MagThrift 2, MagUse 1
            // gives 10 × 1.0 + 10 = 20.
            currentMagicCost = baseMagicCost * (1 + (0.2f * MagTurbo + (MagMulti > 0 ? 0.5f + 0.5f * MagMulti : 0)) + (-0.1f * MagThrift)) + Mathf.Max(((MagUse > 0 ? 11 + MagUse * (-1) : 0)), 0) + Mathf.Max(((MagKill > 0 ? 11f + MagKill * (-1f) : 0f)), 0f);
        }
        private void MagicCastProcMethod()
        {
            if (MagUse > 0)
            {
                // Raises the global interaction event with the passive manager's interactable, so
                // interaction hooks react to the cast.
                GlobalEventManager.instance.OnInteractionBegin(gameObject.GetComponent<Interactor>(), passiveManager.interactable, characterBody.gameObject);
            }
            if (NetworkServer.active && MagKill > 0)
            {
                DamageInfo damageInfo = new DamageInfo();
                damageInfo.attacker = base.gameObject;

                // A temporary object with a HealthComponent serves as the victim of a death report
                // credited to the caster, letting on-kill handlers run; it is destroyed right
                // after.
                GameObject fakeTarget = new GameObject();
                fakeTarget.transform.position = base.transform.position;
                HealthComponent healthComp = fakeTarget.AddComponent<HealthComponent>();
                DamageReport damageReport = new DamageReport(damageInfo, healthComp, 1, base.healthComponent.combinedHealth);
                GlobalEventManager.instance.OnCharacterDeath(damageReport);
                Destroy(fakeTarget);
            }
        }
        private void MagicSyphonMethod()
        {
            //magic generation syphon for limit
            if (NetworkServer.active)
            {
                // Server-only heal of cost ÷ 25 × MagHsyphon × body damage.
                base.healthComponent.Heal(currentMagicCost / 25f * MagHsyphon * base.characterBody.damage, default(ProcChainMask), true);
            }
            // Runs outside the server check; cost 20 with MagLsyphon 2 grants 0.8 limit.
            passiveManager.GrantNetworkedLimit(currentMagicCost / 50f * MagLsyphon);
        }

        public override void OnExit()
        {
            // Nothing to undo here, because the Entangle root expires on its own timer.
            base.OnExit();
        }

        public override void FixedUpdate()
        {

            base.FixedUpdate();
            if (base.fixedAge >= fireTime)
            {
                Fire();
            }
            // Only the authority picks the next state; a successful cast chains a Pot with
            // spellComboIndex + 1 while that index is below MagMulti.
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                //Exit command
                if (succeed && spellComboIndex < MagMulti)
                {
                    this.outer.SetNextState(new Pot { spellComboIndex = this.spellComboIndex + 1, MagMulti = this.MagMulti });
                    return;
                }
                else
                {
                    this.outer.SetNextStateToMain();
                    return;
                }
            }
        }

        private void Fire()
        {
            if (!hasFired)
            {
                this.hasFired = true;
                this.succeed = false; //Default is False

                //code to check if mind is enough here
                if (spellComboIndex > 0 || passiveManager.ResourceCost(currentMagicCost, baseLimitCost))
                {
                    this.succeed = true;
                    MagicCastProcMethod();
                    MagicSyphonMethod();
                    // The sound plays on every instance that runs Fire, while the pot itself is
                    // spawned only on the server.
                    Util.PlaySound("Magic_MagnetSpawn", base.gameObject);
                    Ray aimRay = base.GetAimRay();

                    if (NetworkServer.active)
                    {
                        Vector3 posAim;
                        RaycastHit hit;
                        // The pot appears 4 units above the first surface hit within 80 units, or
                        // 80 units along the aim ray when nothing is hit.
                        if (Physics.Raycast(aimRay, out hit, 80f))
                        {
                            posAim = hit.point + new Vector3(0, 4f, 0);
                        }
                        else
                        {
                            posAim = aimRay.GetPoint(80f);
                        }

                        // Instantiates a body prefab found in BodyCatalog, and NetworkServer.Spawn
                        // makes it exist on clients as well.
                        GameObject potPrefab = BodyCatalog.FindBodyPrefab("ExplosivePotDestructibleBody");
                        GameObject pot = GameObject.Instantiate(potPrefab, posAim, base.characterBody.transform.rotation);
                        NetworkServer.Spawn(pot);
                    }
                }

            }

        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }

    }
}
