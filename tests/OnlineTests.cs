/*
 * Checks online play between this test process and a second game process started through NetPeer,
 * both on the loopback address. xUnit builds a new instance for each test, so every test gets
 * fresh player names and a freshly initialised network layer from the constructor, and Dispose
 * leaves the session and kills the peer's process tree afterwards. WaitFor pumps
 * XNANetworking.Process between checks, so every wait on the network goes through it. NextPacket
 * builds on it to poll raw packets, and ReadChat decodes the chat message a host sends when a
 * player joins.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Beat_Hazard_XNA;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using RakNet;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Online play through the project's wrapper (src/RakNet/NetworkingAbstraction.cs) between
    /// this process and a second copy (NetPeer), on 127.0.0.1 only.
    /// </summary>
    public class OnlineTests : IDisposable
    {
        /// <summary>
        /// Six random hex characters keep the names of this copy and the other copy distinct from
        /// each other and from earlier runs.
        /// </summary>
        readonly string me = "Tester" + Guid.NewGuid().ToString("N").Substring(0, 6);
        readonly string other = "Peer" + Guid.NewGuid().ToString("N").Substring(0, 6);
        Process peer;

        public OnlineTests()
        {
            // Set before Init, so the name is in the environment when the networking layer starts.
            Environment.SetEnvironmentVariable("GAME_GAMERTAG", me);
            XNANetworking.Init();
        }

        public void Dispose()
        {
            XNANetworking.LeaveSession();
            // Kill(true) ends the whole process tree of the other copy, and it runs only if that
            // copy is still running.
            if (peer != null && !peer.HasExited) peer.Kill(true);
        }

        /// <summary>
        /// Returns true as soon as done() holds, or false once more than ms milliseconds have
        /// passed; the network is processed and the thread sleeps 5 ms between checks.
        /// </summary>
        static bool WaitFor(Func<bool> done, int ms = 10000)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!done())
            {
                if (clock.ElapsedMilliseconds > ms) return false;
                XNANetworking.Process();
                Thread.Sleep(5);
            }
            return true;
        }

        static BinaryReader NextPacket()
        {
            Packet p = null;
            // Receive is polled inside WaitFor so the network keeps being processed; the test
            // fails if nothing arrives within the default 10 s.
            Assert.True(WaitFor(() => (p = RakPeerInterface.GetInstance().Receive()) != null));
            return new BinaryReader(new MemoryStream(p.data));
        }

        static string ReadChat(BinaryReader r)
        {
            // The first byte must be the chat message id, the second byte is skipped, and the rest
            // is read as a length-prefixed BinaryReader string.
            Assert.Equal((byte)Enums.EonlineMessage.EonlineMessage_ChatMsg, r.ReadByte());
            r.ReadByte();
            return r.ReadString();
        }

        void JoinHostedPeer()
        {
            peer = NetPeer.Start(other, "host", other, "public");
            // The search gives up after 10000 ms and returns a negative index when it finds no
            // session.
            int idx = NetPeer.FindSession(other, 10000);
            Assert.True(idx >= 0, "the other copy's session was not found");
            Assert.True(XNANetworking.JoinSession(idx));
            Assert.Equal(me, ReadChat(NextPacket())); // the host sees us
        }

        [Fact]
        public void FindsAndJoinsAGameHostedByAnotherCopy()
        {
            JoinHostedPeer();
            Assert.True(XNANetworking.IsConnectedToOthers());
            Assert.False(XNANetworking.IsSessionOwner());
            Assert.Equal(other, XNANetworking.GetSessionPlayersName(0));

            XNANetworking.LeaveSession();
            // ExitCode is read only after WaitForExit has returned true within 10 s.
            Assert.True(peer.WaitForExit(10000) && peer.ExitCode == 0, "the host did not see us leave");
        }

        [Fact]
        public void LobbyMessagesGoBothWaysInOrder()
        {
            JoinHostedPeer();
            for (int i = 0; i < 100; i++)
            {
                BitStream bs = new BitStream();
                // Even i send RoomSongMatch and odd i send RoomMenuSelect; for i = 3 the echo must
                // be RoomMenuSelect followed by the int 3.
                bs.Write((byte)(i % 2 == 0 ? Enums.EonlineMessage.EonlineMessage_RoomSongMatch : Enums.EonlineMessage.EonlineMessage_RoomMenuSelect), 1);
                bs.Write(i, 4);
                NetPeer.Send(bs);
            }
            // All 100 messages go out before any echo is read, so this loop checks that they come
            // back in the order they were sent.
            for (int i = 0; i < 100; i++)
            {
                BinaryReader r = NextPacket(); // the other copy's echo
                Assert.Equal((byte)(i % 2 == 0 ? Enums.EonlineMessage.EonlineMessage_RoomSongMatch : Enums.EonlineMessage.EonlineMessage_RoomMenuSelect), r.ReadByte());
                Assert.Equal(i, r.ReadInt32());
            }
        }

        [Fact]
        public void APeerThatVanishesLeavesTheHostsGame()
        {
            XNANetworking.CreateSession(NetworkSessionType.PlayerMatch);
            peer = NetPeer.Start(other, "join", me);
            Assert.True(WaitFor(XNANetworking.IsConnectedToOthers), "the other copy did not join");
            Assert.Equal(other, XNANetworking.GetSessionPlayersName(0));

            peer.Kill(true);
            // Killing the process gives the other copy no chance to leave, so the host has up to 5
            // s to notice the lost connection.
            Assert.True(WaitFor(() => !XNANetworking.IsConnectedToOthers(), 5000));
            // Only the host is left in the session.
            Assert.Equal(1, XNANetworking.GetNumberOfPlayersInCurrentSession());
        }

        [Fact]
        public void APrivateGameIsJoinedThroughAnInvite()
        {
            ManualResetEventSlim invited = new ManualResetEventSlim();
            EventHandler<InviteAcceptedEventArgs> accept = (s, e) => invited.Set();
            NetworkSession.InviteAccepted += accept;
            try
            {
                peer = NetPeer.Start(other, "host", other, "private");
                // Invites arrive only while the component is updated, so WaitFor updates it on
                // each check.
                GamerServicesComponent services = new GamerServicesComponent(null); // the game pumps it every frame
                Assert.True(WaitFor(() => { services.Update(null); return invited.IsSet; }), "no invite came");
                // A 300 ms search that finds nothing shows that a private session is not listed.
                Assert.Equal(-1, NetPeer.FindSession(other, 300)); // private: not listed

                Assert.True(XNANetworking.JoinInvite());
                Assert.Equal(me, ReadChat(NextPacket()));
                Assert.Equal(other, XNANetworking.GetSessionPlayersName(0));
            }
            finally
            {
                // InviteAccepted is a static event, so the handler is removed even when an assert
                // fails.
                NetworkSession.InviteAccepted -= accept;
            }
        }

        [Fact]
        public void JoiningWithoutAnInviteFails()
        {
            Assert.False(XNANetworking.JoinInvite());
        }
    }
}
