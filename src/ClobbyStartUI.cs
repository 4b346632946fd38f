/*
 * Drives the online lobby start screen, a three-item menu for searching games or creating a public
 * or private room. openLobbyStartScreen must run before process and draw, since it builds the
 * menu, resets the flags and, when the lobby manager is not logged in, starts a short timed login.
 * process then runs one phase per frame: waiting out a voip transition, logging in, taking the
 * menu choice, or waiting for a requested room to be created. Every way out goes through
 * game.setGameMode, and draw shows the menu only once login is over.
 */
using Microsoft.Xna.Framework;

namespace Beat_Hazard_XNA
{
    public class ClobbyStartUI
    {
        private Game1 game;
        private CUIMenu menu;

        /// <summary>
        /// True from a successful createRoom call until the mode changes; while set, process polls
        /// for the room result instead of reading menu input.
        /// </summary>
        private bool creatingRoom;
        private bool isPrivate;
        /// <summary>
        /// While true, process runs only the login timer and polling, and draw hides the menu.
        /// </summary>
        private bool loggingIn;

        /// <summary>
        /// Seconds left before lobbyMgr.login() is called; it is set to 0.3 so the "Connecting"
        /// stamp shows before the call is made.
        /// </summary>
        private float loginMsgTimer;

        /// <summary>
        /// Handle of the spot effect showing "Connecting" or "Creating game", cleared once that
        /// wait ends; -1 means no such effect was started.
        /// </summary>
        private int spotIdx;

        public ClobbyStartUI()
        {
        }

        public void init(Game1 gamePtr)
        {
            this.game = gamePtr;

            this.menu = new CUIMenu();
            this.menu.init(game);
            // Centres a 1000-wide menu, with 50 pixels of margin above and below inside the safe
            // area.
            this.menu.setPosSize(game.width / 2 - 500, game.safeY + 50, 1000, (game.height - (game.safeY + 100)));
        }

        public void openLobbyStartScreen()
        {
            this.game.lobbyMgr.voipOn();

            float yPos = game.safeY + 20.0f;

            float xPos = (float)(game.width / 2.0f);
            Vector2 vec = new Vector2(xPos, yPos);
            game.spotEffectMgr.doStampInEffect(game.strings.lobbyStart, null, vec, Game1.Color_Title, 0.0f, 1.0f, 0.2f, true, true);

            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.OK);
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, game.strings.Back);

            this.menu.clearMenuItems();
            // The item values 0, 1 and 2 are the keys process checks with
            // getSelectedItem().getVal().
            this.menu.addItem(0, game.strings.SearchForGames, "", null, true, Color.White, null);
            this.menu.addItem(1, game.strings.CreatePublicGame, "", null, true, Color.White, null);
            this.menu.addItem(2, game.strings.CreatePrivateGame, "", null, true, Color.White, null);
            this.creatingRoom = false;
            this.isPrivate = false;
            this.spotIdx = -1;

            // When a session already exists, the menu is usable at once; otherwise the login phase
            // in process takes over.
            if (game.lobbyMgr.loggedIn() == true)
            {
                this.loggingIn = false;
            }
            else
            {
                loggingIn = true;
                vec = new Vector2(game.width2, game.height2);
                this.spotIdx = game.spotEffectMgr.doStampInEffect(game.strings.Connecting, null, vec, Color.White, 0.0f, 1.0f, 0.0f, true, true);
                this.loginMsgTimer = 0.3f;
            }

            game.spotEffectMgr.doStampInEffect("NOTE: Due to copyright law, you can only play tracks online that both players own.", null, new Vector2((float)(game.width / 2), 570.0f), Game1.Color_Body, 0.0f, 0.7f, 0.2f, true, false);
            // Any earlier online session is cleared and shut down before a new lobby action
            // starts.
            game.onlineMgr.clearConnectionDropped();
            game.onlineMgr.closeDown();
        }

        public void process()
        {
            // Online play is not available in the demo build, so it goes straight back to the main
            // menu.
            if (game.demoVersion)
            {
                game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
            }
            // voip transition? dont do anything and return
            else if( game.lobbyMgr.voipTransition() )
            {
            }
            else if (this.loggingIn == false)
            {
                // A session lost after login sends the player to the error screen, which returns
                // to the main menu.
                if (game.lobbyMgr.loggedIn() == false)
                {
                    game.errorUI.setErrorMsg(game.strings.signOutMsg1, game.strings.signOutMsg2, Enums.EgameMode.EgameMode_MainMenu);
                    game.setGameMode(Enums.EgameMode.EgameMode_Error);
                }
                else if (game.lobbyMgr.isAcceptingInvite())
                {
                    game.setGameMode(Enums.EgameMode.EgameMode_LobbyList);
                }
                else
                {
                    this.menu.process();

                    // After a room has been requested, menu input is ignored, and each frame
                    // checks for success or failure.
                    if (this.creatingRoom == true)
                    {
                        if (game.lobbyMgr.roomCreated())
                        {
                            game.lobbyRoomUI.openFromRanking = false;
                            game.debugMsg("SetGameMode(LobbyRoom) LobbyStartUI::process");
                            game.setGameMode(Enums.EgameMode.EgameMode_LobbyRoom);
                        }

                        if (game.lobbyMgr.roomCreatedFailed())
                        {
                            game.spotEffectMgr.clearSpotEffect(this.spotIdx);

                            // On failure the error screen returns to this lobby start screen, not
                            // the main menu.
                            game.errorUI.setErrorMsg(game.strings.CreateGameFailed, "", Enums.EgameMode.EgameMode_LobbyStart);
                            game.setGameMode(Enums.EgameMode.EgameMode_Error);
                        }
                    }
                    else
                    {
                        if (game.inputMgr.input[0].isSelectPressed())
                        {
                            // search for games
                            if (this.menu.getSelectedItem().getVal() == 0)
                            {
                                game.setGameMode(Enums.EgameMode.EgameMode_LobbyList);
                                // Returning here means a back press in the same frame cannot also
                                // switch to the main menu.
                                return;
                            }
                            // create public
                            else if (this.menu.getSelectedItem().getVal() == 1)
                            {
                                // true asks for a public room and false a private one; if the call
                                // returns false, nothing changes and the menu stays open.
                                if (game.lobbyMgr.createRoom(true) == true)
                                {
                                    // The menu is emptied so only the "creating" stamp shows while
                                    // the room request is in progress.
                                    this.menu.clearMenuItems();
                                    Vector2 vec = new Vector2(game.width2, game.height2);
                                    this.spotIdx = game.spotEffectMgr.doStampInEffect(game.strings.CreatingGame, null, vec, Color.White, 0.0f, 1.0f, 0.0f, true, true);
                                    this.creatingRoom = true;
                                    this.isPrivate = false;
                                    return;
                                }
                            }
                            // create private
                            else if (this.menu.getSelectedItem().getVal() == 2)
                            {
                                if (game.lobbyMgr.createRoom(false) == true)
                                {
                                    this.menu.clearMenuItems();
                                    Vector2 vec = new Vector2(game.width2, game.height2);
                                    this.spotIdx = game.spotEffectMgr.doStampInEffect(game.strings.CreatingGame, null, vec, Color.White, 0.0f, 1.0f, 0.0f, true, true);
                                    this.creatingRoom = true;
                                    this.isPrivate = true;
                                    return;
                                }
                            }
                        }

                        if (game.inputMgr.input[0].isBackPressed())
                        {
                            game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
                        }

                    }
                }
            }
            // process login timer
            else
            {
                if (this.loginMsgTimer > 0.0f)
                {
                    // login() is called once, in the frame the countdown reaches or passes zero;
                    // after that the else branch polls for the result.
                    this.loginMsgTimer -= game.frameTimeX;

                    if (loginMsgTimer <= 0.0f)
                    {
                        game.lobbyMgr.login();
                    }
                }
                else
                {
                    // These two checks are independent, so a frame in which both report true
                    // clears the stamp and also goes to the error screen.
                    if (game.lobbyMgr.loggedIn() == true)
                    {
                        this.loggingIn = false;
                        game.spotEffectMgr.clearSpotEffect(this.spotIdx);
                    }
                    if (game.lobbyMgr.loggedInFailed() == true)
                    {
                        this.loggingIn = false;
                        game.spotEffectMgr.clearSpotEffect(this.spotIdx);
                        game.errorUI.setErrorMsg(game.lobbyMgr.loginErrorMsg(), "", Enums.EgameMode.EgameMode_MainMenu);
                        game.setGameMode(Enums.EgameMode.EgameMode_Error);
                    }
                }
            }

        }

        public void draw()
        {
            // voip transition? dont do anything and return
            if (game.lobbyMgr.isAcceptingInvite())
            {
            }
            else if (game.lobbyMgr.voipTransition())
            {
            }
            else if (this.loggingIn == false)
            {
                this.menu.draw();
            }
        }


    }
}
