// Stand-in for Unity's networking layer (UnityEngine.Networking identities, server/client state): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        readonly uint m_Value;
        public NetworkInstanceId(uint value) { m_Value = value; }
        public uint Value => m_Value;
        public bool IsEmpty() => m_Value == 0;
        public bool Equals(NetworkInstanceId other) => m_Value == other.m_Value;
        public override bool Equals(object obj) => obj is NetworkInstanceId o && Equals(o);
        public override int GetHashCode() => (int)m_Value;
        public override string ToString() => m_Value.ToString();
        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) => a.m_Value == b.m_Value;
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) => a.m_Value != b.m_Value;
    }

    // One process is server and client. An identity gets a fresh netId when it wakes in the scene (prefabs keep 0);
    // the host owns everything, so hasAuthority is true; the game stand-in marks the local player's objects.
    public sealed class NetworkIdentity : MonoBehaviour
    {
        static uint lastId;
        static readonly Dictionary<uint, NetworkIdentity> live = new Dictionary<uint, NetworkIdentity>();
        NetworkInstanceId m_NetId;
        /// <summary>
        /// Settable and true by default; in Unity hasAuthority is read-only and set by the network
        /// layer.
        /// </summary>
        public bool hasAuthority { get; set; } = true;
        public NetworkInstanceId netId => m_NetId;
        public bool isServer => NetworkServer.active && !m_NetId.IsEmpty();

        void Awake() => Register();

        internal void Register()
        {
            if (!m_NetId.IsEmpty() && live.TryGetValue(m_NetId.Value, out NetworkIdentity known) && known == this) return;
            m_NetId = new NetworkInstanceId(++lastId);
            live[m_NetId.Value] = this;
        }

        void OnDestroy()
        {
            if (live.TryGetValue(m_NetId.Value, out NetworkIdentity known) && ReferenceEquals(known, this)) live.Remove(m_NetId.Value);
        }

        internal static GameObject Find(NetworkInstanceId id) =>
            !id.IsEmpty() && live.TryGetValue(id.Value, out NetworkIdentity n) && n ? n.gameObject : null;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        NetworkIdentity m_Identity;

        NetworkIdentity Identity
        {
            get
            {
                if (!m_Identity)
                {
                    m_Identity = GetComponent<NetworkIdentity>();
                    if (!m_Identity && !StandIn.IsPrefab(gameObject)) m_Identity = gameObject.AddComponent<NetworkIdentity>();
                }
                return m_Identity;
            }
        }

        public NetworkInstanceId netId => Identity ? Identity.netId : default;
        public bool isServer => Identity && Identity.isServer;
    }

    public static class NetworkServer
    {
        /// <summary>
        /// A writable field that starts true; Unity's NetworkServer.active is a read-only property
        /// that is false until a server is started.
        /// </summary>
        public static bool active = true;

        public static void Spawn(GameObject obj)
        {
            NetworkIdentity identity = obj ? obj.GetComponent<NetworkIdentity>() : null;
            if (!identity || StandIn.IsPrefab(obj))
            {
                StandIn.Log("NetworkServer.Spawn error: " + (obj ? obj.name : "null") + (identity ? " is a prefab, not a scene object" : " has no NetworkIdentity"));
                return;
            }
            identity.Register();
        }
    }
}
