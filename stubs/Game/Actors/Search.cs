// Stand-in for the game (BullseyeSearch): plain replacement written for MystMod's host; not the real code.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RoR2
{
    // Searches the enabled bullseye HurtBoxes of live bodies: team mask, distance band and a cone of maxAngleFilter
    // degrees around searchDirection. There is no level geometry, so line of sight is always clear.
    public class BullseyeSearch
    {
        public enum SortMode { None, Distance, Angle, DistanceAndAngle }

        public TeamMask teamMaskFilter = TeamMask.all;
        /// <summary>
        /// This stub never reads this flag, while the game's search also drops targets with world
        /// geometry between them and searchOrigin when it is true.
        /// </summary>
        public bool filterByLoS = true;
        public bool filterByDistinctEntity;
        public Vector3 searchOrigin;
        public Vector3 searchDirection;
        public SortMode sortMode = SortMode.Distance;
        public float minDistanceFilter;
        public float maxDistanceFilter = float.PositiveInfinity;
        public float maxAngleFilter = 180f;
        private List<(HurtBox hurtBox, float distance, float angle)> candidates = new List<(HurtBox, float, float)>();

        public void RefreshCandidates()
        {
            candidates.Clear();
            var seen = new HashSet<HealthComponent>();
            bool cone = searchDirection != Vector3.zero;
            foreach (HurtBox hb in HurtBox.readOnlyBullseyesList)
            {
                if (!hb || !hb.isActiveAndEnabled || !teamMaskFilter.HasTeam(hb.teamIndex)) continue;
                HealthComponent hc = hb.healthComponent;
                if (!hc || !hc.alive) continue;
                Vector3 to = hb.transform.position - searchOrigin;
                float distance = to.magnitude;
                if (distance < minDistanceFilter || distance > maxDistanceFilter) continue;
                float angle = cone && distance > 0f ? Vector3.Angle(searchDirection, to) : 0f;
                if (angle > maxAngleFilter) continue;
                if (filterByDistinctEntity && !seen.Add(hc)) continue;
                candidates.Add((hb, distance, angle));
            }
            switch (sortMode)
            {
                case SortMode.Distance: candidates = candidates.OrderBy(c => c.distance).ToList(); break;
                case SortMode.Angle: candidates = candidates.OrderBy(c => c.angle).ToList(); break;
                case SortMode.DistanceAndAngle: candidates = candidates.OrderBy(c => c.distance * (1f + c.angle / 90f)).ToList(); break;
            }
        }

        public void FilterOutGameObject(GameObject gameObject) =>
            candidates.RemoveAll(c => !c.hurtBox || (c.hurtBox.healthComponent && c.hurtBox.healthComponent.gameObject == gameObject));

        public IEnumerable<HurtBox> GetResults() => candidates.Where(c => c.hurtBox).Select(c => c.hurtBox).ToList();
    }
}
