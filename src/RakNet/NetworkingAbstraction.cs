/*
 * Provides a RakNet-style networking API on top of an XNA NetworkSession. XNANetworking holds one
 * current session and one list of found sessions. RakPeerInterface forwards to it, BitStream wraps
 * a PacketWriter for sending or a BinaryReader over received bytes, and Packet carries the raw
 * bytes. Init, reached through Startup, must run before Process does anything. Process must be
 * called regularly so the session updates. FindSessions fills the list that GetNumberOfSessions,
 * GetSessionName and JoinSession index into.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;

namespace RakNet
{
	public static class XNANetworking
	{
		private static NetworkSession s_networkSession;
		private static AvailableNetworkSessionCollection s_availableSessions;
		private static int s_sessionIndex;

		/// <summary>
		/// Guards FindSessions against re-entry. The finally block clears it even when Find throws.
		/// </summary>
		private static bool s_findSessionsInProgress = false;
		
		private static PacketReader s_packetReader;
		private static PacketWriter s_packetWriter;

		static bool init = false;

		public static int numPacketsSent = 0, numPacketsRec = 0;

		//-----------------------------------------
		public static void Init()
		{
			// Init only sets a flag that Process checks; no network object is created here.
			if (init) return; // only once
			init = true;
		}

		//-----------------------------------------
		public static void Process()
		{
			if (!init) return; // not inited
			if (s_networkSession != null)
				s_networkSession.Update();
		}

		//-----------------------------------------
		public static void FindSessions()
		{
			if (s_findSessionsInProgress) return;
			s_findSessionsInProgress = true;
			try
			{
				if (s_availableSessions != null && !s_availableSessions.IsDisposed)
				{
					s_availableSessions.Dispose();
					s_availableSessions = null;
				}
				if (s_networkSession != null)
				{
					s_networkSession.Dispose();
					s_networkSession = null;
				}
				// This is a blocking search for player-match sessions with one local gamer. Any
				// previous session was disposed first, so searching leaves the player outside any
				// session.
				s_availableSessions = NetworkSession.Find(NetworkSessionType.PlayerMatch, 1, null);
			}
			finally
			{
				s_findSessionsInProgress = false;
			}
		}

		//-----------------------------------------
		public static int GetNumberOfSessions()
		{
			if (s_availableSessions == null) return 0;
			return s_availableSessions.Count;
		}

		//-----------------------------------------
		public static string GetSessionName(int sessionID)
		{
			// An out-of-range index, including a negative one, yields a placeholder text instead
			// of throwing.
			if (s_availableSessions == null || sessionID >= s_availableSessions.Count || sessionID < 0)
			{
				return "[NO SESSIONS]";
			}
			return s_availableSessions[sessionID].HostGamertag;
		}

		//-----------------------------------------
		public static bool JoinSession(int sessionID)
		{
            // The old session is disposed and cleared before the index is checked.
            if (s_networkSession != null)
            {
                s_networkSession.Dispose();
                s_networkSession = null;
            }
			if (s_availableSessions == null || sessionID < 0 || sessionID >= s_availableSessions.Count)
			{
				return false;
			}
			try
			{
				s_networkSession = NetworkSession.Join(s_availableSessions[sessionID]);
				return true;
			}
			catch (NetworkSessionJoinException)
			{
				s_networkSession = null;
				return false;
			}
		}
		
		//-----------------------------------------
		public static bool JoinInvite()
		{
			if (s_networkSession != null)
			{
				s_networkSession.Dispose();
				s_networkSession = null;
			}

			if (s_availableSessions != null)
			{
				s_availableSessions.Dispose();
				s_availableSessions = null;
			}
			try
			{
				// Both the found list and the session are cleared first, so a failed invite join
				// leaves no session and no list.
				s_networkSession = NetworkSession.JoinInvited(1);

				return true;
			}
			catch (NetworkSessionJoinException)
			{
				s_networkSession = null;
				return false;
			}
		}

		//-----------------------------------------
		public static void LeaveSession()
		{
			if (s_networkSession != null)
			{
				s_networkSession.Dispose();
				s_networkSession = null;
			}
			if (s_availableSessions != null)
			{
				s_availableSessions.Dispose();
				s_availableSessions = null;
			}
		}

		//-----------------------------------------
		public static int GetNumberOfPlayersInCurrentSession()
		{

			if (s_networkSession == null) return 0;
			// Example: with one remote gamer this returns 2. Without a session it returns 0.
			return s_networkSession.RemoteGamers.Count + 1; // remote+host(local)

		}

		//-----------------------------------------
		public static string GetSessionPlayersName(int idx)
		{
			if (s_networkSession == null)
			{
				return "[GetSessionPlayersName - NO SESSION]";
			}

			return s_networkSession.RemoteGamers[0].Gamertag;
		}

		//-----------------------------------------
		public static bool IsConnectedToOthers()
		{
			// True only with exactly one remote gamer. Sessions made by CreateSession allow two
			// gamers in total, so that is a full match.
			return (s_networkSession != null && s_networkSession.RemoteGamers.Count == 1);
		}

		//-----------------------------------------
		public static bool HasSession()
		{
			return (s_networkSession != null && !s_networkSession.IsDisposed);
		}

		//-----------------------------------------
		public static bool IsSessionOwner()
		{
			return (s_networkSession != null && s_networkSession.IsHost);
		}
		
		//-----------------------------------------
		public static bool CreateSession(NetworkSessionType type, int numPrivateSlots = 0)
		{
			// The session is a player match with one local gamer and at most two gamers in total.
			s_networkSession = NetworkSession.Create(NetworkSessionType.PlayerMatch, 1, 2, numPrivateSlots, new NetworkSessionProperties());
			s_networkSession.AllowJoinInProgress = true; // allow any gamers r a session player left to retake its spot.
			
			return true;
		}

		//-----------------------------------------
		public static void SendBitStream(BitStream bs, SendDataOptions opts)
		{
			if (s_networkSession != null &&
				s_networkSession.LocalGamers.Count > 0 &&
				s_networkSession.RemoteGamers.Count > 0)
			{
				// Sends the writer's buffered bytes from the first local gamer to the first remote
				// gamer with ReliableInOrder. If either side has no gamer, nothing is sent.
				s_networkSession.LocalGamers[0].SendData(bs.GetPacketWriter(), SendDataOptions.ReliableInOrder, s_networkSession.RemoteGamers[0]);
			}
		}

		//-----------------------------------------
		public static Packet Receive()
		{
			if (s_networkSession != null &&
				s_networkSession.LocalGamers.Count > 0 &&
				s_networkSession.LocalGamers[0].IsDataAvailable)
			{
				PacketReader packet = new PacketReader();

                NetworkGamer sender;  
				s_networkSession.LocalGamers[0].ReceiveData(packet, out sender);

				// A packet from our own gamer is consumed and dropped. The call returns null even
				// if more data is waiting.
				if (sender == s_networkSession.LocalGamers[0])
					return null; // we received our own send

                Packet p = new Packet();
				p.data = new byte[packet.Length];
				// Each call copies at most one packet's bytes into a new array. The length field
				// of Packet is not set here.
				packet.Read(p.data, 0, packet.Length);

				return p;
			}
			return null;
		}
	}

	public class RakPeerInterface
	{
		private static RakPeerInterface s_inst = new RakPeerInterface();
		public static RakPeerInterface GetInstance()
		{
			return s_inst;
		}

		/// <summary>
		/// The pair of GetInstance: shuts the peer's session down.
		/// </summary>
		public static void DestroyInstance(RakPeerInterface peer)
		{
			XNANetworking.LeaveSession();
		}

		public void Startup(int numPlayers, SocketDescriptor sd, int i)
		{
			XNANetworking.Init();
		}
		public void SetMaximumIncomingConnections(int max)
		{

		}

		public Packet Receive()
		{
			return XNANetworking.Receive();
		}

		public void Send(BitStream bs, RakNetEnums priority, RakNetEnums order, int i, object address, bool broadcast)
		{
            SendDataOptions opts = SendDataOptions.None;

            // RELIABLE_ORDERED maps to ReliableInOrder, and every other order value leaves the
            // options at None.
            switch (order)
            {
                case RakNetEnums.RELIABLE_ORDERED:
                    opts = SendDataOptions.ReliableInOrder;
                    break;
                case RakNetEnums.UNRELIABLE_SEQUENCED:
                default:
                    break;
            }

			XNANetworking.SendBitStream(bs, opts);
			// The counter grows on each call, even when SendBitStream finds no one to send to.
			XNANetworking.numPacketsSent++;
		}

		public void DeallocatePacket(Packet p)
		{
		}
	}

	public class SocketDescriptor
	{
		public SocketDescriptor(int port, int i)
		{

		}
	}

	public class Packet
	{
		public byte[] data;
		public int length;
	}

	public class BitStream
	{
		/// <summary>
		/// Only one of these is set per instance: the parameterless constructor makes the writer
		/// and the byte-array constructor makes the reader. A stream built for writing supports
		/// only Write calls, and one built from data supports only Read and IgnoreBytes.
		/// </summary>
		PacketWriter m_writer;
		System.IO.BinaryReader m_reader;

		public PacketWriter GetPacketWriter()
		{
			return m_writer;
		}

		public System.IO.BinaryReader GetPacketReader()
		{
			return m_reader;
		}

		/// <summary>
		/// Reading starts at the first byte of data, and the stream covers the whole array.
		/// </summary>
		public BitStream(byte[] data, int length, bool copy)
		{
			m_reader = new System.IO.BinaryReader(new System.IO.MemoryStream(data));
		}

		public BitStream()
		{
			m_writer = new PacketWriter();
		}

		/// <summary>
		/// Skips bytes by reading them. Near the end of the data, BinaryReader.ReadBytes returns
		/// fewer bytes instead of throwing.
		/// </summary>
		public void IgnoreBytes(int numBytes)
		{
			m_reader.ReadBytes(numBytes);
		}

		public void Write(int val)
		{
			m_writer.Write(val);
		}

		/// <summary>
		/// The numBytes arguments in these overloads are not used, and each value is written at its
		/// type's own size.
		/// </summary>
		public void Write(short val, int numBytes = 2)
		{
			m_writer.Write(val);
		}

		public void Write(byte val, int numBytes = 1)
		{
			m_writer.Write(val);
		}

		public void Write(string val, int numBytes)
		{
			m_writer.Write(val);
		}
		public void Write(int val, int numBytes = 4)
		{
			m_writer.Write(val);
		}
		public void Write(float val, int numBytes = 4)
		{
			m_writer.Write(val);
		}

		public void Write(long val, int numBytes = 8)
		{
			m_writer.Write(val);
		}

		public void Read(out short val, int numBytes = 2)
		{
			val = m_reader.ReadInt16();
		}

		/// <summary>
		/// Strings round-trip through the length prefix that BinaryWriter and BinaryReader use, so
		/// the reader must see exactly what Write(string) produced.
		/// </summary>
		public void Read(out string val, int numBytes)
		{
			val = m_reader.ReadString();
		}
	
		public void Read(out byte val, int numBytes = 1)
		{
			val = m_reader.ReadByte();
		}

		public void Read(out float val, int numBytes = 4)
		{
			val = m_reader.ReadSingle();
		}

		public void Read(out int val, int numBytes = 4)
		{
			val = m_reader.ReadInt32();
		}

		public void Read(out bool val, int numBytes = 1)
		{
			val = m_reader.ReadBoolean();
		}

		public void Read(out long val, int numBytes = 8)
		{
            val = m_reader.ReadInt64();
        }
    }

	public class Lobby2Client_XNA
	{
		private static Lobby2Client_XNA s_inst = new Lobby2Client_XNA();
		public static Lobby2Client_XNA GetInstance()
		{
			return s_inst;
		}
		/// <summary>
		/// Room ids are 0 without a usable session and 1 with one.
		/// </summary>
		public int GetRoomID()
		{
			if (!XNANetworking.HasSession()) return 0;
			return 1; // has session.
		}
	}
	public class Lobby2MessageFactory_XNA
	{

	}
	public class Console_SearchRooms_XNA
	{

	}
}
