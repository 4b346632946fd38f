/*
 * Shows a stamped error screen and waits for player one to acknowledge it. setErrorMsg stores two
 * message lines and the mode to go to next; openErrorUI must follow it, since it stamps those
 * lines plus a heading and two logos through the spot effect manager. process blocks input for the
 * first second, then offers an OK button and switches to the stored mode on select or back. draw
 * only adds the spectrum bands; the stamped text is drawn by the effect manager.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Beat_Hazard_XNA
{
    public class CerrorUI
    {
        Game1 game;

        float timer;

        string errorMsg1, errorMsg2;
        Enums.EgameMode nextGameMode;

        public void init(Game1 gamePtr)
        {
            game = gamePtr;
        }

        public void setErrorMsg(string eMsg1, string eMsg2, Enums.EgameMode gameMode)
        {
            errorMsg1 = eMsg1;
            errorMsg2 = eMsg2;

            nextGameMode = gameMode;
        }

        /// <summary>
        /// Stamps heading, then both lines at 50 pixel steps below a point 100 pixels above screen
        /// centre, with delays 0.2, 0.3 and 0.4 so they appear in turn; the logos sit 100 pixels
        /// higher, mirrored at safeX + 100 from each side and tilted by -0.1 and 0.1.
        /// </summary>
        public void openErrorUI()
        {
            float x = game.width / 2f;
            float y = game.height / 2f;

            y -= 100;

            Vector2 pos;

            pos = new Vector2(x, y);
            game.spotEffectMgr.doStampInEffect(game.strings.Attention, null, pos, Game1.Color_Title, 0, 1.0f, 0.2f, true, true);

            pos.Y += 50;
            game.spotEffectMgr.doStampInEffect(errorMsg1, null, pos, Game1.Color_Body, 0, 0.7f, 0.3f, true, false);
            
            pos.Y += 50;
            game.spotEffectMgr.doStampInEffect(errorMsg2, null, pos, Game1.Color_Body, 0, 0.7f, 0.4f, true, false);


            timer = 0;

            y = game.height / 2f - 100;
            x = game.width / 2f;

            pos = new Vector2(game.safeX + 100, y - 100);
            game.spotEffectMgr.doStampInEffect(null, game.beatHazard, pos, Color.White, -0.1f, 0.7f, 0.25f, true, false);

            pos = new Vector2(game.width - (game.safeX + 100), y - 100);
            game.spotEffectMgr.doStampInEffect(null, game.beatHazard, pos, Color.White, 0.1f, 0.7f, 0.25f, true, false);
        }

        public void process()
        {
            // The one second delay stops a press that opened the screen from also dismissing it.
            timer+=game.frameTimeX;
            if (timer < 1)
            {
                return;
            }

            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.OK);

            if (game.inputMgr.input[0].isBackPressed() == true ||
                game.inputMgr.input[0].isSelectPressed() == true)
            {
                // For the exit mode the game is told to exit and the mode is still set afterwards.
                if (nextGameMode == Enums.EgameMode.EgameMode_Exit)
                {
                    game.exitGame();
                }
                game.setGameMode(nextGameMode);
            }

        }
        public void draw()
        {
            game.pressStartUI.drawSpectrumBands();
        }
    }
}
