extern alias MonoGame;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using Beat_Hazard_XNA;
using Microsoft.Xna.Framework.GamerServices;
using RakNet;
using MonoGame::Microsoft.Xna.Framework;
using MonoGame::Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Online play between two running games through their own screens: copy A (the host) runs
    /// here, copy B in a second process (NetPeer "game") under the same display, with its own save
    /// folder, music folder and gamertag; B tells what it sees on its standard output. Other
    /// copies running on this machine at the same time would take part too (an invite goes to all).
    /// </summary>
    public class OnlineGameTests : IDisposable
    {
        readonly string hostTag = "HostA" + Guid.NewGuid().ToString("N").Substring(0, 6);
        readonly BlockingCollection<string> told = new BlockingCollection<string>();
        Process peer;
        Game1 game;

        public OnlineGameTests()
        {
            Guide.SimulateTrialMode = false;
            Environment.SetEnvironmentVariable("GAME_GAMERTAG", hostTag);
        }

        public void Dispose()
        {
            Guide.SimulateTrialMode = true;
            XNANetworking.LeaveSession();
            if (peer != null && !peer.HasExited) peer.Kill(true);
        }

        [Fact]
        public void TwoCopiesMeetInAPublicGamePlayARoundAndReturnToTheRoom()
        {
            StartBoth("public");
            Choose(game, GameHarness.Field<CUIMenu>(game.lobbyStartUI, "menu"), 1); // Create Public Game
            Assert.True(Until(game, () => game.gameMode == Enums.EgameMode.EgameMode_LobbyRoom, 10), "no room");
            Await("sees " + hostTag);
            Await("in room");

            // A picks the track both have, then co-op and the third difficulty; B's room shows them.
            CUIMenu tracks = GameHarness.Field<CUIMenu>(game.lobbyRoomUI, "trackMenu");
            Assert.True(Until(game, () => FindItem(tracks, "Beat Test") >= 0, 20), "the shared track was not matched");
            for (int i = 0; i <= tracks.getNumItems() && tracks.getSelectIdx() != FindItem(tracks, "Beat Test"); i++)
                GameHarness.Press(game, Buttons.DPadDown);
            GameHarness.Press(game, Buttons.X);
            GameHarness.Press(game, Buttons.DPadLeft);
            GameHarness.Press(game, Buttons.DPadDown);
            GameHarness.Press(game, Buttons.DPadRight);
            GameHarness.Press(game, Buttons.X);
            Await("details 0 2");
            Assert.False(game.head2head);

            GameHarness.Press(game, Buttons.A);
            Assert.True(Until(game, () => GameHarness.Field<Enums.EonlineMode>(game.onlineMgr, "onlineMode") == Enums.EonlineMode.EonlineMode_PlayingGame, 10), "A did not start");
            Await("playing");
            Assert.True(Until(game, () => game.gameMode == Enums.EgameMode.EgameMode_Playing && game.shipMgr.ship[1].inUse, 20), "A does not play");
            Vector2 start = game.shipMgr.ship[1].getPos();
            Await("moving");
            Assert.True(Until(game, () => Vector2.Distance(start, game.shipMgr.ship[1].getPos()) > 100, 10), "B's ship does not move on A's screen");

            Assert.True(Until(game, () => game.gameMode == Enums.EgameMode.EgameMode_GameOver, 60), "the round did not end");
            Await("round over");
            Assert.True(Until(game, () => ToRoom(game), 40), "A is not back in the room");
            Await("back in room");
        }

        [Fact]
        public void AnInvitedCopyJoinsAPrivateGameAndItsQuitDropsTheHost()
        {
            StartBoth("invite");
            Choose(game, GameHarness.Field<CUIMenu>(game.lobbyStartUI, "menu"), 2); // Create Private Game
            Assert.True(Until(game, () => game.gameMode == Enums.EgameMode.EgameMode_LobbyRoom, 10), "no room");
            Await("ready");
            Assert.True(Until(game, () => game.buttonBarUI.isButtonActive(Enums.Ebuttons.Ebuttons_Y), 10), "no invite prompt");
            GameHarness.Press(game, Buttons.Y);
            Await("in room");

            Assert.True(Until(game, () => game.lobbyMgr.connected() && GameHarness.Field<CUIMenu>(game.lobbyRoomUI, "trackMenu").getNumItems() > 1, 20), "no tracks matched");
            GameHarness.Press(game, Buttons.DPadDown); // the first track
            GameHarness.Press(game, Buttons.A);
            Await("playing");
            Await("quit");
            Assert.True(Until(game, () => game.gameMode == Enums.EgameMode.EgameMode_Error, 10), "A was not told");
            Assert.Equal(game.strings.PLAYERHASLEFTTHEGAME, GameHarness.Field<string>(game.errorUI, "errorMsg1"));
            Assert.True(game.onlineMgr.connectionDropped());
        }

        /// <summary>Starts B, then A here, and takes A to the lobby's start screen.</summary>
        void StartBoth(string plan)
        {
            peer = NetPeer.Start("GuestB" + Guid.NewGuid().ToString("N").Substring(0, 6), "game", plan, hostTag, MusicDir());
            peer.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("B: ")) told.Add(e.Data.Substring(3)); };
            peer.BeginOutputReadLine();
            game = ToLobbyStart();
        }

        /// <summary>Steps A until B has told the line (others pass by); B's failure ends the test.</summary>
        void Await(string line, double seconds = 60)
        {
            string got = null;
            Assert.True(Until(game, () =>
            {
                Assert.False(got != null && got.StartsWith("failed"), "B " + got);
                return got == line || told.TryTake(out got) && got == line;
            }, seconds), "B did not tell: " + line);
        }

        /// <summary>Copy B: "game public|invite HOSTTAG MUSICDIR"; exits 0 once its part is done.</summary>
        public static int Peer(string[] args)
        {
            Game1 b = null;
            try
            {
                Guide.SimulateTrialMode = false;
                b = ToLobbyStart(args[4]);
                if (args[2] == "public")
                {
                    Choose(b, GameHarness.Field<CUIMenu>(b.lobbyStartUI, "menu"), 0); // Search For Games
                    int found = -1;
                    Until(b, () => b.lobbyMgr.isRoomDataReady() && ((found = Listed(b, args[3])) >= 0 || Refresh(b)), 30);
                    Check(found >= 0, "no game found");
                    Tell("sees " + b.lobbyMgr.getSearchRoomName(found));
                    Choose(b, GameHarness.Field<CUIMenu>(b.lobbyListUI, "menu"), found);
                }
                else
                {
                    Tell("ready");
                }
                Check(Until(b, () => b.gameMode == Enums.EgameMode.EgameMode_LobbyRoom && b.lobbyMgr.connected(), 30), "not in the room");
                Tell("in room");
                string details = "";
                Check(Until(b, () =>
                {
                    string now = GameHarness.Field<CUIMenuHoz>(b.lobbyRoomUI, "modeMenu").getSelectIdx() + " " + GameHarness.Field<CUIMenuHoz>(b.lobbyRoomUI, "diffMenu").getSelectIdx();
                    if (now != details && args[2] == "public") Tell("details " + (details = now));
                    return GameHarness.Field<Enums.EonlineMode>(b.onlineMgr, "onlineMode") == Enums.EonlineMode.EonlineMode_PlayingGame;
                }, 60), "not started");
                Tell("playing");
                Check(Until(b, () => b.gameMode == Enums.EgameMode.EgameMode_Playing && b.shipMgr.ship[1].inUse, 20), "does not play");
                if (args[2] == "invite")
                {
                    GameHarness.Frames(b, 30);
                    GameHarness.Press(b, Buttons.Back);
                    Check(b.pauseOnlineUI.isOpen(), "no pause overlay");
                    GameHarness.Press(b, Buttons.DPadDown);
                    GameHarness.Press(b, Buttons.A);
                    Check(Until(b, () => b.gameMode == Enums.EgameMode.EgameMode_MainMenu, 10), "did not quit");
                    Tell("quit");
                    return 0;
                }
                GameHarness.Hold(PlayerIndex.One, 0, new Vector2(1, 0));
                Tell("moving");
                Check(Until(b, () => b.gameMode == Enums.EgameMode.EgameMode_GameOver, 60), "the round did not end");
                GameHarness.Release(PlayerIndex.One);
                Tell("round over");
                Check(Until(b, () => ToRoom(b), 40), "not back in the room");
                Tell("back in room");
                for (Stopwatch clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < 120;)
                    b.RunOneFrame(); // stays in the room until the test ends
                return 0;
            }
            catch (Exception e)
            {
                Tell("failed: " + e.Message + (b == null ? "" : " in " + b.gameMode + " " + GameHarness.Field<string>(b.errorUI, "errorMsg1")));
                return 1;
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        static void Tell(string line)
        {
            Console.WriteLine("B: " + line);
            Console.Out.Flush();
        }

        static void Check(bool ok, string why)
        {
            if (!ok) throw new Exception(why);
        }

        /// <summary>A copy with the shared track in its own music folder, at the lobby's start screen.</summary>
        static Game1 ToLobbyStart(string musicDir = null)
        {
            Game1 g = StartupTests.StartToMainMenu(GameHarness.NewSaveDir(), musicDir ?? MusicDir());
            Choose(g, GameHarness.Field<CUIMenu>(g.mainMenuUI, "mainMenu"), 103); // Online Play
            Check(Until(g, () => g.gameMode == Enums.EgameMode.EgameMode_LobbyStart && !g.transitionUI.isTransitionActive() && g.lobbyMgr.loggedIn(), 10), "no lobby");
            return g;
        }

        static string MusicDir()
        {
            string dir = GameHarness.NewSaveDir();
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Data", "Music", "beat.ogg"), Path.Combine(dir, "beat.ogg"));
            return dir;
        }

        /// <summary>Moves the menu's selection down to the item of that value and presses A.</summary>
        static void Choose(Game1 g, CUIMenu menu, int val)
        {
            Until(g, () => !g.transitionUI.isTransitionActive(), 5);
            GameHarness.Frames(g, 10);
            for (int i = 0; i < menu.getNumItems() && menu.getSelectedItem().getVal() != val; i++)
                GameHarness.Press(g, Buttons.DPadDown);
            GameHarness.Press(g, Buttons.A);
        }

        /// <summary>One step from the round's end back to the room: A on the game-over and rank screens.</summary>
        static bool ToRoom(Game1 g)
        {
            if (g.gameMode == Enums.EgameMode.EgameMode_LobbyRoom) return true;
            GameHarness.Press(g, Buttons.A);
            return false;
        }

        static int Listed(Game1 g, string tag)
        {
            for (int i = 0; i < g.lobbyMgr.getSearchNumRooms(); i++)
                if (g.lobbyMgr.getSearchRoomName(i) == tag) return i;
            return -1;
        }

        static bool Refresh(Game1 g)
        {
            GameHarness.Press(g, Buttons.X);
            return false;
        }

        static int FindItem(CUIMenu menu, string text)
        {
            for (int i = 0; i < menu.getNumItems(); i++)
                if (menu.getItem(i).getTxt().StartsWith(text)) return i;
            return -1;
        }

        /// <summary>
        /// Steps the game until the condition holds; false once both the seconds and as many
        /// seconds of game time (60 frames each) have passed, so a slow machine is given its frames.
        /// </summary>
        static bool Until(Game1 g, Func<bool> done, double seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            for (int frames = 0; !done(); frames++)
            {
                if (frames > seconds * 60 && clock.Elapsed.TotalSeconds > seconds) return false;
                g.RunOneFrame();
            }
            return true;
        }
    }
}
