/*
 * Builds and runs the survival-mode game-over screen. openGameOver queues stamp-in text effects
 * with rising start delays so lines appear in turn: title, survival time, score, and a new-best
 * line when the run beats the stored stats. It also sets up the button bar. process advances the
 * timers each frame and, after a short lockout, lets player one compose a message through Guide or
 * move on to the rank screen. draw renders the spectrum bands and a countdown warning. init must
 * run first, and openGameOver resets the timers that process and draw read.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Beat_Hazard_XNA
{
    public class CgameOverSurvivalUI
    {
        Game1 game;

        /// <summary>
        /// Seconds since openGameOver ran; input is ignored until it reaches 0.75.
        /// </summary>
        float timer;
        /// <summary>
        /// Countdown that starts at 15 and only falls while game.online; at zero process leaves the
        /// screen, and below 10 draw shows the warning. Offline it stays at 15, so neither happens.
        /// </summary>
        float onlineTimer;

        public CgameOverSurvivalUI()
        {
        }

        public void init(Game1 gamePtr)
        {
            game = gamePtr;
        }

        public void openGameOver()
        {
            Vector2 pos = Vector2.Zero;
            string text;
            float timerIn = 0.5f;
            const int yGap1 = 100;
            const int yGap2 = 60;
            timer = 0;
            onlineTimer = 15.0f;

            int currScore = game.gameMgr.getCurrScore(0);
            text = currScore.ToString();

            game.music.setMusicVolume(1.0f * game.masterVolume);
            game.colourMgr.createNewColours();
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.Continue);

            text = game.strings.SURVIVALMODEGAMEOVER;
            pos.X = game.width / 2;
            pos.Y = game.safeY + 20;
            game.spotEffectMgr.doStampInEffect(text, null, pos, Game1.Color_Title, 0, 1, timerIn, true, true);

            // Together with yGap1 this leaves 150 pixels between the title and the survival-time
            // label.
            pos.Y += 50;
            timerIn += 1.0f;

            pos.Y += yGap1;

            text = game.strings.SurvivalTime;
            game.spotEffectMgr.doStampInEffect(text, null, pos, Game1.Color_Body, 0, 0.5f, timerIn, true, false);

            pos.Y += yGap2;
            timerIn += 0.25f;

            game.convertTimeToString(game.gameMgr.survivalModeTimer, out string out_score, Enums.MaxFilename, true);
            game.spotEffectMgr.doStampInEffect(out_score, null, pos, Game1.Color_Title, -0.1f, 2.0f, timerIn, true, false);

            // The row is advanced whether or not the new-best line is drawn, so the score block
            // below sits at the same height either way.
            pos.Y += yGap2;

            // Strictly greater, so equalling the stored best time shows no message.
            if (game.gameMgr.survivalModeTimer > game.statsMgr.getSurvivalBestTime())
            {
                text = game.strings.CongratulationsNEWBESTTIME;
                timerIn += 0.25f;
                game.spotEffectMgr.doStampInEffect(text, null, pos, Game1.Color_Body, 0, 0.5f, timerIn, true, false);
                int out_int = (int)game.statsMgr.getSurvivalBestTime();
            }

            text = game.strings.Score_lwr;
            pos.Y += yGap1;
            timerIn += 1.0f;
            game.spotEffectMgr.doStampInEffect(text, null, pos, Game1.Color_Body, 0, 0.5f, timerIn, true, false);

            pos.Y += yGap2 + 10;

            text = game.gameMgr.getCurrScore(0).ToString();
            // Reformats the plain number in place through ref before it is stamped.
            game.convertNumToScore(ref text);

            timerIn += 0.25f;
            game.spotEffectMgr.doStampInEffect(text, null, pos, Game1.Color_Title, -0.1f, 2.0f, timerIn, true, false);

            pos.Y += yGap2;

            // As with the time, a score only counts as a new high score when it is strictly above
            // the stored one.
            if (game.gameMgr.getCurrScore(0) > game.statsMgr.getSurvivalHighscore())
            {
                text = game.strings.NewHighScore;
                timerIn += 0.25f;
                game.spotEffectMgr.doStampInEffect(text, null, pos, Game1.Color_Body, 0, 0.5f, timerIn, true, false);
                int out_int = (int)game.statsMgr.getSurvivalHighscore();
            }

            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_X, true, "BRAG TO FRIENDS");
        }

        public void process()
        {
            if (game.online)
            {
                // The automatic advance only counts down while online; offline the screen waits
                // for select.
                onlineTimer -= game.frameTimeX;
            }

            timer += game.frameTimeX;

            // Neither the compose nor the continue input is read during the first 0.75 seconds
            // after opening.
            if (timer >= 0.75f)
            {
                // Requires a signed-in profile and no Guide overlay already showing before opening
                // the compose message.
                if (game.inputMgr.input[0].isXPressed() && game.isSignedIntoLive() && !(Guide.IsVisible))
                {
                    try
                    {
                        // Builds the same formatted score and time text that openGameOver stamps
                        // on screen.
                        string currScore = "" + game.gameMgr.getCurrScore(0);

                        game.convertTimeToString(game.gameMgr.survivalModeTimer, out string out_score, Enums.MaxFilename, true);

                        game.convertNumToScore(ref currScore);

                        string txt = "Playing Beat Hazard Ultra:\n\nI just scored " + currScore + " (" + out_score + ") on Survival mode.\n\nBeat that!\nGameplay Powered by YOUR Music\nFind it on Indie Games";

                        Guide.ShowComposeMessage(game.playerIndex[0], txt, null);
                    }
                    catch
                    {
                        // Any exception from composing ends this frame's processing early, so the
                        // select check below is skipped until the next frame.
                        return;
                    }
                }
                // Either a select press or the online countdown hitting zero moves to the rank
                // screen, and both play the select sound.
                if (game.inputMgr.input[0].isSelectPressed() || onlineTimer<=0.0f)
                {
                    game.audioMgr.playUiSelect();
                    game.setGameMode(Enums.EgameMode.EgameMode_Rank);
                }
            }
        }

        public void draw()
        {
            game.pressStartUI.drawSpectrumBands();
            // Offline onlineTimer stays at 15, so this strip only ever appears online.
            if (onlineTimer < 10.0f)
            {
                Vector2 pos = new Vector2();
                Vector2 scale = Vector2.Zero;
                Vector2 box = Vector2.Zero;
                pos.X = game.width2;
                pos.Y = game.safeY + 50 + 15;

                box.X = 0;
                // The black strip is 25 pixels tall across the full width, with its top 23 pixels
                // above pos.Y. The text is then raised 10 pixels so it sits inside the strip.
                box.Y = pos.Y - 23;
                scale.X = game.width;
                scale.Y = 25;
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull), box, Color.Black, 0, scale);
                pos.Y -= 10;
                // The cast truncates the seconds, so 9.7 remaining shows as 9.
                string txt = game.strings.ContinueWarning + " " + (int)(onlineTimer);

                game.drawString(txt, pos, 0, Color.White, 0.5f, true, true, true, false, false);
            }

        }
    }
}
