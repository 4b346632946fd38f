/*
 * Drives the full game through its own menus with a simulated pad to play Boss Rush, Survival,
 * Chill Out and Standard rounds, then checks the records and routes of the screens after a round.
 * Move, To and Leave are the input steps: push the stick one row, wait for a settled screen, press
 * A and report where it went. StartToGameType copies beat.ogg into a fresh music folder and opens
 * GameType. PlayAndLose and ThroughRank end a round with a chosen score. Each test turns trial
 * mode off and sets it back to on in finally, whatever the outcome.
 */
extern alias MonoGame;
using System;
using System.IO;
using System.Linq;
using Beat_Hazard_XNA;
using Microsoft.Xna.Framework.GamerServices;
using MonoGame::Microsoft.Xna.Framework;
using MonoGame::Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Boss Rush, Survival, Chill Out and the screens after a round (Rank, PerkUnlock,
    /// UnlockGoldShip), full version, driven from the start with the pad stand-in. A round is
    /// ended by a hit at zero lives (Cship.killShip, as a bullet would); scores big enough to rank
    /// up are added through CgameMgr.incScore, as kills add them.
    /// </summary>
    public class ModesAndRankTests
    {
        static readonly Enums.EgameMode MainMenu = Enums.EgameMode.EgameMode_MainMenu, GameType = Enums.EgameMode.EgameMode_GameType,
            Settings = Enums.EgameMode.EgameMode_GameSettings, Playing = Enums.EgameMode.EgameMode_Playing, Rank = Enums.EgameMode.EgameMode_Rank,
            PerkUnlock = Enums.EgameMode.EgameMode_PerkUnlock, SelectMusic = Enums.EgameMode.EgameMode_SelectMusic;

        /// <summary>Left stick pushed for one frame: one step in a menu (y 1 is down; a pad's Y is up).</summary>
        static void Move(Game1 game, float x, float y)
        {
            // Y is negated because a pad's stick points up while menus count down: Move(game, 0,
            // 1) holds (0, -1), one row down.
            GameHarness.Hold(PlayerIndex.One, 0, new Vector2(x, -y));
            // Held for a single frame so that one push moves one row; the release and three idle
            // frames keep it apart from the next Move.
            GameHarness.Frames(game, 1);
            GameHarness.Release(PlayerIndex.One);
            GameHarness.Frames(game, 3);
        }

        /// <summary>Waits for the screen and the end of the transition, which blocks input.</summary>
        static void To(Game1 game, Enums.EgameMode mode, int max = 900)
        {
            // Fails after max frames (900 by default), naming both the wanted mode and the one the
            // game is stuck in.
            Assert.True(GameHarness.StepUntil(game, () => game.gameMode == mode && !game.transitionUI.isTransitionActive(), max), "no " + mode + ", stuck in " + game.gameMode);
            GameHarness.Frames(game, 15);
        }

        /// <summary>
        /// Presses A and waits for any other settled mode. The StepUntil result is ignored, so on a
        /// timeout the unchanged mode is returned and the caller's Assert.Equal shows it.
        /// </summary>
        static Enums.EgameMode Leave(Game1 game)
        {
            Enums.EgameMode from = game.gameMode;
            GameHarness.Press(game, Buttons.A);
            GameHarness.StepUntil(game, () => game.gameMode != from && !game.transitionUI.isTransitionActive());
            return game.gameMode;
        }

        /// <summary>Full version, beat.ogg (31 s) scanned, Single Player → GameType, Y starts background music.</summary>
        static Game1 StartToGameType(string saveDir)
        {
            Guide.SimulateTrialMode = false;
            // NewSaveDir serves here as a fresh, empty music folder, so beat.ogg is the only track
            // scanned.
            string music = GameHarness.NewSaveDir();
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Data", "Music", "beat.ogg"), Path.Combine(music, "beat.ogg"));
            Game1 game = StartupTests.StartToMainMenu(saveDir, music);
            To(game, MainMenu);
            Move(game, 0, 1);
            GameHarness.Press(game, Buttons.A);
            To(game, GameType);
            GameHarness.Press(game, Buttons.Y);
            return game;
        }

        /// <summary>
        /// Starts the round from Settings and ends it with the given score. gameOver is the
        /// mode-specific game-over screen, and A there must lead to Rank.
        /// </summary>
        static void PlayAndLose(Game1 game, Enums.EgameMode gameOver, int score)
        {
            GameHarness.Press(game, Buttons.A);
            To(game, Playing);
            GameHarness.Frames(game, 60);
            GameHarness.StepUntil(game, () => !game.isEitherPlayersDying() && game.shipMgr.ship[0].invincibleTimer <= 0, 2000); // a ship back from a death takes none for 4 s
            // Order matters. The score goes in first so that Rank sees it. Lives drop to zero so
            // that killShip ends the round instead of respawning the ship.
            game.gameMgr.incScore(0, score);
            game.gameMgr.setCurrNumLives(0, 0);
            game.shipMgr.ship[0].killShip(-1, false);
            To(game, gameOver);
            GameHarness.Frames(game, 40);
            Assert.Equal(Rank, Leave(game));
            GameHarness.Frames(game, 40);
        }

        [Fact]
        public void BossRushEndsAtItsGameOverAndRankKeepsTheBestScoreAndWave()
        {
            try
            {
                Game1 game = StartToGameType(GameHarness.NewSaveDir());
                // Right, down, right picks the Boss Rush entry that plays random tracks, as the
                // two asserts after Settings confirm.
                Move(game, 1, 0);
                Move(game, 0, 1);
                Move(game, 1, 0);
                GameHarness.Press(game, Buttons.A);
                To(game, Settings);
                Assert.True(game.bossRush);
                Assert.Equal(Enums.EplayType.EplayType_RandomTrack, game.playType);
                PlayAndLose(game, Enums.EgameMode.EgameMode_GameOverBossRush, 4000);
                // The wave reached is read after the round, then checked as the stored best wave.
                int wave = game.gameMgr.getBossRushWave();
                Assert.True(wave >= 1);
                // A Boss Rush round with random tracks goes from Rank back to GameType.
                Assert.Equal(GameType, Leave(game));
                Assert.Equal(4000, game.statsMgr.getBossRushHighScore());
                Assert.Equal(wave, game.statsMgr.getBossRushHighWave());
            }
            finally { Guide.SimulateTrialMode = true; }
        }

        [Fact]
        public void SurvivalChainsTheNextListedTrackAndRankKeepsTheBestScoreAndTime()
        {
            try
            {
                Game1 game = StartToGameType(GameHarness.NewSaveDir());
                // Two steps right pick Survival, which asks for a track first.
                Move(game, 1, 0);
                Move(game, 1, 0);
                GameHarness.Press(game, Buttons.A);
                To(game, SelectMusic);
                // Five rows down reach the copied track, checked by its title below.
                for (int i = 0; i < 5; i++)
                    Move(game, 0, 1);
                GameHarness.Press(game, Buttons.A);
                To(game, Settings);
                Assert.True(game.survivalMode);
                Assert.Equal("Beat Test", game.music.getCurrSongTitle());
                // The index of the track after the chosen one is taken before play, so that the
                // chained track can be compared once beat.ogg ends.
                int next = game.playerMgr.getNextSongSave(game.gameMgr.survivalSongIdx);
                GameHarness.Press(game, Buttons.A);
                To(game, Playing);

                game.gameMgr.setCurrNumLives(0, 99); // the idle ship outlives the track
                // beat.ogg lasts 31 s, so 6000 frames leave room for it to end and the next track
                // to start.
                Assert.True(GameHarness.StepUntil(game, () => game.music.getCurrSongTitle() != "Beat Test", 6000), "the track did not end");
                Assert.Equal(Playing, game.gameMode);
                Assert.Equal(game.playerMgr.getSongSave(next).title, game.music.getCurrSongTitle());
                Assert.True(game.music.isPlaying());
                // Ending the track counts as one cleared track while play goes on.
                Assert.Equal(1, game.statsMgr.getTracksCleared());

                // The timer keeps running until the loss, so the stored best time must be above
                // this reading.
                float time = game.gameMgr.survivalModeTimer;
                PlayAndLose(game, Enums.EgameMode.EgameMode_GameOverSurvival, 3000);
                // Survival goes from Rank back to track selection.
                Assert.Equal(SelectMusic, Leave(game));
                Assert.True(game.statsMgr.getSurvivalHighscore() >= 3000);
                Assert.True(game.statsMgr.getSurvivalBestTime() > time);
            }
            finally { Guide.SimulateTrialMode = true; }
        }

        [Fact]
        public void ChillOutHasNoPerksRowCountsNothingAndIsLeftThroughPause()
        {
            try
            {
                Game1 game = StartToGameType(GameHarness.NewSaveDir());
                // Three steps right, one down and one right pick Chill Out.
                for (int i = 0; i < 3; i++)
                    Move(game, 1, 0);
                Move(game, 0, 1);
                Move(game, 1, 0);
                GameHarness.Press(game, Buttons.A);
                To(game, Settings);
                Assert.True(game.chillMode);
                // Start, difficulty, intensity, and then (no perks row) Start again.
                for (int i = 0; i < 3; i++)
                    Move(game, 0, 1);
                // A on the Start row passes through the Intro screen before Playing.
                Assert.Equal(Enums.EgameMode.EgameMode_Intro, Leave(game));
                To(game, Playing);

                // Two million points, past the one-million achievement, yet neither the points
                // total nor that achievement moves in Chill Out.
                game.gameMgr.incScore(0, 2000000);
                GameHarness.Frames(game, 30);
                Assert.Equal(0, game.statsMgr.getTotalPointsScored());
                Assert.False(game.achievementMgr.info[(int)Enums.EAcType.EAcType_scoreOneMillion].achieved);

                // Back pauses. Two rows down and A open the confirm screen, and one more row down
                // there answers so that A returns to the main menu.
                GameHarness.Press(game, Buttons.Back);
                To(game, Enums.EgameMode.EgameMode_Paused);
                Move(game, 0, 1);
                Move(game, 0, 1);
                GameHarness.Press(game, Buttons.A);
                To(game, Enums.EgameMode.EgameMode_Confirm);
                GameHarness.Frames(game, 20);
                Move(game, 0, 1);
                Assert.Equal(MainMenu, Leave(game));
            }
            finally { Guide.SimulateTrialMode = true; }
        }

        /// <summary>Jobs 9 to 12 on one path: top rank from a Standard round.</summary>
        [Fact]
        public void TopRankUnlocksTheGoldShipThenAPerkAndCountsAchievementsWithTheirNotice()
        {
            try
            {
                Game1 game = StartToGameType(GameHarness.NewSaveDir());
                // Down then right picks the Standard entry.
                Move(game, 0, 1);
                Move(game, 1, 0);
                GameHarness.Press(game, Buttons.A);
                To(game, Settings);
                GameHarness.Press(game, Buttons.A);
                To(game, Playing);
                // A single 31,000,000 add is enough for the top rank and the one-million
                // achievement. One frame later its notice is in use.
                game.gameMgr.incScore(0, 31000000);
                GameHarness.Frames(game, 1);
                // The notice array is private, so it is read through GameHarness.Field.
                var notices = GameHarness.Field<CspotEffect[]>(game.spotEffectMgr, "spotEffect");
                string title = game.achievementMgr.info[(int)Enums.EAcType.EAcType_scoreOneMillion].title;
                Assert.Contains(notices, n => n.inUse && n.type == Enums.EspotEffect.EspotEffect_achievement && n.txt == title);
                Assert.Equal(31000000, game.statsMgr.getTotalPointsScored());
                // The song is kept before the round ends, so its saved score can be checked after
                // Rank.
                CsongSave song = game.music.currentPlayedSong;

                game.gameMgr.setCurrNumLives(0, 0);
                game.shipMgr.ship[0].killShip(-1, false);
                To(game, Enums.EgameMode.EgameMode_GameOver);
                GameHarness.Frames(game, 40);
                Assert.Equal(Rank, Leave(game));
                // At Rank, one perk point is pending and the levelUp achievement is set.
                Assert.Equal(1, game.perkMgr.getNumUnlocks());
                Assert.True(game.achievementMgr.info[(int)Enums.EAcType.EAcType_levelUp].achieved);
                GameHarness.Frames(game, 40);
                // With the gold ship locked, the top rank shows its unlock before the perk screen.
                Assert.Equal(Enums.EgameMode.EgameMode_UnlockGoldShip, Leave(game));
                Assert.Equal(31000000, song.score);
                Assert.True(game.goldShipUnlocked);

                GameHarness.Frames(game, 300);
                Assert.Equal(PerkUnlock, Leave(game));
                GameHarness.Frames(game, 15);
                // A on PerkUnlock spends the point: the count drops to 0, at least one of perks 0
                // to 22 is unlocked for player 0, and the game shows its Error-mode screen.
                Assert.Equal(Enums.EgameMode.EgameMode_Error, Leave(game));
                Assert.Equal(0, game.perkMgr.getNumUnlocks());
                Assert.Contains(Enumerable.Range(0, 23), p => game.perkMgr.isUnlocked(0, (Enums.Eperk)p));
                GameHarness.Frames(game, 65);
                Assert.Equal(GameType, Leave(game));
                GameHarness.Frames(game, 15);

                // Options: up from the first row wraps to the Gold Ship row, there only once unlocked.
                GameHarness.Press(game, Buttons.B);
                To(game, MainMenu);
                // Seven rows down from the main menu's first row reach Options.
                for (int i = 0; i < 7; i++)
                    Move(game, 0, 1);
                Assert.Equal(Enums.EgameMode.EgameMode_Options, Leave(game));
                GameHarness.Frames(game, 35);
                // Up from the first row wraps to the Gold Ship row. Right turns it on and left
                // turns it off, so the push is chosen to flip whatever it was.
                bool gold = game.goldShip[0];
                Move(game, 0, -1);
                Move(game, gold ? 1 : -1, 0);
                Assert.Equal(!gold, game.goldShip[0]);
            }
            finally { Guide.SimulateTrialMode = true; }
        }

        /// <summary>
        /// Skips play: it sets the current score, jumps straight to Rank and returns where A leads.
        /// setCurrScore, unlike incScore, adds nothing to the points total.
        /// </summary>
        static Enums.EgameMode ThroughRank(Game1 game, int score)
        {
            game.gameMgr.setCurrScore(0, score);
            game.setGameMode(Rank);
            To(game, Rank);
            GameHarness.Frames(game, 40);
            return Leave(game);
        }

        /// <summary>
        /// CrankUI after each mode, its mode flags set as GameType sets them: its records, its
        /// routes, then a second start loads the records from the save.
        /// </summary>
        [Fact]
        public void RankRecordsEachModesBestAndRoutesOnThenTheSaveHoldsThem()
        {
            string saveDir = GameHarness.NewSaveDir();
            try
            {
                Guide.SimulateTrialMode = false;
                Game1 game = StartupTests.StartToMainMenu(saveDir);
                To(game, MainMenu);

                game.bossRush = true;
                game.playType = Enums.EplayType.EplayType_ChooseTrack;
                // With ChooseTrack, Boss Rush goes from Rank to SelectMusic, whereas with
                // RandomTrack it goes to GameType.
                game.gameMgr.setBossRushWave(3);
                Assert.Equal(SelectMusic, ThroughRank(game, 4000));
                game.playType = Enums.EplayType.EplayType_RandomTrack;
                game.gameMgr.setBossRushWave(5);
                // The lower score of 1000 leaves the record at 4000. The wave stored is the one
                // from that best round (3), even though wave 5 is higher.
                Assert.Equal(GameType, ThroughRank(game, 1000));
                Assert.Equal((4000.0, 3), (game.statsMgr.getBossRushHighScore(), game.statsMgr.getBossRushHighWave()));

                game.bossRush = false;
                game.survivalMode = true;
                // The survival time recorded is this timer value, 42.
                game.gameMgr.survivalModeTimer = 42;
                Assert.Equal(GameType, ThroughRank(game, 3000));
                Assert.Equal((3000.0, 42f), (game.statsMgr.getSurvivalHighscore(), game.statsMgr.getSurvivalBestTime()));

                game.survivalMode = false;
                CsongSave song = game.playerMgr.getSongSave(2);
                game.music.setCurrSong(song, song.score, song.percentComplete);
                game.gameMgr.gameDifficulty = Enums.Edifficulty.Edifficulty_Hard;
                // The game is marked over before the percent is read, so it matches what Rank
                // stores for the song.
                game.gameMgr.setGameOver(true);
                float percent = game.gameMgr.getPercentComplete();
                Assert.Equal(GameType, ThroughRank(game, 2500));
                Assert.Equal((2500, percent, Enums.Edifficulty.Edifficulty_Hard), (song.score, song.percentComplete, song.difficulty));

                // A rank up gives a perk point; the top rank with the gold ship locked comes first.
                game.gameMgr.incScore(0, 7000);
                // The 7000 added through incScore gives a rank up and so a perk point. Rank then
                // goes to PerkUnlock.
                Assert.Equal(PerkUnlock, ThroughRank(game, 7000));
                game.gameMgr.incScore(0, 30000000);
                // The 30,000,000 reaches the top rank while the gold ship is still locked. Two
                // perk points are now pending, one from each rank-up round.
                Assert.Equal(Enums.EgameMode.EgameMode_UnlockGoldShip, ThroughRank(game, 30000000));
                Assert.Equal(2, game.perkMgr.getNumUnlocks());
                // In the demo version, Rank leads to the main menu even after Boss Rush.
                game.demoVersion = true;
                game.bossRush = true;
                Assert.Equal(MainMenu, ThroughRank(game, 1000));
                game.demoVersion = false;

                // A second start on the same save folder must load every record written above.
                game = StartupTests.StartToMainMenu(saveDir);
                Assert.Equal((4000.0, 3), (game.statsMgr.getBossRushHighScore(), game.statsMgr.getBossRushHighWave()));
                Assert.Equal((3000.0, 42f), (game.statsMgr.getSurvivalHighscore(), game.statsMgr.getSurvivalBestTime()));
                // The two rank-up rounds above were Standard ones too, and the best score only rises.
                song = game.playerMgr.getSongSave(game.playerMgr.findSong(song.title, song.fduration));
                Assert.Equal((30000000, percent, Enums.Edifficulty.Edifficulty_Hard), (song.score, song.percentComplete, song.difficulty));
                Assert.True(game.goldShipUnlocked);
                // 7000 + 30,000,000 = 30,007,000. The scores set through setCurrScore (4000, 1000,
                // 3000, 2500) do not count.
                Assert.Equal(30007000, game.statsMgr.getTotalPointsScored());
                Assert.True(game.achievementMgr.info[(int)Enums.EAcType.EAcType_levelElite].achieved);
            }
            finally { Guide.SimulateTrialMode = true; }
        }
    }
}
