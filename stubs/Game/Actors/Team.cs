// Stand-in for the game (TeamIndex, TeamComponent, TeamMask): plain replacement written for MystMod's host; not the real code.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace RoR2
{
    public enum TeamIndex : sbyte { None = -1, Neutral, Player, Monster, Lunar, Void, Count }

    // Active scene members are listed per team; changing teamIndex moves the component to the other list.
    public class TeamComponent : MonoBehaviour
    {
        private static readonly Dictionary<TeamIndex, List<TeamComponent>> members = new Dictionary<TeamIndex, List<TeamComponent>>();
        private static readonly ReadOnlyCollection<TeamComponent> noMembers = new List<TeamComponent>().AsReadOnly();

        private TeamIndex _teamIndex = TeamIndex.None;
        private bool listed;

        public CharacterBody body => GetComponent<CharacterBody>();

        public TeamIndex teamIndex
        {
            get => _teamIndex;
            // Changing the team here only moves the component between lists; the game's setter
            // also syncs the change over the network and runs its team-change hooks.
            set
            {
                if (_teamIndex == value) return;
                bool wasListed = listed;
                Unlist();
                _teamIndex = value;
                if (wasListed) List();
            }
        }

        private void Awake() => listed = false;
        private void OnEnable() => List();
        private void OnDisable() => Unlist();
        private void OnDestroy() => Unlist();

        private void List()
        {
            if (listed) return;
            if (!members.TryGetValue(_teamIndex, out List<TeamComponent> list)) members[_teamIndex] = list = new List<TeamComponent>();
            list.Add(this);
            listed = true;
        }

        private void Unlist()
        {
            if (!listed) return;
            if (members.TryGetValue(_teamIndex, out List<TeamComponent> list)) list.Remove(this);
            listed = false;
        }

        public static ReadOnlyCollection<TeamComponent> GetTeamMembers(TeamIndex teamIndex) =>
            members.TryGetValue(teamIndex, out List<TeamComponent> list) ? list.AsReadOnly() : noMembers;

        public static TeamIndex GetObjectTeam(GameObject gameObject)
        {
            TeamComponent tc = gameObject ? gameObject.GetComponent<TeamComponent>() : null;
            return tc ? tc.teamIndex : TeamIndex.None;
        }
    }

    public struct TeamMask
    {
        public byte a;

        public static readonly TeamMask all = AllOf();

        private static TeamMask AllOf()
        {
            TeamMask m = default;
            for (TeamIndex t = TeamIndex.Neutral; t < TeamIndex.Count; t++) m.AddTeam(t);
            return m;
        }

        private static bool Valid(TeamIndex t) => t >= TeamIndex.Neutral && t < TeamIndex.Count;
        public bool HasTeam(TeamIndex teamIndex) => Valid(teamIndex) && (a & (1 << (int)teamIndex)) != 0;
        public void AddTeam(TeamIndex teamIndex) { if (Valid(teamIndex)) a |= (byte)(1 << (int)teamIndex); }
        public void RemoveTeam(TeamIndex teamIndex) { if (Valid(teamIndex)) a &= (byte)~(1 << (int)teamIndex); }

        public static TeamMask AllExcept(TeamIndex teamIndex)
        {
            TeamMask m = all;
            m.RemoveTeam(teamIndex);
            return m;
        }

        // Friendly fire is off: every team but one's own can be hurt.
        public static TeamMask GetUnprotectedTeams(TeamIndex teamIndex) => AllExcept(teamIndex);

        public static TeamMask GetEnemyTeams(TeamIndex teamIndex)
        {
            TeamMask m = AllExcept(teamIndex);
            m.RemoveTeam(TeamIndex.Neutral);
            return m;
        }
    }
}
