extern alias MonoGame;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Beat_Hazard_XNA;
using MonoGame::Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using RakNet;

namespace Game.Tests
{
    /// <summary>
    /// The other copy for the online tests: the wrapper in src/RakNet is static per process, so a
    /// second peer runs as this assembly started again ("peer host TAG public|private" or
    /// "peer join HOSTTAG", gamertag from GAME_GAMERTAG; "peer game ..." is OnlineGameTests' copy B). It greets the other side with the
    /// gamertag it sees, echoes every packet back, and ends when the other side leaves.
    /// </summary>
    public static class NetPeer
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3 || args[0] != "peer") return 2;
            if (args[1] == "game") return OnlineGameTests.Peer(args);
            XNANetworking.Init();
            Stopwatch clock = Stopwatch.StartNew();
            if (args[1] == "host")
            {
                XNANetworking.CreateSession(Microsoft.Xna.Framework.Net.NetworkSessionType.PlayerMatch, args[3] == "private" ? 1 : 0);
                if (args[3] == "private") Guide.ShowGameInvite(PlayerIndex.One, null);
            }
            else
                XNANetworking.JoinSession(FindSession(args[2], 10000));
            bool greeted = false;
            RakPeerInterface peer = RakPeerInterface.GetInstance();
            while (clock.ElapsedMilliseconds < 20000)
            {
                XNANetworking.Process();
                if (XNANetworking.IsConnectedToOthers() && !greeted)
                {
                    greeted = true;
                    Send(Chat(XNANetworking.GetSessionPlayersName(0)));
                }
                if (greeted && !XNANetworking.IsConnectedToOthers()) return 0;
                for (Packet p = peer.Receive(); p != null; p = peer.Receive())
                {
                    BitStream echo = new BitStream();
                    foreach (byte b in p.data) echo.Write(b);
                    Send(echo);
                }
                Thread.Sleep(5);
            }
            return 1;
        }

        public static int FindSession(string hostTag, int ms)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < ms)
            {
                XNANetworking.FindSessions();
                for (int i = 0; i < XNANetworking.GetNumberOfSessions(); i++)
                    if (XNANetworking.GetSessionName(i) == hostTag) return i;
                Thread.Sleep(50);
            }
            return -1;
        }

        /// <summary>A chat message as ConlineMgr.sendChatMsg writes it.</summary>
        public static BitStream Chat(string msg)
        {
            BitStream bs = new BitStream();
            bs.Write((byte)Enums.EonlineMessage.EonlineMessage_ChatMsg, 1);
            bs.Write((byte)msg.Length, 1);
            bs.Write(msg, msg.Length);
            return bs;
        }

        public static void Send(BitStream bs)
        {
            RakPeerInterface.GetInstance().Send(bs, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

        /// <summary>Starts the other copy with its own gamertag.</summary>
        public static Process Start(string tag, params string[] args)
        {
            string dll = typeof(NetPeer).Assembly.Location;
            ProcessStartInfo info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { UseShellExecute = false, RedirectStandardOutput = true };
            info.ArgumentList.Add(dll);
            info.ArgumentList.Add("peer");
            foreach (string a in args) info.ArgumentList.Add(a);
            info.Environment["GAME_GAMERTAG"] = tag;
            return Process.Start(info);
        }
    }
}
