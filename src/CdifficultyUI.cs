/*
 * Runs the difficulty-selection screen. init builds the five-entry menu, and openDifficultyScreen
 * is called each time the screen is shown: it restarts the input timer, sets the button bar and
 * colours the two perk-locked entries. process and draw then run every frame. process reads player
 * 0's input, refuses locked entries and writes the chosen index straight into
 * gameMgr.gameDifficulty before changing game mode, while draw shows the explanation for the
 * highlighted entry. The elite and elite10 flags are shared by these calls and are refreshed only
 * by openDifficultyScreen.
 */
namespace Beat_Hazard_XNA {
    using Microsoft.Xna.Framework;

    public class CdifficultyUI {
        Game1 game;
        /// <summary>
        /// Seconds since openDifficultyScreen; process lets the menu move at once but ignores
        /// select and back until this reaches 0.5.
        /// </summary>
        float timer;

        /// <summary>
        /// True when perk Eperk_InsaneMode has a bought level (getLevelBought not -1) for slot 0;
        /// unlocks menu entry 3.
        /// </summary>
        bool elite;
        /// <summary>
        /// Same as elite but for Eperk_SuicidalMode, and it unlocks menu entry 4.
        /// </summary>
        bool elite10;

        CUIMenu menu;

        public CdifficultyUI() {
        }

        public void init(Game1 gamePtr) {
            this.game = gamePtr;
            this.menu = new CUIMenu();
            this.menu.init(game);
            // The top sits 120 px below the safe area, under the title stamped at safeY + 20, and
            // the height removes safeY + 150 from both top and bottom.
            this.menu.setPosSize(game.safeX, game.safeY + 120, game.width - game.safeX * 2, game.height - (game.safeY + 150) * 2);

            menu.clearMenuItems();
            // Item ids 0 to 4 must stay in Enums.Edifficulty order, because process casts the
            // selected index directly to that enum.
            menu.addItem(0, game.strings.EASY, "", null, true, Game1.Color_Body);
            menu.addItem(1, game.strings.NORMAL, "", null, true, Game1.Color_Body);
            menu.addItem(2, game.strings.HARDCORE, "", null, true, Game1.Color_Body);
            menu.addItem(3, game.strings.INSANE, "", null, true, Game1.Color_Body);
            menu.addItem(4, game.strings.SUICIDAL, "", null, true, Game1.Color_Body);
            // Normal starts highlighted; openDifficultyScreen does not reset the selection, so it
            // carries over between visits.
            menu.setSelectIdx(1);
        }

        public void openDifficultyScreen() {
            float _y = game.safeY + 20;
            float _x = game.width / 2f;
            Vector2 pos = new Vector2(_x, _y);

            game.spotEffectMgr.doStampInEffect(game.strings.SELECTDIFFICULTY, null, pos, Game1.Color_Title);

            timer = 0;

            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.OK);
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, game.strings.Back);

            if (game.perkMgr.getLevelBought(0, Enums.Eperk.Eperk_InsaneMode) != -1) {
                elite = true;
            } else {
                elite = false;
            }

            if (game.perkMgr.getLevelBought(0, Enums.Eperk.Eperk_SuicidalMode) != -1) {
                elite10 = true;
            } else {
                elite10 = false;
            }

            // Red only marks a locked entry; it can still be highlighted, but process rejects it.
            if (elite) {
                menu.getItem(3).setColour(Game1.Color_Body);
            } else {
                menu.getItem(3).setColour(Color.Red);
            }
            if (elite10) {
                menu.getItem(4).setColour(Game1.Color_Body);
            } else {
                menu.getItem(4).setColour(Color.Red);
            }
        }

        public void process() {
            timer += game.frameTimeX;

            menu.process();

            // Only confirm and back wait for the half second; menu.process above has already
            // handled navigation this frame.
            if (timer < 0.5f) {
                return;
            }

            if (game.inputMgr.input[0].isSelectPressed()) {
                // A locked entry plays the back sound and leaves the game mode unchanged.
                if (menu.getSelectIdx() == 3 && !elite) {
                    game.audioMgr.playUiBack();
                    return;
                } else if (menu.getSelectIdx() == 4 && !elite10) {
                    game.audioMgr.playUiBack();
                    return;
                }
                game.audioMgr.playUiSelect();
                // The index goes through byte to Edifficulty, so index 2 (HARDCORE) becomes enum
                // value 2.
                game.gameMgr.gameDifficulty = (Enums.Edifficulty)(byte)menu.getSelectIdx();

                game.setGameMode(Enums.EgameMode.EgameMode_Intensity);
            } else if (game.inputMgr.input[0].isBackPressed()) {
                game.audioMgr.playUiBack();
                game.setGameMode(Enums.EgameMode.EgameMode_SelectMusic);
            }
        }

        public void draw() {
            Vector2 pos = Vector2.Zero;

            menu.draw();

            pos.X = game.width / 2f;
            // Explanation text is anchored 150 px above the bottom, and any second line is drawn
            // 30 px lower.
            pos.Y = game.height - 150;

            if (menu.getSelectIdx() == 0) {
                game.drawString(game.strings.DiffEasyExp, pos, 0f, Game1.Color_Title, 0.8f);
            } else if (menu.getSelectIdx() == 1) {
                game.drawString(game.strings.DiffNormalExp, pos, 0f, Game1.Color_Title, 0.8f);
            } else if (menu.getSelectIdx() == 2) {
                game.drawString(game.strings.DiffHardcoreExp1, pos, 0f, Game1.Color_Title, 0.8f);
                pos.Y += 30;
                game.drawString(game.strings.DiffHardcoreExp2, pos, 0f, Game1.Color_Title, 0.8f);
            } else if (menu.getSelectIdx() == 3) {
                game.drawString(game.strings.DiffInsaneExp, pos, 0f, Game1.Color_Title, 0.8f);
                pos.Y += 30;
                // The extra line for entry 3 appears only once it is unlocked; entry 4 follows the
                // same rule with elite10.
                if (elite) {
                    game.drawString(game.strings.DiffInsaneExp3, pos, 0f, Game1.Color_Title, 0.8f);
                }
            } else if (menu.getSelectIdx() == 4) {
                game.drawString(game.strings.DiffSuicidalExp, pos, 0f, Game1.Color_Title, 0.8f);
                pos.Y += 30;
                if (elite10) {
                    game.drawString(game.strings.DiffSuicidalExp3, pos, 0f, Game1.Color_Title, 0.8f);
                }
            }
        }
    }
}
