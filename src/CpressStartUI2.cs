/*
 * Runs the screen where a second player joins. openPressStart2Screen stamps the title and join
 * prompt, copies player 1's ship drift and gold ship settings to player 2, and shows a Back
 * button. process then either returns to the main menu on player 1's back input, or binds the
 * first other pad pressing A or Start as player 2 and moves on to music selection. draw shows
 * spectrum bands and an A-button icon.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Beat_Hazard_XNA
{
    public class CpressStartUI2
    {
        Game1 game;
        float timer;

        public CpressStartUI2()
        {
        }

        public void init(Game1 gamePtr)
        {
            game = gamePtr;
        }

        public void openPressStart2Screen()
        {
            Vector2 off = new Vector2();

            off.X = game.width2;
            off.Y = game.safeY+20;
            game.spotEffectMgr.clearSpotEffects();
            game.spotEffectMgr.doStampInEffect(game.strings.PressStart, null, off, Game1.Color_Title, 0, 1.0f, 0.2f, true, true);

            off.Y = game.height2;
            game.spotEffectMgr.doStampInEffect(game.strings.Player2Start, null, off, Game1.Color_Body, 0, 0.7f, 0.5f, true, false);

            // Player 2 starts with the same ship settings as player 1.
            game.shipDrift[1] = game.shipDrift[0];
            game.goldShip[1] = game.goldShip[0];

            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, game.strings.Back);
        }

        public void process()
        {
            int i;

            if (game.inputMgr.input[0].isBackPressed())
            {
                game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
                return;
            }

            // Pads 0 to 3 are scanned in order, skipping player 1's pad so player 1 cannot join
            // twice; if several press on the same frame, the lowest index wins.
            for (i = 0; i <= 3; i++)
            {
                if (i != (int)game.playerIndex[0])
                {
                    GamePadState state = GamePad.GetState((PlayerIndex)i, GamePadDeadZone.Circular);
                    if (state.IsConnected)
                    {
                        if (state.IsButtonDown(Buttons.A) ||
                            state.IsButtonDown(Buttons.Start))
                        {
                            // Switches input slot 1 from mouse to the chosen pad before the game
                            // mode changes.
                            game.inputMgr.input[1].setUsingMouse(false);
                            game.inputMgr.input[1].assignXboxController(i);
                            game.playerIndex[1] = (PlayerIndex)i;
                            game.setGameMode(Enums.EgameMode.EgameMode_SelectMusic);
                            return;
                        }
                    }
                }
            }

        }

        public void draw()
        {
            Vector2 off = new Vector2();

            off.X = game.width2;
            off.Y = game.height2;

            game.pressStartUI.drawSpectrumBands();

            off.Y += 50;
            // Draws the A-button icon 50 units below the screen centre at half scale.
            game.spriteDraw(game.buttonBarUI.getXboxA(), off, Game1.Color_White, 0, 0.5f, false, Enums.Esprite.Esprite_NumTypes);
        }

    }

}
