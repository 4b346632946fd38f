// Replacement for XNA's Microsoft.Xna.Framework.Net (NetworkSession and friends), which MonoGame
// does not have. Types and members only, so the build is whole; the loopback sessions are the
// online issue's.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType { Local, SystemLink, PlayerMatch, Ranked }

    public enum SendDataOptions { None, Reliable, InOrder, ReliableInOrder }

    public class NetworkSessionProperties { }

    public class NetworkSessionJoinException : Exception
    {
        public NetworkSessionJoinException(string message) : base(message) { }
    }

    public class InviteAcceptedEventArgs : EventArgs { }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream()) { }
        public int Length { get { return (int)BaseStream.Length; } }
    }

    public class PacketReader : BinaryReader
    {
        public PacketReader() : base(new MemoryStream()) { }
        public int Length { get { return (int)BaseStream.Length; } }
    }

    public class NetworkGamer
    {
        public string Gamertag { get; set; }
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        public bool IsDataAvailable { get { return false; } }
        public void SendData(PacketWriter data, SendDataOptions options, NetworkGamer recipient) { throw new NotImplementedException(); }
        public int ReceiveData(PacketReader data, out NetworkGamer sender) { throw new NotImplementedException(); }
    }

    public class AvailableNetworkSession
    {
        public string HostGamertag { get; set; }
    }

    public class AvailableNetworkSessionCollection : List<AvailableNetworkSession>, IDisposable
    {
        public bool IsDisposed { get; private set; }
        public void Dispose() { IsDisposed = true; }
    }

    public class NetworkSession : IDisposable
    {
        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;

        public static NetworkSession Create(NetworkSessionType type, int maxLocalGamers, int maxGamers, int privateGamerSlots, NetworkSessionProperties properties) { throw new NotImplementedException(); }
        public static AvailableNetworkSessionCollection Find(NetworkSessionType type, int maxLocalGamers, NetworkSessionProperties properties) { throw new NotImplementedException(); }
        public static NetworkSession Join(AvailableNetworkSession session) { throw new NotImplementedException(); }
        public static NetworkSession JoinInvited(int maxLocalGamers) { throw new NotImplementedException(); }

        public bool IsDisposed { get; private set; }
        public bool IsHost { get; private set; }
        public bool AllowJoinInProgress { get; set; }
        public List<LocalNetworkGamer> LocalGamers { get; } = new List<LocalNetworkGamer>();
        public List<NetworkGamer> RemoteGamers { get; } = new List<NetworkGamer>();
        public void Update() { }
        public void Dispose() { IsDisposed = true; }
    }
}
