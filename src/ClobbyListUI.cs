/*
 * Shows the list of online game rooms and lets the player join one, refresh the list or go back.
 * init must run first because it creates the menu. openLobbyListScreen sets up the title, buttons
 * and key bindings, and starts a room search unless an invite is being accepted. process is then
 * polled each frame and works in priority order: lost login, a pending join, waiting search
 * results, invite joining, then menu input. Each menu item's value is its index in the lobby
 * manager's search results, or -1 for message rows. setRoomSearchDetails uses that index to add
 * each room's mode and difficulty text.
 */
using System;
using Beat_Hazard_XNA;
using Microsoft.Xna.Framework;
using RakNet;

namespace Beat_Hazard_XNA
{
    public class ClobbyListUI
    {
        private Game1 game;
        private CUIMenu menu;

        /// <summary>
        /// Set when a room-list request starts; process rebuilds the menu once on the frame the
        /// data becomes ready, then clears it.
        /// </summary>
        private Boolean waitingForRooms;

        /// <summary>
        /// While set, process only polls the join outcome and ignores menu input.
        /// </summary>
        private Boolean joiningRoom;
        /// <summary>
        /// Index returned by the "joining" stamp effect, or -1 when none has been started.
        /// </summary>
        private int spotIdx;

        /// <summary>
        /// The placeholder row has value -1, so pressing select on it does nothing.
        /// </summary>
        private void lookForRooms()
        {
            waitingForRooms = true;
            game.lobbyMgr.startGetRoomList();
            menu.clearMenuItems();
            menu.addItem(-1, game.strings.SearchingForGames, "", null, true, Color.White);
        }

        /// <summary>
        /// Modes 0 to 3 map to co-op, head-to-head, boss rush and survival, and any other value
        /// gives an empty string. Difficulty is appended only for modes 0 and 1, so mode 2 gives
        /// just the boss-rush label.
        /// </summary>
        private string getSettingsString(Enums.Edifficulty diff, int mode)
        {
            string str = "";

            switch (mode)
            {
                case 0:
                    str = game.strings.GameMode + ": " + game.strings.CoOp;
                    break;
                case 1:
                    str = game.strings.GameMode + ": " + game.strings.Head2Head;
                    break;
                case 2:
                    str = game.strings.GameMode + ": " + game.strings.BossRushMode;
                    break;
                case 3:
                    str = game.strings.GameMode + ": " + game.strings.SurvivalMode;
                    break;
            }

            if (mode == 0 || mode == 1)
            {
                string diffStr = "     " + game.strings.Difficulty + ": " + game.gameMgr.getDifficultyString(diff);
                str += diffStr;
            }

            return str;
        }

        public ClobbyListUI()
        {
        }

        public void init(Game1 gamePtr)
        {
            game = gamePtr;
            menu = new CUIMenu();
            menu.init(game);
            // Centres a 1000-wide menu, with its left edge at width/2 - 500. The top sits at safeY
            // + 50 and the height is height - safeY - 100, so the bottom ends 50 pixels above the
            // screen bottom.
            menu.setPosSize(game.width / 2 - 500, game.safeY + 50, 1000, game.height - (game.safeY + 100));
        }

        public void openLobbyListScreen()
        {
            float y = game.safeY + 20.0f;

            float x = game.width / 2.0f;
            Vector2 posn = new Vector2(x, y);

            game.spotEffectMgr.doStampInEffect(game.strings.lobbyList, null, posn, Game1.Color_Title, 0.0f, 1.0f, 0.2f, true, true);

            menu.clearMenuItems();

            game.buttonBarUI.setPCButtons(Enums.EbuttonSprite.EbuttonSprite_V, Enums.EbuttonSprite.EbuttonSprite_N);

            // Binds the V and N keys, matching the button sprites just set, so the X-button
            // refresh also works from a PC keyboard.
            game.inputMgr.input[0].setPCXKey(Enums.HGEK_V);
            game.inputMgr.input[0].setPCYKey(Enums.HGEK_N);

            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.JoinGame);
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_X, true, game.strings.RefreshList);
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, game.strings.Back);

            game.lobbyMgr.clearAllRoomFlags();

            // While an invite is being accepted, no search is started; process starts the invite
            // join on its next call instead.
            if (!game.lobbyMgr.isAcceptingInvite())
            {
                lookForRooms();
            }

            joiningRoom = false;
            spotIdx = -1;

            game.onlineMgr.closeDown();
        }

        public void process()
        {
            // When the lobby login is lost, an error screen is shown that then returns to the main
            // menu.
            if (!game.lobbyMgr.loggedIn())
            {
                game.errorUI.setErrorMsg(game.strings.signOutMsg1, game.strings.signOutMsg2, Enums.EgameMode.EgameMode_MainMenu);
                game.setGameMode(Enums.EgameMode.EgameMode_Error);
                return;
            }

            if (joiningRoom)
            {
                if (game.lobbyMgr.isRoomJoined())
                {
                    game.lobbyMgr.clearAcceptingInvite();

                    game.lobbyRoomUI.openFromRanking = false;
                    game.debugMsg("SetGameMode(LobbyRoom) LobbyListUI::process");
                    game.setGameMode(Enums.EgameMode.EgameMode_LobbyRoom);
                }
                if (game.lobbyMgr.joinRoomFailed())
                {
                    game.lobbyMgr.clearAcceptingInvite();

                    game.errorUI.setErrorMsg(game.lobbyMgr.joinRoomErrorMsg(), "", Enums.EgameMode.EgameMode_LobbyList);
                    game.setGameMode(Enums.EgameMode.EgameMode_Error);
                }

                return;
            }

            // After building the list there is no return, so the invite and input checks below
            // still run in this same frame.
            if (waitingForRooms)
            {
                if (!game.lobbyMgr.isRoomDataReady())
                {
                    return;
                }

                waitingForRooms = false;
                menu.clearMenuItems();

                if (game.lobbyMgr.getSearchNumRooms() == 0)
                {
                    menu.addItem(-1, game.strings.NoGamesFound, "", null, true, Color.White);
                }
                else
                {
                    // Item value i ties each row to search index i, which select and
                    // setRoomSearchDetails both rely on.
                    for (int i = 0; i < game.lobbyMgr.getSearchNumRooms(); i++)
                    {
                        menu.addItem(i, game.lobbyMgr.getSearchRoomName(i), "", null, true, Color.White);

                        game.lobbyMgr.getLobbyDataCb(game.lobbyMgr.getSearchRoomId(i));
                    }
                }
            }

            // An accepted invite overrides the list, and the join happens without the player
            // making a selection.
            if (game.lobbyMgr.isAcceptingInvite())
            {
                game.lobbyMgr.DoInviteJoin();

                joiningRoom = true;
                menu.clearMenuItems();
                Vector2 posn2 = new Vector2(game.width2, game.height2);

                spotIdx = game.spotEffectMgr.doStampInEffect(game.strings.JoiningGame, null, posn2, Color.White, 0.0f, 1.0f, 0.0f, true, true);

                return;
            }

            menu.process();

            if (game.inputMgr.input[0].isSelectPressed())
            {
                // A value of -1 means a message row; the press is still consumed by the return
                // below.
                int val = menu.getSelectedItem().getVal();

                if (val != -1)
                {
                    uint roomId = (uint)game.lobbyMgr.getSearchRoomId(val);

                    joiningRoom = true;
                    game.lobbyMgr.joinRoom(roomId);

                    menu.clearMenuItems();
                    Vector2 posn2 = new Vector2(game.width2, game.height2);

                    spotIdx = game.spotEffectMgr.doStampInEffect(game.strings.JoiningGame, null, posn2, Color.White, 0.0f, 1.0f, 0.0f, true, true);
                }

                return;
            }

            if (game.inputMgr.input[0].isXPressed())
            {
                lookForRooms();
                return;
            }

            if (game.inputMgr.input[0].isBackPressed())
            {
                game.setGameMode(Enums.EgameMode.EgameMode_LobbyStart);
                return;
            }
        }

        public void draw()
        {
            // Nothing is drawn while an invite is being joined; only the stamp effect shows.
            if (game.lobbyMgr.isAcceptingInvite())
            {
                return;
            }

            menu.draw();
        }

        /// <summary>
        /// Finds the search index holding roomId and sets that menu row's subtext. Room ids not in
        /// the current results are ignored.
        /// </summary>
        public void setRoomSearchDetails(UInt32 roomId, Enums.Edifficulty diff, int mode)
        {
            for (int i = 0; i < game.lobbyMgr.getSearchNumRooms(); i++)
            {
                if (roomId == game.lobbyMgr.getSearchRoomId(i))
                {
                    CmenuItem item = menu.getItem(i);
                    item.setSubTxt(getSettingsString(diff, mode));
                    return;
                }
            }
        }
    }
}
