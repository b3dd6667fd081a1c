/*
 * Runs a limit cast whose effect is chosen by chance. OnEnter pays the support-adjusted cost, then
 * FixedUpdate calls Fire once at 60% of the duration. Fire triggers the support procs and syphons
 * and shows the cast visual. On the server it also rolls one random outcome: a magic or limit
 * change for this caster, random heals, damage and buffs on chosen bodies, or a summoned master
 * with random gear and buff stacks. One System.Random instance is passed down through each
 * outcome's branches. When the duration ends after a successful Fire, the authority sends a
 * random-spell request to clients instead of returning to main.
 */
using EntityStates;
using MystMod.Modules;
using MystMod.Modules.Components;
using MystMod.SkillStates.Myst.Networking;
using R2API.Networking;
using R2API.Networking.Interfaces;
using RoR2;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace MystMod.SkillStates.Myst.Limits
{
    public class WildMagicSurge : BaseMagiciteSkill
    {
        public static float baseMagicCost = 0f;
        /// <summary>
        /// The limit cost is read from config once, at class initialization.
        /// </summary>
        public static int baseLimitCost = Config.wildMagicCost.Value;
        public static float baseDuration = 0.65f;

        /// <summary>
        /// Holds the magic cost after supports. It is recomputed in OnEnter and also sets the
        /// syphon amounts.
        /// </summary>
        private float currentMagicCost = WildMagicSurge.baseMagicCost;
        private float duration;
        private float fireTime;
        private bool hasFired = false;

        private Animator animator;
        private MystTracker tracker;
        private Transform muzzle;

        /// <summary>
        /// succeedCost records the payment made in OnEnter. succeed records that Fire ran its
        /// effects, and it decides how the state ends.
        /// </summary>
        private bool succeed = false;
        private bool succeedCost = false;

        public override void OnEnter()
        {
            base.OnEnter();
            // The cost, with the supports' share, is paid before anything else (a wild magic cast
            // pays none); if it cannot be paid the state returns to main at once and FixedUpdate
            // repeats that check, since nothing below it was set up.
            MagicSupportMethod();
            succeedCost = WildMagicCast || passiveManager.ResourceCost(currentMagicCost, baseLimitCost);
            if (!succeedCost)
            {
                outer.SetNextStateToMain();
                return;
            }

            tracker = GetComponent<MystTracker>();
            base.fixedAge = 0f;
            hasFired = false;
            // A spell combo (spellComboIndex above 0) runs five times faster. At attack speed 1
            // the duration is 0.65 s normally or 0.13 s in a combo, and Fire comes at 60% of it
            // (0.39 s or 0.078 s).
            float abilitySpeed = spellComboIndex > 0 ? 1f / attackSpeedStat / 5f : 1f / attackSpeedStat;
            duration = baseDuration * abilitySpeed;
            fireTime = 0.6f * duration;
            characterBody.SetAimTimer(2f);
            animator = GetModelAnimator();
            muzzle = animator.gameObject.GetComponent<ChildLocator>().FindChild("SwordTipLeft");
            passiveManager = GetComponent<MystPassiveManager>();

            PlayAnimation("Gesture, Override", "SwordCastU", "SpellCast.playbackRate", 1f * abilitySpeed);
            StartAimMode(0.5f + duration, false);
            characterBody.outOfCombatStopwatch = 0f;
            animator.SetBool("attacking", true);
        }

        private void MagicSupportMethod()
        {
            // baseMagicCost is 0 here, so only the two support terms count. Each adds 11 minus its
            // level once that level is above 0, floored at 0. Example: MagUse 3 and MagKill 12
            // give 8 + 0 = 8.
            currentMagicCost = baseMagicCost * (1 + 0.2f * MagTurbo + -0.1f * MagThrift)
                + Mathf.Max(MagUse > 0 ? 11 + (-1 * MagUse) : 0, 0)
                + Mathf.Max(MagKill > 0 ? 11f + (-1f * MagKill) : 0f, 0f);
        }

        private void MagicCastProcMethod()
        {
            // Raises the global interaction event with the passive manager's interactable, so
            // effects that react to interactions run on each cast.
            if (MagUse > 0)
            {
                GlobalEventManager.instance.OnInteractionBegin(gameObject.GetComponent<Interactor>(), passiveManager.interactable, characterBody.gameObject);
            }
            // On the server, a temporary object at the caster's position is given a
            // HealthComponent and reported as killed by the caster, which lets death-triggered
            // global handlers run. The object is destroyed right after.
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
                // The heal scales with the paid cost and the body's damage: cost 8, MagHsyphon 2
                // and damage 12 heal 8/25 × 2 × 12 = 7.68. Limit gain is cost/50 per MagLsyphon
                // level. A cost of 0 yields neither.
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

            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                // Only the authority ends the cast. After a successful Fire it clears
                // resetAfterCast and broadcasts a random-spell request to clients instead of
                // returning to main.
                if (succeed)
                {
                    System.Random rnd = new System.Random();
                    MystRandomSpellCast(rnd);
                }
                else
                {
                    outer.SetNextStateToMain();
                }
            }
        }

        private void Fire()
        {
            if (!this.hasFired)
            {
                hasFired = true;
                succeed = false;
                // Fire is reached only after FixedUpdate's succeedCost check, so this condition
                // holds whenever Fire runs.
                if (spellComboIndex > 0 || succeedCost)
                {
                    succeed = true;
                    MagicCastProcMethod();
                    MagicSyphonMethod();
                    if (isAuthority)
                    {
                        // Only the authority spawns the cast visual, with transmit set so other
                        // peers see it too.
                        EffectManager.SpawnEffect(Assets.LimitWildMagic, new EffectData
                        {
                            origin = characterBody.footPosition,
                            rootObject = characterBody.gameObject,
                            rotation = this.characterDirection.targetTransform.rotation,
                            scale = 1
                        }, true);
                    }
                    // Called on every peer, but it acts only on the server.
                    WildMagicSurgeEffect();
                }
            }
        }

        private void WildMagicSurgeEffect()
        {
            if (NetworkServer.active)
            {
                System.Random rnd = new System.Random();
                // rnd.Next(3) returns 0 one time in three, which takes the Myst resource branch.
                // It returns 1 or 2 two times in three, which takes the general random branch.
                switch (rnd.Next(3))
                {
                    case 0: MystSpecific(rnd); break;
                    default: TrueRandom(rnd); break;
                }
            }
        }

        private void TrueRandom(System.Random random)
        {
            // Splits evenly between affecting existing bodies and summoning a new one.
            switch (random.Next(2))
            {
                case 0: RandomTargetEffect(random); break;
                case 1: RandomSummonEffect(random); break;
                default: Chat.AddMessage("WildMagicTrueRandomFailed"); break;
            }
        }

        /// <summary>
        /// When this recurses, effectedTargets carries the count from earlier passes.
        /// </summary>
        private void RandomTargetEffect(System.Random random, int effectedTargets = 0)
        {
            bool wasEffective = false;
            List<HurtBox> hurtBoxes = new List<HurtBox>();
            // Chooses the targets: the caster alone, each player-team body with a 50% chance, or
            // each Monster, Lunar and Void body with a 50% chance. Choosing the caster adds 5, so
            // a self-only pass already exceeds the retry threshold.
            switch (random.Next(3))
            {
                case 0:
                    hurtBoxes.Add(characterBody.mainHurtBox);
                    effectedTargets += 5;
                    break;
                case 1:
                    foreach (TeamComponent teamMember in TeamComponent.GetTeamMembers(TeamIndex.Player))
                    {
                        if (random.Next(2) == 0) hurtBoxes.Add(teamMember.body.mainHurtBox);
                    }
                    break;
                case 2:
                    foreach (TeamComponent teamMember in TeamComponent.GetTeamMembers(TeamIndex.Monster))
                    {
                        if (random.Next(2) == 0) hurtBoxes.Add(teamMember.body.mainHurtBox);
                    }
                    foreach (TeamComponent teamMember in TeamComponent.GetTeamMembers(TeamIndex.Lunar))
                    {
                        if (random.Next(2) == 0) hurtBoxes.Add(teamMember.body.mainHurtBox);
                    }
                    foreach (TeamComponent teamMember in TeamComponent.GetTeamMembers(TeamIndex.Void))
                    {
                        if (random.Next(2) == 0) hurtBoxes.Add(teamMember.body.mainHurtBox);
                    }
                    break;
                default: Chat.AddMessage("RandomTargetEffectFailed"); break;
            }

            int damageTypeSeed = random.Next(3);
            // The amount is a whole multiple of the damage stat from 0 to 10. The same amount
            // heals allies and hurts others, with no crit and a proc coefficient of 0.
            float damage = random.Next(11) * damageStat;

            DamageInfo damageInfo = new DamageInfo
            {
                damage = damage,
                attacker = gameObject,
                inflictor = gameObject,
                crit = false,
                damageType = DamageType.Generic,
                damageColorIndex = DamageColorIndex.Default,
                procCoefficient = 0f,
                procChainMask = new ProcChainMask(),
                force = Vector3.zero,
                dotIndex = DotController.DotIndex.None,
                canRejectForce = true,
                rejected = false
            };


            // Half the time one to five random catalog buffs are drawn, and the same list goes to
            // every target.
            bool lastsBuffs = random.Next(2) == 0;
            List<BuffDef> buffDefs = new List<BuffDef>();
            if (lastsBuffs)
            {
                int buffCount = random.Next(5) + 1;
                for (int i = 0; i < buffCount; i++)
                {
                    // Any buff in the catalog. Duplicates are allowed and stack.
                    buffDefs.Add(BuffCatalog.buffDefs[random.Next(BuffCatalog.buffDefs.Length)]);
                }
            }


            bool customBuffs = random.Next(2) == 0;
            int buffOMaticArmorPlus = 0;
            int buffOMaticArmorMinus = 0;
            int buffOMaticASPlus = 0;
            int buffOMaticASMinus = 0;
            int buffOMaticDamagePlus = 0;
            int buffOMaticDamageMinus = 0;
            int buffOMaticMSPlus = 0;
            int buffOMaticMSMinus = 0;
            int buffOMaticRegenPlus = 0;
            int buffOMaticRegenMinus = 0;

            // For each of five stats, one time in three draws a plus stack count, one in three a
            // minus count, and one in three nothing. Counts run 0–99, and a 0 is skipped when the
            // buffs are applied.
            if (customBuffs)
            {
                switch (random.Next(3))
                {
                    case 0: buffOMaticArmorPlus = random.Next(100); break;
                    case 1: buffOMaticArmorMinus = random.Next(100); break;
                    default: break;
                }
                switch (random.Next(3))
                {
                    case 0: buffOMaticASPlus = random.Next(100); break;
                    case 1: buffOMaticASMinus = random.Next(100); break;
                    default: break;
                }
                switch (random.Next(3))
                {
                    case 0: buffOMaticDamagePlus = random.Next(100); break;
                    case 1: buffOMaticDamageMinus = random.Next(100); break;
                    default: break;
                }
                switch (random.Next(3))
                {
                    case 0: buffOMaticMSPlus = random.Next(100); break;
                    case 1: buffOMaticMSMinus = random.Next(100); break;
                    default: break;
                }
                switch (random.Next(3))
                {
                    case 0: buffOMaticRegenPlus = random.Next(100); break;
                    case 1: buffOMaticRegenMinus = random.Next(100); break;
                    default: break;
                }
            }

            // One shared duration for all timed buffs of this pass, from 10 to 69 seconds.
            float buffTimes = random.Next(60) + 10f;

            foreach (HurtBox hurtBox in hurtBoxes)
            {
                // This local name hides the caster's characterBody inside the loop, so everything
                // below targets the hit body.
                CharacterBody characterBody = hurtBox.healthComponent.body;
                effectedTargets++;
                EffectManager.SpawnEffect(Assets.LimitWildMagic, new EffectData
                {
                    origin = characterBody.footPosition,
                    rootObject = characterBody.gameObject,
                    rotation = characterBody.transform.rotation,
                    scale = 1
                }, true);

                if (damageTypeSeed != 3)
                {
                    // All damage seeds will do damage
                    if (hurtBox.teamIndex == base.teamComponent.teamIndex)
                    {
                        // Same-team bodies, the caster included, are healed by the rolled amount
                        // instead of damaged.
                        hurtBox.healthComponent.Heal(damage, default(ProcChainMask), true);
                        wasEffective = true;
                    }
                    else
                    {
                        // damageInfo is reused across targets; only its position changes.
                        damageInfo.position = hurtBox.transform.position;
                        hurtBox.healthComponent.TakeDamage(damageInfo);
                        wasEffective = true;
                    }
                }

                if (lastsBuffs)
                {
                    foreach (BuffDef buffDef in buffDefs)
                    {
                        characterBody.AddTimedBuff(buffDef, buffTimes);
                        wasEffective = true;
                    }
                }

                if (customBuffs)
                {
                    wasEffective = true;
                    // Allies get only the plus stacks and others only the minus stacks, so a roll
                    // on the other side does nothing for that target.
                    if (hurtBox.teamIndex == base.teamComponent.teamIndex)
                    {
                        if (buffOMaticArmorPlus > 0) { AddStackedTimedBuff(characterBody, Buffs.MystArmorPlus, buffTimes, buffOMaticArmorPlus); }
                        if (buffOMaticASPlus > 0) { AddStackedTimedBuff(characterBody, Buffs.MystASPlus, buffTimes, buffOMaticASPlus); }
                        if (buffOMaticDamagePlus > 0) { AddStackedTimedBuff(characterBody, Buffs.MystDamagePlus, buffTimes, buffOMaticDamagePlus); }
                        if (buffOMaticMSPlus > 0) { AddStackedTimedBuff(characterBody, Buffs.MystMSPlus, buffTimes, buffOMaticMSPlus); }
                        if (buffOMaticRegenPlus > 0) { AddStackedTimedBuff(characterBody, Buffs.MystRegenPlus, buffTimes, buffOMaticRegenPlus); }
                    }
                    else
                    {
                        if (buffOMaticArmorMinus > 0) { AddStackedTimedBuff(characterBody, Buffs.MystArmorMinus, buffTimes, buffOMaticArmorMinus); }
                        if (buffOMaticASMinus > 0) { AddStackedTimedBuff(characterBody, Buffs.MystASMinus, buffTimes, buffOMaticASMinus); }
                        if (buffOMaticDamageMinus > 0) { AddStackedTimedBuff(characterBody, Buffs.MystDamageMinus, buffTimes, buffOMaticDamageMinus); }
                        if (buffOMaticMSMinus > 0) { AddStackedTimedBuff(characterBody, Buffs.MystMSMinus, buffTimes, buffOMaticMSMinus); }
                        if (buffOMaticRegenMinus > 0) { AddStackedTimedBuff(characterBody, Buffs.MystRegenMinus, buffTimes, buffOMaticRegenMinus); }
                    }
                }
            }
            // Retries until the running count passes 3. Any pass with at least one target counts
            // as effective, because the heal or damage step sets the flag for each target, so
            // counts add up across passes. An empty pass restarts from 0. Example: if two players
            // are hit, the count is 2, so another pass follows starting from 2.
            if (!wasEffective || effectedTargets <= 3)
            {
                RandomTargetEffect(random, wasEffective ? effectedTargets : 0);
            }
        }

        private void RandomSummonEffect(System.Random random)
        {
            // Any master prefab, equipment def and item can be picked.
            GameObject masterPrefab = MasterCatalog.aiMasterPrefabs[random.Next(MasterCatalog.aiMasterPrefabs.Length)].gameObject;
            // The master is created at the caster and then given the caster's team, one random
            // equipment and, half the time, 1–10 random items, all before it is spawned on the
            // network.
            GameObject summonedMaster = Object.Instantiate<GameObject>(masterPrefab, transform.position, Quaternion.identity);
            CharacterMaster characterMaster = summonedMaster.GetComponent<CharacterMaster>();
            characterMaster.teamIndex = base.teamComponent.teamIndex;
            characterMaster.inventory.SetEquipmentIndex(EquipmentCatalog.equipmentDefs[random.Next(EquipmentCatalog.equipmentDefs.Length)].equipmentIndex);
            if (random.Next(2) == 0)
            {
                int itemCount = random.Next(10) + 1;
                for (int i = 0; i < itemCount; i++)
                {
                    characterMaster.inventory.GiveItem(ItemCatalog.itemDefs[random.Next(ItemCatalog.itemDefs.Length)].itemIndex);
                }
            }

            NetworkServer.Spawn(summonedMaster);
            // The body appears 5 units in front of the caster, not at the master's position.
            characterMaster.SpawnBody(base.transform.position + base.characterBody.transform.forward * 5f, Quaternion.identity);
            CharacterBody characterBody = characterMaster.GetBody();

            // Uses the same plus/minus/nothing draw per stat as the target effect, but with 1–100
            // stacks, and the buffs are permanent rather than timed.
            switch (random.Next(3))
            {
                case 0: AddStackedBuff(characterBody, Buffs.MystArmorPlus, random.Next(100) + 1); break;
                case 1: AddStackedBuff(characterBody, Buffs.MystArmorMinus, random.Next(100) + 1); break;
                default: break;
            }
            switch (random.Next(3))
            {
                case 0: AddStackedBuff(characterBody, Buffs.MystASPlus, random.Next(100) + 1); break;
                case 1: AddStackedBuff(characterBody, Buffs.MystASMinus, random.Next(100) + 1); break;
                default: break;
            }
            switch (random.Next(3))
            {
                case 0: AddStackedBuff(characterBody, Buffs.MystDamagePlus, random.Next(100) + 1); break;
                case 1: AddStackedBuff(characterBody, Buffs.MystDamageMinus, random.Next(100) + 1); break;
                default: break;
            }
            switch (random.Next(3))
            {
                case 0: AddStackedBuff(characterBody, Buffs.MystMSPlus, random.Next(100) + 1); break;
                case 1: AddStackedBuff(characterBody, Buffs.MystMSMinus, random.Next(100) + 1); break;
                default: break;
            }
            switch (random.Next(3))
            {
                case 0: AddStackedBuff(characterBody, Buffs.MystRegenPlus, random.Next(100) + 1); break;
                case 1: AddStackedBuff(characterBody, Buffs.MystRegenMinus, random.Next(100) + 1); break;
                default: break;
            }
        }

        /// <summary>
        /// Adds one stack per loop step, so zero or negative stacks add nothing.
        /// </summary>
        private void AddStackedBuff(CharacterBody characterBody, BuffDef buffDef, int stacks)
        {
            for (int i = 0; i < stacks; i++)
            {
                characterBody.AddBuff(buffDef);
            }
        }

        /// <summary>
        /// Each stack is added as a separate timed buff with the same duration. Zero stacks add
        /// nothing.
        /// </summary>
        private void AddStackedTimedBuff(CharacterBody characterBody, BuffDef buffDef, float duration, int stacks)
        {
            for (int i = 0; i < stacks; i++)
            {
                characterBody.AddTimedBuff(buffDef, duration);
            }
        }

        private void MystSpecific(System.Random random)
        {
            // random.Next(1) always returns 0, so MystResource is the branch taken.
            switch (random.Next(1))
            {
                case 0: MystResource(random); break;
                default: Chat.AddMessage("WildMagicTrueRandomFailed"); break;
            }
        }

        private void MystResource(System.Random random)
        {
            bool wasEffective = false;
            // Case 0 sends clients a magic value from 0 up to just under the rounded-up maximum.
            // Case 1 sends the fixed value -111. Case 2 changes no magic but guarantees the limit
            // grant below.
            switch (random.Next(3))
            {
                case 0:
                    new MystNetworkComponent
                    {
                        networkMasterID = base.characterBody.master.netId,
                        Magic = random.Next(Mathf.CeilToInt(passiveManager.magicMAX))
                    }.Send(NetworkDestination.Clients);
                    break;
                case 1:
                    new MystNetworkComponent
                    {
                        networkMasterID = base.characterBody.master.netId,
                        Magic = -111
                    }.Send(NetworkDestination.Clients);
                    break;
                case 2:
                    wasEffective = true;
                    break;
                default:
                    Chat.AddMessage("WildMagicResourceBreak"); break;
            }
            // Without case 2 the grant is a coin flip. Either way the grant is 0 to 300 limit.
            if (wasEffective || random.Next(2) == 0)
            {
                passiveManager.GrantNetworkedLimit(random.Next(301));
            }
        }

        private void MystRandomSpellCast(System.Random random)
        {
            // The request carries only the master's net ID and the random-skill flag;
            // resetAfterCast is cleared before it is sent.
            resetAfterCast = false;
            new MystNetworkComponent
            {
                networkMasterID = base.characterBody.master.netId,
                randomSkill = true,
            }.Send(NetworkDestination.Clients);
        }

        /// <summary>
        /// Only interrupts at PrioritySkill or above can replace this state.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
