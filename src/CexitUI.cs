/*
 * Runs the exit confirmation screen. openExitScreen stamps the farewell text and sets the A, B and
 * X button labels; process then runs each frame, and draw shows the spectrum bands. init must be
 * called first to attach the game. Player one's back returns to the main menu or the press-start
 * screen, X in trial mode opens the marketplace, and select presses advance a counter toward
 * game.Exit().
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Beat_Hazard_XNA
{
    public class CexitUI
    {
        Game1 game;
        float timer;
        /// <summary>
        /// Chooses where back leads: the main menu when true, the press-start screen otherwise.
        /// </summary>
        public bool fromMainMenu;

        /// <summary>
        /// Select counter. In trial mode it starts at 0, so four spaced select presses are needed
        /// (bye[1] to bye[3], then exit); otherwise it starts at 3 and the first press exits.
        /// </summary>
        int n;

        public CexitUI()
        {
        }

        public void init(Game1 gamePtr)
        {
            game = gamePtr;
        }

        public void openExitScreen()
        {
            float cy = game.height / 2;
            float cx = game.width / 2;

            n = 0;

            timer = 0.0f;

            if (game.isTrialMode == true)
            {
                game.spotEffectMgr.doStampInEffect("WANT THE FULL VERSION? - GO ON!", null, new Vector2(cx, game.safeY + 20), game.colTitle, 0.0f, 1.0f, 0.2f, true, true);
            }
            else
            {
                game.spotEffectMgr.doStampInEffect("THANKS FOR BUYING!", null, new Vector2(cx, cy), game.colTitle, 0.0f, 1.0f, 0.2f, true, true);
                cy += 50;
                game.spotEffectMgr.doStampInEffect("Look out for other versions of Beat Hazard Ultra!", null, new Vector2(cx, cy), game.colBody, 0.0f, 0.8f, 0.2f, true, false);
            }

            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, "BYE");
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, "I CHANGED MY MIND");


            if (game.isTrialMode == true)
            {
                game.spotEffectMgr.doStampInEffect("", game.bye[0], new Vector2(cx, cy + 20), game.colWhite, 0.02f, 0.8f, 0.5f, true, false);
                game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_X, true, game.strings.UnlockFullGame);
            }
            else
            {
                n = 3;
            }
        }

        public void process()
        {
            float cy = game.height / 2;
            float cx = game.width / 2;

            timer += game.frameTimeX;

			// If the platform's trial state no longer matches the one the screen was built for,
			// its text and buttons are out of date, so the screen leaves for the main menu.
			if (Guide.IsTrialMode != game.isTrialMode) {
				game.setGameMode (Enums.EgameMode.EgameMode_MainMenu);
				return;
			}

            if (game.inputMgr.input[0].isBackPressed() == true)
            {
                if (fromMainMenu == true)
                {
                    game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
                }
                else
                {
                    game.setGameMode(Enums.EgameMode.EgameMode_PressStart);
                }
            }

            // An exception from the marketplace path ends this call early, which also skips the
            // select handling below for this frame.
            if ((game.isTrialMode == true) && (game.inputMgr.input[0].isXPressed() == true))
            {   
                try // sometimes a shitty error happens here, just catch it and keep moving along
                {

                    if (game.isSignedIntoLive() == true)
                        Guide.ShowMarketplace(game.playerIndex[0]);
                    else
                    {
                        game.errorUI.setErrorMsg(game.strings.Error_MarketPlace1, game.strings.Error_MarketPlace2, Enums.EgameMode.EgameMode_MainMenu);
                        game.setGameMode(Enums.EgameMode.EgameMode_Error);
                    }

                    
                }

                catch (System.Exception)
                {
                    return; // shitty error, get out
                }
            }
                

            // Select is ignored until 0.75 of accumulated frameTimeX has passed since opening or
            // since the last counted press, because the timer is reset on each press.
            if (timer < 0.75f)
                return;

            if (game.inputMgr.input[0].isSelectPressed() == true)
            {
                timer = 0;
                n++;
                if (n == 1)
                    game.spotEffectMgr.doStampInEffect("", game.bye[1], new Vector2(cx, cy - 10), game.colWhite, -0.04f, 0.8f, 0.01f, true, false);
                if (n == 2)
                    game.spotEffectMgr.doStampInEffect("", game.bye[2], new Vector2(cx + 40, cy - 35), game.colWhite, 0.06f, 0.8f, 0.01f, true, false);
                if (n == 3)
                    game.spotEffectMgr.doStampInEffect("", game.bye[3], new Vector2(cx + 20, cy - 20), game.colWhite, -0.08f, 0.8f, 0.01f, true, false);
                if (n == 4)
                    game.Exit();
            }
        }

        public void draw()
        {
            game.pressStartUI.drawSpectrumBands();
        }
    }
}
