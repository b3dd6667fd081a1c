// Stand-in for Unity (UnityEngine.Events): plain replacement written for MystMod's host; not the real code.

namespace UnityEngine.Events { internal static class StandInNamespace { } }
