/*
 * Tests the limit breaks and Berserk form on the shared host session. Cast equips a catalog limit
 * with an equip command, sets the bars and waits for the special's stock. It then opens the Limit
 * Menu and presses primary, returning whatever weapon state follows. Tests tick whole seconds at
 * 60 frames each and check limit spent, buffs, state changes and the damage totals from
 * DamageFromMyst. Dispose undoes the form, buffs, spawned masters, hidden model and stopped motor,
 * then reloads the two default limits and resets resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using MystHost;
using MystMod.SkillStates;
using MystMod.SkillStates.Myst;
using MystMod.SkillStates.Myst.Formchanges;
using MystMod.SkillStates.Myst.Formchanges.Berserk;
using MystMod.SkillStates.Myst.Limits;
using OrographicGambitBaseMod.Modules.Components;
using RoR2;
using RoR2.CharacterAI;
using UnityEngine;
using Xunit;

namespace MystMod.Tests
{
    /// <summary>Jobs 17 and 72-81: the limit breaks, started from limit slot 0, and the Berserk form.</summary>
    [Collection("host")]
    public class LimitTests : IDisposable
    {
        private readonly HostFixture host;
        private HostSession s => host.session;
        private EntityStateMachine weapon => EntityStateMachine.FindByCustomName(s.body.gameObject, "Weapon");
        /// <summary>
        /// Every server damage report from any attacker. DamageFromMyst filters them by victim and
        /// attacker.
        /// </summary>
        private readonly List<DamageReport> hits = new List<DamageReport>();

        public LimitTests(HostFixture host)
        {
            this.host = host;
            // Subscribes the method group. The hits.Add in Dispose forms an equal delegate with
            // the same target and method, so the removal matches.
            GlobalEventManager.onServerDamageDealt += hits.Add;
        }

        /// <summary>Equips catalog limit #index as limit slot 0, fills the bars to `limit` and starts the slot through the Limit Menu.</summary>
        private EntityState Cast(int index, float limit = 300f)
        {
            s.Command("equip 6 " + index);
            s.passiveManager.GrantLimit(limit);
            // The menu itself recharges for 0.5 s after its last use.
            for (int i = 0; i < 60 && s.body.skillLocator.special.stock < 1; i++)
            {
                // Gives up after 60 frames; Cast then presses anyway, and the test sees whatever
                // state results.
                s.Tick(1);
            }
            // Opens the menu with hold, tick and release of skill4, then picks slot 0 with skill1.
            // The tick commands advance frames between presses, so each press is seen on its own.
            foreach (string line in new[] { "hold skill4", "tick", "release skill4", "tick", "hold skill1", "tick", "release skill1" })
            {
                s.Command(line);
            }
            // The state right after the press, which is Idle when the limit refused to start.
            return weapon.state;
        }

        /// <summary>
        /// Sums damageDealt from the reports, not the raw damageInfo.damage.
        /// </summary>
        private float DamageFromMyst(CharacterBody victim) => hits.Where(h => h.victimBody == victim && h.attacker == s.body.gameObject).Sum(h => h.damageDealt);

        /// <summary>
        /// Expected totals are multiples of this; for example, Pyroclasm's 1.5 × 100000 gives
        /// 150000.
        /// </summary>
        private const float toughHealth = 100000f;

        private CharacterBody Tough(CharacterBody enemy)
        {
            enemy.baseMaxHealth = toughHealth;
            enemy.RecalculateStats();
            // Health is filled explicitly, so the body starts at the new maximum.
            enemy.healthComponent.health = enemy.healthComponent.fullHealth;
            return enemy;
        }

        /// <summary>Myst as found: out of the form, in main, limit 0, Blasting Zone in slot 6 and Berserk Form in 7, full; nobody else.</summary>
        public void Dispose()
        {
            // Unsubscribed first, so damage during cleanup is not recorded.
            GlobalEventManager.onServerDamageDealt -= hits.Add;
            foreach (string button in new[] { "skill1", "skill2", "skill3", "skill4" })
            {
                s.Command("release " + button);
            }
            MystPassiveManager pm = s.passiveManager;
            CharacterBody body = s.body;
            // Leaving the form first restores the normal skills before the weapon is sent to main.
            if (pm.isInFormchange) pm.ExitFormchange();
            weapon.SetNextStateToMain();
            s.Tick(1);
            // Every master but Myst's own is removed, including the AI Myst and any bodies spawned
            // straight through the session.
            foreach (CharacterMaster m in UnityEngine.Object.FindObjectsOfType<CharacterMaster>().Where(m => m != s.master))
            {
                UnityEngine.Object.Destroy(m.GetBodyObject());
                UnityEngine.Object.Destroy(m.gameObject);
                s.spawned.Remove(m);
            }
            // Wild Magic can hand out any timed buff.
            foreach (BuffDef buff in BuffCatalog.buffDefs)
            {
                body.ClearTimedBuffs(buff);
            }
            // Zoom hides the model and stops the motor until the next stage's body; this single scene keeps it.
            body.characterMotor.enabled = true;
            body.characterDirection.enabled = true;
            body.modelLocator.modelTransform.gameObject.SetActive(true);
            // Chained assignment: velocity is zeroed, and the same zero vector becomes the
            // position.
            body.transform.position = body.characterMotor.velocity = Vector3.zero;
            s.Command("equip 6 28");
            s.Command("equip 7 35");
            // Limit goes to zero and magic to full, and Heal then fills health.
            pm.GrantLimit(0f);
            pm.GrantMagic(pm.magicMAX, false);
            body.healthComponent.Heal(body.healthComponent.fullHealth, default(ProcChainMask), false);
            s.Tick(1);
        }

        [Fact]
        public void BlastingZoneIsInvincibleThroughTheCinematicThenBlastsAhead()
        {
            CharacterBody enemy = s.Spawn("enemy", 30);
            Assert.IsType<BlastingZone>(Cast(28));
            s.Tick(1);
            // Cast filled 300, and Blasting Zone leaves 200.
            Assert.Equal(200f, s.limit);
            Assert.True(s.passiveManager.cinematicCam.enabled);
            Assert.True(s.body.HasBuff(RoR2Content.Buffs.HiddenInvincibility));
            // Damage during the cinematic must leave health full.
            s.Command("damage 50");
            Assert.Equal(s.body.healthComponent.fullHealth, s.body.healthComponent.health);

            // Seven seconds pass with no damage; within the next second the blast kills the enemy
            // 30 m ahead.
            s.Tick(60 * 7);
            Assert.Equal(0f, DamageFromMyst(enemy));
            s.Tick(60);
            Assert.True(enemy.healthComponent.health <= 0f);
            s.Tick(130);
            // Within 130 more frames the state has ended and the hurtboxes are active again.
            Assert.IsNotType<BlastingZone>(weapon.state);
            Assert.False(s.body.disablingHurtBoxes);
        }

        [Fact]
        public void PyroclasmHitsEveryBodyOffMystsTeamForOneAndAHalfItsFullHealth()
        {
            CharacterBody enemy = Tough(s.Spawn("enemy", 20));
            CharacterBody ally = s.Spawn("ally", -20);
            Assert.IsType<Pyroclasm>(Cast(33));
            // Pyroclasm spends all 300.
            Assert.Equal(0f, s.limit);

            // For eleven and a half seconds nothing lands. In the next half second the Tough enemy
            // takes 150000, checked to one decimal, and the ally behind takes none.
            s.Tick(60 * 11 + 30);
            Assert.Equal(0f, DamageFromMyst(enemy));
            s.Tick(30);
            Assert.Equal(1.5f * toughHealth, DamageFromMyst(enemy), 1);
            Assert.Equal(0f, DamageFromMyst(ally));
            s.Tick(60 * 2 + 30);
            // Two and a half seconds later the state has ended and the hurtboxes are back.
            Assert.IsNotType<Pyroclasm>(weapon.state);
            Assert.False(s.body.disablingHurtBoxes);
        }

        [Fact]
        public void WildMagicSurgeSpendsABarAndCastsARandomSpellFree()
        {
            // A spell that needs a target (Vicious Mockery, Power Word Kill) has one, so it does not end on entry.
            s.Spawn("enemy", 30);
            // Use On Cast Lv1 beside it adds 11 - 1 magic to the cost.
            s.Command("equip 7 22");
            Assert.IsType<WildMagicSurge>(Cast(29));
            // One bar is spent (300 to 200), and magic drops by the 10 the support adds.
            Assert.Equal(200f, s.limit);
            Assert.Equal(s.passiveManager.magicMAX - 10f, s.passiveManager.magicRN);
            // Waits up to two seconds for the random spell flagged WildMagicCast.
            for (int i = 0; i < 120 && !(weapon.state is BaseMagiciteSkill { WildMagicCast: true }); i++)
            {
                s.Tick(1);
            }
            // The chosen spell must carry MagThrift 150 and be one of the catalog's skill-state
            // types.
            Assert.True(weapon.state is BaseMagiciteSkill { WildMagicCast: true, MagThrift: 150 }, weapon.state?.GetType().Name);
            Assert.Contains(weapon.state.GetType(), MagiciteDefs.magicites.Where(m => m.Skillstate != null).Select(m => m.Skillstate.GetType()));
            // It must be a separate instance, and no catalog entry may have picked up the flag.
            Assert.DoesNotContain(MagiciteDefs.magicites, m => m.Skillstate == weapon.state || m.Skillstate is { WildMagicCast: true });
        }

        [Fact]
        public void PowerWordKillNeedsATargetThenTakesTwiceItsMaxHealthWhileTheVolumeFades()
        {
            // With no enemy present, the cast is refused: limit stays at 300 and the text box
            // shows a message.
            Assert.IsNotType<PowerWordKill>(Cast(32));
            Assert.Equal(300f, s.limit);
            Assert.NotEmpty(s.passiveManager.textBoxHandler.childLocator.FindChild("MainText").GetComponent<UnityEngine.UI.Text>().text);

            CharacterBody enemy = Tough(s.Spawn("enemy", 10));
            // An AI Myst (no player controller) behind her channels it at the same target.
            EntityStateMachine aiWeapon = EntityStateMachine.FindByCustomName(s.Spawn("ally", -5, "MystMonsterMaster").gameObject, "Weapon");
            // Its AI is turned off, so only the state forced below runs.
            s.spawned.Last().GetComponent<BaseAI>().enabled = false;
            s.Command("tick 7");
            aiWeapon.SetNextState(new PowerWordKill { WildMagicCast = true });
            // The command's output must hold no exception text from the AI Myst's channel.
            Assert.DoesNotContain("Exception", s.Command("tick 5"));
            Assert.IsType<PowerWordKill>(aiWeapon.state);
            // The AI copy goes back to main before Myst casts her own.
            aiWeapon.SetNextStateToMain();
            Assert.IsType<PowerWordKill>(Cast(32));
            Assert.Equal(200f, s.limit);
            // Entangle roots Myst while she channels.
            Assert.True(s.body.HasBuff(RoR2Content.Buffs.Entangle));
            // After four and a half seconds, sfx volume is 0 and no damage has landed. Forty
            // frames later the target has taken 2 × 100000.
            s.Tick(60 * 4 + 30);
            Assert.Equal(0f, VolumeController.sfxVolume);
            Assert.Equal(0f, DamageFromMyst(enemy));
            s.Tick(40);
            Assert.Equal(2f * toughHealth, DamageFromMyst(enemy), 1);
            Assert.True(s.body.HasBuff(Modules.Buffs.LimitLock));
            s.Tick(60 * 5);
            // Five seconds on, volume is back at 1 and the VolumeController component is gone from
            // the body.
            Assert.Equal(1f, VolumeController.sfxVolume);
            Assert.Null(s.body.GetComponent<VolumeController>());
        }

        [Fact]
        public void JudgementCutEndFreezesEverythingInRangeThenHitsFiveTimes()
        {
            // Near is 10 m away, inside the range, and far is 60 m away, outside it.
            CharacterBody near = Tough(s.Spawn("enemy", 10));
            CharacterBody far = s.Spawn("enemy", 60);
            Assert.IsType<JudgementCutEnd>(Cast(41));
            // After five seconds and 40 frames, near is time-locked: it has the buff, its master
            // and motor are disabled, and no damage has landed yet.
            s.Tick(60 * 5 + 40);
            Assert.True(near.HasBuff(Modules.Buffs.TimeLock));
            Assert.False(near.master.enabled);
            Assert.False(near.characterMotor.enabled);
            Assert.False(far.HasBuff(Modules.Buffs.TimeLock));
            Assert.Equal(0f, DamageFromMyst(near));

            // Four seconds and 20 frames later, five hits have landed and near's master and motor
            // run again; far took nothing.
            s.Tick(60 * 4 + 20);
            Assert.Equal(5, hits.Count(h => h.victimBody == near && h.attacker == s.body.gameObject));
            Assert.True(near.master.enabled);
            Assert.True(near.characterMotor.enabled);
            Assert.Equal(0f, DamageFromMyst(far));
        }

        [Fact]
        public void EachLimitIsRefusedWithNothingSpentWhenTheBarsAreShort()
        {
            s.Spawn("enemy", 70);
            s.Tick(5);
            int stage = Run.instance.stageClearCount;
            // Each pair is a catalog limit and a bar amount below its cost. Pyroclasm gets 250
            // because it spends the full 300.
            foreach ((int index, float limit) in new[] { (28, 50f), (29, 50f), (32, 50f), (33, 250f), (34, 50f), (35, 50f), (41, 50f) })
            {
                Cast(index, limit);
                s.Tick(2);
                // The index labels which limit failed.
                Assert.True(weapon.state is Idle, index.ToString());
                Assert.Equal(limit, s.limit);
                // A refused limit grants no LimitLock and no invincibility, and it does not enter
                // the form.
                Assert.False(s.body.HasBuff(Modules.Buffs.LimitLock) || s.body.HasBuff(RoR2Content.Buffs.HiddenInvincibility) || s.passiveManager.isInFormchange);
            }
            // A limit that Wild Magic casts pays nothing, so it runs with the bars short.
            // Power Word Kill, cancelled before it fires, gives back nothing.
            foreach (BaseMagiciteSkill wild in new BaseMagiciteSkill[] { new Zoom { WildMagicCast = true }, new WildMagicSurge { WildMagicCast = true }, new PowerWordKill { WildMagicCast = true } })
            {
                // Forced straight onto the weapon, bypassing Cast, then cancelled one frame later.
                weapon.SetNextState(wild);
                s.Tick(1);
                Assert.Same(wild, weapon.state);
                weapon.SetNextStateToMain();
                s.Tick(1);
                // Limit stays at 50, the amount from the last refused row.
                Assert.Equal(50f, s.limit);
            }
            // Zoom, forced and then cancelled, must not have advanced the stage.
            Assert.Equal(stage, Run.instance.stageClearCount);
        }

        /// <summary>Casts Berserk Form and waits out its 2 s entry.</summary>
        private void EnterBerserk()
        {
            Assert.IsType<FormChangeBerserk>(Cast(35));
            // 125 frames run just past the 2 s entry.
            s.Tick(125);
            Assert.True(s.passiveManager.isInFormchange);
        }

        [Fact]
        public void BerserkFormSwapsSkillsTintsAndBuffsThenEndsWhenItsTimerRunsOut()
        {
            // Stats are captured before entry, so the form's changes can be checked as a
            // move-speed multiplier and as added armour and jump power.
            float moveSpeed = s.body.moveSpeed, armor = s.body.armor, jumpPower = s.body.jumpPower;
            SkinnedMeshRenderer renderer = s.body.GetComponentInChildren<SkinnedMeshRenderer>();
            EnterBerserk();
            Assert.False(s.body.disablingHurtBoxes);
            SkillLocator skills = s.body.skillLocator;
            Assert.True(s.body.HasBuff(Modules.Buffs.FormchangeBerserk));
            Assert.Equal(new[] { nameof(BerserkFang), "OmegaFinale", nameof(EmptySlot), nameof(ExitFormchange) },
                new[] { skills.primary, skills.secondary, skills.utility, skills.special }.Select(g => g.skillDef.activationState.stateType.Name));
            Assert.True(MystRunComponent.Instance.hotbarAnimator.GetBool("IsInFormchange"));
            Assert.InRange(MystRunComponent.Instance.FormchangeBar.fillAmount, 0.9f, 1f);
            var block = new MaterialPropertyBlock();
            renderer.GetPropertyBlock(block);
            // The property-block tint is pure red during the form and the default colour
            // afterwards.
            Assert.Equal(Color.red, block.GetColor("_Color"));
            Assert.Equal(moveSpeed * FormChangeBerserk.moveSpeedModifier, s.body.moveSpeed, 2);
            Assert.Equal(armor + FormChangeBerserk.armourModifier, s.body.armor, 2);
            Assert.Equal(jumpPower + FormChangeBerserk.jumpPowerModifier, s.body.jumpPower, 2);

            // GrantFormchange(0.5f) is followed by 35 frames, after which the form must have ended
            // and the normal special and primary returned.
            s.passiveManager.GrantFormchange(0.5f);
            s.Tick(35);
            Assert.False(s.passiveManager.isInFormchange);
            Assert.False(s.body.HasBuff(Modules.Buffs.FormchangeBerserk));
            Assert.Equal(typeof(LimitMenu), skills.special.skillDef.activationState.stateType);
            Assert.Equal(typeof(MystPrimaryAttack), skills.primary.skillDef.activationState.stateType);
            renderer.GetPropertyBlock(block);
            Assert.Equal(default(Color), block.GetColor("_Color"));
            Assert.Equal(moveSpeed, s.body.moveSpeed, 2);
        }

        [Fact]
        public void BerserkFangComboEndsInBerserkReave()
        {
            EnterBerserk();
            CharacterBody enemy = Tough(s.Spawn("enemy", 2));
            var seen = new List<EntityState>();
            s.Command("hold skill1");
            // Holds primary for up to ten seconds until BerserkReave starts. Eight BerserkFang
            // states must come before it, and the Reave is flagged as the finisher.
            for (int i = 0; i < 600 && !(weapon.state is BerserkReave); i++)
            {
                s.Tick(1);
                if (seen.LastOrDefault() != weapon.state) seen.Add(weapon.state);
            }
            s.Command("release skill1");
            Assert.Equal(8, seen.OfType<BerserkFang>().Count());
            Assert.True(((BerserkReave)seen.Last()).BerserkFinisher);
            Assert.True(DamageFromMyst(enemy) > 0f);
        }

        [Fact]
        public void OmegaFinaleImpactsOnTheGroundReavesInTheAirAndHasACooldown()
        {
            EnterBerserk();
            s.Command("hold skill2");
            s.Tick(1);
            // On the ground the secondary starts BerserkImpact flagged as a finisher.
            Assert.True(weapon.state is BerserkImpact { BerserkFinisher: true }, weapon.state.GetType().Name);
            s.Command("release skill2");
            s.Tick(70);
            s.Command("hold skill2");
            s.Tick(2);
            s.Command("release skill2");
            // 70 frames later the second press is refused, the weapon is Idle and the secondary's
            // stock is full.
            Assert.True(weapon.state is Idle, weapon.state.GetType().Name);
            Assert.Equal(s.body.skillLocator.secondary.maxStock, s.body.skillLocator.secondary.stock);

            // After four more seconds, a jump lifts Myst off the ground, and the secondary now
            // starts BerserkReave.
            s.Tick(60 * 4);
            s.Command("hold jump");
            s.Tick(5);
            s.Command("release jump");
            Assert.False(s.body.characterMotor.isGrounded);
            s.Command("hold skill2");
            s.Tick(1);
            Assert.True(weapon.state is BerserkReave { BerserkFinisher: true }, weapon.state.GetType().Name);
        }

        [Fact]
        public void TheSpecialExitsTheFormAndTheUtilityIsAPlaceholder()
        {
            EnterBerserk();
            s.Command("hold skill3");
            s.Tick(2);
            // The utility runs EmptySlot and returns to Idle, and Myst stays in the form.
            Assert.IsType<EmptySlot>(weapon.state);
            s.Command("release skill3");
            s.Tick(2);
            Assert.IsType<Idle>(weapon.state);
            Assert.True(s.passiveManager.isInFormchange);

            s.Command("hold skill4");
            s.Tick(2);
            s.Command("release skill4");
            // The special ends the form at once, and the Limit Menu is back as the special.
            Assert.False(s.passiveManager.isInFormchange);
            Assert.Equal(typeof(LimitMenu), s.body.skillLocator.special.skillDef.activationState.stateType);
        }

        [Fact]
        public void ZoomMakesTheTeamInvincibleThenAdvancesTheStage()
        {
            CharacterBody ally = s.Spawn("ally", 5);
            Stage stage = Stage.instance;
            SceneDef next = Run.instance.nextStageScene;
            // Use On Cast Lv1 beside Zoom again costs 10 magic.
            s.Command("equip 7 22");
            Assert.IsType<Zoom>(Cast(34));
            Assert.Equal(s.passiveManager.magicMAX - 10f, s.passiveManager.magicRN);
            s.Tick(30);
            Assert.True(s.body.HasBuff(RoR2Content.Buffs.HiddenInvincibility) && ally.HasBuff(RoR2Content.Buffs.HiddenInvincibility));
            // Both Myst and the ally 5 m ahead are invincible, and Myst's model is hidden.
            Assert.False(s.body.modelLocator.modelTransform.gameObject.activeSelf);

            // Within 90 more frames a new Stage exists. It may be the planned next scene or one of
            // the listed special scenes.
            s.Tick(90);
            Stage reached = Stage.instance;
            Assert.NotSame(stage, reached);
            Assert.Contains(reached.sceneDef.cachedName, new[] { next.cachedName, "arena", "artifactworld", "bazaar", "goldshores" });
            // A further second on the same Stage shows that the stage advanced only once.
            s.Tick(60);
            Assert.Same(reached, Stage.instance);
            Assert.IsType<Idle>(weapon.state);

            // The stage is rolled once: a trial artifact is picked only on the way to the artifact world.
            for (int i = 0; i < 6; i++)
            {
                // Cleared before each cast, so the check sees only the roll made by that Zoom.
                ArtifactTrialMissionController.trialArtifact = null;
                Cast(34);
                s.Tick(120);
                Assert.Equal(Stage.instance.sceneDef.cachedName == "artifactworld", ArtifactTrialMissionController.trialArtifact != null);
            }
        }
    }
}
