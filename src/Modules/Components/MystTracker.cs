/*
 * Runs aim-based targeting for a character. At trackerUpdateFrequency times a second it runs two
 * line-of-sight cone searches along the aim ray, both sorted by angle: one over the teams
 * TeamMask.GetUnprotectedTeams gives for its team, and one over its own team. The best enemy
 * drives a main indicator, the next five drive sub-indicators, and the best ally drives an ally
 * indicator. Getters expose the latest results. Every tick an attack frame on the main indicator
 * is also shown or hidden by the main target's distance.
 */
using RoR2.CharacterAI;
using RoR2.UI;
using System.Linq;
using UnityEngine;

namespace MystMod.Modules.Components
{
    using RoR2;
    using UnityEngine;
    using UnityEngine.Networking;

    public class MystTracker : MonoBehaviour
    {
        public float maxTrackingDistance = 80f;

        public float maxTrackingAngle = 45f;

        /// <summary>
        /// Searches per second; 10 gives one search every 0.1 seconds.
        /// </summary>
        public float trackerUpdateFrequency = 10f;

        private HurtBox trackingTarget;

        private HurtBox[] trackingTargets;
        private HurtBox trackingTargetAlly;

        private HurtBox[] trackingTargetsAlly;

        private CharacterBody characterBody;

        private TeamComponent teamComponent;

        private InputBankTest inputBank;

        private float trackerUpdateStopwatch;

        private Indicator indicatorMainTarget;

        /// <summary>
        /// Five sub-indicators cover results ranked second to sixth; any further targets get no
        /// marker.
        /// </summary>
        private Indicator[] indicatorSubTargets = new Indicator[5];

        private Indicator indicatorAllyTarget;

        private readonly BullseyeSearch search = new BullseyeSearch();

        private readonly BullseyeSearch searchAlly = new BullseyeSearch();

        public static float maxAttackDashDistance = 40f;

        private TeamMask allyTeamMask;

        private SpriteRenderer TargeterAttack;
        /// <summary>
        /// Indicators are built here so that OnEnable, which Unity runs right after Awake, can
        /// switch them on.
        /// </summary>
        private void Awake()
        {
            indicatorMainTarget = new Indicator(gameObject, Assets.trackerPrefab);
            for(int i = 0; i < 5; i++)
            {
                indicatorSubTargets[i] = new Indicator(gameObject, Assets.trackerSubPrefab);
            }
            indicatorAllyTarget = new Indicator(gameObject, Assets.trackerAllyPrefab);
        }

        private void Start()
        {
            characterBody = GetComponent<CharacterBody>();
            inputBank = GetComponent<InputBankTest>();
            teamComponent = GetComponent<TeamComponent>();
            // allyTeamMask starts empty, so it ends up holding only this character's team.
            allyTeamMask.AddTeam(teamComponent.teamIndex);
        }

        public HurtBox GetTrackingTarget()
        {
            return trackingTarget;
        }

        public HurtBox[] GetSecondaryTargets()
        {
            return trackingTargets;
        }

        public HurtBox GetAllyTarget()
        {
            return trackingTargetAlly;
        }

        public HurtBox[] GetAllyTargets()
        {
            return trackingTargetsAlly;
        }
        private void OnEnable()
        {
            indicatorMainTarget.active = true;
            for (int i = 0; i < 5; i++)
            {
                indicatorSubTargets[i].active = true;
            }
            indicatorAllyTarget.active = true;
        }

        private void OnDisable()
        {
            indicatorMainTarget.active = false;
            for (int i = 0; i < 5; i++)
            {
                indicatorSubTargets[i].active = false;
            }
            indicatorAllyTarget.active = false;
        }

        private void OnDestroy()
        {
            indicatorMainTarget.active = false;
            for (int i = 0; i < 5; i++)
            {
                indicatorSubTargets[i].active = false;
            }
            indicatorAllyTarget.active = false;
        }

        private void FixedUpdate()
        {
            trackerUpdateStopwatch += Time.fixedDeltaTime;
            if (!TargeterAttack) GetAttackIndicator();
            // Subtracting the interval instead of zeroing keeps the average rate steady. For
            // example, at 0.02-second ticks and 10 per second, a search runs every fifth tick.
            if (trackerUpdateStopwatch >= 1f / trackerUpdateFrequency)
            {
                trackerUpdateStopwatch -= 1f / trackerUpdateFrequency;
                Ray aimRay = new Ray(inputBank.aimOrigin, inputBank.aimDirection);
                SearchForTarget(aimRay);
                indicatorMainTarget.targetTransform = (trackingTarget ? trackingTarget.transform : null);
                for (int i = 0; i < 5; i++)
                {
                    // Element 0 is the main target, so sub-indicator i shows result i+1, and only
                    // when the array has at least i+2 entries. For example, three results fill
                    // sub-indicators 0 and 1 and clear the rest.
                    if (trackingTargets.Length >= i + 2)
                    {
                        indicatorSubTargets[i].targetTransform = (trackingTargets[i+1] ? trackingTargets[i+1].transform : null);
                    }
                    else
                    {
                        indicatorSubTargets[i].targetTransform = null;
                    }
                }
                indicatorAllyTarget.targetTransform = (trackingTargetAlly ? trackingTargetAlly.transform : null);
            }
            // Checked every tick rather than only on search ticks, so the frame follows distance
            // changes between searches. With no target, the frame keeps its last state.
            if (TargeterAttack && trackingTarget)
            {
                if (Vector3.Distance(characterBody.transform.position, trackingTarget.transform.position) < maxAttackDashDistance)
                {
                    TargeterAttack.enabled = true;
                }
                else
                {
                    TargeterAttack.enabled = false;
                }
            }
        }

        private void SearchForTarget(Ray aimRay)
        {
            search.teamMaskFilter = TeamMask.GetUnprotectedTeams(teamComponent.teamIndex);
            search.filterByLoS = true;
            search.searchOrigin = aimRay.origin;
            search.searchDirection = aimRay.direction;
            search.sortMode = BullseyeSearch.SortMode.Angle;
            search.maxDistanceFilter = maxTrackingDistance;
            search.maxAngleFilter = maxTrackingAngle;
            // RefreshCandidates applies the settings above, so they must be assigned before it
            // runs. The character's own object is then dropped from the candidates.
            search.RefreshCandidates();
            search.FilterOutGameObject(base.gameObject);

            searchAlly.teamMaskFilter = allyTeamMask;
            searchAlly.filterByLoS = true;
            searchAlly.searchOrigin = aimRay.origin;
            searchAlly.searchDirection = aimRay.direction;
            searchAlly.sortMode = BullseyeSearch.SortMode.Angle;
            searchAlly.maxDistanceFilter = maxTrackingDistance;
            searchAlly.maxAngleFilter = maxTrackingAngle;
            searchAlly.RefreshCandidates();
            searchAlly.FilterOutGameObject(base.gameObject);

            // Sorting is by angle, so the first result is the hurtbox nearest the aim direction,
            // and the same hurtbox is element 0 of the array.
            trackingTarget = search.GetResults().FirstOrDefault<HurtBox>();
            trackingTargets = search.GetResults().ToArray<HurtBox>();
            trackingTargetAlly = searchAlly.GetResults().FirstOrDefault<HurtBox>();
            trackingTargetsAlly = searchAlly.GetResults().ToArray<HurtBox>();
        }

        private void GetAttackIndicator()
        {
            // Until the indicator has a visual, this lookup is retried from FixedUpdate each tick.
            // It needs the tracker prefab to have a child named "Frame, Attack".
            if (indicatorMainTarget.visualizerTransform)
            {
                TargeterAttack = indicatorMainTarget.visualizerTransform.transform.Find("Frame, Attack").GetComponent<SpriteRenderer>();
            }
        }
    }
}
