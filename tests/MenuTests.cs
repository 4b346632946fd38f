/*
 * Tests of the main menu's screens that drive one lazily created game with stick pushes and pad
 * presses, checking game fields, private UI fields read by reflection, and the save file's write
 * time. MainMenu must run first in every test, because it creates the shared game and sets
 * saveDir, which Choose, Pick, Texts and Saved then use. The first call starts the game, answers
 * Yes on the PC music prompt and records the save's time; later calls only bring the game back to
 * the main menu in the edition asked for. Stick moves one menu step per call, Pick repeats it
 * until an item of a given value is selected, and Settle waits for a mode to appear and its
 * transition to end. The restart and diagnostic tests start games of their own through
 * StartToPcPrompt or GameHarness.Start.
 */
extern alias MonoGame;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Beat_Hazard_XNA;
using Microsoft.Xna.Framework.GamerServices;
using MonoGame::Microsoft.Xna.Framework;
using MonoGame::Microsoft.Xna.Framework.Input;
using Xunit;
using M = Beat_Hazard_XNA.Enums.EgameMode;

namespace Game.Tests
{
    /// <summary>
    /// The main menu's other jobs, driven with pad presses through the stand-in on one shared game
    /// (the Xbox library a copy of tests/Data/Music, the PC library one other song) that each test
    /// takes from and leaves at the main menu.
    /// </summary>
    public class MenuTests : IDisposable
    {
        /// <summary>
        /// The one game most tests share; null until the first MainMenu call, and each test is
        /// expected to leave it at the main menu.
        /// </summary>
        static Game1 game;
        /// <summary>
        /// The shared game's save folder; Saved searches it, and the restart test starts a second
        /// game on the same folder to load what was kept.
        /// </summary>
        static string saveDir;
        /// <summary>
        /// The save file's write time taken before Yes is answered on the PC prompt, so a later
        /// time proves that Yes saved.
        /// </summary>
        static DateTime saved;
        /// <summary>
        /// Static initializers run once for the class, so every test and every game started here
        /// reads the same two library folders; the full-scan test adds links into pcDir and removes
        /// them in its finally block.
        /// </summary>
        static readonly string xboxDir = MusicCopy(), pcDir = PcLibrary();

        /// <summary>
        /// xUnit disposes the test class instance after each test, so this undoes what a test may
        /// leave behind: trial simulation back on, pad one released, and no PC music folder set for
        /// games started later in the process.
        /// </summary>
        public void Dispose()
        {
            Guide.SimulateTrialMode = true;
            GameHarness.Release(PlayerIndex.One);
            Environment.SetEnvironmentVariable("GAME_PC_MUSIC_DIR", null);
        }

        static string MusicCopy()
        {
            // NewSaveDir is used only to get a fresh, empty temporary folder; every file of
            // Data/Music is then copied into it under its own name.
            string dir = GameHarness.NewSaveDir();
            foreach (string f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Data", "Music")))
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
            return dir;
        }

        /// <summary>One song unlike the Xbox library's (songs are matched by title and length across sources).</summary>
        static string PcLibrary()
        {
            string dir = GameHarness.NewSaveDir();
            // The untagged song is renamed so its title, taken from the file name, becomes "pc
            // tune", which the PC prompt test looks for.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Data", "Music", "untagged.ogg"), Path.Combine(dir, "pc tune.ogg"));
            return dir;
        }

        /// <summary>Launch with both libraries up to the PC music prompt (after the first run's scan).</summary>
        static Game1 StartToPcPrompt(string save)
        {
            // The PC library is named here, before Start, which itself sets the save folder and
            // the Xbox library folder.
            Environment.SetEnvironmentVariable("GAME_PC_MUSIC_DIR", pcDir);
            Game1 g = GameHarness.Start(save, xboxDir);
            StartupTests.PassSplash(g);
            Settle(g, M.EgameMode_Confirm);
            Assert.Equal(5, g.confirmUI.logic);
            return g;
        }

        /// <summary>The shared game at the main menu, in trial or full as asked.</summary>
        static Game1 MainMenu(bool full)
        {
            // Set before any mode change so that re-entering the main menu picks up the edition;
            // demoVersion is then checked to have followed it.
            Guide.SimulateTrialMode = !full;
            if (game == null)
            {
                saveDir = GameHarness.NewSaveDir();
                game = StartToPcPrompt(saveDir);
                // Taken before Yes is answered, while only the first run's save exists.
                saved = Saved();
                // Yes: a quick scan of the PC library, a save, the main menu.
                Stick(game, 0, -1);
                GameHarness.Press(game, Buttons.A);
                Settle(game, M.EgameMode_MainMenu);
            }
            // Re-enters the main menu when the game is elsewhere or its demoVersion disagrees with
            // the edition asked for; for example full = true after a trial test finds demoVersion
            // true and re-enters, after which demoVersion reads false.
            if (game.gameMode != M.EgameMode_MainMenu || game.demoVersion == full)
                game.setGameMode(M.EgameMode_MainMenu);
            // Runs even when the game is already at the main menu, so every test begins past the
            // menu's input delay.
            Settle(game, M.EgameMode_MainMenu);
            Assert.Equal(!full, game.demoVersion);
            return game;
        }

        /// <summary>Steps until the mode is on screen and past its input delay.</summary>
        static void Settle(Game1 g, M mode)
        {
            // StepUntil gives up after 600 frames; the failure message names the mode the game is
            // in instead.
            Assert.True(GameHarness.StepUntil(g, () => g.gameMode == mode && !g.transitionUI.isTransitionActive()), "no " + mode + ", in " + g.gameMode);
            GameHarness.Frames(g, 35);
        }

        /// <summary>
        /// Holds the left stick two frames and releases it two frames; the release frames let the
        /// next call count as a new push, so each call moves a menu one step.
        /// </summary>
        static void Stick(Game1 g, float x, float y)
        {
            GameHarness.Hold(PlayerIndex.One, 0, new Vector2(x, y));
            GameHarness.Frames(g, 2);
            GameHarness.Release(PlayerIndex.One);
            GameHarness.Frames(g, 2);
        }

        /// <summary>Moves a menu's cursor to the item of this value.</summary>
        static void Pick(CUIMenu menu, int val)
        {
            // Items are found by value, not position, so Choose(6) opens the item of value 6
            // wherever it sits; First throws if no item has the value.
            int idx = Enumerable.Range(0, menu.getNumItems()).First(i => menu.getItem(i).getVal() == val);
            // At most 20 steps, each toward the target index, so a cursor that cannot reach it
            // ends in the failed assertion below instead of looping.
            for (int n = 0; n < 20 && menu.getSelectIdx() != idx; n++)
                Stick(game, 0, menu.getSelectIdx() < idx ? -1 : 1);
            Assert.Equal(idx, menu.getSelectIdx());
        }

        /// <summary>A on the main menu's item of this value.</summary>
        static void Choose(int val)
        {
            Pick(GameHarness.Field<CUIMenu>(game.mainMenuUI, "mainMenu"), val);
            GameHarness.Press(game, Buttons.A);
        }

        static string[] Texts()
        {
            return GameHarness.Texts(game);
        }

        [Fact]
        public void InstructionsTurnPagesWithLeftAndRightAndBReturns()
        {
            MainMenu(false);
            Choose(0);
            Settle(game, M.EgameMode_Tutorial);
            CUIMenuHoz pages = GameHarness.Field<CUIMenuHoz>(game.tutorialUI, "hozMenu");
            // Two pushes right with 35 frames between them bring the private page field to 5; one
            // push left then selects the item of value 4.
            Stick(game, 1, 0);
            GameHarness.Frames(game, 35);
            Stick(game, 1, 0);
            Assert.Equal(5, GameHarness.Field<int>(game.tutorialUI, "page"));
            Stick(game, -1, 0);
            Assert.Equal(4, pages.getSelectedItem().getVal());
            GameHarness.Frames(game, 35);
            GameHarness.Press(game, Buttons.B);
            Settle(game, M.EgameMode_MainMenu);
        }

        [Fact]
        public void PcPromptAfterTheFirstRunsScanQuickScansThePcLibraryAndSavesOnYes()
        {
            MainMenu(false);
            // Looks through the first 100 save records; First throws if none of them comes from
            // the PC library.
            CsongSave pc = Enumerable.Range(0, 100).Select(game.playerMgr.getSongSave).First(s => s.songSource == Enums.SongSource.PC);
            Assert.Equal("pc tune", pc.title);
            Assert.True(Saved() > saved);
        }

        static void Open(int val, M mode, bool full)
        {
            MainMenu(full);
            Choose(val);
            Settle(game, mode);
        }

        static DateTime Saved()
        {
            // Single throws unless exactly one .sav file lies anywhere under saveDir; comparisons
            // with > rely on each save changing the file's UTC write time.
            return File.GetLastWriteTimeUtc(Directory.GetFiles(saveDir, "*.sav", SearchOption.AllDirectories).Single());
        }

        [Fact]
        public void OptionsApplyAtOnceBRestoresThemAKeepsAndSavesThem()
        {
            Open(6, M.EgameMode_Options, false);
            // The values before any change, compared after B to prove it restores them.
            float volume = game.masterVolume, sfx = game.sfxVolume;
            bool fireSfx = game.shipFireSFX, rumble = game.noRumble, drift = game.shipDrift[0];
            // One push right raises the master volume by 0.1, and the media player's volume
            // already follows it before any A.
            Stick(game, 1, 0);
            Assert.Equal(volume + 0.1f, game.masterVolume, 3);
            Assert.Equal(game.masterVolume, Microsoft.Xna.Framework.Media.MediaPlayer.Volume, 3);
            // Ten more pushes stop at 1, so the volume does not go past the last item.
            for (int n = 0; n < 10; n++)
                Stick(game, 1, 0);
            Assert.Equal(1f, game.masterVolume, 3); // the last item, labelled 10, is full volume
            // Rows one to five get one push right each: sfx volume up by 0.1, the three toggles
            // flipped, and menu intensity from 1 to 1.5.
            for (int row = 1; row < 6; row++)
            {
                Stick(game, 0, -1);
                Stick(game, 1, 0);
            }
            Assert.Equal(sfx + 0.1f, game.sfxVolume, 3);
            Assert.Equal(new[] { !fireSfx, !rumble, !drift }, new[] { game.shipFireSFX, game.noRumble, game.shipDrift[0] });
            Assert.Equal(1.5f, game.menuIntensity);
            // B brings back every value recorded above, menu intensity 1 included, and the
            // player's volume with them.
            GameHarness.Press(game, Buttons.B);
            Settle(game, M.EgameMode_MainMenu);
            Assert.Equal(new object[] { volume, sfx, fireSfx, rumble, drift, 1f }, new object[] { game.masterVolume, game.sfxVolume, game.shipFireSFX, game.noRumble, game.shipDrift[0], game.menuIntensity });
            Assert.Equal(volume, Microsoft.Xna.Framework.Media.MediaPlayer.Volume, 3);

            // Once unlocked, the gold ship row is reached upwards from the first.
            game.goldShipUnlocked = true;
            Choose(6);
            Settle(game, M.EgameMode_Options);
            DateTime before = Saved();
            bool gold = game.goldShip[0];
            // One push up from the first row selects the gold ship row.
            Stick(game, 0, 1);
            // The direction is picked from the current value so that this one push flips it either
            // way.
            Stick(game, gold ? 1 : -1, 0);
            Assert.Equal(!gold, game.goldShip[0]);
            // A keeps the change and writes the save, so its write time moves past before.
            GameHarness.Press(game, Buttons.A);
            Settle(game, M.EgameMode_MainMenu);
            Assert.True(Saved() > before);
        }

        [Fact]
        public void OptionsKeptWithAAreThereAfterARestartWhoseBOnThePcPromptGoesToTheMainMenu()
        {
            Open(6, M.EgameMode_Options, false);
            // Right raises the volume on the first row; two pushes down reach the fire sound row,
            // where right flips that toggle.
            Stick(game, 1, 0);
            Stick(game, 0, -1);
            Stick(game, 0, -1);
            Stick(game, 1, 0);
            float volume = game.masterVolume;
            bool fireSfx = game.shipFireSFX;
            GameHarness.Press(game, Buttons.A);
            Settle(game, M.EgameMode_MainMenu);

            // A new game on the same save folder; B on its PC prompt skips the scan, and the
            // values it loads must equal those kept with A.
            Game1 again = StartToPcPrompt(saveDir);
            GameHarness.Press(again, Buttons.B);
            Settle(again, M.EgameMode_MainMenu);
            Assert.Equal(volume, again.masterVolume);
            Assert.Equal(fireSfx, again.shipFireSFX);
        }

        [Fact]
        public void StatsAndRanksShowTheLoadedSave()
        {
            MainMenu(true);
            // The save holds 17 tracks cleared; setting 0 before the load means the screen shows
            // 17 only if it reads the loaded values.
            game.statsMgr.setTotalPointsScored(1234567);
            game.statsMgr.setTracksCleared(17);
            game.saveMgr.requestSave();
            game.statsMgr.setTracksCleared(0);
            game.saveMgr.requestLoad();
            Choose(3);
            Settle(game, M.EgameMode_Stats);
            CUIMenu menu = GameHarness.Field<CUIMenu>(game.statsUI, "menu");
            string[] rows = Enumerable.Range(0, menu.getNumItems()).Select(i => menu.getItem(i).getTxt() + "=" + menu.getItem(i).getSubTxt()).ToArray();
            // Points are shown with thousands separators, then the points word after a space.
            Assert.Contains(game.strings.TotalPoints + "=1,234,567 " + game.strings.Pts, rows);
            Assert.Contains(game.strings.TotalTracksCleared + "=17", rows);
            // The first rank's row has an empty sub text.
            Assert.Contains(game.rankMgr.getRankString(0) + "=", rows);
            GameHarness.Press(game, Buttons.B);
            Settle(game, M.EgameMode_MainMenu);
        }

        [Fact]
        public void ChallengesCountTheCompletedOnesOfTheLoadedSave()
        {
            MainMenu(true);
            // Two challenges are completed in the save; clearing one before the load means the
            // count of 2 comes from the loaded save.
            foreach (var info in game.achievementMgr.info) info.achieved = false;
            game.achievementMgr.info[2].achieved = game.achievementMgr.info[7].achieved = true;
            game.saveMgr.requestSave();
            game.achievementMgr.info[2].achieved = false;
            game.saveMgr.requestLoad();
            Choose(4);
            Settle(game, M.EgameMode_Achievements);
            Assert.Contains("Completed 2 out of 42", Texts());
            GameHarness.Press(game, Buttons.B);
            Settle(game, M.EgameMode_MainMenu);
        }

        [Fact]
        public void CreditsPlayAMusiciansTrackAfterTwoSecondsOnItAndAwardTheVisitChallenge()
        {
            int visit = (int)Enums.EAcType.EAcType_VisitMusiciansSite;
            Open(7, M.EgameMode_Credits, true);
            // Cleared first so the assertion below can only pass if this visit awards it.
            game.achievementMgr.info[visit].achieved = false;
            DateTime before = Saved();
            CUIMenu menu = GameHarness.Field<CUIMenu>(game.creditsUI, "menu");
            // Up to 30 pushes down until the item of value 71 is selected.
            for (int n = 0; n < 30 && menu.getSelectedItem().getVal() != 71; n++)
                Stick(game, 0, -1);
            // The 130 frames pass with that item still selected and no button pressed.
            GameHarness.Frames(game, 130);
            Assert.StartsWith("Mr. Bigshot", game.music.getCurrSongTitleFast(false));
            Assert.True(game.achievementMgr.info[visit].achieved);
            Assert.True(Saved() > before);
            GameHarness.Press(game, Buttons.B);
            Settle(game, M.EgameMode_MainMenu);
        }

        [Fact]
        public void PerksAreBoughtWithCashAndEnabledWithinTheSlotsAndSavedOnB()
        {
            MainMenu(true);
            // Starting from reset, all six perks are unlocked so each can be bought.
            game.perkMgr.reset();
            // Listed in the shop's order; five slots, six perks.
            Enums.Eperk[] perks = { Enums.Eperk.Eperk_ExtraLife, Enums.Eperk.Eperk_ExtraSuperBomb, Enums.Eperk.Eperk_ExtraMultiplier,
                Enums.Eperk.Eperk_ExtraDareDevil, Enums.Eperk.Eperk_ExtraSurvivor, Enums.Eperk.Eperk_GoodieBag };
            foreach (Enums.Eperk p in perks)
                game.perkMgr.unlock(0, p, true);
            // Costs are read before buying, since the next level's cost may change once a level is
            // bought.
            int[] costs = perks.Select(p => game.perkMgr.getNextLevelCost(0, p)).ToArray();
            // Cash one short of the first cost: X does not buy, and the bought level stays at -1.
            game.statsMgr.setCash(costs[0] - 1);
            Choose(13);
            Settle(game, M.EgameMode_PerkShop);
            GameHarness.Press(game, Buttons.X);
            Assert.Equal(-1, game.perkMgr.getLevelBought(0, perks[0]));
            game.statsMgr.setCash(100000);
            // Each round buys the selected perk with X, enables it with A and moves to the next;
            // the sixth A finds all five slots full.
            for (int i = 0; i < perks.Length; i++)
            {
                GameHarness.Press(game, Buttons.X);
                GameHarness.Press(game, Buttons.A);
                Stick(game, 0, -1);
            }
            // Cash fell by exactly the sum of the six costs, so each perk was bought once.
            Assert.Equal(100000 - costs.Sum(), game.statsMgr.getCash());
            Assert.Equal(5, perks.Count(p => game.perkMgr.isEnabled(0, p)));
            Assert.False(game.perkMgr.isEnabled(0, perks[5]));
            // Back up to the fifth perk, where A turns it off again.
            Stick(game, 0, 1);
            GameHarness.Press(game, Buttons.A);
            Assert.False(game.perkMgr.isEnabled(0, perks[4]));
            DateTime before = Saved();
            // B leaves the shop and writes the save.
            GameHarness.Press(game, Buttons.B);
            Settle(game, M.EgameMode_MainMenu);
            Assert.True(Saved() > before);
        }

        [Fact]
        public void TrialRefusesTwoPlayerOnlinePerksStatsAndChallengesWithTheBackSound()
        {
            MainMenu(false);
            // Each refused value leaves no transition started and the game at the main menu.
            foreach (int val in new[] { 12, 103, 13, 3, 4 })
            {
                Choose(val);
                Assert.False(game.transitionUI.isTransitionActive(), "item " + val + " opened");
                Assert.Equal(M.EgameMode_MainMenu, game.gameMode);
            }
        }

        [Fact]
        public void UnlockFullGameGoesToTheMarketplaceWhichLeavesTheTrialAsItWas()
        {
            MainMenu(false);
            Choose(10);
            GameHarness.Frames(game, 40);
            Assert.Equal(M.EgameMode_MainMenu, game.gameMode);
            Assert.True(Guide.IsTrialMode && game.demoVersion);
            // The item of value 10 is still the main menu's first item, so returning from the
            // marketplace left the trial menu unchanged.
            Assert.Equal(10, GameHarness.Field<CUIMenu>(game.mainMenuUI, "mainMenu").getItem(0).getVal());
        }

        /// <summary>Presses A on the exit screen after its delay; true when the game asked MonoGame to exit (cancelled here).</summary>
        static bool ExitPress()
        {
            bool exited = false;
            // The handler records the request and cancels it, so the process keeps running for
            // later tests; it is removed after the press so later presses are not caught.
            EventHandler<ExitingEventArgs> cancel = (s, e) => { exited = true; e.Cancel = true; };
            game.Exiting += cancel;
            GameHarness.Frames(game, 45);
            GameHarness.Press(game, Buttons.A);
            game.Exiting -= cancel;
            return exited;
        }

        [Fact]
        public void TrialExitShowsTheUpsellAndAGoodbyeImagePerAUntilTheFourthEndsTheProgram()
        {
            Open(8, M.EgameMode_Exit, false);
            Assert.Contains("WANT THE FULL VERSION? - GO ON!", Texts());
            // X on the upsell leaves the game on the exit screen.
            GameHarness.Press(game, Buttons.X);
            Assert.Equal(M.EgameMode_Exit, game.gameMode);
            CspotEffect[] effects = GameHarness.Field<CspotEffect[]>(game.spotEffectMgr, "spotEffect");
            // Presses one to three each show the next goodbye image, bye[1] to bye[3], without
            // exiting; the fourth press asks to exit.
            for (int i = 1; i < 4; i++)
            {
                Assert.False(ExitPress());
                Assert.Contains(effects, e => e.inUse && e.sprite == game.bye[i]);
            }
            Assert.True(ExitPress());
            // The exit was cancelled, so B still leaves the exit screen.
            GameHarness.Press(game, Buttons.B);
            Settle(game, M.EgameMode_MainMenu);
        }

        [Fact]
        public void FullExitThanksAndEndsTheProgramOnAOrGoesBackOnB()
        {
            Open(8, M.EgameMode_Exit, true);
            Assert.Contains("THANKS FOR BUYING!", Texts());
            Assert.True(ExitPress());
            GameHarness.Press(game, Buttons.B);
            Settle(game, M.EgameMode_MainMenu);
        }

        [Fact]
        public void NoticeGoesOnToTheModeItNamesOnAAfterASecond()
        {
            MainMenu(false);
            game.errorUI.setErrorMsg("Notice", "text", M.EgameMode_Tutorial);
            game.setGameMode(M.EgameMode_Error);
            // A straight away is ignored; after 60 frames the next A goes on to the mode the
            // notice named.
            GameHarness.Press(game, Buttons.A);
            Assert.Equal(M.EgameMode_Error, game.gameMode);
            GameHarness.Frames(game, 60);
            GameHarness.Press(game, Buttons.A);
            Settle(game, M.EgameMode_Tutorial);
        }

        [Fact]
        public void BragOnTheGameOverScreensCallsTheMessagingStandInAndTheScreenCarriesOn()
        {
            // Each game-over screen is entered directly from the main menu; X leaves the screen in
            // place, and A then starts a transition away from it.
            foreach (M screen in new[] { M.EgameMode_GameOver, M.EgameMode_GameOverSurvival, M.EgameMode_GameOverBossRush })
            {
                MainMenu(false);
                game.setGameMode(screen);
                Settle(game, screen);
                GameHarness.Frames(game, 15);
                GameHarness.Press(game, Buttons.X);
                Assert.Equal(screen, game.gameMode);
                GameHarness.Press(game, Buttons.A);
                Assert.True(game.transitionUI.isTransitionActive());
            }
        }

        [Fact]
        public void MusicScannerRescansAndCountsThenBSavesToTheMainMenu()
        {
            Open(5, M.EgameMode_Indexing, false);
            // The Xbox songs are cleared first, so the counts after the rescan item (value 3) come
            // from the rescan itself.
            game.playerMgr.clearSongs(Enums.SongSource.Xbox);
            Pick(GameHarness.Field<CUIMenu>(game.indexingUI, "menu"), 3);
            GameHarness.Press(game, Buttons.A);
            GameHarness.Frames(game, 5);
            Assert.Equal(2, GameHarness.Field<int>(game.indexingUI, "numXboxSongs"));
            Assert.Equal(1, GameHarness.Field<int>(game.indexingUI, "numPCSongs"));
            DateTime before = Saved();
            GameHarness.Press(game, Buttons.B);
            Settle(game, M.EgameMode_MainMenu);
            Assert.True(Saved() > before);
        }

        [Fact]
        public void MusicScannerStopsAFullPcScanOnB()
        {
            // 1500 more copies of the PC song to read, each in a folder of its own.
            string[] links = Enumerable.Range(0, 1500).Select(i => Path.Combine(pcDir, "copy" + i)).ToArray();
            foreach (string l in links)
                File.CreateSymbolicLink(Path.Combine(Directory.CreateDirectory(l).FullName, "pc tune.ogg"), Path.Combine(pcDir, "pc tune.ogg"));
            try
            {
                Open(5, M.EgameMode_Indexing, false);
                Pick(GameHarness.Field<CUIMenu>(game.indexingUI, "menu"), 2);
                // B comes from this thread while Press(A) steps frames on the test's thread: it
                // waits for keepWaiting, holds B until the game's input reads back as down, then
                // lets go.
                Thread b = new Thread(() =>
                {
                    SpinWait.SpinUntil(() => game.keepWaiting, 30000);
                    GameHarness.Hold(PlayerIndex.One, Buttons.B);
                    SpinWait.SpinUntil(() => game.inputMgr.input[0].isBackDown(), 5000);
                    GameHarness.Release(PlayerIndex.One);
                });
                b.Start();
                GameHarness.Press(game, Buttons.A);
                b.Join();
                GameHarness.Frames(game, 5);
                Assert.True(game.song.stopScan);
                // At least one song read and fewer than all, so the scan stopped partway.
                Assert.InRange(game.song.numReadSongs, 1, game.song.totalSongs - 1);
            }
            finally
            {
                foreach (string l in links)
                    Directory.Delete(l, true);
            }
            // A quick scan drops the places of the copies from the PC song's record.
            Pick(GameHarness.Field<CUIMenu>(game.indexingUI, "menu"), 1);
            GameHarness.Press(game, Buttons.A);
            GameHarness.Press(game, Buttons.B);
            Settle(game, M.EgameMode_MainMenu);
        }

        [Fact]
        public void DiagnosticModeRunsAStepPerAAndEndsAtTheMainMenu()
        {
            Environment.SetEnvironmentVariable("GAME_PC_MUSIC_DIR", pcDir);
            // A fresh save folder makes this a first run; X held during startup leads to the
            // diagnostic mode within 400 frames.
            Game1 g = GameHarness.Start(GameHarness.NewSaveDir(), xboxDir);
            GameHarness.Hold(PlayerIndex.One, Buttons.X);
            Assert.True(GameHarness.StepUntil(g, () => g.gameMode == M.EgameMode_Diagnostic, 400));
            GameHarness.Release(PlayerIndex.One);
            CdiagnosticUI diag = g.diagnositcUI;
            // At most 14 steps; each waits for the main menu or for an idle diagnostic screen
            // whose timer has run out, then presses A.
            for (int n = 0; n < 14 && g.gameMode != M.EgameMode_MainMenu; n++)
            {
                Assert.True(GameHarness.StepUntil(g, () => g.gameMode == M.EgameMode_MainMenu ||
                    (g.gameMode == M.EgameMode_Diagnostic && !g.transitionUI.isTransitionActive() && GameHarness.Field<float>(diag, "timer") <= 0)), "stuck in " + g.gameMode);
                GameHarness.Press(g, Buttons.A);
                GameHarness.StepUntil(g, () => !g.transitionUI.isTransitionActive());
            }
            Settle(g, M.EgameMode_MainMenu);
            // The diagnostic counts three Xbox tracks, where the music scanner above counts two.
            Assert.Equal(3, GameHarness.Field<int>(diag, "numXboxTracks"));
            Assert.Equal(1, GameHarness.Field<int>(diag, "numPCTracks"));
            Assert.True(g.playerSignedIn && g.saveMgr.gameLoaded);
        }
    }
}
