/*
 * Drives each spell through the shared host session the way a player would, then checks damage,
 * buffs, projectiles, magic spent and the effects of supports against expected numbers. CastSpell
 * empties the sixteen equipped slots, puts the spell in slot 0 and an optional support in slot 1,
 * then presses skill3 and skill1 while Follow listens to global damage, death and interaction
 * events and records each projectile it has not seen before. Cast gathers what one cast changed,
 * measuring magic spent as the starting value minus the lowest value seen on any tick. Spawn
 * places still Loader enemies or Lemurian allies. Dispose destroys what was spawned and restores
 * loadout, buffs, magic, limit and health, so each test in the shared session starts from the same
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MystHost;
using MystMod.Modules;
using MystMod.SkillStates;
using MystMod.SkillStates.Myst;
using MystMod.SkillStates.Myst.Spells;
using RoR2;
using RoR2.CharacterAI;
using RoR2.Projectile;
using UnityEngine;
using Xunit;
using static RoR2.RoR2Content.Buffs;
using Object = UnityEngine.Object;

namespace MystMod.Tests
{
    /// <summary>
    /// Jobs 53-71: a spell in spell slot 0 (a support beside it in slot 1), cast through the Magic
    /// Menu as a player does: hold skill3, release, then skill1. Enemies are Loaders standing still.
    /// </summary>
    [Collection("host")]
    public class SpellTests : IDisposable
    {
        /// <summary>
        /// Indexes into MagiciteDefs.magicites; Eclipse sits at 42, outside the run from 1 to 25.
        /// Spells go in slot 0, and supports such as All, Multi, Turbo, Thrift, Use, Kill and the
        /// two Syphons go in slot 1.
        /// </summary>
        private const int Fireball = 1, Cone = 2, Lightning = 3, MagnetId = 4, ReflectId = 5, FortifyId = 6, HasteId = 7, Mend = 8,
            Acid = 9, UltimaId = 10, DoomboltId = 11, Mockery = 12, PotId = 13, Missile = 14, Dispel = 15, GustId = 16, Dance = 17,
            Eclipse = 42, All = 18, Multi = 19, Turbo = 20, Thrift = 21, Use = 22, Kill = 23, HSyphon = 24, LSyphon = 25;

        private readonly HostSession s;
        /// <summary>
        /// Copy of the equipped magicites taken at construction, so Dispose can put them back after
        /// CastSpell has replaced all sixteen slots.
        /// </summary>
        private readonly ObtainedMagicite[] loadout;
        private MystPassiveManager pm => s.passiveManager;
        private CharacterBody myst => s.body;
        /// <summary>
        /// Read on each use, so expected damage follows Myst's current damage rather than a value
        /// captured earlier.
        /// </summary>
        private float dmg => myst.damage;

        public SpellTests(HostFixture host)
        {
            s = host.session;
            loadout = pm.equippedMagicites.ToArray();
        }

        /// <summary>What a cast changed: magic spent, Myst's hits, projectiles fired, item events.</summary>
        private sealed class Cast
        {
            /// <summary>
            /// before is magic when the cast starts; least is the lowest magic seen on any tick, so
            /// spent reflects the deepest drop even if magic recharges afterwards.
            /// </summary>
            public float before, least;
            public float spent => before - least;
            public readonly List<DamageReport> hits = new();
            public readonly List<ProjectileController> shots = new();
            /// <summary>
            /// Per projectile: its homing target's GameObject (null without a
            /// ProjectileTargetComponent or target) and its ProjectileDamage.damage, read on the
            /// first tick it is seen, before it can explode and vanish.
            /// </summary>
            public readonly Dictionary<ProjectileController, (GameObject target, float damage)> shot = new();
            public int interactions, kills;
            /// <summary>
            /// Direct hits only: damage-over-time ticks such as burn or poison are dropped by
            /// requiring DotIndex.None.
            /// </summary>
            public IEnumerable<DamageReport> On(CharacterBody body) => hits.Where(h => h.victimBody == body && h.damageInfo.dotIndex == DotController.DotIndex.None);
            /// <summary>
            /// Single throws unless exactly one direct hit landed on the body, so any test using
            /// this also asserts there was a single hit.
            /// </summary>
            public float Hit(CharacterBody body) => On(body).Single().damageInfo.damage;
            /// <summary>
            /// Expects the target GameObject to carry a HurtBox; a null target would throw here.
            /// </summary>
            public CharacterBody Target(ProjectileController p) => shot[p].target.GetComponent<HurtBox>().healthComponent.body;
        }

        /// <summary>
        /// ticks counts only the frames watched after skill1 is released; the two frames while it
        /// is held are also watched and count toward spent and hits.
        /// </summary>
        private Cast CastSpell(int spell, int support = 0, int level = 1, int ticks = 60)
        {
            // Empties all sixteen slots first, so a spell or support from an earlier cast cannot
            // stay beside the new one.
            for (int i = 0; i < 16; i++) pm.equippedMagicites[i] = new ObtainedMagicite();
            pm.equippedMagicites[0] = new ObtainedMagicite { magicite = MagiciteDefs.magicites[spell] };
            if (support > 0) pm.equippedMagicites[1] = new ObtainedMagicite { magicite = MagiciteDefs.magicites[support], levelRN = level };
            pm.EquipMagicite();
            s.Tick(12);
            // Both fields start at the current magic, so a refused cast leaves spent at exactly 0.
            var cast = new Cast { before = pm.magicRN, least = pm.magicRN };
            s.Command("hold skill3"); s.Tick(2); s.Command("release skill3"); s.Tick(2);
            s.Command("hold skill1");
            // Watching starts while skill1 is still held, so a spell that fires on the press is
            // counted too.
            Follow(cast, 2);
            s.Command("release skill1");
            Follow(cast, ticks);
            return cast;
        }

        private void Follow(Cast cast, int ticks)
        {
            // Hits count only when Myst is the attacker; kills count only Myst's kills whose
            // victim body already reads as null in the report.
            Action<DamageReport> onHit = r => { if (r.attacker == myst.gameObject) cast.hits.Add(r); }, onDeath = r => { if (r.attacker == myst.gameObject && !r.victimBody) cast.kills++; };
            // Counts an interaction by anyone in the scene, not only by Myst.
            Action<Interactor, IInteractable, GameObject> onUse = (a, b, c) => cast.interactions++;
            // The handlers are attached only for this window and removed afterwards, so separate
            // casts do not share counts.
            GlobalEventManager.onServerDamageDealt += onHit;
            GlobalEventManager.onCharacterDeathGlobal += onDeath;
            GlobalEventManager.OnInteractionsGlobal += onUse;
            for (int t = 0; t < ticks; t++)
            {
                s.Tick(1);
                // Sampled once per tick, so a cost paid and given back within one tick would not
                // show.
                cast.least = Mathf.Min(cast.least, pm.magicRN);
                // Scans the whole scene on every tick and records projectiles from any owner,
                // which is why tests assert the owner where it matters.
                foreach (ProjectileController p in Find<ProjectileController>())
                    if (!cast.shot.ContainsKey(p))
                    {
                        cast.shots.Add(p);
                        cast.shot[p] = (p.GetComponent<ProjectileTargetComponent>()?.target?.gameObject, p.GetComponent<ProjectileDamage>().damage);
                    }
            }
            GlobalEventManager.onServerDamageDealt -= onHit;
            GlobalEventManager.onCharacterDeathGlobal -= onDeath;
            GlobalEventManager.OnInteractionsGlobal -= onUse;
        }

        private CharacterBody Spawn(string side, float distance)
        {
            // Any side other than "enemy" gets a Lemurian.
            CharacterBody body = s.Spawn(side, distance, side == "enemy" ? "LoaderMonsterMaster" : "LemurianMaster");
            // With its AI off the body stays put, so distances and hit counts are predictable.
            s.spawned.Last().GetComponent<BaseAI>().enabled = false;
            s.Aim(body);
            s.Tick(12);
            return body;
        }

        /// <summary>
        /// FindObjectsOfType returns only active objects.
        /// </summary>
        private static T[] Find<T>() where T : Object => Object.FindObjectsOfType<T>();
        /// <summary>
        /// Text of the first Text component under the text box handler; the Mockery test reads the
        /// insult, or the "...", from it.
        /// </summary>
        private string Overhead => pm.textBoxHandler.GetComponentsInChildren<UnityEngine.UI.Text>()[0].text;

        /// <summary>
        /// Runs after every test: it releases the keys, destroys the spawned masters, leftover
        /// projectiles and every body except Myst (pots included), returns the Weapon machine to
        /// its main state, then restores loadout, buffs, magic, limit and health.
        /// </summary>
        public void Dispose()
        {
            // Releasing both keys first keeps a skill1 still held from a test such as the Dance
            // one from carrying into the next test.
            s.Command("release skill1"); s.Command("release skill3");
            foreach (CharacterMaster m in s.spawned) if (m) Object.Destroy(m.gameObject);
            s.spawned.Clear();
            foreach (ProjectileController p in Find<ProjectileController>()) Object.Destroy(p.gameObject);
            foreach (CharacterBody b in Find<CharacterBody>()) if (b != myst) Object.Destroy(b.gameObject);
            EntityStateMachine.FindByCustomName(myst.gameObject, "Weapon").SetNextStateToMain();
            // Forty ticks let the destroyed objects and the Weapon state change go through before
            // the loadout is equipped again.
            s.Tick(40);
            Array.Copy(loadout, pm.equippedMagicites, 16);
            pm.EquipMagicite();
            // Both the timed buffs and the plain counts are cleared for every buff in the catalog,
            // since a spell can leave either kind.
            foreach (BuffDef buff in BuffCatalog.buffDefs) { myst.ClearTimedBuffs(buff); myst.SetBuffCount(buff.buffIndex, 0); }
            // Magic is refilled and ticked once before the limit is reset and health filled, so
            // the next cast starts at full.
            pm.magicRN = pm.magicMAX;
            s.Tick(1);
            pm.GrantLimit(0);
            myst.healthComponent.health = myst.healthComponent.fullHealth;
            s.Tick(1);
        }

        [Fact]
        public void FireballHomesExplodesAndBurnsForItsInfoDamage()
        {
            CharacterBody enemy = Spawn("enemy", 12);
            // Moving the enemy 6 units to the side takes it off the straight aim line, so hitting
            // it shows that the fireball homed.
            enemy.transform.position += new Vector3(6f, 0f, 0f);
            Cast c = CastSpell(Fireball);
            ProjectileController bolt = Assert.Single(c.shots);
            Assert.Same(myst.gameObject, bolt.owner);
            Assert.Same(enemy, c.Target(bolt));
            Assert.Contains("Damage: 150%", Language.GetString("VALRODOR_MYST_MAGICITE_FIREBALL_INFO"));
            // Blast damage is the projectile's damage times the explosion's coefficient; matching
            // the info text's 150%, it must equal 1.5 times Myst's damage, e.g. 12 damage gives
            // 18.
            float blast = c.shot[bolt].damage * Projectiles.FireballPrefab.GetComponent<ProjectileImpactExplosion>().blastDamageCoefficient;
            Assert.Equal(dmg * 1.5f, blast, 3);
            // The recorded hit may be up to 20% below the full blast but never above it.
            Assert.InRange(c.Hit(enemy), blast * 0.8f, blast);
            Assert.True(enemy.HasBuff(OnFire));
            Assert.Equal(3f, c.spent, 3);
        }

        [Fact]
        public void ConeOfFrostFreezesWhatStandsBeforeMyst()
        {
            CharacterBody enemy = Spawn("enemy", 6);
            Cast c = CastSpell(Cone);
            // Expects exactly six freezing hits, each a sixth of 850% damage: at 12 damage, 12 ×
            // 8.5 / 6 = 17 per hit.
            Assert.Equal(6, c.On(enemy).Count(h => (h.damageInfo.damageType & DamageType.Freeze2s) != 0 && Mathf.Approximately(h.damageInfo.damage, dmg * 8.5f / 6f)));
            Assert.Equal(10f, c.spent, 3);
        }

        [Fact]
        public void CallLightningStrikesTheTargetAndWithAllTheExtraTargets()
        {
            CharacterBody first = Spawn("enemy", 10), second = Spawn("enemy", 14);
            first.characterMotor.useGravity = false; // held aloft, as Magnet's field does
            first.characterMotor.velocity = Vector3.up;
            Cast c = CastSpell(Lightning, All);
            Assert.Equal(dmg * 8.5f, c.Hit(first), 3);
            Assert.Equal(dmg * 8.5f, c.Hit(second), 3);
            Assert.Equal(10f, c.spent, 3);
            // Although it had no gravity and was moving upward, the first target must end at
            // height 0 after the cast.
            Assert.Equal(0f, first.transform.position.y);

            // With no target the bolt strikes ahead of where Myst aims, not where her root faces.
            myst.inputBank.aimDirection = Vector3.back;
            c = CastSpell(Lightning);
            // Aimed backward, away from both enemies, the bolt hits no one but still costs 10
            // magic.
            Assert.Empty(c.hits);
            Assert.Equal(10f, c.spent, 3);
        }

        [Fact]
        public void MagnetPullsEnemiesAroundTheTarget()
        {
            CharacterBody other = Spawn("enemy", 10), target = Spawn("enemy", 10);
            // The other enemy starts 8 units to the side; the field must pull it inward past x 7.
            other.transform.position += new Vector3(8f, 0f, 0f);
            Cast c = CastSpell(MagnetId);
            ProjectileController field = Assert.Single(c.shots);
            // The field must sit within 0.1 of the target's z and at least 5 units up.
            Assert.True(Mathf.Abs(field.transform.position.z - target.transform.position.z) < 0.1f && field.transform.position.y >= 5f);
            Assert.True(other.transform.position.x < 7f, "pulled from 8 to " + other.transform.position.x);
            Assert.Equal(60f, c.spent, 3);
        }

        [Fact]
        public void ReflectCountsReflectedHitsAndExplodesByStacks()
        {
            CharacterBody enemy = Spawn("enemy", 5);
            Cast c = CastSpell(ReflectId, ticks: 10);
            Assert.True(pm.isReflecting);
            Assert.Equal(30f, c.spent, 3);
            // Two 20-damage hits while reflecting: each must add one MystReflect stack and leave
            // health full.
            s.Command("damage 20"); s.Tick(10); s.Command("damage 20"); s.Tick(10);
            Assert.IsType<Reflextend>(EntityStateMachine.FindByCustomName(myst.gameObject, "Weapon").state);
            Assert.Equal(2, myst.GetBuffCount(Buffs.MystReflect));
            Assert.Equal(myst.healthComponent.fullHealth, myst.healthComponent.health);
            Follow(c, 120);
            // The release hit scales with stacks: the base coefficient times 2 stacks over
            // Reflextend.buffstacks, times damage.
            Assert.Equal(dmg * Reflect.baseDamageCoefficient * 2f / Reflextend.buffstacks, c.Hit(enemy), 3);
            Assert.False(myst.HasBuff(Buffs.MystReflect) || pm.isReflecting);
        }

        [Fact]
        public void FortifyChannelsThenArmoursMystAndTheAlly()
        {
            CharacterBody ally = Spawn("ally", 5);
            // After 100 ticks Myst is still channelling, shown by Entangle with no MystFortify
            // yet; 40 more ticks bring the buff to her and the ally.
            CastSpell(FortifyId, ticks: 100);
            Assert.True(myst.HasBuff(Entangle) && !myst.HasBuff(Buffs.MystFortify));
            s.Tick(40);
            Assert.True(myst.HasBuff(Buffs.MystFortify) && ally.HasBuff(Buffs.MystFortify));
            Assert.True(pm.magicRecharge);
            // A Myst run by the AI, with no player controller, channels it through too.
            CharacterBody aiMyst = s.Spawn("ally", 5, "MystMonsterMaster");
            s.spawned.Last().GetComponent<BaseAI>().enabled = false;
            // Emptying the log first means only lines written during this channel are checked for
            // exceptions.
            StandIn.TakeLog();
            EntityStateMachine.FindByCustomName(aiMyst.gameObject, "Weapon").SetNextState(new Fortify());
            s.Tick(140);
            Assert.DoesNotContain(StandIn.TakeLog(), line => line.StartsWith("Exception"));
            Assert.True(aiMyst.HasBuff(Buffs.MystFortify));
        }

        [Fact]
        public void HasteSpeedsMystAndTheAlly()
        {
            CharacterBody ally = Spawn("ally", 5);
            Cast c = CastSpell(HasteId, ticks: 100);
            Assert.True(myst.HasBuff(Buffs.MystHaste) && ally.HasBuff(Buffs.MystHaste));
            Assert.Equal(40f, c.spent, 3);
        }

        [Fact]
        public void MendWoundsHealsMystAndTheAllyWithAllMagic()
        {
            CharacterBody ally = Spawn("ally", 5);
            // Both start hurt and must end at full health after a single cast.
            ally.healthComponent.health = 20f;
            myst.healthComponent.health = 50f;
            CastSpell(Mend, ticks: 140);
            Assert.Equal(myst.healthComponent.fullHealth, myst.healthComponent.health);
            Assert.Equal(ally.healthComponent.fullHealth, ally.healthComponent.health);
            Assert.True(pm.magicRecharge);
        }

        [Fact]
        public void AcidSplashPoisonsBlightsWeakensAndSlows()
        {
            CharacterBody enemy = Spawn("enemy", 10);
            Cast c = CastSpell(Acid, ticks: 40);
            Assert.Equal(dmg * 2.4f, c.Hit(enemy), 3);
            // b.name labels whichever buff is missing.
            Assert.All(new[] { Poisoned, Blight, Weak, Slow50 }, b => Assert.True(enemy.HasBuff(b), b.name));
            Assert.Equal(33f, c.spent, 3);
        }

        [Fact]
        public void UltimaBlastsLongAfterItsChannel()
        {
            CharacterBody enemy = Spawn("enemy", 10);
            // After 190 ticks the channel is over, as magicRecharge shows, yet 300 more ticks
            // bring no hit; the blast must land in the 40 after those.
            Cast c = CastSpell(UltimaId, ticks: 190);
            Assert.True(pm.magicRecharge);
            Follow(c, 300);
            Assert.Empty(c.On(enemy));
            Follow(c, 40);
            // The hit may be up to 10% below 3000% of damage.
            Assert.InRange(c.Hit(enemy), dmg * 30f * 0.9f, dmg * 30f);
            Assert.Equal(Ultima.procCoefficient, c.On(enemy).Single().damageInfo.procCoefficient);
        }

        [Fact]
        public void DoomboltFiresSubBoltsOnTheWay()
        {
            CharacterBody enemy = Spawn("enemy", 25);
            Cast c = CastSpell(DoomboltId, ticks: 120);
            // Unity names each instantiated copy after its prefab with "(Clone)" added.
            ProjectileController main = c.shots.Single(p => p.name == "MystDoomboltMainProjectile(Clone)");
            Assert.Same(enemy, c.Target(main));
            ProjectileController[] subs = c.shots.Where(p => p.name == "MystDoomboltSubProjectile(Clone)").ToArray();
            Assert.NotEmpty(subs);
            // Every sub-bolt must belong to Myst and carry half of the main bolt's damage.
            Assert.All(subs, p => { Assert.Same(myst.gameObject, p.owner); Assert.Equal(c.shot[main].damage * 0.5f, c.shot[p].damage, 4); });
            Assert.Equal(30f, c.spent, 3);
        }

        [Fact]
        public void ViciousMockeryInsultsAndWeakensOrSaysNothing()
        {
            CharacterBody enemy = Spawn("enemy", 8);
            Cast c = CastSpell(Mockery, ticks: 40);
            Assert.Equal(dmg * 2f, c.Hit(enemy), 3);
            Assert.True(enemy.HasBuff(Weak));
            // The pattern matches only empty text or exactly "...", so any other overhead text
            // passes as an insult.
            Assert.DoesNotMatch(@"^(\.\.\.)?$", Overhead);
            Assert.Equal(4f, c.spent, 3);
            // With the only enemy gone, the next cast must show "..." and cost nothing.
            Object.Destroy(enemy.gameObject);
            s.Tick(12);
            c = CastSpell(Mockery, ticks: 40);
            Assert.Equal("...", Overhead);
            Assert.Equal(0f, c.spent);
        }

        [Fact]
        public void PotAppearsAtTheAimPointOrOnTheEnemyInTheAimLine()
        {
            // The aim point is taken 80 units along the aim before casting, while no enemy is
            // spawned.
            Vector3 aimPoint = myst.inputBank.aimOrigin + myst.inputBank.aimDirection * 80f;
            Cast c = CastSpell(PotId, ticks: 40);
            CharacterBody pot = Find<CharacterBody>().Single(b => b.name.StartsWith("ExplosivePotDestructibleBody"));
            Assert.True(Vector3.Distance(aimPoint, pot.transform.position) < 0.1f);
            Assert.Equal(10f, c.spent, 3);
            Object.Destroy(pot.gameObject);

            CharacterBody enemy = Spawn("enemy", 10);
            CastSpell(PotId, ticks: 40);
            pot = Find<CharacterBody>().Single(b => b.name.StartsWith("ExplosivePotDestructibleBody"));
            // Only horizontal distance counts: the enemy's x and z, set at the pot's height, must
            // be within 1 unit of the pot.
            Assert.InRange(Vector3.Distance(new Vector3(enemy.transform.position.x, pot.transform.position.y, enemy.transform.position.z), pot.transform.position), 0f, 1f);
        }

        [Fact]
        public void MagicMissileFiresMoreBoltsWithMoreMagicLeft()
        {
            Spawn("enemy", 10);
            Cast full = CastSpell(Missile);
            // At full magic six bolts fire, each costing 2 and dealing 200%; at half magic only
            // three fire, for 6.
            Assert.Equal(6, full.shots.Count);
            Assert.All(full.shots, p => { Assert.Same(myst.gameObject, p.owner); Assert.Equal(dmg * 2f, full.shot[p].damage, 3); });
            Assert.Equal(6 * 2f, full.spent, 3);
            pm.magicRN = pm.magicMAX / 2f;
            Cast half = CastSpell(Missile);
            Assert.Equal(3, half.shots.Count);
            Assert.Equal(3 * 2f, half.spent, 3);
        }

        [Fact]
        public void DispelMagicCleansesMystPurgesTheEnemyAndDispelsTheAlly()
        {
            CharacterBody enemy = Spawn("enemy", 10), ally = Spawn("ally", 6);
            myst.AddTimedBuff(Weak, 30f);
            ally.AddTimedBuff(Slow50, 30f);
            enemy.AddTimedBuff(Buffs.MystHaste, 30f);
            // Two Crowbars are given, so the purge must remove the whole stack to reach 0.
            enemy.master.inventory.GiveItem(RoR2Content.Items.Crowbar, 2);
            Cast c = CastSpell(Dispel, ticks: 40);
            Assert.False(myst.HasBuff(Weak) || ally.HasBuff(Slow50) || enemy.HasBuff(Buffs.MystHaste));
            Assert.Equal(0, enemy.master.inventory.GetItemCount(RoR2Content.Items.Crowbar));
            Assert.Equal(15f, c.spent, 3);
        }

        [Fact]
        public void GustKnocksEnemiesAway()
        {
            CharacterBody enemy = Spawn("enemy", 6);
            Cast c = CastSpell(GustId, ticks: 40);
            Assert.Single(c.On(enemy));
            // The enemy starts 6 units away along z and must end past 10.
            Assert.True(enemy.transform.position.z > 10f, "pushed from 6 to " + enemy.transform.position.z);
            Assert.Equal(0.5f, c.spent, 3);
        }

        /// <summary>While time-locked, an enemy with its AI on lands nothing and Myst's skills stay idle; both act again once it ends.</summary>
        [Fact]
        public void IrresistibleDanceStunsAndTimeLocks()
        {
            CharacterBody enemy = Spawn("enemy", 3);
            Cast c = CastSpell(Dance, ticks: 40);
            // The Stun1s flag must be set on the single direct hit.
            Assert.NotEqual(0u, (uint)(c.On(enemy).Single().damageInfo.damageType & DamageType.Stun1s));
            Assert.True(enemy.HasBuff(Buffs.TimeLock));
            Assert.Equal(65f, c.spent, 3);

            // The enemy's AI is turned back on while it is still time-locked, and Myst gets a
            // 2-second TimeLock of her own; the tuple compares damage taken and Weapon state in
            // one assert.
            s.spawned.Last().GetComponent<BaseAI>().enabled = true;
            myst.AddTimedBuff(Buffs.TimeLock, 2f);
            EntityStateMachine weapon = EntityStateMachine.FindByCustomName(myst.gameObject, "Weapon");
            float hurt = 0f;
            Action<DamageReport> onHurt = r => { if (r.victimBody == myst) hurt += r.damageDealt; };
            GlobalEventManager.onServerDamageDealt += onHurt;
            s.Command("hold skill1");
            s.Tick(100);
            Assert.Equal((0f, "Idle"), (hurt, weapon.state.GetType().Name));
            // Clearing the enemy's lock must let it hurt Myst within the next 100 ticks, and the
            // held skill1 must leave Idle.
            enemy.ClearTimedBuffs(Buffs.TimeLock);
            s.Tick(100);
            GlobalEventManager.onServerDamageDealt -= onHurt;
            Assert.True(hurt > 0f);
            Assert.NotEqual("Idle", weapon.state.GetType().Name);
        }

        [Fact]
        public void EclipseGateHitsHarderAsMagicFalls()
        {
            CharacterBody enemy = Spawn("enemy", 10);
            // At full magic the hit is 300% damage; at half, 3 + 12 / 2 = 900%, so at 12 damage 36
            // and then 108.
            Assert.Equal(dmg * 3f, CastSpell(Eclipse, ticks: 100).Hit(enemy), 3);
            pm.magicRN = pm.magicMAX / 2f;
            Cast half = CastSpell(Eclipse, ticks: 100);
            Assert.Equal(dmg * (3f + 12f / 2f), half.Hit(enemy), 3);
            Assert.Equal(10f, half.spent, 3);
        }

        [Fact]
        public void EverySpellIsRefusedWhileMagicRecharges()
        {
            Spawn("enemy", 50);
            Spawn("ally", 5);
            // Dance is appended to SpellMagicites, so it is checked as well.
            foreach (int spell in MagiciteDefs.SpellMagicites.Append(Dance))
            {
                // Each pass grants half magic with the second argument true, the recharging state
                // this test covers; the cast must then spend nothing and yield no hit, shot,
                // Fortify, Haste or Reflect.
                pm.GrantMagic(pm.magicMAX / 2f, true);
                Cast c = CastSpell(spell, ticks: 220);
                Assert.True(c.spent == 0f && c.hits.Count == 0 && c.shots.Count == 0 && !myst.HasBuff(Buffs.MystFortify) && !myst.HasBuff(Buffs.MystHaste)
                    && !pm.isReflecting, MagiciteDefs.magicites[spell].name);
            }
            // No pot body may have appeared from any of the refused casts.
            Assert.DoesNotContain(Find<CharacterBody>(), b => b.name.StartsWith("ExplosivePot"));
        }

        [Fact]
        public void SupportsChangeTheSpellBesideThem()
        {
            CharacterBody enemy = Spawn("enemy", 10);
            Cast plain = CastSpell(Fireball, ticks: 40), turbo = CastSpell(Fireball, Turbo, ticks: 40);
            // Turbo multiplies damage and cost by 1.2, so 3 magic becomes 3.6; Thrift multiplies
            // cost by 0.9, giving 2.7.
            Assert.Equal(plain.shot[plain.shots[0]].damage * 1.2f, turbo.shot[turbo.shots[0]].damage, 4);
            Assert.Equal(3f * 1.2f, turbo.spent, 3);
            Assert.Equal(3f * 0.9f, CastSpell(Fireball, Thrift, ticks: 40).spent, 3);
            // Multi casts Mockery twice: two direct hits and double the cost, 8.
            Cast multi = CastSpell(Mockery, Multi, ticks: 80);
            Assert.Equal(2, multi.On(enemy).Count());
            Assert.Equal(4f * 2f, multi.spent, 3);
            Cast use = CastSpell(Fireball, Use, ticks: 40), kill = CastSpell(Fireball, Kill, ticks: 40);
            Assert.True(use.interactions == 1 && kill.kills == 1);
            // Use and Kill each add 10 to Fireball's 3, with exactly one interaction or one kill
            // recorded.
            Assert.True(use.spent == 3f + 10f && kill.spent == 3f + 10f);

            // An enemy 11 units away is out of Cone's reach unless All is beside it.
            CharacterBody far = Spawn("enemy", 11);
            Assert.Empty(CastSpell(Cone).On(far));
            Assert.NotEmpty(CastSpell(Cone, All).On(far));

            myst.healthComponent.health = 50f;
            pm.GrantMagic(pm.magicMAX, false);
            CastSpell(HasteId, HSyphon, ticks: 100);
            // HSyphon heals cost / 25 times damage: Haste's 40 gives 1.6 × damage, e.g. 19.2 at 12
            // damage.
            Assert.Equal(50f + 40f / 25f * dmg, myst.healthComponent.health, 3);
            pm.GrantLimit(0f);
            pm.GrantMagic(pm.magicMAX, false);
            CastSpell(HasteId, LSyphon, 5, ticks: 100);
            // LSyphon at level 5 adds cost / 50 times level to the limit: 40 / 50 × 5 = 4.
            Assert.Equal(40f / 50f * 5f, s.limit, 4);
        }
    }
}
