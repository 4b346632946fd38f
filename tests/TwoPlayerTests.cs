extern alias MonoGame;
using System;
using System.IO;
using Beat_Hazard_XNA;
using Microsoft.Xna.Framework.GamerServices;
using MonoGame::Microsoft.Xna.Framework;
using MonoGame::Microsoft.Xna.Framework.Input;
using Xunit;
using H = Game.Tests.GameHarness;
using M = Beat_Hazard_XNA.Enums.EgameMode;

namespace Game.Tests
{
    /// <summary>
    /// Local two player from the main menu: pad Two joins, Beat Test (31 s) is chosen, the Game
    /// Mode row picks the mode, each pad steers its own ship, the mode's end screen leads to Rank.
    /// One game, started once, serves every test.
    /// </summary>
    public class TwoPlayerTests
    {
        static Game1 game;

        static Game1 Game()
        {
            if (game == null)
            {
                string music = H.NewSaveDir();
                File.Copy(Path.Combine(AppContext.BaseDirectory, "Data", "Music", "beat.ogg"), Path.Combine(music, "beat.ogg"));
                game = StartupTests.StartToMainMenu(H.NewSaveDir(), music);
            }
            return game;
        }

        /// <summary>One frame down: menus that repeat a held direction move once however slow the frames are.</summary>
        static void Tap(Buttons button)
        {
            H.Hold(PlayerIndex.One, button);
            H.Frames(game, 1);
            H.Release(PlayerIndex.One);
            H.Frames(game, 2);
        }

        /// <summary>Steps to the screen, then past its transition (input is not read during one).</summary>
        static void Reach(M mode, int max = 600)
        {
            Assert.True(H.StepUntil(game, () => game.gameMode == mode, max), "no " + mode + ", still " + game.gameMode);
            H.Frames(game, 40);
        }

        /// <summary>Main menu → Two Player → pad Two presses A → Beat Test → Game Mode row → Intro → a round, both ships steered.</summary>
        static void StartRound(int gameModeRow)
        {
            Guide.SimulateTrialMode = false;
            Game().setGameMode(M.EgameMode_MainMenu);
            Reach(M.EgameMode_MainMenu);
            for (int i = 0; i < 12; i++)
                Tap(Buttons.DPadUp); // the menu keeps its last row: up to Tutorial, then down to Two Player
            Tap(Buttons.DPadDown);
            Tap(Buttons.DPadDown);
            H.Press(game, Buttons.A);
            Reach(M.EgameMode_PressStart2);
            H.Press(game, Buttons.A, PlayerIndex.Two);
            Reach(M.EgameMode_SelectMusic);
            Assert.Equal(PlayerIndex.Two, game.playerIndex[1]);
            while (game.playerMgr.getSongSave(game.musicSelectUI.trackSelected).title != "Beat Test")
                Tap(Buttons.DPadDown);
            H.Press(game, Buttons.A);
            Reach(M.EgameMode_GameSettings);
            Tap(Buttons.DPadUp); // from Start up to the Game Mode row, which keeps its last choice
            for (int i = 0; i < 3; i++)
                Tap(Buttons.DPadLeft);
            for (int i = 0; i < gameModeRow; i++)
                Tap(Buttons.DPadRight);
            Tap(Buttons.DPadDown);
            H.Press(game, Buttons.A);
            Reach(M.EgameMode_Intro, 100);
            Reach(M.EgameMode_Playing);

            Vector2 start0 = game.shipMgr.ship[0].pos, start1 = game.shipMgr.ship[1].pos;
            H.Hold(PlayerIndex.One, 0, new Vector2(-1, 0));
            H.Hold(PlayerIndex.Two, 0, new Vector2(0, 1));
            H.Frames(game, 20);
            H.Release(PlayerIndex.One);
            H.Release(PlayerIndex.Two);
            Assert.True(game.shipMgr.ship[0].pos.X < start0.X - 10 && game.shipMgr.ship[0].pos.Y == start0.Y, "ship 0 went left? " + game.shipMgr.ship[0].pos);
            Assert.True(game.shipMgr.ship[1].pos.Y < start1.Y - 10 && game.shipMgr.ship[1].pos.X == start1.X, "ship 1 went up? " + game.shipMgr.ship[1].pos);
            game.gameMgr.setCurrNumLives(0, 99); // the idle ships outlive the track
            game.gameMgr.setCurrNumLives(1, 99);
        }

        /// <summary>Both players lose a ship with no lives left.</summary>
        static void LoseLastLives()
        {
            game.gameMgr.setCurrNumLives(0, 0);
            game.gameMgr.setCurrNumLives(1, 0);
            H.StepUntil(game, () => game.shipMgr.ship[0].invincibleTimer <= 0 && game.shipMgr.ship[1].invincibleTimer <= 0);
            game.shipMgr.ship[0].killShip(-1, false);
            game.shipMgr.ship[1].killShip(-1, false);
        }

        /// <summary>The end screen opens and A leads to Rank; the trial check is put back.</summary>
        static void EndScreenToRank(M endScreen, int maxFrames = 600)
        {
            Reach(endScreen, maxFrames);
            H.Frames(game, 40);
            H.Press(game, Buttons.A);
            Reach(M.EgameMode_Rank);
            Guide.SimulateTrialMode = true;
        }

        [Fact]
        public void CoOpClearsTheTrackAtItsEnd()
        {
            StartRound(0);
            Assert.False(game.head2head || game.bossRush || game.survivalMode);
            EndScreenToRank(M.EgameMode_GameOver, 20000);
            Assert.Equal(1f, game.gameMgr.getPercentComplete());
        }

        [Fact]
        public void HeadToHeadEndsWithTheTrack()
        {
            StartRound(1);
            Assert.True(game.head2head);
            EndScreenToRank(M.EgameMode_GameOver, 20000);
        }

        [Fact]
        public void CoOpBossRushEndsWhenTheLastLifeIsLost()
        {
            StartRound(2);
            Assert.True(game.bossRush);
            Assert.Equal(Enums.Edifficulty.Edifficulty_Hard, game.gameMgr.gameDifficulty); // fixed, as in single-player boss rush
            LoseLastLives();
            EndScreenToRank(M.EgameMode_GameOverBossRush);
        }

        [Fact]
        public void CoOpSurvivalEndsWhenTheLastLifeIsLost()
        {
            StartRound(3);
            Assert.True(game.survivalMode);
            LoseLastLives();
            EndScreenToRank(M.EgameMode_GameOverSurvival);
        }

        /// <summary>The higher score wins, a tie has no winner; a win of this side (slot 0 for the host) is counted in the stats.</summary>
        [Fact]
        public void HeadToHeadHigherScoreWinsAndThisSidesWinIsCounted()
        {
            Game();
            game.coop = game.head2head = true;
            game.onlineMgr.startUp(true);
            int stats = game.statsMgr.getHead2HeadWins();
            foreach ((int s0, int s1) in new[] { (500, 100), (100, 900), (300, 300) })
            {
                game.gameMgr.setCurrScore(0, s0);
                game.gameMgr.setCurrScore(1, s1);
                game.gameOverUI.openGameOver();
            }
            game.onlineMgr.closeDown();
            game.coop = game.head2head = false;
            Assert.Equal((1, 1), (game.onlineMgr.getHead2HeadWins(0), game.onlineMgr.getHead2HeadWins(1)));
            Assert.Equal(stats + 1, game.statsMgr.getHead2HeadWins());
        }

        /// <summary>A random track filling the wait on the settings screen does not replace the chosen one.</summary>
        [Fact]
        public void TheRoundPlaysTheChosenSongAfterARandomOneFilledTheWait()
        {
            Game();
            CsongSave beat = game.playerMgr.getSongSave(game.playerMgr.findSong("Beat Test", 31f));
            game.music.setCurrSong(beat, 0, 0f);
            game.music.playRandomSong();
            game.music.playSong();
            Assert.Same(beat, game.music.currentSong);
        }
    }
}
