/*
 * Runs the Boss Rush game-over screen: openGameOver resets the timers, restores music volume, new
 * colours and stamps the results with staggered delays, and process and draw then run each frame.
 * After 0.75 s player one can press X to open a compose-message dialog with the score and wave, or
 * select to go to the rank screen. onlineTimer counts down only in online games, forcing the move
 * to the rank screen when it runs out and showing a countdown warning in draw during its last ten
 * seconds.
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
    public class CgameOverBossRushUI
    {
        Game1 game;

        /// <summary>
        /// Seconds since opening, used to ignore input for the first 0.75 s.
        /// </summary>
        float timer;
        /// <summary>
        /// Seconds left before an online game moves on by itself; offline it stays at 15, so
        /// neither the warning nor the auto-advance happens.
        /// </summary>
        float onlineTimer;

        public void init(Game1 gamePtr)
        {
            game = gamePtr;
        }

        public void openGameOver()
        {
            Vector2 pos = Vector2.Zero;
            string strTmp;

            // Stamp delay in seconds, raised per line: title 0.5, score label 1.5, score 1.75,
            // wave 2.0, high score note 2.25.
            float e = 0.5f;
            int step1 = 100;
            int step2 = 60;

            timer = 0;
            onlineTimer = 15;

            game.music.setMusicVolume(1.0f * game.masterVolume);

            game.colourMgr.createNewColours();
            
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.Continue);

            strTmp = game.strings.BOSSRUSHGAMEOVER;
            pos.X = game.width / 2f;
            // Title at safeY + 20; the score label lands 200 pixels below it and later lines step
            // 60 pixels each.
            pos.Y = game.safeY + 20;
            game.spotEffectMgr.doStampInEffect(strTmp, null, pos, Game1.Color_Title, 0, 1.0f, e, true, true);

            pos.Y += 100;
            e++;
            pos.Y += step1;
            strTmp = game.strings.Score;
            game.spotEffectMgr.doStampInEffect(strTmp, null, pos, Game1.Color_Body, 0, 0.5f, e, true, false);
            pos.Y += step2;
            e+=0.25f;
            strTmp = game.gameMgr.getCurrScore(0).ToString();
            game.convertNumToScore(ref strTmp);
            game.spotEffectMgr.doStampInEffect(strTmp, null, pos, Game1.Color_Title, -0.1f, 2.0f, e, true, false);
            pos.Y += step2;

            strTmp = game.strings.WAVE + " "+ game.gameMgr.getBossRushWave().ToString();
            e += 0.25f;
            game.spotEffectMgr.doStampInEffect(strTmp, null, pos, Game1.Color_Body, 0, 0.5f, e, true, false);
            pos.Y += step2;
            // check for new high score
            if (game.gameMgr.getCurrScore(0) > game.statsMgr.getBossRushHighScore())
            {
                strTmp = game.strings.NewHighScore;
                e += 0.25f;
                game.spotEffectMgr.doStampInEffect(strTmp, null, pos, Game1.Color_Body, 0, 0.5f, e, true, false);
                game.statsMgr.getBossRushHighScore();
            }

            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_X, true, "BRAG TO FRIENDS");
        }
        public void process()
        {
            if (game.online == true)
            {
                onlineTimer -= game.frameTimeX;
            }

            timer+=game.frameTimeX;
            if (timer<0.75f)
            {
                return;
            }

            if (game.inputMgr.input[0].isXPressed() == true)
            {
                // The message is only composed for a signed-in player while no Guide dialog is
                // open, which the Guide API requires.
                if (game.isSignedIntoLive() && !Guide.IsVisible)
                {
                    try
                    {
                        int num = game.gameMgr.getCurrScore(0);
                        string strTmp = num.ToString();
                        game.convertNumToScore(ref strTmp);

                        string s = "Playing Beat Hazard Ultra:\n";
                        s += "\nI just scored "+strTmp+" (Wave "+game.gameMgr.getBossRushWave().ToString()+") on Boss Rush mode.";
                        s += "\n\nBeat that!\n";
                        s += "Gameplay Powered by YOUR Music\n";
                        s += "Find it on Indie Games";

                        Guide.ShowComposeMessage(game.playerIndex[0], s, null);
                    }
                    catch
                    {
                        // A failed compose ends this frame's processing, so the select check below
                        // waits until the next frame.
                        return;
                    }
                }
            }

            // Select or the online countdown reaching zero both play the select sound and switch
            // to the rank screen.
            if (game.inputMgr.input[0].isSelectPressed() == true ||
                onlineTimer <= 0)
            {
                game.audioMgr.playUiSelect();
                game.setGameMode(Enums.EgameMode.EgameMode_Rank);
            }
        }
        public void draw()
        {
            game.pressStartUI.drawSpectrumBands();

            // draw online warning thingy
            if (onlineTimer < 10)
            {
                string s;

                // The warning strip is a black full-width bar 25 pixels tall just above safeY +
                // 65, with white text 10 pixels higher.
                Vector2 pos = new Vector2(game.width2, game.safeY);
                pos.Y += 65;
                Vector2 pos2, scale2;

                pos2 = Vector2.Zero;
                scale2 = Vector2.Zero;

                pos2.X = 0;
                pos2.Y = pos.Y - 23;

                scale2.X = game.width;
                scale2.Y = 25;

                // Overlay rectangle
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull), pos2, Color.Black, 0, scale2);

                pos.Y -= 10;

                // Countdown shows the truncated seconds; e.g. onlineTimer 9.7 displays 9.
                s = game.strings.ContinueWarning + " " +((int)onlineTimer).ToString();
                game.drawString(s, pos, 0.0f, Color.White, 0.5f, true, true, true);
            }
        }
    }
}
