using UnityEngine;

namespace MystMod.Modules.Components
{
    /// <summary>
    /// Per-body flags read by MystMain and the skill states. Nothing sets hasBazookaReady yet, so
    /// it stays false and MystMain never forces aim mode through it.
    /// </summary>
    public class MystController : MonoBehaviour
    {
        public bool hasBazookaReady;
    }
}
