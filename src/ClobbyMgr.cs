/*
 * Tracks online lobby state over XNANetworking sessions: login, creating, joining, leaving and
 * listing rooms, and accepting invites. Creating, joining, searching and invite joining run on
 * background threads that only set bool fields, so callers start an operation and then poll the
 * matching query each frame. init must run before nearly everything else because it stores the
 * game reference, and initPlugin must run before joinRoom or leaveRoom because they read
 * lobby2Client. process() polls for an invite-driven join to finish and then switches the game
 * into the lobby room mode.
 */
namespace Beat_Hazard_XNA
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Net;
    using Microsoft.Xna.Framework.Storage;
    using RakNet;

    public class ClobbyMgr
    {
        /// <summary>
        /// Null from the constructor until init; every method that touches game needs init first.
        /// </summary>
        private Game1 game;
        private RakPeerInterface rakPeer;
        /// <summary>
        /// Set by initPlugin; joinRoom and leaveRoom use its room ID as their "already in a room"
        /// test.
        /// </summary>
        private Lobby2Client_XNA lobby2Client;
        private Lobby2MessageFactory_XNA messageFactory;

        /// <summary>
        /// False while a session search runs; set true by the search thread once FindSessions
        /// returns, and getSearchNumRooms reports 0 until then.
        /// </summary>
        bool roomDataReady;
        Console_SearchRooms_XNA roomSearchMsg;

        public bool isAcceptingInvite()
        {
            // Set by InviteAccepted, cleared by DoInviteJoin's worker after its join ends, or by
            // clearAcceptingInvite.
            return acceptingInvite;
        }

        public int getAcceptedInviteRoomID()
        {
            return 0;
        }

        public int retrieveAcceptedInviteRoomIDFromSystem()
        {
            return 0;
        }



        public void voipOn()
        {
        }

        public void voipOff()
        {
        }

        public bool voipTransition()
        {
            return false;
        }

        /// <summary>
        /// Clearing inviteJoiningRoom too means process won't switch to the lobby room on a later
        /// join, and both invite handlers will accept a new invite.
        /// </summary>
        public void clearAcceptingInvite()
        {
            acceptingInvite = false;
            inviteJoiningRoom = false;
            acceptingInviteGotoLobby = false;
        }

        // CONSTRUCTOR
        public ClobbyMgr()
        {
            game = null;
        }

        // init the LobbyMgr
        public void init(Game1 gamePtr)
        {
            this.game = gamePtr;

            // game.onlineMgr must already exist when init runs.
            rakPeer = game.onlineMgr.getPeer();

            // get room data, when setting lobby mode
            roomDataReady = false;
            roomSearchMsg = null;
        }

        public void checkForCommandLineJoinGame()
        {
            return;
        }

        // main logic LOOP for lobby
        public void process()
        {
            // invite join finished, go to the lobby room
            if (inviteJoiningRoom && roomJoined)
            {
                // Needs both flags: inviteJoiningRoom from an invite handler and roomJoined from a
                // join thread. Clearing both makes the mode switch happen once per invite.
                game.debugMsg("Joined room from invite");

                inviteJoiningRoom = false;
                roomJoined = false;

                game.lobbyRoomUI.openFromRanking = false;

                game.debugMsg("SetGameMode(LobbyRoom) LobbyMgr::process");
                game.setGameMode(Enums.EgameMode.EgameMode_LobbyRoom);
            }
        }




        #region Login
        bool b_loggedIn;
        bool b_loggedInFailed;
        bool b_connectedFailed;

        /// <summary>
        /// Only cleared by clearAllRoomFlags; getOtherID returns it.
        /// </summary>
        ulong otherID;


        #region Clean Up
        /// <summary>
        /// Set by both invite handlers, which refuse a second invite while it is true; process
        /// consumes it once the join succeeds.
        /// </summary>
        bool inviteJoiningRoom;
        bool acceptingInvite;
        public bool acceptingInviteGotoLobby;
        #endregion

        // Init PeerInterface for LobbyServer
        public void initPlugin(RakPeerInterface peer)
        {

            // Create a message factory, which reads messages as a stream and allocates the correct structure for that message
            messageFactory = new Lobby2MessageFactory_XNA();

            lobby2Client = Lobby2Client_XNA.GetInstance();

            return;
        }

        public void login()
        {
            // Reset first so an earlier result can't be read as this call's; afterwards exactly
            // one of the two flags is true.
            b_loggedIn = false;
            b_loggedInFailed = false;

            // signed into live, and able to play online (in 360)
            if (game.isSignedIntoLive() && game.canPlayOnline())
            {
                // Success needs both a Live sign-in and online play permission; anything else is a
                // failed login.
                b_loggedIn = true;
                return;
            }

            // Loggin Failed Legacy way
            b_loggedInFailed = true;
            
        }

        public bool loggedIn()
        {
            return b_loggedIn;
        }
        public bool loggedInFailed()
        {
            return b_loggedInFailed;
        }
        public string loginErrorMsg()
        {
            // The same string whatever the cause of the failure.
            return game.strings.FailedToConnect;
        }
        #endregion

        #region Create Room

        bool b_roomCreated;
        bool b_roomCreatedFailed;

        /// <summary>
        /// Assigned only in leaveRoom, where it is reset to 0.
        /// </summary>
        ulong roomID;

        /// <summary>
        /// Returns false at once only when a session already exists, setting the failed flag. True
        /// means the create thread started, not that the room exists; poll roomCreated and
        /// roomCreatedFailed.
        /// </summary>
        public bool createRoom(bool publicRoom)
        {

            // only 1 room / session at a time, check if one already exists
            if (XNANetworking.HasSession())
            {
                b_roomCreated = false;
                b_roomCreatedFailed = true;

                game.debugMsg("Already in a room\n");
                return false;
            }

            b_roomCreated = false;
            b_roomCreatedFailed = false;

            System.Threading.Thread thread = new System.Threading.Thread(delegate()
            {

                // A public room passes 0 and a private room 1 as the second argument.
                bool bVal = XNANetworking.CreateSession(NetworkSessionType.PlayerMatch, (publicRoom) ? (0) : (1));

                if (bVal)
                {
                    // Written from the worker thread; exactly one of the two flags becomes true
                    // when CreateSession returns.
                    b_roomCreated = true;
                    return;
                }
                else
                {
                    b_roomCreatedFailed = true;
                    return;
                }

            });

            thread.Start();

            game.debugMsg("==== ClobbyMgr.createRoom()");
            return true;
        }
        public bool roomCreated()
        {
            return b_roomCreated;
        }
        public bool roomCreatedFailed()
        {
            return b_roomCreatedFailed;
        }
        public UInt64 getRoomID()
        {
            return roomID;
        }
        public UInt64 getOtherID()
        {
            return otherID;
        }
        #endregion

        #region Join Room

        bool roomJoinedFailed;
        bool roomJoined;

        string roomRemoteHost;
        ushort roomRemotePort;

        /// <summary>
        /// An existing room makes this fail immediately and also clears inviteJoiningRoom, so an
        /// invite that leads here doesn't stay pending.
        /// </summary>
        public void joinRoom(ulong roomID)
        {
            // only 1 room / session at a time.
            if (lobby2Client.GetRoomID() != 0)
            {
                roomJoined = false;
                roomJoinedFailed = true;
                inviteJoiningRoom = false;

                game.debugMsg("Already in a room\n");
                return;
            }

            roomJoinedFailed = false;
            roomJoined = false;

            System.Threading.Thread thread = new System.Threading.Thread(delegate()
            {
                // The ID is the list index from getSearchRoomId cast back to int; for example
                // getSearchRoomId(2) gives 2, and joinRoom(2) passes 2 to JoinSession.
                bool bVal = XNANetworking.JoinSession((int)roomID);
                if (bVal == false)
                {
                    game.debugMsg("JoinRoom Failed");

                    // multissystem... jerking around here, but wtf
                    if (game.gameMode != Enums.EgameMode.EgameMode_LobbyList)
                    {
                        // The failure notice is skipped in the lobby list mode; the failed flag is
                        // set either way.
                        game.spotEffectMgr.doAchievement(game.strings.JoinGameFailed, null);
                    }
                    
                    roomJoinedFailed = true;
                }
                else
                {
                    roomJoined = true;
                    game.debugMsg("JoinRoom Success");
                }

            });

            thread.Start();

            game.debugMsg("==== ClobbyMgr.joinRoom()");
        }

        public bool joinRoomFailed()
        {
            return roomJoinedFailed;
        }
        public string joinRoomErrorMsg()
        {
            return game.strings.JoinGameFailed;
        }


        #endregion

        #region Leave Room

        public void leaveRoom()
        {
            // no room, skip
            if (lobby2Client.GetRoomID() == 0)
            {
                // With no room, neither the flags are reset nor LeaveSession is called.
                game.debugMsg("Not in a room\n");
                return;
            }

            // Reset before leaving so pollers don't read a stale join result.
            roomID = 0;
            roomJoined = false;
            roomJoinedFailed = false;

            XNANetworking.LeaveSession();
            game.debugMsg("==== ClobbyMgr.leaveRoom()");
        }
        #endregion

        #region Get Room List
        public void startGetRoomList()
        {
            // Reset before the worker starts, so readers see not-ready until FindSessions
            // finishes.
            roomDataReady = false;
            System.Threading.Thread thread = new System.Threading.Thread(delegate()
            {
                XNANetworking.FindSessions();
                roomDataReady = true;
            });

            thread.Start();

            game.debugMsg("==== ClobbyMgr.startGetRoomList()");
        }
        public int getSearchNumRooms()
        {
            if (roomDataReady == false)
            {
                return 0;
            }
            return XNANetworking.GetNumberOfSessions();
        }
        public UInt64 getSearchRoomId(int idx)
        {
            // Room IDs in the search list are just their indices.
            return (ulong)idx;
        }
        public string getSearchRoomName(int idx)
        {
            return XNANetworking.GetSessionName(idx);
        }
        public bool isRoomDataReady()
        {
            return roomDataReady;
        }
        public int getNumPlayersInRoom()
        {
            return XNANetworking.GetNumberOfPlayersInCurrentSession();
        }
        public string getRoomPlayersName(int idx)
        {
            return XNANetworking.GetSessionPlayersName(idx);
        }
        public string getMyName()
        {
            return game.getGamertag();
        }
        public string getOtherName()
        {
            // Fewer than two players gives an empty string; otherwise the name at index 0.
            if (getNumPlayersInRoom() < 2)
            {
                return "";
            }
            return getRoomPlayersName(0);
        }

        public bool isRoomJoined()
        {
            return roomJoined;
        }
        #endregion

        #region Connect Up
        public void startConnectUp()
        {
            b_connectedFailed = false;

            // The session owner starts onlineMgr with true, every other player with false.
            if (XNANetworking.IsSessionOwner() == true)
            {
                game.onlineMgr.startUp(true);
                return;
            }
            game.onlineMgr.startUp(false);
        }

        public bool connected()
        {
            // Read live from XNANetworking rather than from a stored flag.
            return XNANetworking.IsConnectedToOthers();
        }
        public bool connectedFailed()
        {
            return b_connectedFailed;
        }

        public void disconnect()
        {
            // Unlike leaveRoom, this doesn't reset roomID or the join flags.
            XNANetworking.LeaveSession();
        }

        public bool isHostReadyToConnectTo()
        {
            return true;
        }


        public bool isLobbyHost()
        {
            return XNANetworking.IsSessionOwner() == true;
        }
        #endregion

        #region HouseKeeping
        public void clearAllRoomFlags()
        {
            // Only these two fields are cleared; roomJoined and the other flags stay, so
            // InviteAccepted clears roomJoined itself.
            otherID = 0;
            roomRemotePort = 0;
        }

        // clear out connectionflags
        public void clearConnectFlags()
        {
        }
        #endregion

        #region Retrieve Data / SEND
        public void setLobbyData(Enums.Edifficulty diff, bool head2head)
        {
        }

        public void getLobbyDataCb(UInt64 roomID)
        {
        }


        #endregion

        #region LIVE Invite

        public void showFriendInvites()
        {
            // Opens the invite guide for the first player index.
            Guide.ShowGameInvite(game.playerIndex[0], null);
            return;
        }

        // live is going to give us this regardless if ultra or not
        public void InviteAccepted(Object sender, InviteAcceptedEventArgs e)
        {
            // beat down case if we aren't ultra anymore...
            if (game.ultra == false)
            {
                return;
            }

            // multiple live QQQQQ  shouldn't happen anymore
            if (inviteJoiningRoom)
            {
                game.debugMsg("Invite already accepted");
                return;
            }

            game.debugMsg("Invite accepted:");

            // disconnect, start connecting
            game.onlineMgr.closeDown();

            clearAllRoomFlags();
            // Prevents process from switching modes on a stale join before the invite join
            // completes.
            roomJoined = false;

            inviteJoiningRoom = true;
            // The login result isn't checked here; loggedIn and loggedInFailed hold it.
            login();

           acceptingInvite = true;
           acceptingInviteGotoLobby = true;

        }

        /// <summary>
        /// Handles success and failure as joinRoom does, but via JoinInvite and without the
        /// existing-room check. acceptingInvite is cleared whatever the outcome, while
        /// inviteJoiningRoom remains set for process.
        /// </summary>
        public void DoInviteJoin()
        {
            System.Threading.Thread thread = new System.Threading.Thread(delegate()
            {
                bool bVal = XNANetworking.JoinInvite();
                if (bVal == false)
                {
                    game.debugMsg("JoinRoom Failed");
                    // dirty hack due to multisystem
                    if (game.gameMode != Enums.EgameMode.EgameMode_LobbyList)
                    {
                        game.spotEffectMgr.doAchievement(game.strings.JoinGameFailed, null);
                    }
                    
                    roomJoinedFailed = true;
                }
                else
                {
                    roomJoined = true;
                    game.debugMsg("JoinRoom Success");
                }

                // clear no matter what
                acceptingInvite = false;
            });

            thread.Start();
            
        }


        // news invite
        public void newsInviteJoinRoom(UInt64 roomID)
        {
            // don't do if we're not ultra anymore
            if (game.ultra == false)
            {
                return;
            }

            // multiple live QQQQQ  shouldn't happen anymore
            if (inviteJoiningRoom)
            {
                game.debugMsg("Invite already accepted");
                return;
            }

            game.debugMsg("News Invite accepted:");

            // disconnect, start connecting
            game.onlineMgr.closeDown();

            clearAllRoomFlags();

            inviteJoiningRoom = true;
            login();

            // If lobby2Client still reports a room, joinRoom fails at once and clears
            // inviteJoiningRoom; on success its thread sets roomJoined and process moves to the
            // lobby room.
            joinRoom(roomID);

        }
        #endregion
    }
}
