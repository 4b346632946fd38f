/*
 * Drives one shared game through the single-player menus and rounds with simulated gamepad input
 * and checks the mode, music and game state reached. SinglePlayerGame is an xUnit class fixture:
 * it is built once and every test uses its game, so a test cannot rely on an earlier test's screen
 * and begins by opening a screen itself. Frames steps updates without drawing, Move turns each
 * press into a hold and a release, and Go presses until the screen starts its transition and then
 * checks the mode that follows. Within paces frames to real time for the parts that depend on song
 * playback.
 */
extern alias MonoGame;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Beat_Hazard_XNA;
using Microsoft.Xna.Framework.GamerServices;
using MonoGame::Microsoft.Xna.Framework;
using MonoGame::Microsoft.Xna.Framework.Input;
using Xunit;
using GamePad = Microsoft.Xna.Framework.Input.GamePad;
using MediaPlayer = Microsoft.Xna.Framework.Media.MediaPlayer;
using MediaState = Microsoft.Xna.Framework.Media.MediaState;

namespace Game.Tests
{
    /// <summary>One game, started to the main menu once, with beat.ogg (31 s) beside the built-in songs.</summary>
    public class SinglePlayerGame
    {
        public readonly Game1 Game;

        public SinglePlayerGame()
        {
            // One fresh directory serves as the music folder, holding a copy of beat.ogg, and a
            // second serves as the save folder.
            string music = GameHarness.NewSaveDir();
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Data", "Music", "beat.ogg"), Path.Combine(music, "beat.ogg"));
            Game = StartupTests.StartToMainMenu(GameHarness.NewSaveDir(), music);
        }
    }

    /// <summary>
    /// Single-player play from the main menu: game type, track list, settings, a Standard round
    /// (trial cut and full), pause, and the end-of-round routes.
    /// </summary>
    public class SinglePlayerTests : IClassFixture<SinglePlayerGame>
    {
        readonly Game1 game;

        public SinglePlayerTests(SinglePlayerGame started)
        {
            game = started.Game;
        }

        Enums.EgameMode Mode => game.gameMode;

        // Drawing a frame on this machine's software GL takes about 100 times as long as its
        // update, so frames are stepped without Draw, and one frame is drawn on each new screen.
        void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // SuppressDraw skips the Draw of the next frame only, so it is called before every
                // frame.
                game.SuppressDraw();
                game.RunOneFrame();
            }
        }

        /// <summary>
        /// The condition is checked before each frame, so at most max frames run; the result is the
        /// condition's last value, which is false if time ran out.
        /// </summary>
        bool StepUntil(Func<bool> condition, int max = 600)
        {
            for (int i = 0; i < max && !condition(); i++)
                Frames(1);
            return condition();
        }

        /// <summary>
        /// Each press is held for 3 frames and released for 3, giving the game a separate down edge
        /// and up edge for every press; times = 4 takes 24 frames.
        /// </summary>
        void Move(Buttons button, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                GameHarness.Hold(PlayerIndex.One, button);
                Frames(3);
                GameHarness.Release(PlayerIndex.One);
                Frames(3);
            }
        }

        /// <summary>Presses until the screen starts its transition (screens ignore input for a moment after opening), then lets it finish.</summary>
        void Go(Buttons button, Enums.EgameMode to)
        {
            // Waits out any transition already under way, because a press during one is not read.
            StepUntil(() => !game.transitionUI.isTransitionActive(), 200);
            // At most 20 presses are tried, and pressing stops as soon as a transition begins, so
            // one screen change is not followed by a second.
            for (int i = 0; i < 20 && !game.transitionUI.isTransitionActive(); i++)
                Move(button);
            StepUntil(() => !game.transitionUI.isTransitionActive(), 200);
            // The 20 extra frames let the new screen settle, and the RunOneFrame that follows is
            // not suppressed, so it draws the new screen once before the mode is checked.
            Frames(20);
            game.RunOneFrame();
            Assert.Equal(to, Mode);
        }

        /// <summary>Steps frames at 60 a second, as the game runs, until the condition holds or the seconds run out (songs play in real time).</summary>
        bool Within(double seconds, Func<bool> condition)
        {
            Stopwatch clock = Stopwatch.StartNew();
            // Stops when the condition holds or when the given number of real seconds has passed.
            for (long frame = 0; !condition() && clock.Elapsed.TotalSeconds < seconds; frame++)
            {
                // Only one frame in 60, about one each second, is drawn.
                if (frame % 60 == 0)
                    game.RunOneFrame();
                else
                    Frames(1);
                // The target time is frame * 1000 / 60 ms; at frame 120 the target is 2000 ms, so
                // if the clock reads 1900 ms the loop sleeps 100 ms. When the loop is behind the
                // clock it does not sleep and catches up.
                int ahead = (int)(frame * 1000 / 60 - clock.ElapsedMilliseconds);
                if (ahead > 0)
                    Thread.Sleep(ahead);
            }
            return condition();
        }

        /// <summary>The main menu, opened afresh so it reads the trial state again; then Single Player.</summary>
        void ToGameType(bool trial)
        {
            // Set before the menu is reopened, because the game reads the trial state when the
            // main menu opens, as the assert below checks.
            Guide.SimulateTrialMode = trial;
            game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
            StepUntil(() => !game.transitionUI.isTransitionActive(), 200);
            Frames(20);
            Assert.Equal(trial, game.isTrialMode);
            // Twelve presses up move the cursor to the first row, whatever row the menu kept from
            // before.
            Move(Buttons.DPadUp, 12);
            Move(Buttons.DPadDown, trial ? 2 : 1); // below UNLOCK FULL GAME and Instructions in the trial list
            Go(Buttons.A, Enums.EgameMode.EgameMode_GameType);
        }

        /// <summary>On the game-type screen: Standard and Select From A List.</summary>
        void StandardFromList()
        {
            // Four presses left on the first row and four on the second select their leftmost
            // entries; the cursor then goes back up.
            Move(Buttons.DPadLeft, 4);
            Move(Buttons.DPadDown);
            Move(Buttons.DPadLeft, 4);
            Move(Buttons.DPadUp);
            Assert.Equal(Enums.EplayType.EplayType_ChooseTrack, game.playType);
        }

        string RowTitle => game.playerMgr.getSongSave(game.musicSelectUI.trackSelected).title;

        void PickBeatTest()
        {
            // Each X moves one step through Title, Album and Artist, so three presses at most
            // reach Title from any of them.
            for (int i = 0; i < 3 && game.playerMgr.getSortType() != Enums.EsortType.EsortType_Title; i++)
                Move(Buttons.X);
            // Each left shoulder press goes back one page; four reach the first row, as the track
            // list test shows.
            Move(Buttons.LeftShoulder, 4);
            // With the list sorted by title, at most 30 presses down reach the row titled Beat
            // Test.
            for (int i = 0; i < 30 && RowTitle != "Beat Test"; i++)
                Move(Buttons.DPadDown);
            Assert.Equal("Beat Test", RowTitle);
        }

        /// <summary>Main menu to a Standard round on beat.ogg, at the first frame of play.</summary>
        void StartRound(bool trial)
        {
            ToGameType(trial);
            StandardFromList();
            Go(Buttons.A, Enums.EgameMode.EgameMode_SelectMusic);
            PickBeatTest();
            Go(Buttons.A, Enums.EgameMode.EgameMode_GameSettings);
            game.music.stopSong();
            // 400 frames are about 6.7 s of game time at 60 frames a second, more than the 5 s of
            // silence that starts a background track.
            Frames(400); // silence for over 5 s on a menu: a random background track starts
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Go(Buttons.A, Enums.EgameMode.EgameMode_Intro);
            Assert.True(StepUntil(() => Mode == Enums.EgameMode.EgameMode_Playing && !game.transitionUI.isTransitionActive(), 400));
            // The intro replaces the background track with the chosen one.
            Assert.Equal("Beat Test", game.music.currentSong.title); // the chosen track plays, not the background one
            // Precision 0 rounds both values to whole numbers before comparing, so any duration
            // that rounds to 31 passes.
            Assert.Equal(31f, game.music.getCurrSongDurationFloat(), 0);
        }

        [Fact]
        public void GameTypeRefusesTrialModesPlaysARandomTrackAndGoesOnByTrackSource()
        {
            ToGameType(true);
            StandardFromList();
            // Two presses right from Standard land on Survival, which the trial refuses, so A
            // leaves the screen and the survival flag unchanged.
            Move(Buttons.DPadRight, 2); // Survival, refused in the trial
            Move(Buttons.A);
            Frames(40);
            Assert.Equal(Enums.EgameMode.EgameMode_GameType, Mode);
            Assert.False(game.survivalMode);

            game.music.stopSong();
            // Y starts a random track on this screen, as the playingRandom check confirms.
            Move(Buttons.Y);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.True(game.music.playingRandom);

            Go(Buttons.B, Enums.EgameMode.EgameMode_MainMenu);
            // The main menu still has Single Player selected, so A returns to the game-type
            // screen.
            Go(Buttons.A, Enums.EgameMode.EgameMode_GameType);
            Move(Buttons.DPadLeft, 4);
            Move(Buttons.DPadDown);
            Move(Buttons.DPadRight); // Random Track
            Assert.Equal(Enums.EplayType.EplayType_RandomTrack, game.playType);
            // Clearing the played song makes the NotNull check below prove that choosing Random
            // Track picked a song on the way to the settings.
            game.music.currentPlayedSong = null;
            Go(Buttons.A, Enums.EgameMode.EgameMode_GameSettings);
            Assert.NotNull(game.music.currentPlayedSong);
            Go(Buttons.B, Enums.EgameMode.EgameMode_GameType);
            Move(Buttons.DPadDown);
            // One row down and one left select Select From A List, which leads to the track list.
            Move(Buttons.DPadLeft);
            Go(Buttons.A, Enums.EgameMode.EgameMode_SelectMusic);
        }

        [Fact]
        public void TrackListSortsPagesJumpsByLetterPreviewsAndPicks()
        {
            ToGameType(true);
            StandardFromList();
            Go(Buttons.A, Enums.EgameMode.EgameMode_SelectMusic);
            for (int i = 0; i < 3 && game.playerMgr.getSortType() != Enums.EsortType.EsortType_Title; i++)
                Move(Buttons.X);
            // From Title, X moves to Album, then Artist, then back to Title.
            Move(Buttons.X);
            Assert.Equal(Enums.EsortType.EsortType_Album, game.playerMgr.getSortType());
            Move(Buttons.X);
            Assert.Equal(Enums.EsortType.EsortType_Artist, game.playerMgr.getSortType());
            Move(Buttons.X);
            Assert.Equal(Enums.EsortType.EsortType_Title, game.playerMgr.getSortType());

            Move(Buttons.LeftShoulder, 4);
            Assert.Equal(0, game.musicSelectUI.trackSelected);
            Move(Buttons.RightShoulder);
            // One right shoulder press moves the highlight from row 0 to row 8, so a page here is
            // eight rows.
            Assert.Equal(8, game.musicSelectUI.trackSelected);
            Move(Buttons.LeftShoulder);
            Assert.Equal(0, game.musicSelectUI.trackSelected);
            Assert.NotEqual('B', game.playerMgr.getSongSave(0).TITLE_UPR[0]);
            Move(Buttons.DPadRight); // 25 tracks: the letter bar jumps to the first title under B
            Assert.Equal('B', RowTitle.ToUpper()[0]);
            // The row before the highlight does not start with B, so the jump landed on the first
            // B title and not a later one.
            Assert.NotEqual('B', game.playerMgr.getSongSave(game.musicSelectUI.trackSelected - 1).TITLE_UPR[0]);

            PickBeatTest();
            game.music.stopSong();
            // 130 frames are about 2.2 s of game time, more than the 2 s a row must stay
            // highlighted before its preview starts.
            Frames(130); // held for over 2 s: previewed
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.Equal("Beat Test", game.music.currentSong.title);

            Go(Buttons.B, Enums.EgameMode.EgameMode_GameType);
            // The track list keeps its highlighted row, so Beat Test is still chosen when the
            // settings open again.
            Go(Buttons.A, Enums.EgameMode.EgameMode_SelectMusic);
            Go(Buttons.A, Enums.EgameMode.EgameMode_GameSettings);
            Assert.Equal("Beat Test", game.music.getCurrSongTitle());
        }

        [Fact]
        public void SettingsSetDifficultyAndIntensityRefuseLockedChoicesAndStartTheIntro()
        {
            ToGameType(true);
            StandardFromList();
            Go(Buttons.A, Enums.EgameMode.EgameMode_SelectMusic);
            PickBeatTest();
            Go(Buttons.A, Enums.EgameMode.EgameMode_GameSettings);

            Move(Buttons.DPadDown);
            // Four presses left reach Easy at the start of the list; three right from there reach
            // Insane, so the order is Easy, Medium, Hard, Insane, and two left from Insane give
            // Medium.
            Move(Buttons.DPadLeft, 4);
            Assert.Equal(Enums.Edifficulty.Edifficulty_Easy, game.gameMgr.gameDifficulty);
            Move(Buttons.DPadRight, 3);
            Assert.Equal(Enums.Edifficulty.Edifficulty_Insane, game.gameMgr.gameDifficulty);
            Move(Buttons.DPadUp);
            Move(Buttons.A); // Insane needs its perk
            Frames(40);
            Assert.Equal(Enums.EgameMode.EgameMode_GameSettings, Mode);

            Move(Buttons.DPadDown);
            Move(Buttons.DPadLeft, 2);
            Assert.Equal(Enums.Edifficulty.Edifficulty_Medium, game.gameMgr.gameDifficulty);
            Move(Buttons.DPadDown);
            Move(Buttons.DPadLeft, 4);
            // The intensity row runs from 0.5 to 2; after four presses right reach 2, two presses
            // left give 1.
            Assert.Equal(0.5f, game.gameIntensity);
            Move(Buttons.DPadRight, 4);
            Assert.Equal(2f, game.gameIntensity);
            Move(Buttons.DPadLeft, 2);
            Assert.Equal(1f, game.gameIntensity);
            Move(Buttons.DPadDown);
            Move(Buttons.A); // Manage Perks is full-game only
            Frames(40);
            Assert.Equal(Enums.EgameMode.EgameMode_GameSettings, Mode);

            Go(Buttons.B, Enums.EgameMode.EgameMode_SelectMusic);
            Go(Buttons.A, Enums.EgameMode.EgameMode_GameSettings);
            // The settings keep Medium, chosen before leaving and coming back, into the intro.
            Go(Buttons.A, Enums.EgameMode.EgameMode_Intro);
            Assert.Equal(Enums.Edifficulty.Edifficulty_Medium, game.gameMgr.gameDifficulty);
        }

        [Fact]
        public void TrialRoundFollowsTheMusicAndTheStickAndIsCutAt70PercentThenNoticeGameOverMainMenu()
        {
            StartRound(true);
            Cship ship = game.shipMgr.ship[0];
            Vector2 start = ship.pos;
            // The left stick points right to move the ship and the right stick points up to fire.
            GameHarness.Hold(PlayerIndex.One, 0, new Vector2(1, 0), new Vector2(0, 1));
            Frames(30);
            // After 30 frames the ship must be more than 10 units right of where it started.
            Assert.True(ship.pos.X > start.X + 10, "the left stick did not move the ship");
            Assert.True(game.missileMgr.getNumMissiles() > 0, "the right stick did not fire");
            int bombs = game.gameMgr.getCurrNumSuperBombs(0);
            // Each button is held for 3 frames and released for 3; the checks below expect one
            // super bomb to be used and both the ultra beam and reflect to be active.
            foreach (Buttons b in new[] { Buttons.RightTrigger, Buttons.RightShoulder, Buttons.LeftTrigger, Buttons.LeftShoulder })
            {
                GameHarness.Hold(PlayerIndex.One, b);
                Frames(3);
                GameHarness.Release(PlayerIndex.One);
                Frames(3);
            }
            Assert.Equal(bombs - 1, game.gameMgr.getCurrNumSuperBombs(0));
            Assert.True(game.powerupMgr[0].isUltraBeam(0) && game.powerupMgr[0].isReflectActive(0), "RB or LT did nothing");
            Assert.Equal(0, game.multiplierMgr.getNumPowerups(0, Enums.EpickupType.EpickupType_missileWingman));

            game.gameMgr.setCurrNumLives(0, 99); // the idle ship outlives the cut
            // The trial cut comes at 70 percent of the 31 s track, about 21.7 s, so 40 real
            // seconds leave room for the intro and for slow frames.
            Assert.True(Within(40, () => game.gameMgr.isGameOver()), "the trial round was not cut");
            Assert.InRange(game.gameMgr.getPercentComplete(), 0.7f, 0.8f);
            Assert.True(game.gameMgr.waveNum > 0 && game.gameMgr.getUnclampedMovingAve() > 0.01f, "no waves or no music");
            // The trial notice opens as the Error mode; A then leads to Game Over and A again to
            // the main menu.
            Assert.True(StepUntil(() => Mode == Enums.EgameMode.EgameMode_Error, 400));
            Go(Buttons.A, Enums.EgameMode.EgameMode_GameOver);
            Go(Buttons.A, Enums.EgameMode.EgameMode_MainMenu);
        }

        [Fact]
        public void FullRoundEndsWithTheTrackThroughGameOverToRank()
        {
            try
            {
                CsongSave beat = game.playerMgr.getSongSave(game.playerMgr.findSong("Beat Test", 31f));
                // 0.1 of the 31 s track is about 3.1 s, so the round beats the stored record
                // within the 10 s allowed below.
                beat.percentComplete = 0.1f; // a stored track record, passed 3 s in
                StartRound(false);
                game.gameMgr.setCurrNumLives(0, 99); // the idle ship outlives the track
                Assert.True(Within(10, () => GameHarness.Texts(game).Contains(game.strings.NewTrackRecord)), "no new track record");
                Assert.True(Within(60, () => game.gameMgr.isGameOver()), "the round did not end");
                // A round that runs until the track ends reports exactly 1.
                Assert.Equal(1f, game.gameMgr.getPercentComplete());
                Assert.True(StepUntil(() => Mode == Enums.EgameMode.EgameMode_GameOver, 400), "stuck in " + Mode);
                Go(Buttons.A, Enums.EgameMode.EgameMode_Rank);
            }
            finally
            {
                // StartRound(false) turned the simulated trial off; it is turned back on even when
                // an assert fails, since the game is shared with the other tests.
                Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void PausePausesTheMusicResumesRestartsQuitsAndComesOnWhenThePadIsUnplugged()
        {
            StartRound(true);
            // Back pauses the round, and the pause also pauses the media player.
            Go(Buttons.Back, Enums.EgameMode.EgameMode_Paused);
            Assert.Equal(MediaState.Paused, MediaPlayer.State);
            Go(Buttons.A, Enums.EgameMode.EgameMode_Playing);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);

            // A default GamePadState reports the pad as not connected, and that must bring up the
            // pause screen by itself.
            GamePad.SetState(PlayerIndex.One, new GamePadState());
            StepUntil(() => !game.transitionUI.isTransitionActive() && Mode == Enums.EgameMode.EgameMode_Paused, 100);
            // The pad is restored before the menu is used again.
            GameHarness.Release(PlayerIndex.One);
            Assert.Equal(Enums.EgameMode.EgameMode_Paused, Mode);

            Move(Buttons.DPadDown);
            // The first row down is Restart, which asks for confirmation; the second row down on
            // the confirmation carries it out.
            Go(Buttons.A, Enums.EgameMode.EgameMode_Confirm);
            Move(Buttons.DPadDown);
            Go(Buttons.A, Enums.EgameMode.EgameMode_Intro);
            Assert.True(StepUntil(() => Mode == Enums.EgameMode.EgameMode_Playing && !game.transitionUI.isTransitionActive(), 400));
            // The restarted round is less than 3 s into the track.
            Assert.True(game.music.getSongTimePlayedInSecs() < 3, "the track did not restart");

            Go(Buttons.Start, Enums.EgameMode.EgameMode_Paused);
            // Two rows down is Quit; B on its confirmation returns to the pause screen, and the
            // same steps repeated with one row down on the confirmation quit to the main menu.
            Move(Buttons.DPadDown, 2);
            Go(Buttons.A, Enums.EgameMode.EgameMode_Confirm);
            Go(Buttons.B, Enums.EgameMode.EgameMode_Paused);
            Move(Buttons.DPadDown, 2);
            Go(Buttons.A, Enums.EgameMode.EgameMode_Confirm);
            Move(Buttons.DPadDown);
            Go(Buttons.A, Enums.EgameMode.EgameMode_MainMenu);
        }

        [Theory]
        [InlineData(true, false, false, false, Enums.EgameMode.EgameMode_Error)]
        [InlineData(false, true, false, false, Enums.EgameMode.EgameMode_GameOverSurvival)]
        [InlineData(false, false, true, false, Enums.EgameMode.EgameMode_GameOverBossRush)]
        [InlineData(false, false, false, true, Enums.EgameMode.EgameMode_MainMenu)]
        [InlineData(false, false, false, false, Enums.EgameMode.EgameMode_GameOver)]
        public void HudRoutesTheEndOfARoundByTrialAndMode(bool trial, bool survival, bool bossRush, bool chill, Enums.EgameMode next)
        {
            // The game-type screen is opened first so no round and no transition are under way
            // when the HUD is opened directly.
            game.setGameMode(Enums.EgameMode.EgameMode_GameType);
            StepUntil(() => !game.transitionUI.isTransitionActive(), 200);
            // These flags are set directly; the HUD's choice of the next screen depends only on
            // them.
            game.isTrialMode = trial;
            game.survivalMode = survival;
            game.bossRush = bossRush;
            game.chillMode = chill;
            game.HUDMgr.openHUD();
            game.gameMgr.setGameOver(true);
            game.HUDMgr.process();
            // A single process call right after the game is over must not leave yet, because the
            // HUD waits its 2 s first.
            Assert.False(game.transitionUI.isTransitionActive(), "the HUD left before its 2 s");
            // Further process calls are made, at most 200, until the HUD starts its transition to
            // the next screen.
            for (int i = 0; i < 200 && !game.transitionUI.isTransitionActive(); i++)
                game.HUDMgr.process();
            StepUntil(() => !game.transitionUI.isTransitionActive(), 200);
            // The mode flags are cleared before the assert, so they stay cleared for the shared
            // game even if the assert fails.
            game.survivalMode = game.bossRush = game.chillMode = false;
            Assert.Equal(next, Mode);
        }
    }
}
