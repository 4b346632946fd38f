/*
 * Starts the game in a given save directory and carries it past the splash and title screens to
 * the main menu, and checks that a first start indexes and saves while a second start loads that
 * save without indexing. StartToMainMenu is also the entry point that the single-player and
 * two-player tests use to build their shared game.
 */
extern alias MonoGame;
using System.IO;
using Beat_Hazard_XNA;
using MonoGame::Microsoft.Xna.Framework;
using MonoGame::Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    public class StartupTests
    {
        /// <summary>Launch, splash, A, PressStart, A, storage, load: up to the main menu.</summary>
        public static Game1 StartToMainMenu(string saveDir, string musicDir = null)
        {
            // A null musicDir is passed on unchanged to GameHarness.Start.
            Game1 game = GameHarness.Start(saveDir, musicDir);
            PassSplash(game);
            Assert.True(GameHarness.StepUntil(game, () => game.gameMode == Enums.EgameMode.EgameMode_MainMenu), "no main menu, stuck in " + game.gameMode);
            return game;
        }

        /// <summary>A on the splash once it has loaded, then A on the title screen.</summary>
        public static void PassSplash(Game1 game)
        {
            GameHarness.Hold(PlayerIndex.One, Buttons.A);
            // A is held until the splash has loaded and moved on to PressStart, for at most 300
            // frames.
            Assert.True(GameHarness.StepUntil(game, () => game.gameMode == Enums.EgameMode.EgameMode_PressStart, 300), "no PressStart");
            GameHarness.Release(PlayerIndex.One);
            // A is released and 30 frames pass, so the next press on the title screen is a new
            // one.
            GameHarness.Frames(game, 30);
            GameHarness.Press(game, Buttons.A);
        }

        [Fact]
        public void FirstStartIndexesAndSavesThenSecondStartLoadsTheSaveWithoutIndexing()
        {
            string saveDir = GameHarness.NewSaveDir();
            Game1 game = StartToMainMenu(saveDir);
            Assert.True(game.playerSignedIn);
            // Exactly one .sav file, searched for in every subfolder, must exist after the first
            // start.
            Assert.True(Directory.GetFiles(saveDir, "*.sav", SearchOption.AllDirectories).Length == 1, "the first run's indexing did not save");
            game.statsMgr.setCash(4321);
            game.masterVolume = 0.25f;
            game.achievementMgr.info[5].achieved = true;
            // The cash, volume and achievement changed here must all come back after the restart.
            game.saveMgr.requestSave();

            // The second start uses the same save directory, so it finds the first start's save.
            game = GameHarness.Start(saveDir);
            bool indexed = false;
            PassSplash(game);
            // indexed |= records whether Indexing was ever the mode, and && false makes that part
            // always false, so the wait ends only at the main menu.
            GameHarness.StepUntil(game, () => (indexed |= game.gameMode == Enums.EgameMode.EgameMode_Indexing) && false || game.gameMode == Enums.EgameMode.EgameMode_MainMenu);
            Assert.Equal(Enums.EgameMode.EgameMode_MainMenu, game.gameMode);
            Assert.False(indexed);
            Assert.Equal(4321, game.statsMgr.getCash());
            Assert.Equal(0.25f, game.masterVolume);
            Assert.True(game.achievementMgr.info[5].achieved);
        }
    }
}
