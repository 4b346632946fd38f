/*
 * Runs the pre-game settings screen as a vertical stack of horizontal menus: start, difficulty,
 * visual intensity, perks, game mode and radio duration. The field mode is the focused row. init
 * creates the menus, postLoadInit lays them out and fills the fixed items, and openScreen
 * recomputes per-visit state each time the screen opens: locked difficulties, reachable rows and
 * forced difficulty. process copies selections into game state every frame and handles navigation,
 * confirm and back. draw renders only the rows that are currently available. processMode must run
 * after every focus change to keep the active menu and the A button in step.
 */
using Microsoft.Xna.Framework;

namespace Beat_Hazard_XNA
{
    public class CgameSettingsUI
    {
        Game1 game;

        float timer;

        /// <summary>
        /// True when the Insane perk has been bought; while false, difficulty item 3 is shown in
        /// red and cannot be started.
        /// </summary>
        bool elite;
        /// <summary>
        /// The same for the Suicidal perk and difficulty item 4.
        /// </summary>
        bool elite10;
        /// <summary>
        /// Focused row: 0 start, 1 difficulty, 2 intensity, 3 perks, 4 game mode, 5 radio. These
        /// match the rows laid out at yGap multiples in postLoadInit.
        /// </summary>
        int mode;
        /// <summary>
        /// Highest row the focus can reach before wrapping. It is 3 normally and 4 in co-op. It
        /// becomes 5 when playing radio outside boss rush, survival and chill modes.
        /// </summary>
        int maxMode;

        /// <summary>
        /// Set in chill mode; hides the perk row and makes navigation skip row 3.
        /// </summary>
        bool noPerks;
        /// <summary>
        /// Set for boss rush and survival; hides the difficulty row, makes navigation skip row 1
        /// and pins difficulty to item 2.
        /// </summary>
        bool noDiff;

        CUIMenuHoz startMenu;
        CUIMenuHoz diffMenu;
        CUIMenuHoz intensityMenu;
        CUIMenuHoz perkMenu;
        CUIMenuHoz coopMenu;
        CUIMenuHoz radioMenu;

        /// <summary>
        /// Remembered across visits to the screen. process only updates the difficulty while noDiff
        /// is false, so the forced boss-rush or survival value never replaces the player's choice.
        /// </summary>
        public int defaultDifficultySetting;
        public int defaultVisualSetting;

        private void processMode()
        {
            // Every menu is deactivated first, so exactly one row, chosen by mode, is active
            // afterwards.
            startMenu.setActive(false);
            diffMenu.setActive(false);
            intensityMenu.setActive(false);
            coopMenu.setActive(false);
            perkMenu.setActive(false);
            radioMenu.setActive(false);
            // The demo tip is cleared here and only set again while the perk row is focused.
            perkMenu.getItem(0).setTipTxt("");

            if (mode == 0)
            {
                startMenu.setActive(true);
            }

            if (mode == 1)
            {
                diffMenu.setActive(true);
            }

            if (mode == 2)
            {
                intensityMenu.setActive(true);
            }

            if (mode == 3)
            {
                perkMenu.setActive(true);
                if (game.demoVersion)
                {
                    perkMenu.getItem(0).setTipTxt(game.strings.ErrorNoFeature1);
                }
            }

            if (mode == 4)
            {
                coopMenu.setActive(true);
            }

            if (mode == 5)
            {
                radioMenu.setActive(true);
            }

            if (!game.coop)
            {
                coopMenu.setHidden(true);
            }
            else
            {
                coopMenu.setHidden(false);
            }

            if (mode == 3)
            {
                // Only the perk row and the start row keep the A button; any other row clears it.
                game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.MANAGEPERKS);
            }
            else if (mode == 0)
            {
                game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.STARTGAME);
                // A stays visible but is made inactive when a locked difficulty is selected, e.g.
                // item 3 while the Insane perk is not owned. process only accepts a confirm while
                // A is active.
                if (diffMenu.getSelectIdx() == 3 && elite == false)
                {
                    game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_A, false);
                }
                else if (diffMenu.getSelectIdx() == 4 && elite10 == false)
                {
                    game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_A, false);
                }
                else
                {
                    game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_A, true);
                }
            }
            else
            {
                game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, false, "");
            }
        }

        public CgameSettingsUI()
        {
        }

        public void init(Game1 gamePtr)
        {
            game = gamePtr;
            startMenu = new CUIMenuHoz();
            diffMenu = new CUIMenuHoz();
            intensityMenu = new CUIMenuHoz();
            perkMenu = new CUIMenuHoz();
            coopMenu = new CUIMenuHoz();
            radioMenu= new CUIMenuHoz();
            startMenu.init(game);
            diffMenu.init(game);
            intensityMenu.init(game);
            perkMenu.init(game);
            coopMenu.init(game);
            radioMenu.init(game);
            // Item indices rather than values: 1 is NORMAL in the difficulty list and 2 is 100% in
            // the intensity list.
            defaultDifficultySetting = 1;
            defaultVisualSetting = 2;
        }

        public void postLoadInit()
        {
            // A 500-wide menu starting here spans game.width2 ± 250.
            int x = ((int)game.width2 - 250);

            const int yGap = 80;
            int y = 150;
            int xOffset = 0;
            if (!game.widescreen)
            {
                xOffset -= 150;
            }

            // Each row sits at safeY + 150 + 80 × row, so the radio row is at safeY + 550.
            startMenu.setPosSize(x, game.safeY + y, 500, 50);
            startMenu.setTitle("");
            startMenu.setTitleSize(0.7f);
            startMenu.setTextScale(0.7f);
            diffMenu.setPosSize(x, game.safeY + y + yGap, 500, 50);
            diffMenu.setTitle(game.strings.Difficulty);
            diffMenu.setTitleSize(0.7f);
            diffMenu.setTextScale(0.7f);
            intensityMenu.setPosSize(x, game.safeY + y + yGap * 2, 500, 50);
            intensityMenu.setTitle(game.strings.VisualIntensity);
            intensityMenu.setTitleSize(0.7f);
            intensityMenu.setTextScale(0.7f);
            perkMenu.setPosSize(x, game.safeY + y + yGap * 3, 500, 50);
            perkMenu.setTitle("");
            perkMenu.setTitleSize(0.7f);
            perkMenu.setTextScale(0.7f);
            coopMenu.setPosSize(x, game.safeY + y + yGap * 4, 500, 50);
            coopMenu.setTitle(game.strings.GameMode);
            coopMenu.setTitleSize(0.7f);
            coopMenu.setTextScale(0.7f);
            radioMenu.setPosSize(x, game.safeY + y + yGap * 5, 500, 50);
            radioMenu.setTitle(game.strings.RadioDuration);
            radioMenu.setTitleSize(0.7f);
            radioMenu.setTextScale(0.7f);

            startMenu.clearMenuItems();
            startMenu.addItem(0, game.strings.StartGame, null, true, Game1.Color_Body);

            diffMenu.clearMenuItems();
            diffMenu.addItem(0, game.strings.EASY, null, true, Game1.Color_Body);
            diffMenu.addItem(1, game.strings.NORMAL, null, true, Game1.Color_Body);
            diffMenu.addItem(2, game.strings.HARDCORE, null, true, Game1.Color_Body);
            diffMenu.addItem(3, game.strings.INSANE, null, true, Game1.Color_Body);
            diffMenu.addItem(4, game.strings.SUICIDAL, null, true, Game1.Color_Body);

            diffMenu.setSelectIdx(1);

            coopMenu.clearMenuItems();
            coopMenu.addItem(0, game.strings.CoOp, null, true, Game1.Color_Body);
            coopMenu.addItem(1, game.strings.Head2Head, null, true, Game1.Color_Body);
            coopMenu.addItem(2, game.strings.BossRushMode, null, true, Game1.Color_Body);
            coopMenu.addItem(3, game.strings.SurvivalMode, null, true, Game1.Color_Body);

            intensityMenu.clearMenuItems();
            // Each item's value is its percentage; process divides it by 100, so 150% gives a
            // gameIntensity of 1.5.
            intensityMenu.addItem(50, "50%", null, true, Game1.Color_Body);
            intensityMenu.addItem(75, "75%", null, true, Game1.Color_Body);
            intensityMenu.addItem(100, "100%", null, true, Game1.Color_Body);
            intensityMenu.addItem(150, "150%", null, true, Game1.Color_Body);
            intensityMenu.addItem(200, "200%", null, true, Game1.Color_Body);
            intensityMenu.setSelectIdx(2);

            radioMenu.clearMenuItems();
            // Radio item values are indices 0 to 8, not minutes.
            radioMenu.addItem(0, "4 mins", null, true, Game1.Color_Body);
            radioMenu.addItem(1, "6 mins", null, true, Game1.Color_Body);
            radioMenu.addItem(2, "8 mins", null, true, Game1.Color_Body);
            radioMenu.addItem(3, "10 mins", null, true, Game1.Color_Body);
            radioMenu.addItem(4, "15 mins", null, true, Game1.Color_Body);
            radioMenu.addItem(5, "20 mins", null, true, Game1.Color_Body);
            radioMenu.addItem(6, "25 mins", null, true, Game1.Color_Body);
            radioMenu.addItem(7, "30 mins", null, true, Game1.Color_Body);
            radioMenu.addItem(8, "60 mins", null, true, Game1.Color_Body);
            radioMenu.setSelectIdx(0);

            mode = 0;
        }

        public void openScreen()
        {
            float x;
            float y;
            x = game.width / 2;
            y = game.safeY + 20;
            Vector2 pos = new Vector2(x,y);
            game.spotEffectMgr.doStampInEffect(game.strings.GAMESETTINGS, null, pos, Game1.Color_Title, 0, 1, 0.2f, true, true);
            timer = 0;
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.OK);
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, game.strings.Back);
            // The perk item is rebuilt on every visit so it can be red in the demo and normal
            // otherwise.
            perkMenu.clearMenuItems();

            if (game.demoVersion)
            {
                perkMenu.addItem(0, game.strings.ManagePerks, null, true, Color.Red);
            }
            else
            {
                perkMenu.addItem(0, game.strings.ManagePerks, null, true, Game1.Color_Body);
            }

            // A result of -1 from getLevelBought means the perk has not been bought.
            if (game.perkMgr.getLevelBought(0, Enums.Eperk.Eperk_InsaneMode, false) != -1)
            {
                elite = true;
            }
            else{
                elite = false;
            }
            if (game.perkMgr.getLevelBought(0, Enums.Eperk.Eperk_SuicidalMode, false) != -1)
            {
                elite10 = true;
            }
            else
            {
                elite10 = false;
            }

            if (elite)
            {
                diffMenu.getItem(3).setColour(Game1.Color_Body);
            }
            else
            {
                diffMenu.getItem(3).setColour(Color.Red);
            }
            if (elite10)
            {
                diffMenu.getItem(4).setColour(Game1.Color_Body);
            }
            else
            {
                diffMenu.getItem(4).setColour(Color.Red);
            }

            // Recomputed on each visit from the current co-op, radio and mode flags.
            if (game.coop)
            {
                maxMode = 4;
            }
            else
            {
                maxMode = 3;
            }

            if (game.music.isRadio)
            {
                if (!game.bossRush && !game.survivalMode && !game.chillMode)
                {
                    maxMode = 5;
                }
            }
            mode = 0;
            // Focus always returns to the start row when the screen opens.
            processMode();
            noPerks = false;
            noDiff = false;
            if (game.chillMode)
            {
                noPerks = true;
            }
            intensityMenu.setSelectIdx(defaultVisualSetting);

            // Boss rush and survival force difficulty item 2 (HARDCORE) and hide the difficulty
            // row; other modes restore the remembered choice.
            if (game.bossRush || game.survivalMode)
            {
                noDiff = true;
                diffMenu.setSelectIdx(2);
            }
            else
            {
                diffMenu.setSelectIdx(defaultDifficultySetting);
            }
        }

        public void process()
        {
            timer += game.frameTimeX;

            startMenu.process();
            diffMenu.process();
            intensityMenu.process();
            coopMenu.process();
            perkMenu.process();
            radioMenu.process();

            ////////// settings

            game.gameIntensity = (intensityMenu.getSelectedItem().getVal() / 100.0f);

            // The difficulty enum value is the menu index, e.g. SUICIDAL at index 4 becomes
            // (Edifficulty)4.
            game.gameMgr.gameDifficulty = (Enums.Edifficulty)(byte)(diffMenu.getSelectIdx());
            if (noDiff == false)
            {
                defaultDifficultySetting = diffMenu.getSelectIdx();
            }

            defaultVisualSetting = intensityMenu.getSelectIdx();

            // In co-op the game-mode row rewrites the mode flags every frame. Leaving boss rush or
            // survival restores the remembered difficulty before noDiff is cleared. maxMode is
            // rebuilt because the chosen mode decides whether the radio row can be reached.
            if (game.coop)
            {
                if (coopMenu.getSelectIdx() == 0)
                {
                    game.head2head = false;
                    game.bossRush = false;
                    game.survivalMode = false;
                    if (noDiff)
                    {
                        diffMenu.setSelectIdx(defaultDifficultySetting);
                    }
                    noDiff = false;
                }
                else if (coopMenu.getSelectIdx() == 1)
                {
                    game.head2head = true;
                    game.bossRush = false;
                    game.survivalMode = false;
                    if (noDiff)
                    {
                        diffMenu.setSelectIdx(defaultDifficultySetting);
                    }
                    noDiff = false;
                }
                else if (coopMenu.getSelectIdx() == 2)
                {
                    game.head2head = false;
                    game.bossRush = true;
                    game.survivalMode = false;
                    noDiff = true;
                    diffMenu.setSelectIdx(2);
                }
                else if (coopMenu.getSelectIdx() == 3)
                {
                    game.head2head = false;
                    game.bossRush = false;
                    game.survivalMode = true;
                    noDiff = true;
                    diffMenu.setSelectIdx(2);
                }
                maxMode = 4;

                if (game.music.isRadio)
                {
                    if (!game.bossRush && !game.survivalMode && !game.chillMode)
                    {
                        maxMode = 5;
                    }
                }
            }

            // All confirm, back and navigation input is ignored for the first 0.2 seconds after
            // openScreen.
            if (timer >= 0.2f)
            {
                // Needs A to be active as well as pressed, so a locked difficulty on the start row
                // cannot confirm.
                if (game.inputMgr.input[0].isSelectPressed() && game.buttonBarUI.isButtonActive(Enums.Ebuttons.Ebuttons_A))
                {
                    // On the perk row, confirm opens the perk shop; the demo only plays the back
                    // sound.
                    if (mode == 3)
                    {
                        // cannot access in demo
                        if (game.demoVersion)
                        {
                            game.audioMgr.playUiBack();
                        }
                        else
                        {
                            game.audioMgr.playUiSelect();
                            game.perkShopUI.fromMainMenu = false;
                            game.setGameMode(Enums.EgameMode.EgameMode_PerkShop);
                        }
                    }
                    else
                    {
                        // Any other confirm starts the game, but still rejects a locked difficulty
                        // with the back sound.
                        if (diffMenu.getSelectIdx() == 3 && elite == false)
                        {
                            game.audioMgr.playUiBack();
                        }
                        else if (diffMenu.getSelectIdx() == 4 && elite10 == false)
                        {
                            game.audioMgr.playUiBack();
                        }
                        else
                        {
                            game.audioMgr.playUiSelect();
                            game.startIntro();
                        }
                    }
                }
                else if (game.inputMgr.input[0].isBackPressed())
                {
                    game.audioMgr.playUiBack();
                    // Back returns to music selection when a track is being chosen, otherwise to
                    // the game-type screen.
                    if (game.playType == Enums.EplayType.EplayType_ChooseTrack)
                    {
                        game.setGameMode(Enums.EgameMode.EgameMode_SelectMusic);
                    }
                    else
                    {
                        game.setGameMode(Enums.EgameMode.EgameMode_GameType);
                    }
                }
                else
                {
                    if (game.inputMgr.input[0].isDownPressed())
                    {
                        // Moves focus down, wrapping from maxMode to 0 and skipping unavailable
                        // rows. For example, with maxMode 3, noDiff set and focus on 0, row 1 is
                        // skipped and focus lands on 2. Row 0 is never skipped, so the loop always
                        // ends.
                        while (true)
                        {
                            mode++;
                            if (mode > maxMode)
                            {
                                mode = 0;
                            }
                            if (noPerks)
                            {
                                if (mode == 3)
                                {
                                    continue;
                                }
                            }

                            if (noDiff)
                            {
                                if (mode == 1)
                                {
                                    continue;
                                }
                            }
                            if (!game.coop)
                            {
                                if (mode == 4)
                                {
                                    continue;
                                }
                            }
                            if (!game.music.isRadio)
                            {
                                if (!game.bossRush && !game.survivalMode && !game.chillMode && mode==5)
                                {
                                    continue;
                                }
                            }
                            break;
                        }
                        game.audioMgr.playUi1();
                        // Resyncs the active menu and the A button with the new focus.
                        processMode();
                    }
                    if (game.inputMgr.input[0].isUpPressed())
                    {

                        // Mirror of the downward walk: below 0 wraps to maxMode, and the same rows
                        // are skipped.
                        while (true)
                        {
                            mode--;
                            if (mode < 0)
                            {
                                mode = maxMode;
                            }
                            if (noPerks)
                            {
                                if (mode == 3)
                                {
                                    continue;
                                }
                            }

                            if (noDiff)
                            {
                                if (mode == 1)
                                {
                                    continue;
                                }
                            }
                            if (!game.coop)
                            {
                                if (mode == 4)
                                {
                                    continue;
                                }
                            }
                            if (!game.music.isRadio)
                            {
                                if (!game.bossRush && !game.survivalMode && !game.chillMode && mode==5)
                                {
                                    continue;
                                }
                            }
                            break;
                        }
                        game.audioMgr.playUi1();
                        processMode();
                    }
                }
            }
        }

        public void draw()
        {
            // draw menu options
            startMenu.draw();

            if (!noPerks)
            {
                perkMenu.draw();
            }

            if (!noDiff)
            {
                diffMenu.draw();
            }
            intensityMenu.draw();

            // Always drawn; outside co-op processMode has already set it hidden.
            coopMenu.draw();
            // Uses the same condition that lets maxMode reach row 5, so the radio row is only
            // drawn when it can be reached.
            if (game.music.isRadio)
            {
                if (!game.bossRush && !game.survivalMode && !game.chillMode)
                {
                    radioMenu.draw();
                }
            }
        }
    }
}
