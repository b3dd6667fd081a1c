// Stand-in for R2API.Networking (message registration and delivery): plain replacement written for MystMod's host; not the real code.
using System;
using System.Collections.Generic;
using R2API.Networking.Interfaces;
using UnityEngine.Networking;

namespace R2API.Networking
{
    [Flags]
    public enum NetworkDestination : byte { Clients = 1, Server = 2 }

    public static class NetworkingAPI
    {
        private static readonly Dictionary<Type, int> codes = new Dictionary<Type, int>();
        private static readonly List<Func<INetMessage>> factories = new List<Func<INetMessage>>();

        public static void RegisterMessageType<TMessage>() where TMessage : INetMessage, new()
        {
            if (codes.ContainsKey(typeof(TMessage))) throw new InvalidOperationException($"message type {typeof(TMessage).FullName} is already registered");
            codes[typeof(TMessage)] = factories.Count;
            factories.Add(() => new TMessage());
        }

        // One process is server and every client, so a message reaches its destination once:
        // it is written to bytes, read back into a new instance of its registered type, and received.
        internal static void Deliver(INetMessage message, NetworkDestination destination)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (!codes.TryGetValue(message.GetType(), out int code))
                throw new InvalidOperationException($"message type {message.GetType().FullName} was sent but never registered with NetworkingAPI.RegisterMessageType");
            if ((destination & (NetworkDestination.Clients | NetworkDestination.Server)) == 0)
                throw new ArgumentException($"no destination in {destination}");
            var writer = new NetworkWriter();
            writer.Write(code);
            message.Serialize(writer);
            var reader = new NetworkReader(writer.ToArray());
            INetMessage received = factories[reader.ReadInt32()]();
            received.Deserialize(reader);
            received.OnReceived();
        }
    }
}

namespace R2API.Networking.Interfaces
{
    public interface ISerializableObject
    {
        void Serialize(NetworkWriter writer);
        void Deserialize(NetworkReader reader);
    }

    public interface INetMessage : ISerializableObject
    {
        void OnReceived();
    }

    public static class NetMessageExtensions
    {
        public static void Send(this INetMessage message, NetworkDestination destination) => NetworkingAPI.Deliver(message, destination);
    }
}
