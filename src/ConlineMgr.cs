/*
 * Runs the two-player online session over one RakNet peer. A per-frame loop polls the lobby
 * connection, keeps the link alive, measures round-trip time and sends throttled game state. It
 * then drains every queued packet and dispatches on the packet's first byte to a matching receive
 * handler. Each send method writes a message id byte and then fixed-size fields (often floats
 * scaled and truncated into Int16) into a BitStream. Its receive partner reads the same fields in
 * the same order and applies them to game state, usually the remote player's slot. Host and client
 * differ by slot ownership (host 0, client 1), by which ping pair each one times, and by who opens
 * the sync handshake and answers the lobby detail exchange; init must run before startUp, and
 * process once per frame after that.
 */
using System;

using Microsoft.Xna.Framework;
using RakNet;

namespace Beat_Hazard_XNA
{
    /// <summary>
    /// Holds the RakNet peer created in init along with per-session flags and counters; the
    /// updateOnline_* timers and connected further down are static and live outside any single
    /// instance.
    /// </summary>
    public class ConlineMgr
    {
        /// <summary>
        /// Passed to both Startup and SetMaximumIncomingConnections, so the peer holds at most two
        /// connections and accepts at most two incoming ones.
        /// </summary>
        private const int MAX_CLIENTS = 2;
        /// <summary>
        /// Port that init binds, whether this machine ends up as host or client.
        /// </summary>
        private const int SERVER_PORT = 1050;

        private Game1 game;
        /// <summary>
        /// Null from construction until init; every send and the receive loop dereference it, so
        /// none of them may run before init or after killPeer destroys the instance.
        /// </summary>
        private RakPeerInterface peer;

        /// <summary>
        /// Latched true by setConnectionDropped and cleared only by clearConnectionDropped or
        /// startUp, so UI code can poll it some frames after the drop happened.
        /// </summary>
        private bool b_connectionDropped;
        /// <summary>
        /// Set by startUp; it decides slot ownership (host is index 0, client index 1), which ping
        /// pair is timed, and which side sends ReadyForSync.
        /// </summary>
        private bool isHost_;
        /// <summary>
        /// Current handshake stage; setOnlineMode changes it and ignores repeats, so entering
        /// PlayingGame twice does not restart the intro.
        /// </summary>
        private Enums.EonlineMode onlineMode;
        /// <summary>
        /// Filled by receiveRoomPlayerDetails from the peer's first two ints, its rank and its
        /// count of song saves.
        /// </summary>
        public int otherPlayerRank;
        public int otherPlayerNumTracks;

        /// <summary>
        /// Pending-score flag; sendNewScore raises it and fills newScore during a frame, and
        /// reallySendNewScore flushes both as one NewScore packet.
        /// </summary>
        private bool b_sendNewScore;
        private bool b_clientInLobby;
        private long newScore;

        /// <summary>
        /// The two halves of the intro handshake; whichever of reallySendIntroSync or
        /// receiveIntroSync sets the second flag starts the song and clears both.
        /// </summary>
        public bool sentIntroSync;
        public bool receivedIntroSync;

        /// <summary>
        /// Time since the last Ping keepalive arrived; receivePing zeroes it and updateOnline drops
        /// the connection once it passes 50.
        /// </summary>
        private float peerPingTimer;

        /// <summary>
        /// Head-to-head win counts indexed by player slot, cleared by clearLobbyScores.
        /// </summary>
        private int[] head2headScores = new int[2];
        /// <summary>
        /// Slot 0 counts co-op games played and slot 1 the successful ones, so 3 games with 2
        /// successes reads [3, 2].
        /// </summary>
        private int[] coopNumWins = new int[2];

        /// <summary>
        /// Host-side round-trip timing: sendPing2 raises ping2Sent, peerPingTimer2 then grows each
        /// frame, and when the echo arrives the elapsed value is copied into peerPingTimer2total.
        /// </summary>
        private bool ping2Sent;
        private float peerPingTimer2;
        private float peerPingTimer2total;
        /// <summary>
        /// Client-side mirror of the Ping2 fields, timed with Ping3 messages that the host echoes
        /// back.
        /// </summary>
        private bool ping3Sent;
        private float peerPingTimer3;
        private float peerPingTimer3total;

        /// <summary>
        /// Countdown set by sendIntroSync; while it is above zero updateOnline keeps the song
        /// paused, and when it reaches zero the IntroSync packet is sent.
        /// </summary>
        private float syncTimer;

        /// <summary>
        /// No bounds check; idx must be 0 or 1.
        /// </summary>
        public int getHead2HeadWins(int idx)
        {
            return head2headScores[idx];
        }

        /// <summary>
        /// Index 0 is games played and 1 is successes, as incCoopWin counts them.
        /// </summary>
        public int getCoopWins(int idx)
        {
            return coopNumWins[idx];
        }

        public void setClientInLobby(bool val)
        {
            b_clientInLobby = val;
        }

        /// <summary>
        /// Set true by receiveBackInLobby when the peer reports it is back in the lobby; only
        /// setClientInLobby clears it.
        /// </summary>
        public bool clientInLobby()
        {
            return b_clientInLobby;
        }

        public bool connectionDropped()
        {
            return b_connectionDropped;
        }

        public void clearConnectionDropped()
        {
            b_connectionDropped = false;
        }

        public bool isHost()
        {
            return isHost_;
        }

        public RakPeerInterface getPeer()
        {
            return peer;
        }

        /// <summary>
        /// Only resets fields. No peer exists until init, and game stays null until then, so
        /// nothing that logs or sends may be called earlier; killPeer alone checks game for null
        /// before logging.
        /// </summary>
        public ConlineMgr()
        {
            b_connectionDropped = false;
            b_sendNewScore = false;
            onlineMode = Enums.EonlineMode.EonlineMode_None;
            peer = null;
            otherPlayerRank = 0;
            otherPlayerNumTracks = 0;
            clearLobbyScores();
            sentIntroSync = false;
            receivedIntroSync = false;

            peerPingTimer = 0;
            peerPingTimer2 = 0;
            peerPingTimer2total = 0;
            ping2Sent = false;

            peerPingTimer3 = 0;
            peerPingTimer3total = 0;
            ping3Sent = false;

            syncTimer = 0;
        }

        /// <summary>
        /// Creates the peer, hands it to the lobby manager's plugin, then starts it listening;
        /// every later send and receive in this class goes through this same peer.
        /// </summary>
        public void init(Game1 gamePtr)
        {
            game = gamePtr;

            peer = RakPeerInterface.GetInstance();

            game.lobbyMgr.initPlugin(peer);

            SocketDescriptor socketDescriptor = new SocketDescriptor(SERVER_PORT, 0);
            // The 1 is the count of socket descriptors passed, here just the one built above.
            peer.Startup(MAX_CLIENTS, socketDescriptor, 1);

            // Lets peers connect in, up to the same two-connection limit given to Startup.
            peer.SetMaximumIncomingConnections(MAX_CLIENTS);
        }

        /// <summary>
        /// Starts a session: marks the game online, records the role, and clears the dropped flag
        /// and any pending score. It does not touch onlineMode, the intro sync flags or the static
        /// timers, which keep their values from before.
        /// </summary>
        public void startUp(bool _isHost)
        {
            game.online = true;
            isHost_ = _isHost;
            b_connectionDropped = false;
            b_sendNewScore = false;
            
            if (isHost_)
                game.debugMsg("==== Online.startUp() - online = true - I'm a Server\n");
            else
                game.debugMsg("==== Online.startUp() - online = true - I'm a Client\n");
        }

        /// <summary>
        /// Only clears game.online; the peer stays up, but process no longer drains packets, so
        /// they wait in the peer's queue until a session is online again.
        /// </summary>
        public void closeDown()
        {
            if (game.online == true) game.debugMsg("==== Online.closeDown()  game.online = false");
            game.online = false;
        }

        public void killPeer()
        {
            // game is checked for null because this can run before init has stored it.
            if (game != null) game.debugMsg("==== Online.killPeer()");
            RakPeerInterface.DestroyInstance(peer);
        }

        /// <summary>
        /// Tells whether a player slot is driven by this machine. Offline every slot is local;
        /// online the host owns slot 0 and the client slot 1, so on the client idx 0 gives false
        /// and idx 1 gives true, and any other index online gives false.
        /// </summary>
        public bool indexIsLocal(int idx)
        {
            if (game.online == false) return true;
             
            if (isHost() == true && idx == 0) return true;
            if (isHost() == false && idx == 1) return true;

            return false;
        }
         
        /// <summary>
        /// Zeroes both head-to-head and co-op counters; the constructor calls it once.
        /// </summary>
        public void clearLobbyScores()
        {
            head2headScores[0] = 0;
            head2headScores[1] = 0;
            coopNumWins[0] = 0;
            coopNumWins[1] = 0;
        }

        /// <summary>
        /// Adds a head-to-head win for slot idx; only a win by slot 0 also reaches the persistent
        /// stats manager. idx must be 0 or 1, or the array access throws.
        /// </summary>
        public void incHead2HeadWin(int idx)
        {
            if (idx == 0)
            {
                game.statsMgr.incHead2HeadWins();
            }

            head2headScores[idx]++;
        }

        /// <summary>
        /// Every call counts one more game in slot 0, and a successful one also counts in slot 1.
        /// </summary>
        public void incCoopWin(bool success)
        {
            coopNumWins[0]++; //incresase total number of games
            
            if (success == true)
                coopNumWins[1]++;
        }

        /// <summary>
        /// Handles losing the peer. It latches the dropped flag and disconnects the lobby, then
        /// reacts to the current mode. During play or the intro it shows a player-left error that
        /// leads on to GameOver, switches to Error mode and leaves the room. On the game-over,
        /// perk-unlock and rank screens it only leaves the room. In any other mode, such as the
        /// lobby, it does nothing more.
        /// </summary>
        public void setConnectionDropped()
        {
            game.debugMsg("======= ConlineMgr.setConnectionDropped()\n");
            b_connectionDropped = true;

            // Runs before the mode checks, so the lobby is disconnected whatever the mode.
            game.lobbyMgr.disconnect();

            if (game.gameMode == Enums.EgameMode.EgameMode_Playing || game.gameMode == Enums.EgameMode.EgameMode_Intro)
            {
                // The third argument is the mode the error screen moves on to, GameOver here.
                game.errorUI.setErrorMsg(game.strings.PLAYERHASLEFTTHEGAME, "", Enums.EgameMode.EgameMode_GameOver);
                game.setGameMode(Enums.EgameMode.EgameMode_Error);
                
                game.lobbyMgr.leaveRoom();
                game.lobbyMgr.disconnect();
            }
            else if (game.gameMode == Enums.EgameMode.EgameMode_GameOver || 
                game.gameMode == Enums.EgameMode.EgameMode_PerkUnlock ||
                game.gameMode == Enums.EgameMode.EgameMode_Rank)
            {
                game.lobbyMgr.leaveRoom();
                game.lobbyMgr.disconnect();
            }
        }

        /// <summary>
        /// Called once per frame. It zeroes the per-frame packet counters, lets XNANetworking run
        /// its own processing, and, only while online, runs updateOnline before draining the
        /// receive queue. The throttles in updateOnline and in the damage senders read
        /// numPacketsSent, so resetting it here makes their limit a per-frame one.
        /// </summary>
        public void process()
        {
            XNANetworking.numPacketsSent = 0; //tmp
            XNANetworking.numPacketsRec = 0;
            // Runs even when offline, so lobby networking carries on while game.online is false.
            XNANetworking.Process();

            // Everything below needs an active session; while offline, incoming packets stay in
            // the peer's queue.
            if (game.online == false) return;

            // Timers and outgoing updates run before incoming packets are handled, so this frame's
            // sends do not yet reflect anything that arrives below.
            updateOnline();

            Packet packet;
            int k = 0;
            // Drains every queued packet this frame; Receive returns null once the queue is empty,
            // which ends the loop.
            packet = peer.Receive();
            while (packet != null)
            {
      

                XNANetworking.numPacketsRec++;
                k++;


                // The first byte is the message id: RakNet's own ids for connection events, or
                // Enums.EonlineMessage values for game messages, which every send method writes
                // first and every receive handler skips with IgnoreBytes.
                switch ((int)packet.data[0])
                {
                    // A failed connection attempt, a remote disconnect and a remote lost
                    // connection all go through setConnectionDropped, whatever the current mode.
                    case (int)RakNetID.ID_CONNECTION_ATTEMPT_FAILED:
                        game.debugMsg("======= ID_CONNECTION_ATTEMPT_FAILED.\n");
                        setConnectionDropped();
                        break;
                    case (int)RakNetID.ID_REMOTE_DISCONNECTION_NOTIFICATION:
                        game.debugMsg("======= Another client has disconnected.\n");
                        setConnectionDropped();
                        break;
                    case (int)RakNetID.ID_REMOTE_CONNECTION_LOST:
                        game.debugMsg("======= Another client has lost the connection.\n");
                        setConnectionDropped();
                        break;
                    case (int)RakNetID.ID_REMOTE_NEW_INCOMING_CONNECTION:
                        game.debugMsg("======= Another client has connected.\n");
                        break;
                    case (int)RakNetID.ID_CONNECTION_REQUEST_ACCEPTED:
                        game.debugMsg("======= Our connection request has been accepted.\n");
                        break;
                    case (int)RakNetID.ID_NEW_INCOMING_CONNECTION:
                        game.debugMsg("======= A connection is incoming.\n");
                        break;
                    case (int)RakNetID.ID_NO_FREE_INCOMING_CONNECTIONS:
                        // A full server is only logged; the dropped flag is not set.
                        game.debugMsg("======= The server is full.\n");

                        break;
                    case (int)RakNetID.ID_DISCONNECTION_NOTIFICATION:
                        if (isHost_)
                            game.debugMsg("======= A client has disconnected.\n");
                        else
                            game.debugMsg("======= We have been disconnected.\n");

                        // A clean disconnect while sitting in the lobby room is not treated as a
                        // drop, so the room screen stays up; in every other mode it is.
                        if (game.gameMode != Enums.EgameMode.EgameMode_LobbyRoom)
                            setConnectionDropped();
                        break;
                    case (int)RakNetID.ID_CONNECTION_LOST:
                        // A lost connection always counts as a drop, even in the lobby room,
                        // unlike the clean disconnect above.
                        setConnectionDropped();
                        if (isHost_)
                            game.debugMsg("======= A client lost the connection.\n");
                        else
                            game.debugMsg("======= Connection lost.\n");
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_ReadyForSync:
                         game.debugMsg("Message: ReadyForSync\n");

                        // Client side of the sync handshake: enter ReadyForSync, which sends
                        // nothing on a client, then tell the host with a high-priority
                        // ClientIsReadyForSync.
                        setOnlineMode(Enums.EonlineMode.EonlineMode_ReadyForSync); 
                        sendMessage(Enums.EonlineMessage.EonlineMessage_ClientIsReadyForSync, false);
                        break;
                   case (int)Enums.EonlineMessage.EonlineMessage_ClientIsReadyForSync:
                         game.debugMsg("Message: ClientIsReadyForSync\n");

                         // Host side: answer with StartGame at immediate priority, then start
                         // locally; the client starts when StartGame reaches it.
                         sendMessage(Enums.EonlineMessage.EonlineMessage_StartGame, true);
                         setOnlineMode(Enums.EonlineMode.EonlineMode_PlayingGame);
                        break;
                   case (int)Enums.EonlineMessage.EonlineMessage_IntroSync:
                        game.debugMsg("Message: IntroSync\n");
                         receiveIntroSync(packet); 
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_ICantPlayThisFile:
                        receiveICantPlayThisFile(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_ICanPlayThisFile:
                        receiveICanPlayThisFile(packet);
                        break;
                   case (int)Enums.EonlineMessage.EonlineMessage_StartGame:
                         game.debugMsg("Message: StartGame\n");

                         // Client's last handshake step; entering PlayingGame starts the intro.
                         setOnlineMode(Enums.EonlineMode.EonlineMode_PlayingGame);
                        break;
                   case (int)Enums.EonlineMessage.EonlineMessage_PlayerShipUpdate:
                        receivePlayerShipUpdate(packet);
                        break;
                   case (int)Enums.EonlineMessage.EonlineMessage_CreateShip:
                        receiveCreateShip(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_SetShipVel:
                        receiveSetShipVel(packet);
                        break;
                   case (int)Enums.EonlineMessage.EonlineMessage_SetShipMag:
                        receiveSetShipMag(packet);
                        break;
                   case (int)Enums.EonlineMessage.EonlineMessage_SetShipAimPos:
                        receiveSetShipAimPos(packet);
                        break;
                   case (int)Enums.EonlineMessage.EonlineMessage_ShipPosUpdate:
                        receiveShipPosUpdate(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_ShipDamage:
                        receiveShipDamage(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_ShipKill:
                        receiveShipKill(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_ElementDamage:
                        receiveElementDamage(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_ElementDisconnect:
                        receiveElementDisconnect(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_AddPickup:
                        receiveAddPickup(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_GrabbedPickup:
                        receiveGrabbedPickup(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_DoPowerup:
                        receiveDoPowerup(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_NewScore:
                        receiveNewScore(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_SuperBomb:
                        receiveSuperBomb(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_DeathSuperBomb:
                        receiveDeathSuperBomb(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_CreateMissile:
                        receiveCreateMissile(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_FireSnakeBoss:
                        game.debugMsg("Message: *** snake boss\n");

                        receiveFireSnakeBoss(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_SnakeKillSegment:
                        receiveSnakeKillSegment(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_SnakeRot:
                        receiveSnakeRot(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_SnakeAimAtPlayer:
                        receiveSnakeAimAtPlayer(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_SnakeBossDead:
                        receiveSnakeBossDead(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_FireFlockBoss:
                        receiveFireFlockBoss(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_FlockBossDead:
                        receiveFlockBossDead(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_FirePulsars:
                        game.debugMsg("Message: *** Fire Pulsar\n");

                        receiveFirePulsars(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_RadioStation:
                        receiveRadioStation(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_RadioMatch:
                        receiveRadioMatch(packet);
                        break;
                     case (int)Enums.EonlineMessage.EonlineMessage_RoomSongInfo:
                        receiveRoomSongInfo(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_RoomSongMatch:
                        receiveRoomSongMatch(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_RoomStartGameWithThisSong:
                        receiveRoomStartGameWithThisSong(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_RoomMenuSelect:
                        receiveRoomMenuSelect(packet);
                        break;
                   case (int)Enums.EonlineMessage.EonlineMessage_RoomPlayerDetails:
                        receiveRoomPlayerDetails(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_GameOver:
                        receiveGameOver(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_GameDetails:
                        receiveGameDetails(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_PerkDetails:
                        receivePerkDetails(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_MultiplierValue:
                        receiveMultiplierValue(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_DisabledWeapons:
                        receiveDisabledWeapons(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_PlayerDeathTimer:
                        receivePlayerDeathTimer(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_BossWarning:
                        receiveBossWarning(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_Ping:
                        receivePing(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_BackInLobby:
                        receiveBackInLobby(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_ChatMsg:
                        receiveChatMsg(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_Ping2:
                        receivePing2(packet);
                        break;
                    case (int)Enums.EonlineMessage.EonlineMessage_Ping3:
                        receivePing3(packet);
                        break;
                     case (int)Enums.EonlineMessage.EonlineMessage_BossRushWave:
                        receiveBossRushWave(packet);
                        break;
                    default:
                         // Unknown ids are logged, then freed like any other packet.
                         game.debugMsg("Message with identifier " + packet.data[0] + " has arrived.");
                        break;
                }
                // Every handler builds its BitStream over packet.data, so all reading must finish
                // before this frees the packet.
                peer.DeallocatePacket(packet);
      
                packet = peer.Receive();

            }
        }

        /// <summary>
        /// Moves the handshake to a new stage and runs that stage's entry action once. Repeat calls
        /// with the current mode return early, so ReadyForSync is sent only on a real change into
        /// that stage, and startIntro runs only on the change into PlayingGame.
        /// </summary>
        public void setOnlineMode(Enums.EonlineMode mode)
        {
            if (onlineMode == mode) return;
            onlineMode = mode;
            switch (mode)
            {
                case Enums.EonlineMode.EonlineMode_None:
                    game.debugMsg("OnlineMode: None\n");
                    break;
                case Enums.EonlineMode.EonlineMode_ConnectedInRoom:
                    game.debugMsg("OnlineMode: Connected in Room\n");
                    break;
                case Enums.EonlineMode.EonlineMode_ReadyForSync:
                    {
                        game.debugMsg("OnlineMode: ReadyForSync\n");
                        // Only the host opens the handshake; a client reaches ReadyForSync by
                        // receiving this message and replies instead of sending it.
                        if (isHost_)
                        {
                            sendMessage(Enums.EonlineMessage.EonlineMessage_ReadyForSync, false);
                        }
                        break;
                    }
                case Enums.EonlineMode.EonlineMode_PlayingGame:
                    // Drops any score queued before the game starts, so the first NewScore packet
                    // holds only in-game points.
                    b_sendNewScore = false;
                    newScore = 0;
                    game.debugMsg("OnlineMode: PlayingGame\n");
                    // Online play always sets game.coop; input slot 1 is written by
                    // receivePlayerShipUpdate, and its mouse use is turned off here.
                    game.coop = true;
                    game.inputMgr.input[1].setUsingMouse(false);
                    game.startIntro();
                    break;
            }
        }

        /// <summary>
        /// Sends a message that carries only its id byte, reliable and ordered on channel 0 with
        /// the broadcast flag set; sendNow picks immediate over high priority.
        /// </summary>
        private void sendMessage(Enums.EonlineMessage msg, bool sendNow)
        {
            BitStream writeBS = new BitStream();
            writeBS.Write((byte)msg, sizeof(byte));

            if (sendNow == true)
                peer.Send(writeBS, RakNetEnums.IMMEDIATE_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
            else                 
                peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

        /// <summary>
        /// Returns the last measured round trip for this side, the host's Ping2 time or the
        /// client's Ping3 time, as summed game.frameTimeX. Both read zero until the first echo and
        /// are held at zero whenever the lobby is not connected.
        /// </summary>
        public Single getCurrentPingTime()
        {
            if (isHost() == true)
                return peerPingTimer2total;
            else
                return peerPingTimer3total;
        }
                   
        /// <summary>
        /// Static state for updateOnline: send countdowns, the round-robin ship index and the ping
        /// cadence. Being static, these are shared by all instances and are not reset by startUp or
        /// the constructor.
        /// </summary>
        private static float updateOnline_playerTimer = 0;
        private static float updateOnline_shipTimer = 0.2f;
        /// <summary>
        /// Starts at 2 because slots 0 and 1 are the players; the round robin in updateOnline only
        /// walks the slots above them.
        /// </summary>
        private static int  updateOnline_currShipIdx = 2;
        private static float updateOnline_timer = 0f;


        private static float updateOnline_myPingTimer = 0;
        /// <summary>
        /// True while the lobby reported a connection on the previous call, so the first frame
        /// after it goes away triggers exactly one drop.
        /// </summary>
        private static bool connected = false;
        /// <summary>
        /// Per-frame session upkeep, called from process while online: pings and the watchdog, the
        /// batched score flush, the intro sync countdown, then throttled state sends during play.
        /// Each of the three throttled sends has its own countdown, is skipped while numPacketsSent
        /// is already 2 or more this frame, and uses a longer interval when the measured ping is
        /// above 100.
        /// </summary>
        private void updateOnline()
        {
            if (game.lobbyMgr.connected() == true)
            {
                //regular pinging
                connected = true;

                updateOnline_myPingTimer += game.frameTimeX;
                // Once the summed frame time passes 1, send a keepalive and a timing ping (Ping2
                // from the host, Ping3 from the client), then count again from zero.
                if (updateOnline_myPingTimer > 1)
                {
                    updateOnline_myPingTimer = 0;
                    sendPing();

                    if (game.onlineMgr.isHost() == true)
                    {
                        sendPing2();
                    }
                    else
                    {
                        sendPing3();
                    }
                }

                // The round-trip counters grow only while a timing ping is out; the matching
                // receive handler stores the total and lowers the flag.
                if (ping2Sent == true)
                {
                    peerPingTimer2 += game.frameTimeX;
                }
                 if (ping3Sent == true)
                {
                    peerPingTimer3 += game.frameTimeX;
                }

                peerPingTimer += game.frameTimeX;
                // Watchdog: keepalives go out every 1, so 50 without one from the peer means it is
                // gone. The counter is zeroed first so the drop fires once.
                if (peerPingTimer > 50) //50s
                {
                    peerPingTimer = 0;
                    game.debugMsg("======= No ping - dropping connection");
                    game.lobbyMgr.leaveRoom();
                    setConnectionDropped();
                }
            }
            else
            {
                // The lobby connection went away since the last frame: leave the room and drop
                // once, then clear the flag so later frames skip this.
                if (connected == true)
                {
                    connected = false;
                    peerPingTimer = 0;
                    game.debugMsg("======= Connection lost?");
                    game.lobbyMgr.leaveRoom();
                    setConnectionDropped();
                }

                // While disconnected, every ping counter and measured total is held at zero, so
                // getCurrentPingTime reads 0 and timing starts fresh after reconnecting.
                peerPingTimer = 0;
                updateOnline_myPingTimer = 0;

                peerPingTimer2 = 0;
                peerPingTimer2total = 0;
               
                peerPingTimer3 = 0;
                peerPingTimer3total = 0;
            }

            //send new score
            reallySendNewScore();

            //*** sync song issue
            if (syncTimer > 0)
            {
                // The song is re-paused on every frame of the countdown, so anything that unpauses
                // it meanwhile is undone. At zero the IntroSync packet goes out, and the song then
                // waits for the peer's packet as well.
                game.music.pauseSong();
                syncTimer -= game.frameTimeX;
                if (syncTimer <= 0)
                {
                    reallySendIntroSync();
                }
            }

            //player position update
            if (onlineMode == Enums.EonlineMode.EonlineMode_PlayingGame && game.gameMode == Enums.EgameMode.EgameMode_Playing)
            {

                // Remote-input stream: when the countdown is due and fewer than two packets have
                // gone out this frame, send the local thumbsticks. With ping 40 the next send
                // comes 0.05 later, with ping 150 it comes 0.2 later. If the packet limit blocks
                // it, the countdown stays negative and the send is tried again next frame.
                updateOnline_timer -= game.frameTimeX;
                if (XNANetworking.numPacketsSent < 2 && updateOnline_timer < 0)
                {
                    if (getCurrentPingTime() > 100)
                        updateOnline_timer = 0.2f;
                    else 
                        updateOnline_timer = 0.05f;
                   
                        sendPlayerShipUpdate();
                }


                //player stats update
                updateOnline_playerTimer -= game.frameTimeX;
                // Sends this machine's own player ship position (slot 0 on the host, 1 on the
                // client) every 0.5, or every 1 above ping 100; the peer turns it into a position
                // correction.
                if (XNANetworking.numPacketsSent < 2 && updateOnline_playerTimer < 0)
                {
                    if (getCurrentPingTime() > 100)
                        updateOnline_playerTimer = 1;
                    else
                        updateOnline_playerTimer = 0.5f;
                    int idx;
                    if (isHost() == true)
                        idx = 0;
                    else
                        idx = 1;

                    sendShipPosUpdate(idx, game.shipMgr.ship[idx].getPos());
                }

                // Only the host streams the positions of non-player ships, one ship per send,
                // cycling through slot 2 and up.
                if (isHost() == true)
                {
                    updateOnline_shipTimer -= game.frameTimeX;
                    if (XNANetworking.numPacketsSent < 2 && updateOnline_shipTimer < 0)
                    {
                        if (getCurrentPingTime() > 100)
                            updateOnline_shipTimer = 0.2f;
                        else
                            updateOnline_shipTimer = 0.05f;

                        // Advances to the next in-use ship. If MaxShips were 10, with the current
                        // slot 4, slots 5 and 6 unused and slot 7 in use, slot 7 is sent. Passing
                        // the last slot wraps to 2 and stops there, so slot 2 is sent on a wrap
                        // whether in use or not.
                        while (true)
                        {
                            updateOnline_currShipIdx++;
                            if (updateOnline_currShipIdx >= Enums.MaxShips)
                            {
                                updateOnline_currShipIdx = 2;
                                break;
                            }
                            if (game.shipMgr.ship[updateOnline_currShipIdx].inUse == true)
                                break;
                        }
                        sendShipPosUpdate(updateOnline_currShipIdx, game.shipMgr.ship[updateOnline_currShipIdx].getPos());
                    }
                }
            }
            
        }

        /// <summary>
        /// Layout after the id byte: ship index, x and y, each a 2-byte Int16. Positions are
        /// truncated toward zero, so (123.9, -45.6) goes out as (123, -45), and coordinates must
        /// stay within ±32767.
        /// </summary>
        public void sendShipPosUpdate(Int32 id, Vector2 pos)
        {
            Int16 x, y, id16;

            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_ShipPosUpdate, sizeof(byte));

            id16 = (Int16)id;
            x = (Int16)(pos.X);
            y = (Int16)(pos.Y);

            writeBS.Write(id16, 2);
            writeBS.Write(x, 2);
            writeBS.Write(y, 2);
            // Medium priority, below the high priority used for most one-off game events here.
            peer.Send(writeBS, RakNetEnums.MEDIUM_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

        /// <summary>
        /// Guards each receive handler that indexes shipMgr.ship with a received id; valid ids run
        /// from 0 to MaxShips - 1.
        /// </summary>
        private bool isValidShipIdx(int idx)
        {
            return idx >= 0 && idx < Enums.MaxShips;
        }

        /// <summary>
        /// Reads index and position in the order sendShipPosUpdate wrote them and ignores indices
        /// outside the ship array. Instead of moving the ship, it hands the ship the gap between
        /// the received and local positions: local (100, 200) and received (110, 195) give (10,
        /// -5).
        /// </summary>
        private void receiveShipPosUpdate(Packet packet)
        {
            Int16 x, y, id16;

            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(byte));
            readBS.Read(out id16, 2);
            readBS.Read(out x, 2);
            readBS.Read(out y, 2);

            if (!isValidShipIdx(id16)) return;

            Cship ship = game.shipMgr.ship[(int)id16];

            Vector2 playerDiff = ship.getPos();
            playerDiff.X = x - playerDiff.X;
            playerDiff.Y = y - playerDiff.Y;
            
            ship.setNetPosDiff(playerDiff);
        }

        /// <summary>
        /// Starts the 3-unit countdown in updateOnline; the song stays paused until it ends, and
        /// then reallySendIntroSync runs. The countdown only advances while updateOnline runs,
        /// which needs game.online.
        /// </summary>
        public void sendIntroSync()
        {
            //ok - for some reason we need to give this packet time to arrive
            //since there is no time (0 =instant) to linger before playing, there is time for a slight sound
            //delay in starting the song
            syncTimer = 3;
        }

        public void reallySendIntroSync()
        {
            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_IntroSync, sizeof(byte));
             game.debugMsg("----- SentIntroSync\n");

            // The flag is set before sending so the check below sees both halves when the peer's
            // packet has already arrived.
            sentIntroSync = true;
            peer.Send(writeBS, RakNetEnums.IMMEDIATE_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);

            // The peer's IntroSync came first, so both sides have now sent: start the song, make
            // both player ships active, and clear both flags for the next game. receiveIntroSync
            // does the same when it is the later of the two.
            if (receivedIntroSync == true && sentIntroSync == true)
            {
                game.debugMsg("----- IntroSync Unpause song\n");

                game.music.unpauseSong();
                game.shipMgr.ship[0].inUse = true;
                game.shipMgr.ship[1].inUse = true;
                game.onlineMgr.sentIntroSync = false;
                game.onlineMgr.receivedIntroSync = false;
                
            }
        }

         private void receiveIntroSync(Packet packet)
        {
            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(byte));

            game.debugMsg("----- ReceiveIntroSync\n");
            // If this side has not sent yet, only the flag is set, and reallySendIntroSync
            // finishes the handshake when its countdown ends.
            receivedIntroSync = true;

            if (receivedIntroSync == true && sentIntroSync == true)
            {
                game.debugMsg("----- IntroSync Unpause song\n");

                game.music.unpauseSong();
                game.shipMgr.ship[0].inUse = true;
                game.shipMgr.ship[1].inUse = true;
                game.onlineMgr.sentIntroSync = false;
                game.onlineMgr.receivedIntroSync = false;
            }
        }

         /// <summary>
         /// Id-only lobby message at immediate priority; on receipt the peer's lobby room UI
         /// records that this side cannot play the chosen file.
         /// </summary>
         public void sendICantPlayThisFile()
         {
             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_ICantPlayThisFile, sizeof(byte));
             game.debugMsg("----- Sent: ICantPlayThisFile\n");
             peer.Send(writeBS, RakNetEnums.IMMEDIATE_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }
         private void receiveICantPlayThisFile(Packet packet)
         {
             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             game.debugMsg("----- Receive: ICantPlayThisFile\n");

             game.lobbyRoomUI.iCantPlayThisFile();
         }
         /// <summary>
         /// Positive answer, also at immediate priority; host and client react to it differently on
         /// receipt.
         /// </summary>
         public void sendICanPlayThisFile()
         {
             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_ICanPlayThisFile, sizeof(byte));
             game.debugMsg("----- Sent: ICanPlayThisFile\n");
             peer.Send(writeBS, RakNetEnums.IMMEDIATE_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }
         private void receiveICanPlayThisFile(Packet packet)
         {
             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));
 
             game.debugMsg("----- Receive: ICanPlayThisFile\n");

             // The host takes the answer as it stands, while a client runs its own check of the
             // file instead.
             if (isHost() == true)
             {
                 game.lobbyRoomUI.iCanPlayThisFile();
             }
             else
             {
                 game.lobbyRoomUI.checkCanPlayThisFile();
             }
         }

         /// <summary>
         /// Sends the local player's sticks from input slot 0, each axis scaled by 1000 and
         /// truncated into an Int16: 0.5 goes out as 500 and -0.7504 as -750. Axis values must stay
         /// within ±32.767.
         /// </summary>
         public void sendPlayerShipUpdate()
         {
            Int16 thumbRightX;
            Int16 thumbRightY;
            Int16 thumbLeftX;
            Int16 thumbLeftY;

            thumbRightX = 0;
            thumbRightY = 0;
            thumbLeftX = 0;
            thumbLeftY = 0;

            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_PlayerShipUpdate, sizeof(byte));

            //pack some data
            thumbRightX = (Int16)(game.inputMgr.input[0].getThumbRightX() * 1000);
            thumbRightY = (Int16)(game.inputMgr.input[0].getThumbRightY() * 1000);
            thumbLeftX = (Int16)(game.inputMgr.input[0].getThumbLeftX() * 1000);
            thumbLeftY = (Int16)(game.inputMgr.input[0].getThumbLeftY() * 1000);

            //write packet data
            writeBS.Write(thumbRightX, 2);
            writeBS.Write(thumbRightY, 2);
            writeBS.Write(thumbLeftX, 2);
            writeBS.Write(thumbLeftY, 2);

            // Low priority with reliable ordering, so stick updates wait behind other traffic but
            // still arrive in sequence.
            peer.Send(writeBS, RakNetEnums.LOW_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

        /// <summary>
        /// Reverses the scaling and writes the values into input slot 1, on host and client alike.
        /// 500 becomes 0.5, so precision is 0.001.
        /// </summary>
        private void receivePlayerShipUpdate(Packet packet)
        {
            Int16 thumbRightX, thumbRightY, thumbLeftX, thumbLeftY;
            Single thumbRightX_s, thumbRightY_s, thumbLeftX_s, thumbLeftY_s;

            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(byte));

            readBS.Read(out thumbRightX, 2);
            readBS.Read(out thumbRightY, 2);
            readBS.Read(out thumbLeftX, 2);
            readBS.Read(out thumbLeftY, 2);

            thumbRightX_s = thumbRightX;
            thumbRightY_s = thumbRightY;
            thumbLeftX_s = thumbLeftX;
            thumbLeftY_s = thumbLeftY;

            thumbRightX_s /= 1000.0f;
            thumbRightY_s /= 1000.0f;
            thumbLeftX_s /= 1000.0f;
            thumbLeftY_s /= 1000.0f;

            game.inputMgr.input[1].setThumbRightX(thumbRightX_s);
            game.inputMgr.input[1].setThumbRightY(thumbRightY_s);
            game.inputMgr.input[1].setThumbLeftX(thumbLeftX_s);
            game.inputMgr.input[1].setThumbLeftY(thumbLeftY_s);
        }

        /// <summary>
        /// Announces a spawned ship. Layout after the id byte: type as 1 byte, then index, x, y and
        /// rotation as 2 bytes each, then the aim flag and pattern id as 1 byte each. humanControl
        /// is not written; the receiver works it out from the index.
        /// </summary>
        public void createShip(int idx, Enums.EshipType type, bool humanControl, int x, int y, int patId, float shipRot, bool aimAtPlayer1)
        {
            Int16 xx, yy, mm, rr;
            Byte tt,aapp, pp;

            BitStream writeBS = new BitStream();

            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_CreateShip, sizeof(byte));
            
            xx = (Int16)x;
            yy = (Int16)y;
            mm = (Int16)idx;
            tt = (Byte)type;
            // Rotation is scaled by 3000 and truncated, so 1.5708 sends 4712 and arrives as about
            // 1.5707; it must stay within ±10.92 to fit an Int16.
            rr = (Int16)(shipRot * 3000);
            aapp = (byte)(aimAtPlayer1 ? 1 : 0);
            // The pattern id must fit a byte, 0 to 255.
            pp = (byte)patId;

            writeBS.Write(tt, sizeof(Byte));
            writeBS.Write(mm, sizeof(Int16));
            writeBS.Write(xx, sizeof(Int16));
            writeBS.Write(yy, sizeof(Int16));
            writeBS.Write(rr, sizeof(Int16));
            writeBS.Write(aapp, sizeof(Byte));
            writeBS.Write(pp, sizeof(Byte));

            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

        /// <summary>
        /// Reads the fields in send order, rebuilds rotation and the aim flag, and spawns the ship
        /// through the ship manager.
        /// </summary>
        private void receiveCreateShip(Packet packet)
        {
            Int16 xx, yy, mm, rr;
            Byte tt, aapp, pp;
            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(Byte));
            readBS.Read(out tt, sizeof(Byte));
            readBS.Read(out mm, sizeof(Int16));
            readBS.Read(out xx, sizeof(Int16));
            readBS.Read(out yy, sizeof(Int16));
            readBS.Read(out rr, sizeof(Int16));
            readBS.Read(out aapp, sizeof(Byte));
            readBS.Read(out pp, sizeof(Byte));

            Single shipRot = rr;
            shipRot /= 3000.0f;

            bool humanControl;
            // Slots 0 and 1 are always treated as human-controlled, every other slot as not.
            if (mm == 0 || mm == 1)
                humanControl = true;
            else
                humanControl = false;

            bool aimAtPlayer1;
            if (aapp == 0)
                aimAtPlayer1 = false;
            else
                aimAtPlayer1 = true;

            // The index check runs after decoding but before any state changes, so a bad packet is
            // dropped whole.
            if (!isValidShipIdx(mm)) return;

            game.shipMgr.onlineCreateShip(mm, (Enums.EshipType)(tt), humanControl, xx, yy, pp, shipRot, aimAtPlayer1);
        }

         /// <summary>
         /// Layout after the id byte: index, aim x and aim y, all Int16; the aim point is truncated
         /// to whole units.
         /// </summary>
         public void sendShipAimPos(int idx, Vector2 aimPos)
         {
            Int16 xx, yy, mm;

            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_SetShipAimPos, sizeof(byte));

            xx = (Int16)(aimPos.X);
            yy = (Int16)(aimPos.Y);
            mm = (Int16)idx;

            writeBS.Write(mm, sizeof(Int16));
            writeBS.Write(xx, sizeof(Int16));
            writeBS.Write(yy, sizeof(Int16));

            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }   

        private void receiveSetShipAimPos(Packet packet)
        {
            Int16 xx, yy, mm;
            Cship ship;
            Vector2 aimPos = new Vector2();

            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(byte));
            readBS.Read(out mm, 2);
            readBS.Read(out xx, 2);
            readBS.Read(out yy, 2);

            aimPos.X = xx;
            aimPos.Y = yy;

            if (!isValidShipIdx(mm)) return;

            ship = game.shipMgr.ship[mm];
            ship.setAimPos(aimPos);
        }   

        /// <summary>
        /// Velocity is scaled by 1000, so (2.5, -0.25) sends (2500, -250); each component must stay
        /// within ±32.767.
        /// </summary>
        public void sendShipVel(int idx, Vector2 vel)
        {
            Int16 xx, yy, mm;

            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_SetShipVel, sizeof(byte));

            xx = (Int16)(vel.X * 1000);
            yy = (Int16)(vel.Y * 1000);
            mm = (Int16)idx;

            writeBS.Write(mm, sizeof(Int16));
            writeBS.Write(xx, sizeof(Int16));
            writeBS.Write(yy, sizeof(Int16));

            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }   

        /// <summary>
        /// Scaled back by 1000 and written straight to the ship's velocity, with a precision of
        /// 0.001.
        /// </summary>
        private void receiveSetShipVel(Packet packet)
        {
            Int16 xx, yy, mm;
            Cship ship;
            Vector2 vel = new Vector2();

            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(byte));
            readBS.Read(out mm, 2);
            readBS.Read(out xx, 2);
            readBS.Read(out yy, 2);

            vel.X = xx;
            vel.X = vel.X / 1000.0f;
            
            vel.Y = yy;
            vel.Y = vel.Y / 1000.0f;

            if (!isValidShipIdx(mm)) return;

            ship = game.shipMgr.ship[mm];
            ship.setVel(vel);
        }   

        /// <summary>
        /// Sends one ship's magnetic strength scaled by 1000, so 0.35 goes out as 350; the value
        /// must stay within ±32.767.
        /// </summary>
        public void sendShipMag(int idx, float mag)
        {
            Int16 val16, mm;

            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_SetShipMag, sizeof(byte));

            mm = (Int16)idx;
            val16 = (Int16)(mag * 1000);

            writeBS.Write(mm, sizeof(Int16));
            writeBS.Write(val16, sizeof(Int16));

            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

        private void receiveSetShipMag(Packet packet)
        {
            Int16 mm;
            Cship ship;
            Int16 val16;
            Single mag;

            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(byte));
            readBS.Read(out mm, 2);
            readBS.Read(out val16, 2);
            
            mag = val16;
            mag /= 1000;

            if (!isValidShipIdx(mm)) return;

            ship = game.shipMgr.ship[mm];

            // Written directly to behMagnetic, replacing the local value.
            ship.behMagnetic = mag;
        }

        /// <summary>
        /// Layout after the id byte: the killed ship's index and the shooter's index, both Int16.
        /// </summary>
        public void sendShipKill(Int32 id, Int32 shotByIdx)
        {
            Int16 id16, s16;

            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_ShipKill, sizeof(byte));

            id16 = (Int16)id;
            s16 = (Int16)shotByIdx;

            writeBS.Write(id16, 2);
            writeBS.Write(s16, 2);

            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

        private void receiveShipKill(Packet packet)
        {
            Int16 id16, s16;
            Cship ship;

            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(byte));
            readBS.Read(out id16, 2);
            readBS.Read(out s16, 2);

            if (!isValidShipIdx(id16)) return;

            ship = game.shipMgr.ship[id16];
            // Kills the ship with the received shooter index; only the killed ship's index is
            // range-checked.
            ship.killShip(s16, false);
        }

        /// <summary>
        /// Sends a damage increment for one ship, but drops it rather than queuing it when it is
        /// below 0.01, when two or more packets have already gone out this frame, or when the
        /// measured ping is above 100. Dropped increments are never resent.
        /// </summary>
        public void sendShipDamage(int id, float damageInc)
        {
            // Below 0.01 the scaling to hundredths would give 0 anyway: 0.009 times 100 truncates
            // to 0.
            if (damageInc < 0.01f)
            {
                return; //don't bother sending that
            }
            
            //so this can get called a LOT for a player in a laser - which fires like 60 times a second (every frame!)
            if (XNANetworking.numPacketsSent > 1)
                return;

            if (getCurrentPingTime() > 100)
                return;

            Int16 id16, d16;

            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_ShipDamage, sizeof(byte));

            id16 = (Int16)id;
            // Hundredths in an Int16: 0.257 becomes 25 and arrives as 0.25, and increments above
            // 327.67 do not fit.
            d16 = (Int16)(damageInc * 100);

            writeBS.Write(id16, 2);
            writeBS.Write(d16, 2);

            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);

        }

        /// <summary>
        /// Applies the received damage with a zero position, -1 for both trailing ids and no
        /// collision effect.
        /// </summary>
        private void receiveShipDamage(Packet packet)
        {
            Single damageInc;
            Int16 id16, d16;
            Cship ship;

            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(byte));
            readBS.Read(out id16, 2);
            readBS.Read(out d16, 2);

            damageInc = d16;
            damageInc /= 100;

            if (!isValidShipIdx(id16)) return;

            ship = game.shipMgr.ship[id16];
            Vector2 pos = new Vector2(0, 0);

            ship.damageShip(pos, damageInc, -1, -1, Enums.ECollisionEffect.ECollisionEffect_None, false);
        }

        /// <summary>
        /// Same per-frame and ping limits as sendShipDamage but with no minimum size; damage again
        /// travels in hundredths.
        /// </summary>
        public void sendElementDamage(int shipId, int elementIdx, float damageInc)
        {
            if (XNANetworking.numPacketsSent > 1)
                return;

            if (getCurrentPingTime() > 100)
                return;

            Int16 shipId16, elementIdx16, damageInc16;
            
            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_ElementDamage, sizeof(byte));

            shipId16 = (Int16)shipId;
            elementIdx16 = (Int16)elementIdx;
            damageInc16 = (Int16)(damageInc * 100);

            writeBS.Write(shipId16, 2);
            writeBS.Write(elementIdx16, 2);
            writeBS.Write(damageInc16, 2);

            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

        private void receiveElementDamage(Packet packet)
        {
            Single damageInc;
            Int16 shipId16, elementIdx16, damageInc16;
            Cship ship;

            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(byte));
            readBS.Read(out shipId16, 2);
            readBS.Read(out elementIdx16, 2);
            readBS.Read(out damageInc16, 2);

            damageInc = damageInc16;
            damageInc /= 100;

            if (!isValidShipIdx(shipId16)) return;

            ship = game.shipMgr.ship[shipId16];
            ship.damageElement(elementIdx16, damageInc, false);
        }

        /// <summary>
        /// Tells the peer an element came off a ship; no damage value is sent, and the receiver
        /// applies a fixed 1000 damage to that element.
        /// </summary>
        public void sendElementDisconnect(int shipId, int elementIdx)
        {
            Int16 shipId16, elementIdx16;

            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_ElementDisconnect, sizeof(byte));

            shipId16 = (Int16)shipId;
            elementIdx16 = (Int16)elementIdx;

            writeBS.Write(shipId16, 2);
            writeBS.Write(elementIdx16, 2);

            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

        private void receiveElementDisconnect(Packet packet)
        {
            Int16 shipId16, elementIdx16;
            Cship ship;

            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(byte));
            readBS.Read(out shipId16, 2);
            readBS.Read(out elementIdx16, 2);

            if (!isValidShipIdx(shipId16)) return;

            ship = game.shipMgr.ship[shipId16];
            ship.damageElement(elementIdx16, 1000f, false);
        }

        /// <summary>
        /// Announces a pickup. Layout after the id byte: index (Int16), type (byte), timer in
        /// hundredths, x, y and velocity scaled by 1000, all Int16. A 4.5 timer goes out as 450;
        /// timers above 327.67 do not fit.
        /// </summary>
        public void sendAddPickup(int idx, Enums.EpickupType type, float timer, Vector2 pos, Vector2 vel)
        {
            Int16 xx, yy, vx, vy, idx16;
            Byte tt;
            Int16 timer16;

            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_AddPickup, sizeof(byte));

            idx16 = (Int16)idx;
            tt = (Byte)type;
            timer16 = (Int16)(timer * 100);
            xx = (Int16)(pos.X);
            yy = (Int16)(pos.Y);
            vx = (Int16)(vel.X * 1000);
            vy = (Int16)(vel.Y * 1000);
            

            writeBS.Write(idx16, sizeof(Int16));
            writeBS.Write(tt, sizeof(Byte));
            writeBS.Write(timer16, sizeof(Int16));
            writeBS.Write(xx, sizeof(Int16));
            writeBS.Write(yy, sizeof(Int16));
            writeBS.Write(vx, sizeof(Int16));
            writeBS.Write(vy, sizeof(Int16));

            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

        /// <summary>
        /// Decodes in send order and hands everything to the multiplier manager; the pickup index
        /// is passed on without a range check here.
        /// </summary>
        private void receiveAddPickup(Packet packet)
        {
            Int16 xx, yy, vx, vy, idx16;
            Byte tt;
            Int16 timer16;
            Single timer;
            Enums.EpickupType type;
            Vector2 pos = new Vector2();
            Vector2 vel = new Vector2();

            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(byte));
            readBS.Read(out idx16, sizeof(Int16));
            readBS.Read(out tt, sizeof(Byte));
            readBS.Read(out timer16, sizeof(Int16));
            readBS.Read(out xx, sizeof(Int16));
            readBS.Read(out yy, sizeof(Int16));
            readBS.Read(out vx, sizeof(Int16));
            readBS.Read(out vy, sizeof(Int16));

            pos.X = xx;
            pos.Y = yy;
            vel.X = vx;
            vel.Y = vy;
            vel.X = vel.X / 1000.0f;
            vel.Y = vel.Y / 1000.0f;

            timer = timer16;
            timer /= 100;

            type = (Enums.EpickupType)tt;

            game.multiplierMgr.addPickupOnline(idx16, type, timer, pos, vel);
        }

        /// <summary>
        /// The pickup index is sent as one byte, so only indices 0 to 255 arrive unchanged.
        /// </summary>
        public void sendGrabbedPickup(int idx)
        {
            Byte idx8;

            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_GrabbedPickup, sizeof(byte));

            idx8 = (Byte)idx;

            writeBS.Write(idx8, sizeof(Byte));

            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

        private void receiveGrabbedPickup(Packet packet)
        {
            Byte idx8;

            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(Byte));
            readBS.Read(out idx8, sizeof(Byte));

            // The grab is credited to the remote player: slot 1 on the host, slot 0 on the client.
            if (isHost())
                game.multiplierMgr.grabPickup(1, idx8, false);
            else
                game.multiplierMgr.grabPickup(0, idx8, false);
        }

        /// <summary>
        /// Sends only the powerup type as one byte; the receiver applies it to the remote player's
        /// slot.
        /// </summary>
        public void sendDoPowerup(Enums.EpickupType type)
        {
            Byte type8;

            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_DoPowerup, sizeof(byte));

            type8 = (Byte)type;

            writeBS.Write(type8, sizeof(Byte));

            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

        private void receiveDoPowerup(Packet packet)
        {
            Byte type8;

            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(Byte));
            readBS.Read(out type8, sizeof(Byte));

            if (isHost())
                game.multiplierMgr.doPowerups(1, (Enums.EpickupType)(type8), false);
            else
                game.multiplierMgr.doPowerups(0, (Enums.EpickupType)(type8), false);
        }

        /// <summary>
        /// Queues score for the next reallySendNewScore. In head-to-head the latest value replaces
        /// the queued one; in co-op values are summed, so 100, 50 and 25 in one frame queue 175.
        /// Each value is cast to int first.
        /// </summary>
        public void sendNewScore(long score)
        {
            b_sendNewScore = true;

            if (game.head2head == true)
                newScore = (int)score;
            else
                newScore += (int)score;
        }
        
        /// <summary>
        /// Flushes the queued score as one 8-byte value and clears the queue; updateOnline calls it
        /// every frame, so at most one NewScore packet goes out per frame.
        /// </summary>
        public void reallySendNewScore()
        {
            if (b_sendNewScore == false) return;

            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_NewScore, sizeof(byte));

            writeBS.Write(newScore, sizeof(Int64));
                   
            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);

            b_sendNewScore = false;
            newScore = 0;
        }
        
        /// <summary>
        /// In head-to-head it sets the remote player's total (slot 1 on the host, slot 0 on the
        /// client). In co-op it adds the received sum to the shared total in slot 0: a score of
        /// 1000 plus a received 175 gives 1175.
        /// </summary>
        private void receiveNewScore(Packet packet)
        {
            Int64 score;

            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(byte));
            readBS.Read(out score, sizeof(Int64));

            if (game.head2head)
            {
                if (isHost() == true)
                    game.gameMgr.setCurrScore(1, (int)score);         
                else
                    game.gameMgr.setCurrScore(0, (int)score);         
            }
            else
            {
                game.gameMgr.setCurrScore(0, game.gameMgr.getCurrScore(0) + (int)score);         
            }
        }
        
         /// <summary>
         /// Id-only message; the receiver triggers the super bomb on the remote player's ship.
         /// </summary>
         public void sendSuperBomb()
         {
            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_SuperBomb, sizeof(byte));

            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

        private void receiveSuperBomb(Packet packet)
        {
            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(Byte));

            if (isHost() == true)
                game.shipMgr.ship[1].triggerSuperBomb(false);
            else
                game.shipMgr.ship[0].triggerSuperBomb(false);
        }

        /// <summary>
        /// Sends the death bomb's position as truncated Int16 coordinates; the receiver sets it off
        /// from the remote player's ship at that point.
        /// </summary>
        public void sendDeathSuperBomb(Vector2 pos)
        {
            Int16 xx, yy;
            xx = (Int16)(pos.X);
            yy = (Int16)(pos.Y);

            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_DeathSuperBomb, sizeof(byte));

            writeBS.Write(xx, sizeof(Int16));
            writeBS.Write(yy, sizeof(Int16));


            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

        private void receiveDeathSuperBomb(Packet packet)
        {
            Int16 xx, yy;
            Vector2 pos = new Vector2();
            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(Byte));
            readBS.Read(out xx, sizeof(Int16));
            readBS.Read(out yy, sizeof(Int16));

            pos.X = xx;
            pos.Y = yy;

            if (isHost() == true)
                game.shipMgr.ship[1].doDeathSuperBomb(pos);
            else
                game.shipMgr.ship[0].doDeathSuperBomb(pos);
        }

        /// <summary>
        /// Layout after the id byte: missile index, type byte, x, y, the angle scaled by 3000, and
        /// the firing ship's id. An angle of 3.1416 goes out as 9424, and angles must stay within
        /// ±10.92.
        /// </summary>
        public void sendCreateMissile(int idx, Enums.EMissleType type, Vector2 pos, float ang, int firedFromId)
        {
            byte tt;
            Int16 xx, yy, rr, idx16, fi16;

            idx16 = (Int16)idx;
            tt = (byte)type;
            xx = (Int16)(pos.X);
            yy = (Int16)(pos.Y);
            rr = (Int16)(ang * 3000);
            fi16 = (Int16)firedFromId;

            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_CreateMissile, sizeof(byte));

            writeBS.Write(idx16, sizeof(Int16));
            writeBS.Write(tt, sizeof(byte));
            writeBS.Write(xx, sizeof(Int16));
            writeBS.Write(yy, sizeof(Int16));
            writeBS.Write(rr, sizeof(Int16));
            writeBS.Write(fi16, sizeof(Int16));

            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

        private void receiveCreateMissile(Packet packet)
        {
            byte tt;
            Int16 xx, yy, rr, idx16, fi16;
            Vector2 pos = new Vector2();
            float ang;

            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(byte));
            readBS.Read(out idx16, sizeof(Int16));
            readBS.Read(out tt, sizeof(byte));
            readBS.Read(out xx, sizeof(Int16));
            readBS.Read(out yy, sizeof(Int16));
            readBS.Read(out rr, sizeof(Int16));
            readBS.Read(out fi16, sizeof(Int16));

            pos.X = xx;
            pos.Y = yy;
            ang = rr;
            ang /= 3000;

            // Neither index is range-checked here; the missile manager gets them as received.
            game.missileMgr.fireMissileOnline(idx16, (Enums.EMissleType)(tt), pos, ang, fi16);
        }

        /// <summary>
        /// Layout after the id byte: the tiny flag as a byte, then the starting ship index and
        /// spawn x and y as Int16.
        /// </summary>
        public void sendFireSnakeBoss(bool tiny, int startIdx, int x, int y)
        {
            byte t;
            Int16 sidx, ix, iy;

            t = (byte)(tiny ? 1 : 0);
            sidx = (Int16)startIdx;
            ix = (Int16)(x);
            iy = (Int16)(y);

            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_FireSnakeBoss, sizeof(byte));

            writeBS.Write(t, sizeof(byte));
            writeBS.Write(sidx, sizeof(Int16));

            writeBS.Write(ix, sizeof(Int16));
            writeBS.Write(iy, sizeof(Int16));

            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

        private void receiveFireSnakeBoss(Packet packet)
        {
            byte t;
            Int16 sidx, ix, iy;

            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(byte));
      
            readBS.Read(out t, sizeof(byte));
           
            readBS.Read(out sidx, sizeof(Int16));
            readBS.Read(out ix, sizeof(Int16));
            readBS.Read(out iy, sizeof(Int16));
           
            if (t != 0)
                game.gameMgr.fireSnakeBoss(true, sidx, ix, iy);
            else
                game.gameMgr.fireSnakeBoss(false, sidx, ix, iy);
        }

        /// <summary>
        /// The segment index byte is written before the ship id, and receiveSnakeKillSegment reads
        /// them in that same order; the segment index must be 0 to 255.
        /// </summary>
        public  void sendSnakeKillSegment(int shipId, int segmentIdx)
        {
            Int16 shipId16;
            Byte segmentIdxByte;

            shipId16 = (Int16)shipId;
            segmentIdxByte = (Byte)segmentIdx;

            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_SnakeKillSegment, sizeof(byte));

            writeBS.Write(segmentIdxByte, sizeof(Byte));
            writeBS.Write(shipId16, sizeof(Int16));
           

            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

        private void receiveSnakeKillSegment(Packet packet)
        {
            Int16 shipId16;
            Byte segmentIdxByte;

            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(byte));
            
            readBS.Read(out segmentIdxByte, sizeof(Byte));
            readBS.Read(out shipId16, sizeof(Int16));

            if (!isValidShipIdx(shipId16)) return;

            Cship ship = game.shipMgr.ship[shipId16];
            // Only a ship that carries a snake boss acts on this; otherwise the message is
            // ignored.
            if (ship.snakeBoss != null)
            {
                ship.snakeBoss.killSegment(segmentIdxByte);
            }
        }

         /// <summary>
         /// Rotation and rotation rate are scaled by 1000, not by the 3000 used for ship creation
         /// and missiles, so each must stay within ±32.767; 1.2345 goes out as 1234.
         /// </summary>
         public void sendSnakeRot(int shipId, float rotRate, float rot)
         {
            Int16 shipId16, rot16, rotRate16;
            shipId16 = (Int16)shipId;
            rot16 = (Int16)(rot * 1000);
            rotRate16 = (Int16)(rotRate * 1000);

            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_SnakeRot, sizeof(byte));

            writeBS.Write(shipId16, sizeof(Int16));
            writeBS.Write(rot16, sizeof(Int16));
            writeBS.Write(rotRate16, sizeof(Int16));
           
            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }

         private void receiveSnakeRot(Packet packet)
         {
            Int16 shipId16, rot16, rotRate16;
            float rot, rotRate;
            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(byte));
            
            readBS.Read(out shipId16, sizeof(Int16));
            readBS.Read(out rot16, sizeof(Int16));
            readBS.Read(out rotRate16, sizeof(Int16));
            
            rot = rot16;
            rotRate = rotRate16;

            rot /= 1000.0f;
            rotRate /= 1000.0f;

            if (!isValidShipIdx(shipId16)) return;

            game.shipMgr.ship[shipId16].setRotRate(rotRate);
            game.shipMgr.ship[shipId16].setRot(rot);

            // After applying the received rotation it clears behFacePlayer; a later
            // SnakeAimAtPlayer message can set it again.
            game.shipMgr.ship[shipId16].behFacePlayer = false;
         }

         /// <summary>
         /// Sends whether a snake ship should face the player, as a 0 or 1 byte after the ship
         /// index.
         /// </summary>
         public void sendSnakeAimAtPlayer(int shipId, bool behFacePlayer)
         {
             Int16 shipId16;
             Byte behFacePlayerByte;

             shipId16 = (Int16)shipId;
             behFacePlayerByte = (Byte)(behFacePlayer ? 1 : 0);

             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_SnakeAimAtPlayer, sizeof(byte));


             writeBS.Write(shipId16, sizeof(Int16));
             writeBS.Write(behFacePlayerByte, sizeof(Byte));

             peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }


         private void receiveSnakeAimAtPlayer(Packet packet)
         {
             Int16 shipId16;
             Byte behFacePlayerByte;

             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));
            
             readBS.Read(out shipId16, sizeof(Int16));
             readBS.Read(out behFacePlayerByte, sizeof(Byte));

             if (!isValidShipIdx(shipId16)) return;

             if (behFacePlayerByte != 0)
                 game.shipMgr.ship[shipId16].behFacePlayer = true;
             else
                 game.shipMgr.ship[shipId16].behFacePlayer = false; 
         }
     
         public void sendSnakeBossDead(int sidx)
         {
             Int16 sidx16;

             sidx16 = (Int16)(sidx);

             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_SnakeBossDead, sizeof(byte));

             writeBS.Write(sidx16, sizeof(Int16));

             game.debugMsg("* Snake boss Dead\n");
             peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }
              
         /// <summary>
         /// Marks the snake boss dead and turns its body segments into the dead body type. The loop
         /// runs from 1 to numSegments - 2, so the first and last segments keep their type: with 10
         /// segments it touches 1 to 8. Entries of -1 have no ship and are skipped.
         /// </summary>
         private void receiveSnakeBossDead(Packet packet)
         {
             Int16 sidx;

             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));
            
             readBS.Read(out sidx, sizeof(Int16));


             game.debugMsg("* Snake boss Dead\n");

             if (!isValidShipIdx(sidx)) return;

             Cship ship = game.shipMgr.ship[sidx];
             if (ship.snakeBoss != null)
             {
                 ship.snakeBoss.isDead = true;

                 for (int i = 1; i < ship.snakeBoss.numSegments - 1; i++)
                 {
                     if (ship.snakeBoss.shipIds[i] != -1)
                     {
                         Cship sship = game.shipMgr.ship[ship.snakeBoss.shipIds[i]];
                         sship.shipType = Enums.EshipType.EshipType_SnakeBodyDead;

                         game.debugMsg("Changed Snake part to dead\n");
                     }
                 }
             }
         }

         /// <summary>
         /// Layout after the id byte: starting index, then the position truncated to Int16.
         /// </summary>
         public void sendFireFlockBoss(int startIdx, Vector2 pos)
         {
             Int16 sidx, ix, iy;

             sidx = (Int16)startIdx;
             ix = (Int16)(pos.X);
             iy = (Int16)(pos.Y);

             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_FireFlockBoss, sizeof(byte));
       
             writeBS.Write(sidx, sizeof(Int16));

             writeBS.Write(ix, sizeof(Int16));
             writeBS.Write(iy, sizeof(Int16));

             peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }

         private void receiveFireFlockBoss(Packet packet)
         {
             Int16 sidx, ix, iy;

             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             readBS.Read(out sidx, sizeof(Int16));
             readBS.Read(out ix, sizeof(Int16));
             readBS.Read(out iy, sizeof(Int16));

             game.debugMsg("Message: *** Flock boss\n");
             game.gameMgr.fireFlockBoss(sidx, ix, iy);
         }

         public void sendFlockBossDead(int sidx)
         {
             Int16 sidx16;

             sidx16 = (Int16)(sidx);

             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_FlockBossDead, sizeof(byte));

             writeBS.Write(sidx16, sizeof(Int16));

             game.debugMsg("* Flock boss Dead\n");
             peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }
              
         /// <summary>
         /// Marks the flock boss dead, starts its death sequence at arm 0 and that arm's last
         /// segment, and switches every arm and segment ship to the dead body type. Unlike the
         /// snake, shipIds here holds ship objects in a two-dimensional array.
         /// </summary>
         private void receiveFlockBossDead(Packet packet)
         {
             Int16 sidx;

             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));
            
             readBS.Read(out sidx, sizeof(Int16));

             game.debugMsg("* Flock boss Dead\n");

             if (!isValidShipIdx(sidx)) return;

             Cship ship = game.shipMgr.ship[sidx];
             if (ship.flockBoss != null)
             {
                 ship.flockBoss.isDead = true;
                 ship.flockBoss.deathArm = 0;
                 // With 6 segments per arm, the death sequence starts at segment 5.
                 ship.flockBoss.deathSegment = ship.flockBoss.numSegmentsPerArm - 1;

                int arm;
                for (arm = 0; arm < ship.flockBoss.numArms; arm++)
                {
                     int segment;
                     for (segment = 0; segment < ship.flockBoss.numSegmentsPerArm; segment++)
                     {
                        ship.flockBoss.shipIds[arm,segment].shipType = Enums.EshipType.EshipType_SnakeBodyDead;
                    }
                }
             }
         }


         /// <summary>
         /// Sends the first ship index and how many pulsars to spawn, both Int16.
         /// </summary>
         public void sendFirePulsars(int startIdx, int numShips)
         {
             Int16 sidx, numShips16;

             sidx = (Int16)startIdx;
             numShips16 = (Int16)numShips;

             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_FirePulsars, sizeof(byte));
       
             writeBS.Write(sidx, sizeof(Int16));

             writeBS.Write(numShips16, sizeof(Int16));
             
             peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }

        private void receiveFirePulsars(Packet packet)
         {
             Int16 sidx, numShips16;

             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             readBS.Read(out sidx, sizeof(Int16));
             readBS.Read(out numShips16, sizeof(Int16));

             game.gameMgr.firePulsars(sidx, numShips16);
         }

         /// <summary>
         /// Layout after the id byte: a one-byte length then the filename, a one-byte length then
         /// the station name, then a 4-byte client index. Each length is cast to a byte, so each
         /// string must be at most 255 characters; "abc" goes out as 3 followed by its characters.
         /// </summary>
         public void sendRadioStation(string filename, string stationName, int clientIdx)
         {
             Byte stringLen0, stringLen1;

             stringLen0 = (Byte)filename.Length;
             stringLen1 = (byte)stationName.Length;

             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_RadioStation, sizeof(byte));
             
             writeBS.Write(stringLen0, 1);
             writeBS.Write(filename, stringLen0);

             writeBS.Write(stringLen1, 1);
             writeBS.Write(stationName, stringLen1);

             writeBS.Write(clientIdx, 4);
            
             peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }

         /// <summary>
         /// Reads each length before its string, in send order, and passes the results to the lobby
         /// room UI, which decides whether to add the station.
         /// </summary>
         private void receiveRadioStation(Packet packet)
         {
             Byte stringLen0, stringLen1;
             string filename, stationName;
             int clientIdx;

             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             readBS.Read(out stringLen0, 1);
             readBS.Read(out filename, stringLen0);

             readBS.Read(out stringLen1, 1);
             readBS.Read(out stationName, stringLen1);

             readBS.Read(out clientIdx, 4);
             
             game.lobbyRoomUI.checkAddNewRadioStation(filename, stationName, clientIdx);
         }

         /// <summary>
         /// Same string framing as sendRadioStation for the title and duration, followed by the
         /// 4-byte client index and file size.
         /// </summary>
         public void sendRoomSongInfo(string title, string duration, int clientIdx, int fileSize)
         {
             Byte stringLen0, stringLen1;

             stringLen0 = (Byte)title.Length;
             stringLen1 = (byte)duration.Length;

             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_RoomSongInfo, sizeof(byte));
             
             writeBS.Write(stringLen0, 1);
             writeBS.Write(title, stringLen0);

             writeBS.Write(stringLen1, 1);
             writeBS.Write(duration, stringLen1);

             writeBS.Write(clientIdx, 4);
             writeBS.Write(fileSize, 4);
            
             peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }

         private void receiveRoomSongInfo(Packet packet)
         {
             Byte stringLen0, stringLen1;
             string title, duration;
             int clientIdx, fileSize;

             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             readBS.Read(out stringLen0, 1);
             readBS.Read(out title, stringLen0);

             readBS.Read(out stringLen1, 1);
             readBS.Read(out duration, stringLen1);

             readBS.Read(out clientIdx, 4);
             readBS.Read(out fileSize, 4);
             
             game.lobbyRoomUI.checkAddNewSongFromClient(title, duration, clientIdx, fileSize);
         }

         
         /// <summary>
         /// Sends a 4-byte client index at medium priority; the receiver passes it to
         /// radioMatchFromHost.
         /// </summary>
         public void sendRadioMatch(int clientIdx)
         {
             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_RadioMatch, sizeof(byte));
             
             writeBS.Write(clientIdx, 4);
            
             peer.Send(writeBS, RakNetEnums.MEDIUM_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }

         private void receiveRadioMatch(Packet packet)
         {
             int clientIdx;

             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             readBS.Read(out clientIdx, 4);

             game.lobbyRoomUI.radioMatchFromHost(clientIdx);
         }


         /// <summary>
         /// Sends a 4-byte client index at medium priority; the receiver passes it to
         /// songMatchFromHost.
         /// </summary>
         public void sendRoomSongMatch(int clientIdx)
         {
             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_RoomSongMatch, sizeof(byte));
             
             writeBS.Write(clientIdx, 4);
            
             peer.Send(writeBS, RakNetEnums.MEDIUM_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }

         private void receiveRoomSongMatch(Packet packet)
         {
             int clientIdx;

             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             readBS.Read(out clientIdx, 4);

             game.lobbyRoomUI.songMatchFromHost(clientIdx);
         }

         /// <summary>
         /// Sends the chosen menu index; the receiver starts its side of the game with that entry.
         /// </summary>
         public void sendRoomStartGameWithThisSong(int menuIdx)
         {
             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_RoomStartGameWithThisSong, sizeof(byte));
             
             writeBS.Write(menuIdx, 4);
            
             peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }

         private void receiveRoomStartGameWithThisSong(Packet packet)
         {
             int menuIdx;

             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             readBS.Read(out menuIdx, 4);

             game.lobbyRoomUI.startGameClient(menuIdx);
         }

         /// <summary>
         /// Id-only message; receipt sets the game-over state on the peer.
         /// </summary>
         public void sendGameOver()
         {
             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_GameOver, sizeof(byte));
            
             peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }

         private void receiveGameOver(Packet packet)
         {
             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             game.gameMgr.setGameOver(true);
         }


         /// <summary>
         /// Mirrors the lobby menu selection index to the peer at low priority.
         /// </summary>
         public void sendRoomMenuSelect(int menuIdx)
         {
             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_RoomMenuSelect, sizeof(byte));
             
             writeBS.Write(menuIdx, 4);
            
             peer.Send(writeBS, RakNetEnums.LOW_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }

         private void receiveRoomMenuSelect(Packet packet)
         {
             int menuIdx;

             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             readBS.Read(out menuIdx, 4);

             game.lobbyRoomUI.setMenuSelect(menuIdx);
         }

        /// <summary>
        /// Layout after the id byte: rank (4 bytes), number of song saves (4 bytes), and the
        /// gold-ship flag for slot 0 as a byte. One local variable carries both ints in turn. Perk
        /// details follow as a separate packet.
        /// </summary>
        public void sendRoomPlayerDetails() //rank, num tracks, gold ship
        {
            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_RoomPlayerDetails, sizeof(byte));

            int numTracks = game.rankMgr.getCurrentRank();
            writeBS.Write(numTracks, 4);

            numTracks = game.playerMgr.getNumSongSaves();
            writeBS.Write(numTracks, 4);

            //player ship
            writeBS.Write((byte)(game.goldShip[0] ? 1 : 0), 1);

            peer.Send(writeBS, RakNetEnums.MEDIUM_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);

            //perks
            sendPerkDetails();
        }

         /// <summary>
         /// Stores the peer's rank, track count and gold-ship flag, the last in slot 1. Only the
         /// host replies, with its own details, game settings and perks, so the exchange ends after
         /// one round: the host's reply reaches the client, and the client does not answer it.
         /// </summary>
         private void receiveRoomPlayerDetails(Packet packet)
         {
             bool goldShip;

             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));
             
             readBS.Read(out otherPlayerRank, 4);
             readBS.Read(out otherPlayerNumTracks, 4);

             readBS.Read(out goldShip, 1);

             game.goldShip[1] = (bool)goldShip;


              //if we are a host - send our game info
             if (isHost() == true)
             {
                 sendRoomPlayerDetails();
                 sendGameDetails();
                 sendPerkDetails();
             }
         }


         /// <summary>
         /// Sends the match settings. Layout after the id byte: head2head, bossRush and
         /// survivalMode as 0/1 bytes, gameIntensity as a 4-byte float, difficulty and perk mode as
         /// one byte each, then the voip flag byte.
         /// </summary>
         public void sendGameDetails()
         {
             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_GameDetails, sizeof(byte));

             //bool
             writeBS.Write((byte)(game.head2head ? 1 : 0), 1);
             writeBS.Write((byte)(game.bossRush ? 1 : 0), 1);
             writeBS.Write((byte)(game.survivalMode ? 1 : 0), 1);
            
             //single
             writeBS.Write((Single)(game.gameIntensity), 4);

             //enum
             writeBS.Write((byte)(game.gameMgr.gameDifficulty), 1);
             writeBS.Write((byte)(game.onlinePerkMode), 1);

             //bool
             writeBS.Write((byte)(game.voipActive ? 1 : 0), 1);

             peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }

        /// <summary>
        /// Overwrites the local match settings with the peer's values, read straight into the game
        /// fields in send order, then refreshes the lobby room UI. The local voip value is saved
        /// first, so voice chat is switched only when it changes.
        /// </summary>
        private void receiveGameDetails(Packet packet)
        {
            bool voip = game.voipActive;
             
            BitStream readBS = new BitStream(packet.data, packet.length, false);
            readBS.IgnoreBytes(sizeof(byte));

            readBS.Read(out game.head2head, 1);
            readBS.Read(out game.bossRush, 1);
            readBS.Read(out game.survivalMode, 1);
            
            readBS.Read(out game.gameIntensity, 4);

            byte a, b;
            readBS.Read(out a, 1);
            readBS.Read(out b, 1);
            game.gameMgr.gameDifficulty = (Enums.Edifficulty)a;
            game.onlinePerkMode = (Enums.EperkMode)b;

            bool v;
            readBS.Read(out v, 1);
   
            // Voip is turned on only if it was off and the peer has it on; the next check turns it
            // off in the opposite case.
            if (voip == false)
                if (v == true) game.lobbyMgr.voipOn();

            if (voip == true)
                if (v == false) game.lobbyMgr.voipOff();

            game.lobbyRoomUI.setGameDetails();
        }

        /// <summary>
        /// Sends 23 perk entries for slot 0, each as unlocked, enabled and level bytes, followed by
        /// the drift flag, for 70 bytes after the id. The receiver walks the same 23 entries in the
        /// same order, so the two loops must change together.
        /// </summary>
        public void sendPerkDetails() //perks, buys, enable status
        { 
            //pack perks
            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_PerkDetails, sizeof(byte));

            int i, numEnabled = 0;
            Enums.Eperk perkType;
            byte perkUnlocked, perkEnabled, perkLevelBought;
            for (i = 0; i < 23; i++)
            {
                perkType = (Enums.Eperk)(i);

                    perkUnlocked = (byte)(game.perkMgr.isUnlocked(0, perkType, false) ? 1 : 0);
                    perkEnabled = (byte)(game.perkMgr.isEnabled(0, perkType, true, false) ? 1 : 0);
                    // The level is cast to a byte, so levels above 255 wrap.
                    perkLevelBought = (byte)(game.perkMgr.getLevelBought(0, perkType, false));

                    writeBS.Write(perkUnlocked, 1);
                    writeBS.Write(perkEnabled, 1);
                    writeBS.Write(perkLevelBought, 1);

                if (perkEnabled != 0) numEnabled++;
            }

            byte d = (byte)(game.shipDrift[0] ? 1 : 0);
            writeBS.Write(d, 1);



            peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
        }

         /// <summary>
         /// Applies the 23 entries to slot 1, the remote player, setting unlock state, enable state
         /// and bought level for each. Bytes 1, 1, 2 for an entry mean unlocked, enabled, level 2.
         /// </summary>
         private void receivePerkDetails(Packet packet)
         {
             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));
         
             int i, numEnabled = 0;
             Enums.Eperk perkType;
             byte perkUnlocked, perkEnabled, perkLevelBought;
             for (i = 0; i < 23; i++)
             {
                perkType = (Enums.Eperk)(i);

                readBS.Read(out perkUnlocked, 1);
                readBS.Read(out perkEnabled, 1);
                readBS.Read(out perkLevelBought, 1);

                if (perkUnlocked != 0) game.perkMgr.unlock(1, perkType, true); else game.perkMgr.unlock(1, perkType, false);
                if (perkEnabled != 0) game.perkMgr.enablePerk(1, perkType, true); else game.perkMgr.enablePerk(1, perkType, false);
                game.perkMgr.setLevelBought(1, perkType, perkLevelBought);

                 if (perkEnabled != 0) numEnabled++;

             }

             // The trailing byte sets whether the remote player's ship drifts.
             byte d;
             readBS.Read(out d, 1);

             if (d == 0)
             {
                 game.shipDrift[1] = false;
            }
             else
             {
                 game.shipDrift[1] = true;
             }
         }

         /// <summary>
         /// Sends the multiplier as an Int16 at low priority.
         /// </summary>
         public void sendMultiplierValue(Int16 amount)
         {
            BitStream writeBS = new BitStream();
            writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_MultiplierValue, sizeof(byte));
           
            writeBS.Write(amount, 2);

            peer.Send(writeBS, RakNetEnums.LOW_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }

         private void receiveMultiplierValue(Packet packet)
         {
             Int16 amount;
             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             readBS.Read(out amount, 2);

             // Only a host in head-to-head stores it in slot 1; every other case, any client and
             // all of co-op, writes slot 0.
             if (isHost() && game.head2head)
                 game.multiplierMgr.onlineSetMultiplier(1, amount);
             else
                 game.multiplierMgr.onlineSetMultiplier(0, amount);
         }

         /// <summary>
         /// Sends the disable time scaled by 1000, so 2.5 becomes 2500; times above 32.767 do not
         /// fit.
         /// </summary>
         public void sendDisabledWeapons(float timer)
         {
             Int16 a16 = (Int16)(timer * 1000);
             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_DisabledWeapons, sizeof(byte));

             writeBS.Write(a16, 2);

             peer.Send(writeBS, RakNetEnums.LOW_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);

             game.debugMsg("* disbale timer = " + timer);
         }

         private void receiveDisabledWeapons(Packet packet)
         {
             Int16 timer16;
             float timer;

             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             readBS.Read(out timer16, 2);

             timer = timer16;
             timer /= 1000;

             // Applied to the remote player's ship, followed by the weapon-disabled sound.
             if (isHost())
                 game.shipMgr.ship[1].disableWeaponsTimer = timer;
             else
                 game.shipMgr.ship[0].disableWeaponsTimer = timer;

             game.audioMgr.playWeaponDisabled(null);
         }

         /// <summary>
         /// Id-only message; the receiver marks its copy of the remote ship as dying with the death
         /// timer at 0.
         /// </summary>
         public void sendPlayerDeathTimer()
         {
             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_PlayerDeathTimer, sizeof(byte));

             peer.Send(writeBS, RakNetEnums.HIGH_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);

             game.debugMsg("= Player Death Timer");
         }

         private void receivePlayerDeathTimer(Packet packet)
         {
             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             game.debugMsg("= Player Death Timer");

             if (isHost())
             {
                 game.shipMgr.ship[1].isDying = true;
                 game.shipMgr.ship[1].deathTimer = 0;
             }
             else
             {
                 game.shipMgr.ship[0].isDying = true;
                 game.shipMgr.ship[0].deathTimer = 0; 
             }
         }

         public void sendBossWarning()
         {
             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_BossWarning, sizeof(byte));

             peer.Send(writeBS, RakNetEnums.LOW_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }

         /// <summary>
         /// Shows a warning stamp centred horizontally and 50 above the bottom safe margin; on a
         /// 1280-wide screen it sits at x 640. It is drawn twice, with colours 0 and 1, the second
         /// lasting 0.1 less; the duration is 2 in normal games and 0.2 in boss rush.
         /// </summary>
         private void receiveBossWarning(Packet packet)
         {
             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

            game.vecTmp.X = game.width / 2f;
             game.vecTmp.Y = game.height - (game.safeY + 50);

             float timer = 2;
             if (game.bossRush)
                 timer = 0.2f;

             game.spotEffectMgr.doStampOutEffect(game.strings.WARNING, null, game.vecTmp, game.colourMgr.getColour(0), 0, 1, timer, false);
             game.spotEffectMgr.doStampOutEffect(game.strings.WARNING, null, game.vecTmp, game.colourMgr.getColour(1), 0, 1, timer-0.1f, true);
         }



         /// <summary>
         /// Keepalive that updateOnline sends once each time its summed frame time passes 1; the
         /// receiver only zeroes its watchdog.
         /// </summary>
         public void sendPing()
         {
             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_Ping, sizeof(byte));

             peer.Send(writeBS, RakNetEnums.LOW_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }

         private void receivePing(Packet packet)
         {
             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             peerPingTimer = 0;
         }

         /// <summary>
         /// Sent by the host to time a round trip and echoed back by the client. Each send raises
         /// ping2Sent on the sending side, so that side's counter starts running.
         /// </summary>
         public void sendPing2()
         {
             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_Ping2, sizeof(byte));

             peer.Send(writeBS, RakNetEnums.IMMEDIATE_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);

             ping2Sent = true;
         }

         private void receivePing2(Packet packet)
         {
             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             // The host takes the echo as the end of a round trip: the elapsed count becomes the
             // total and counting stops. A client just sends it back.
             if (game.onlineMgr.isHost() == true)
             {
                 ping2Sent = false;
                 peerPingTimer2total = peerPingTimer2;
                 peerPingTimer2 = 0;
             }
             else
                 sendPing2();
         }

         /// <summary>
         /// Mirror of sendPing2 for the client's own timing; the host echoes it.
         /// </summary>
         public void sendPing3()
         {
             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_Ping3, sizeof(byte));

             peer.Send(writeBS, RakNetEnums.IMMEDIATE_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);

             ping3Sent = true;
         }

         private void receivePing3(Packet packet)
         {
             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             // Roles are reversed from receivePing2: the client records the round trip and the
             // host echoes.
             if (game.onlineMgr.isHost() != true)
             {
                 ping3Sent = false;
                 peerPingTimer3total = peerPingTimer3;
                 peerPingTimer3 = 0;
             }
             else
                 sendPing3();
         }

         /// <summary>
         /// Id-only message; the receiver sets b_clientInLobby.
         /// </summary>
         public void sendBackInLobby()
         {
             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_BackInLobby, sizeof(byte));

             peer.Send(writeBS, RakNetEnums.LOW_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }

         private void receiveBackInLobby(Packet packet)
         {
             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             b_clientInLobby = true;
         }

         /// <summary>
         /// A one-byte length then the text, so messages must be at most 255 characters.
         /// </summary>
         public void sendChatMsg(string msg)
         {
             Byte stringLen;
             BitStream writeBS = new BitStream();

             stringLen = (byte)msg.Length;

             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_ChatMsg, sizeof(byte));

             writeBS.Write(stringLen, 1);
             writeBS.Write(msg, stringLen);

             peer.Send(writeBS, RakNetEnums.LOW_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);
         }

         private void receiveChatMsg(Packet packet)
         {
             Byte stringLen;
             string msg;
             
             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));
             
             readBS.Read(out stringLen, 1);
             readBS.Read(out msg, stringLen);
         }

         /// <summary>
         /// Sends the wave number and its timer as 4-byte values, then mixes the turrets locally;
         /// the receiver runs the same mixing, so both sides do it once per wave message.
         /// </summary>
         public void sendBossRushWave(int wave, float timer)
         {
             BitStream writeBS = new BitStream();
             writeBS.Write((byte)Enums.EonlineMessage.EonlineMessage_BossRushWave, sizeof(byte));

             writeBS.Write(wave, 4);
             writeBS.Write(timer, 4);

             peer.Send(writeBS, RakNetEnums.LOW_PRIORITY, RakNetEnums.RELIABLE_ORDERED, 0, null, true);

             game.turretLib.onlineMixTurrets();
         }

         private void receiveBossRushWave(Packet packet)
         {
             BitStream readBS = new BitStream(packet.data, packet.length, false);
             readBS.IgnoreBytes(sizeof(byte));

             int wave;
             readBS.Read(out wave, 4);
             if (wave == 30) game.achievementMgr.setWave50();

             float timer;
             readBS.Read(out timer, 4);

             // The timer is set before the wave, and the turrets are then mixed as the sender did.
             game.gameMgr.setBossRushTimer(timer);
             game.gameMgr.setBossRushWave(wave);
             
             game.turretLib.onlineMixTurrets();
         }
    }
}
