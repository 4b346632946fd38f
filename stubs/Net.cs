// Stand-in for XNA's Microsoft.Xna.Framework.Net (NetworkSession and friends over the platform's
// matchmaking service), which MonoGame does not have and which can't be had here. Copies of the
// game on this machine play over sockets bound to 127.0.0.1 only: a host listens (TCP) on the first
// free port of FirstPort..FirstPort+PortCount-1, beside the game's SERVER_PORT 1050; Find asks each
// port of that range for its host's gamertag and a free public slot; Join connects there, and the
// one TCP stream carries all data reliably and in order, queued until read. Invites go as a UDP
// datagram to every other copy's mailbox port in the same range (opened once the game listens for
// InviteAccepted), and the game hears of one in its gamer-services update, as the handler sets the
// lobby's flags. Gamertags are the gamer-services stand-in's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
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
        internal NetworkSession session;
        internal readonly Queue<KeyValuePair<NetworkGamer, byte[]>> inbox = new Queue<KeyValuePair<NetworkGamer, byte[]>>();

        public bool IsDataAvailable { get { lock (inbox) return inbox.Count > 0; } }

        /// <summary>Every send goes reliably and in order to the other gamer; the writer is emptied.</summary>
        public void SendData(PacketWriter data, SendDataOptions options, NetworkGamer recipient)
        {
            data.Flush();
            byte[] bytes = ((MemoryStream)data.BaseStream).ToArray();
            data.BaseStream.SetLength(0);
            session.Send(bytes);
        }

        /// <summary>The oldest packet not yet read, put in data from its start.</summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<NetworkGamer, byte[]> packet;
            lock (inbox) packet = inbox.Dequeue();
            MemoryStream stream = (MemoryStream)data.BaseStream;
            stream.SetLength(0);
            stream.Write(packet.Value, 0, packet.Value.Length);
            stream.Position = 0;
            sender = packet.Key;
            return packet.Value.Length;
        }
    }

    public class AvailableNetworkSession
    {
        internal int port;
        public string HostGamertag { get; set; }
    }

    public class AvailableNetworkSessionCollection : List<AvailableNetworkSession>, IDisposable
    {
        public bool IsDisposed { get; private set; }
        public void Dispose() { IsDisposed = true; }
    }

    /// <summary>
    /// A session of two gamers at most: the local one and one peer. Sessions are made on worker
    /// threads; the gamer lists change only in Update, so readers on the main thread see them
    /// steady within a frame, and a session disposed on another thread empties them there.
    /// </summary>
    public class NetworkSession : IDisposable
    {
        const int FirstPort = 1051, PortCount = 8;

        static readonly object statics = new object();
        static EventHandler<InviteAcceptedEventArgs> inviteAccepted;
        static UdpClient mailbox;
        static NetworkSession hosted;
        static int invitePort;
        static bool inviteWaiting;

        readonly LocalNetworkGamer local;
        readonly bool publicSlot;
        TcpListener listener;
        int port;
        TcpClient peer;
        NetworkGamer peerGamer;

        /// <summary>Raised in GamerServicesComponent.Update, on the game's thread, once another copy offers its session.</summary>
        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted
        {
            add { lock (statics) inviteAccepted += value; OpenMailbox(); }
            remove { lock (statics) inviteAccepted -= value; }
        }

        NetworkSession(bool isHost, bool publicSlot)
        {
            IsHost = isHost;
            this.publicSlot = publicSlot;
            local = new LocalNetworkGamer { Gamertag = Gamer.SignedInGamers[0].Gamertag, session = this };
            LocalGamers.Add(local);
        }

        /// <summary>Never throws: with no free port the session is made but nobody can find it.</summary>
        public static NetworkSession Create(NetworkSessionType type, int maxLocalGamers, int maxGamers, int privateGamerSlots, NetworkSessionProperties properties)
        {
            NetworkSession session = new NetworkSession(true, maxGamers - 1 - privateGamerSlots > 0);
            for (int port = FirstPort; port < FirstPort + PortCount && session.listener == null; port++)
            {
                try
                {
                    session.listener = new TcpListener(IPAddress.Loopback, port);
                    session.listener.Start();
                    session.port = port;
                }
                catch (SocketException) { session.listener = null; }
            }
            if (session.listener != null)
                Start(session.Accept);
            lock (statics) hosted = session;
            return session;
        }

        /// <summary>Sessions hosted on this machine with a free public slot; never throws.</summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType type, int maxLocalGamers, NetworkSessionProperties properties)
        {
            AvailableNetworkSessionCollection found = new AvailableNetworkSessionCollection();
            for (int port = FirstPort; port < FirstPort + PortCount; port++)
            {
                try
                {
                    using (TcpClient client = Ask(port, 'F', false))
                    {
                        BinaryReader reader = new BinaryReader(client.GetStream());
                        if (reader.ReadBoolean())
                            found.Add(new AvailableNetworkSession { HostGamertag = reader.ReadString(), port = port });
                    }
                }
                catch (Exception) { } // nobody there, or no session
            }
            return found;
        }

        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            return Join(availableSession.port, false);
        }

        /// <summary>Joins the session of the last invite, also a private one.</summary>
        public static NetworkSession JoinInvited(int maxLocalGamers)
        {
            int port;
            lock (statics)
            {
                port = invitePort;
                invitePort = 0;
            }
            if (port == 0)
                throw new NetworkSessionJoinException("No invite to join.");
            return Join(port, true);
        }

        static NetworkSession Join(int port, bool invited)
        {
            TcpClient client = null;
            try
            {
                client = Ask(port, 'J', invited);
                BinaryReader reader = new BinaryReader(client.GetStream());
                bool accepted = reader.ReadBoolean();
                NetworkGamer host = new NetworkGamer { Gamertag = reader.ReadString() };
                if (accepted)
                {
                    client.ReceiveTimeout = 0;
                    NetworkSession session = new NetworkSession(false, false);
                    session.RemoteGamers.Add(host);
                    lock (session) session.Attach(client, host);
                    return session;
                }
            }
            catch (Exception) { }
            if (client != null)
                client.Close();
            throw new NetworkSessionJoinException("The session could not be joined.");
        }

        /// <summary>Connects to a port of the range and asks: 'F' for find, 'J' for join.</summary>
        static TcpClient Ask(int port, char ask, bool invited)
        {
            TcpClient client = new TcpClient(AddressFamily.InterNetwork) { ReceiveTimeout = 2000, SendTimeout = 2000, NoDelay = true };
            try
            {
                if (!client.ConnectAsync(IPAddress.Loopback, port).Wait(1000))
                    throw new IOException("No answer.");
                BinaryWriter writer = new BinaryWriter(client.GetStream());
                writer.Write((byte)ask);
                if (ask == 'J')
                {
                    writer.Write(Gamer.SignedInGamers[0].Gamertag);
                    writer.Write(invited);
                }
                writer.Flush();
                return client;
            }
            catch (Exception)
            {
                client.Close();
                throw;
            }
        }

        /// <summary>The host's side of Ask.</summary>
        void Accept()
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient(); // throws once Dispose stops the listener
                try
                {
                    client.ReceiveTimeout = 2000;
                    client.NoDelay = true;
                    BinaryReader reader = new BinaryReader(client.GetStream());
                    BinaryWriter writer = new BinaryWriter(client.GetStream());
                    byte ask = reader.ReadByte();
                    string tag = ask == 'J' ? reader.ReadString() : null;
                    bool invited = ask == 'J' && reader.ReadBoolean();
                    lock (this)
                    {
                        bool open = !IsDisposed && peer == null && (publicSlot || invited);
                        writer.Write(open);
                        writer.Write(local.Gamertag);
                        writer.Flush();
                        if (ask == 'J' && open)
                        {
                            client.ReceiveTimeout = 0;
                            Attach(client, new NetworkGamer { Gamertag = tag });
                            continue;
                        }
                    }
                }
                catch (Exception) { }
                client.Close();
            }
        }

        /// <summary>Takes client as the peer and queues what it sends until it leaves.</summary>
        void Attach(TcpClient client, NetworkGamer gamer)
        {
            peer = client;
            peerGamer = gamer;
            Start(delegate()
            {
                try
                {
                    BinaryReader reader = new BinaryReader(client.GetStream());
                    while (true)
                    {
                        int length = reader.ReadInt32();
                        byte[] data = reader.ReadBytes(length);
                        if (data.Length < length)
                            break;
                        lock (local.inbox) local.inbox.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(gamer, data));
                    }
                }
                finally
                {
                    lock (this)
                    {
                        if (peer == client)
                        {
                            peer = null;
                            peerGamer = null;
                        }
                    }
                    client.Close();
                }
            });
        }

        internal void Send(byte[] data)
        {
            lock (this)
            {
                if (peer == null)
                    return;
                try
                {
                    BinaryWriter writer = new BinaryWriter(peer.GetStream());
                    writer.Write(data.Length);
                    writer.Write(data);
                    writer.Flush();
                }
                catch (Exception) { } // the peer has gone; its reader drops it
            }
        }

        /// <summary>Offers the session this copy hosts to the other copies' mailboxes.</summary>
        internal static void OfferInvites()
        {
            int sessionPort, ownPort;
            lock (statics)
            {
                if (hosted == null || hosted.listener == null)
                    return;
                sessionPort = hosted.port;
                ownPort = mailbox == null ? 0 : ((IPEndPoint)mailbox.Client.LocalEndPoint).Port;
            }
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                for (int port = FirstPort; port < FirstPort + PortCount; port++)
                {
                    if (port != ownPort)
                        try { udp.Send(BitConverter.GetBytes(sessionPort), 4, new IPEndPoint(IPAddress.Loopback, port)); }
                        catch (SocketException) { }
                }
            }
        }

        static void OpenMailbox()
        {
            UdpClient box = null;
            lock (statics)
            {
                if (mailbox != null)
                    return;
                for (int port = FirstPort; port < FirstPort + PortCount && box == null; port++)
                    try { box = new UdpClient(new IPEndPoint(IPAddress.Loopback, port)); }
                    catch (SocketException) { }
                mailbox = box;
            }
            if (box == null)
                return;
            Start(delegate()
            {
                IPEndPoint from = null;
                while (true)
                {
                    byte[] message = box.Receive(ref from);
                    if (message.Length != 4)
                        continue;
                    lock (statics)
                    {
                        invitePort = BitConverter.ToInt32(message, 0);
                        inviteWaiting = true;
                    }
                }
            });
        }

        /// <summary>Raises InviteAccepted for an invite that came since, on the thread that pumps the gamer services.</summary>
        internal static void RaiseInviteAccepted()
        {
            EventHandler<InviteAcceptedEventArgs> handler;
            lock (statics)
            {
                handler = inviteWaiting ? inviteAccepted : null;
                inviteWaiting = false;
            }
            if (handler != null)
                handler(null, new InviteAcceptedEventArgs());
        }

        static void Start(ThreadStart body)
        {
            new Thread(delegate()
            {
                try { body(); }
                catch (Exception) { } // a closed socket ends the thread
            }) { IsBackground = true }.Start();
        }

        public bool IsDisposed { get; private set; }
        public bool IsHost { get; private set; }
        public bool AllowJoinInProgress { get; set; }
        public List<LocalNetworkGamer> LocalGamers { get; } = new List<LocalNetworkGamer>();
        public List<NetworkGamer> RemoteGamers { get; } = new List<NetworkGamer>();

        /// <summary>Brings RemoteGamers up to date: the peer that joined, or none once it left.</summary>
        public void Update()
        {
            lock (this)
            {
                NetworkGamer now = IsDisposed ? null : peerGamer;
                if (RemoteGamers.Count > 0 && RemoteGamers[0] != now)
                    RemoteGamers.Clear();
                if (now != null && RemoteGamers.Count == 0)
                    RemoteGamers.Add(now);
            }
        }

        public void Dispose()
        {
            lock (this)
            {
                IsDisposed = true;
                if (listener != null)
                    listener.Stop();
                if (peer != null)
                {
                    try { peer.Client.Shutdown(SocketShutdown.Both); }
                    catch (Exception) { }
                    peer.Close();
                }
                peer = null;
                peerGamer = null;
            }
            lock (statics)
                if (hosted == this)
                    hosted = null;
        }
    }
}
