// Stand-in for the game (RoR2.CharacterAI: BaseAI, AISkillDriver): plain replacement written for MystMod's host; not the real code.
using System.Linq;
using UnityEngine;

namespace RoR2.CharacterAI
{
    public class AISkillDriver : MonoBehaviour
    {
        public enum AimType { None, AtMoveTarget, AtCurrentEnemy, AtCurrentLeader, MoveDirection }
        public enum ButtonPressType { Hold, Abstain, TapContinuous }
        public enum MovementType { Stop, ChaseMoveTarget, StrafeMovetarget, FleeMoveTarget }
        /// <summary>
        /// Only CurrentEnemy exists here and moveTargetType is never read, so every driver moves
        /// relative to the nearest enemy. The game's AI offers further target kinds, such as the
        /// leader.
        /// </summary>
        public enum TargetType { CurrentEnemy }

        public string customName;
        public SkillSlot skillSlot = SkillSlot.None;
        public TargetType moveTargetType;
        public MovementType movementType = MovementType.ChaseMoveTarget;
        public AimType aimType = AimType.AtMoveTarget;
        public ButtonPressType buttonPressType;
        /// <summary>
        /// BaseAI here never reads activationRequiresAimTargetLoS or ignoreNodeGraph, so skills
        /// fire without a line-of-sight check and movement heads straight at the enemy. The game's
        /// AI uses both fields.
        /// </summary>
        public bool activationRequiresAimTargetLoS, shouldSprint, noRepeat, ignoreNodeGraph;
        public float minUserHealthFraction = float.NegativeInfinity, maxUserHealthFraction = float.PositiveInfinity;
        public float minDistance, maxDistance = float.PositiveInfinity;
        public AISkillDriver nextHighPriorityOverride;
    }

    // Drives its master's body through the body's InputBankTest. Each fixed step it takes the nearest enemy (within
    // enemySearchDistance), then the first enabled driver whose skill is ready and whose health and distance bands fit
    // (a driver's nextHighPriorityOverride is tried first on the next step; noRepeat skips the driver used last), and
    // turns it into movement, aim, sprint and the skill button.
    public class BaseAI : MonoBehaviour
    {
        public float enemySearchDistance = 100f;
        public HurtBox currentEnemy { get; private set; }
        public AISkillDriver currentDriver { get; private set; }
        private AISkillDriver overrideDriver;
        private bool tap;

        private void FixedUpdate()
        {
            CharacterMaster master = GetComponent<CharacterMaster>();
            CharacterBody body = master ? master.GetBody() : null;
            InputBankTest bank = body ? body.inputBank : null;
            if (!bank) return;
            var search = new BullseyeSearch
            {
                teamMaskFilter = TeamMask.GetEnemyTeams(master.teamIndex),
                searchOrigin = body.corePosition,
                sortMode = BullseyeSearch.SortMode.Distance,
                maxDistanceFilter = enemySearchDistance,
            };
            search.RefreshCandidates();
            search.FilterOutGameObject(body.gameObject);
            currentEnemy = search.GetResults().FirstOrDefault();
            AISkillDriver driver = Choose(body);
            overrideDriver = driver ? driver.nextHighPriorityOverride : null;
            if (driver != currentDriver) tap = false;
            currentDriver = driver;
            Apply(body, bank, driver);
        }

        private AISkillDriver Choose(CharacterBody body)
        {
            HealthComponent hc = body.healthComponent;
            float healthFraction = hc && hc.fullHealth > 0f ? hc.health / hc.fullHealth : 1f;
            float distance = currentEnemy ? Vector3.Distance(body.footPosition, currentEnemy.transform.position) : float.PositiveInfinity;
            var drivers = GetComponents<AISkillDriver>().ToList();
            if (overrideDriver) { drivers.Remove(overrideDriver); drivers.Insert(0, overrideDriver); }
            foreach (AISkillDriver d in drivers)
            {
                if (!d || !d.enabled || (d.noRepeat && d == currentDriver)) continue;
                // Here a driver with a skill slot always needs that skill ready, whereas the
                // game's AISkillDriver makes this optional through requireSkillReady.
                if (d.skillSlot != SkillSlot.None)
                {
                    GenericSkill skill = body.skillLocator ? body.skillLocator.GetSkill(d.skillSlot) : null;
                    if (!skill || !skill.IsReady() || !currentEnemy) continue;
                }
                if (healthFraction < d.minUserHealthFraction || healthFraction > d.maxUserHealthFraction) continue;
                bool banded = d.minDistance > 0f || !float.IsPositiveInfinity(d.maxDistance);
                if (banded && (distance < d.minDistance || distance > d.maxDistance)) continue;
                return d;
            }
            return null;
        }

        private void Apply(CharacterBody body, InputBankTest bank, AISkillDriver d)
        {
            Vector3 to = currentEnemy ? currentEnemy.transform.position - body.footPosition : Vector3.zero;
            to.y = 0f;
            Vector3 dir = to.normalized;
            Vector3 move = !d || !currentEnemy ? Vector3.zero : d.movementType switch
            {
                AISkillDriver.MovementType.ChaseMoveTarget => dir,
                AISkillDriver.MovementType.FleeMoveTarget => -dir,
                AISkillDriver.MovementType.StrafeMovetarget => Vector3.Cross(Vector3.up, dir),
                _ => Vector3.zero,
            };
            bank.moveVector = move;
            if (d && currentEnemy && (d.aimType == AISkillDriver.AimType.AtCurrentEnemy || d.aimType == AISkillDriver.AimType.AtMoveTarget))
                bank.aimDirection = (currentEnemy.transform.position - body.aimOrigin).normalized;
            else if (d && d.aimType == AISkillDriver.AimType.MoveDirection && move != Vector3.zero)
                bank.aimDirection = move;
            bool press = false;
            if (d && d.skillSlot != SkillSlot.None)
            {
                if (d.buttonPressType == AISkillDriver.ButtonPressType.Hold) press = true;
                else if (d.buttonPressType == AISkillDriver.ButtonPressType.TapContinuous) press = tap = !tap;
            }
            bank.skill1.down = press && d.skillSlot == SkillSlot.Primary;
            bank.skill2.down = press && d.skillSlot == SkillSlot.Secondary;
            bank.skill3.down = press && d.skillSlot == SkillSlot.Utility;
            bank.skill4.down = press && d.skillSlot == SkillSlot.Special;
            bank.sprint.down = d && d.shouldSprint && move != Vector3.zero;
        }
    }
}
