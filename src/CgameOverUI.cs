/*
 * Builds and runs the end-of-track results screen. openGameOver runs once when the screen opens:
 * it resets both timers, records the cleared-track or co-op result, and queues a column of delayed
 * stamp-in text effects, or passes the layout to gameOverHead2Head in head-to-head matches.
 * process runs each frame: it advances the timers, ignores input for 0.75 seconds, lets a
 * signed-in player send a score message with X, and leaves on select or when the online countdown
 * ends. draw adds the spectrum bands and the countdown warning; init must run first because every
 * method uses the stored game.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Beat_Hazard_XNA
{
    public class CgameOverUI
    {
        Game1 game;

        /// <summary>
        /// Seconds since openGameOver reset it; process ignores all input until it reaches 0.75.
        /// </summary>
        float timer;

        /// <summary>
        /// Online countdown that starts at 15 and is only decremented while online. At zero,
        /// process leaves the screen as if select were pressed, and below 10, draw shows the
        /// warning.
        /// </summary>
        float onlineTimer;

        public CgameOverUI()
        {
        }

        public void init(Game1 gamePtr)
        {
            game = gamePtr;
        }

        public void openGameOver()
        {
            timer = 0;

            onlineTimer = 15;

            Vector2 pos = Vector2.Zero;
            String myScore;
            // Delay passed to each stamp effect. It steps by 1 between sections and by 0.25 within
            // one, so lines appear in order: title 0.5, song 0.5, rating label 1.5, percent 1.75,
            // new rating 2.0, score label 3.0 (2.75 without a new rating), score 3.25.
            float timerVal = 0.5f;
            // yDiff spaces sections apart and yDiff2 spaces lines within a section.
            int yDiff = 100;
            int yDiff2 = 60;

            int tempScore = game.gameMgr.getCurrScore(0);
            myScore = tempScore.ToString();

            game.music.setMusicVolume(1 * game.masterVolume);

            game.colourMgr.createNewColours();


            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.Continue);


            // Exact equality, so only a percent of exactly 1 counts as a cleared track.
            if (game.gameMgr.getPercentComplete() == 1)
            {
                myScore = game.strings.TrackCleared + "   (" + game.gameMgr.getDifficultyString() + ")";

                game.statsMgr.incTracksCleared();
                game.achievementMgr.checkMineSweeper();


                // The co-op result is reported only online and outside head-to-head: true for a
                // clear, false otherwise.
                if (game.online && !game.head2head)
                {
                    game.onlineMgr.incCoopWin(true);
                }
            }
            else
            {
                myScore = game.strings.GameOver + "   (" + game.gameMgr.getDifficultyString() + ")";

                if (game.online && !game.head2head)
                {
                    game.onlineMgr.incCoopWin(false);
                }
            }


            pos.X = game.width / 2f;
            pos.Y = game.safeY + 20;

            game.spotEffectMgr.doStampInEffect(myScore, null, pos, Game1.Color_Title, 0, 1.0f, timerVal, true, true);


            // Head-to-head uses its own layout and returns before the X button is set, so it
            // offers no message option.
            if (game.head2head)
            {
                gameOverHead2Head();

                return;
            }


            myScore = (game.music.getCurrSongTitleFast(true));
            pos.X = game.width / 2f;
            pos.Y += 60;
            game.spotEffectMgr.doStampInEffect(myScore, null, pos, Game1.Color_Body, 0, 0.5f, timerVal, true, false);
            timerVal++;
            pos.Y += yDiff;



            //rating
            myScore = game.strings.TrackRating;
            game.spotEffectMgr.doStampInEffect(myScore, null, pos, Game1.Color_Body, 0, 0.5f, timerVal, true, false);
            pos.Y += yDiff2;
            timerVal += 0.25f;
            // Truncates, so 0.876 shows as "87%".
            int tempNum = (int)(game.gameMgr.getPercentComplete() * 100);
            myScore = tempNum.ToString();
            myScore += "%";
            game.spotEffectMgr.doStampInEffect(myScore, null, pos, Game1.Color_Title, -0.1f, 2f, timerVal, true, false);
            pos.Y += yDiff2;
            // Compares against the song's stored percent, and the label appears only when this run
            // is strictly higher.
            if (game.gameMgr.getPercentComplete() > game.music.getCurrSongPercentComplete())
            {
                myScore = game.strings.NewRating;
                timerVal += 0.25f;
                game.spotEffectMgr.doStampInEffect(myScore, null, pos, Game1.Color_Body, 0, 0.5f, timerVal, true, false);

                float tempTimer = game.music.getCurrSongPercentComplete();

            }



            //score
            myScore = game.strings.TrackScore;
            pos.Y += yDiff;
            timerVal++;
            game.spotEffectMgr.doStampInEffect(myScore, null, pos, Game1.Color_Body, 0, 0.5f, timerVal, true, false);
            pos.Y += yDiff2 + 10;
            myScore = game.gameMgr.getCurrScore(0).ToString();
            // Rewrites the digit string in place through ref.
            game.convertNumToScore(ref myScore);
            timerVal += 0.25f;
            game.spotEffectMgr.doStampInEffect(myScore, null, pos, Game1.Color_Title, -0.1f, 2f, timerVal, true, false);




            pos.Y += yDiff2;
            // Strictly higher than the song's stored score shows the new high score label.
            if (game.gameMgr.getCurrScore(0) > game.music.getCurrSongScore())
            {
                myScore = game.strings.NewHighScore;
                timerVal += 0.25f;
                game.spotEffectMgr.doStampInEffect(myScore, null, pos, Game1.Color_Body, 0, 0.5f, timerVal, true, false);

                int tempTimer = game.music.getCurrSongScore();
            }

            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_X, true, "BRAG TO FRIENDS");
        }

        /// <summary>
        /// Lays out two stacked blocks, player one's score in red and player two's in blue, each
        /// with a name, a score and a winner or loser label.
        /// </summary>
        void gameOverHead2Head()
        {
            Vector2 pos = Vector2.Zero;
            String tempStr;
            float tempTimer = 0.5f;
            int yDiff = 100;
            int yDiff2 = 60;

            pos.Y = game.safeY + 40;

            tempStr = (game.music.getCurrSongTitleFast(true));
            pos.X = game.width / 2f;
            pos.Y += 50;
            game.spotEffectMgr.doStampInEffect(tempStr, null, pos, Game1.Color_Body, 0, 0.5f, tempTimer, true, false);





            // Slot 0 is named after the host: the host shows its own name and a client shows the
            // other player's name. The second block below mirrors this for slot 1.
            if (game.online)
            {
                if (game.onlineMgr.isHost())
                {
                    tempStr = game.lobbyMgr.getMyName();
                }
                else
                {
                    tempStr = game.lobbyMgr.getOtherName();
                }
            }
            else
            {
                tempStr = game.strings.Player1;
            }

            pos.Y += yDiff;
            tempTimer++;


            game.spotEffectMgr.doStampInEffect(tempStr, null, pos, Game1.Color_Body, 0, 0.5f, tempTimer, true, false);

            pos.Y += yDiff2 + 10;
            int score1 = game.gameMgr.getCurrScore(0);
            tempStr = score1.ToString();
            game.convertNumToScore(ref tempStr);
            tempTimer += 0.25f;
            game.spotEffectMgr.doStampInEffect(tempStr, null, pos, Color.Red, -0.1f, 2f, tempTimer, true, false);
            pos.Y += yDiff2;

            // Strict comparison, so on a tie both players get the loser label and no win is
            // recorded.
            if (game.gameMgr.getCurrScore(0) > game.gameMgr.getCurrScore(1))
            {
                tempStr = game.strings.Head2HeadWinner;

                if (game.online)
                {
                    // On a slot 0 win, the host passes 0 and a client passes 1. The slot 1 branch
                    // below passes the opposite values.
                    game.onlineMgr.incHead2HeadWin((game.onlineMgr.isHost() ? 0 : 1));
                }
            }
            else
            {
                tempStr = game.strings.Head2HeadLoser;
            }

            tempTimer += 0.25f;
            game.spotEffectMgr.doStampInEffect(tempStr, null, pos, Game1.Color_Title, -0.1f, 1.2f, tempTimer, true, false);




            if (game.online)
            {
                if (!game.onlineMgr.isHost())
                {
                    tempStr = game.lobbyMgr.getMyName();
                }
                else
                {
                    tempStr = game.lobbyMgr.getOtherName();
                }
            }
            else
            {
                tempStr = game.strings.Player2;
            }



            pos.Y += yDiff;
            tempTimer++;
            game.spotEffectMgr.doStampInEffect(tempStr, null, pos, Game1.Color_Body, 0, 0.5f, tempTimer, true, false);

            pos.Y += yDiff2 + 10;

            //score 2
            tempStr = game.gameMgr.getCurrScore(1).ToString();
            game.convertNumToScore(ref tempStr);
            tempTimer += 0.25f;
            game.spotEffectMgr.doStampInEffect(tempStr, null, pos, Color.Blue, -0.1f, 2f, tempTimer, true, false);




            pos.Y += yDiff2;

            if (game.gameMgr.getCurrScore(1) > game.gameMgr.getCurrScore(0))
            {
                tempStr = game.strings.Head2HeadWinner;

                if (game.online)
                {
                    game.onlineMgr.incHead2HeadWin((game.onlineMgr.isHost() ? 1 : 0));
                }
            }
            else
            {
                tempStr = game.strings.Head2HeadLoser;
            }

            tempTimer += 0.25f;
            game.spotEffectMgr.doStampInEffect(tempStr, null, pos, Game1.Color_Title, -0.1f, 1.2f, tempTimer, true, false);


        }


        public void process()
        {
            if (game.online)
            {
                // Offline the countdown never moves, so it never forces the screen to close.
                onlineTimer -= game.frameTimeX;
            }

            timer += game.frameTimeX;

            if (timer < 0.75f)
            {
                return;
            }

            // X is checked before select in the same frame. If sending the message throws, the
            // catch returns, so select is not read that frame.
            if (game.inputMgr.input[0].isXPressed())
            {

                // Opening the composer requires a Live sign-in and no Guide overlay already
                // showing.
                if (game.isSignedIntoLive() && !Guide.IsVisible)
                {
                    try
                    {
                        // Concatenating with an empty string turns the int into text for
                        // convertNumToScore.
                        String tempStr = "" + game.gameMgr.getCurrScore(0);
                        game.convertNumToScore(ref tempStr);

                        string passMessage = "Playing Beat Hazard Ultra:\n\nI just scored " + tempStr + " on " + game.music.getCurrSongTitleFast(false) + ".\n\nBeat that!\nGameplay Powered by YOUR Music\nFind it on Indie Games";

                        // Opens the Guide message composer for the first player's index. Any
                        // exception here ends this frame's processing.
                        Guide.ShowComposeMessage(game.playerIndex[0], passMessage, null);
                    }
                    catch
                    {
                        // catch an absent connection.
                        return;
                    }
                }

            }



            // Either a select press or the expired online countdown triggers the same exit.
            if (game.inputMgr.input[0].isSelectPressed() || onlineTimer <= 0)
            {
                game.audioMgr.playUiSelect();
                // Trial mode returns to the main menu; the full game goes to the rank screen.
                if (game.isTrialMode)
                {
                    game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
                }
                else
                {
                    game.setGameMode(Enums.EgameMode.EgameMode_Rank);
                }
            }






        }

        public void draw()
        {
            game.pressStartUI.drawSpectrumBands();



            // Offline the countdown stays at 15, so the warning never draws.
            if (onlineTimer < 10)
            {
                Vector2 cPos = new Vector2();
                cPos.X = game.width2;
                cPos.Y = game.safeY + 65;

                Vector2 scale = Vector2.Zero;
                Vector2 pos = Vector2.Zero;
                pos.X = 0;
                // Draws a full-width black bar 25 pixels tall behind the text. For example, with
                // safeY 40, cPos.Y is 105, so the bar spans 82 to 107 and the text sits at 95.
                pos.Y = cPos.Y - 23f;
                scale.X = game.width;
                scale.Y = 25;
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull), pos, Color.Black, 0f, scale);
                cPos.Y -= 10;

                // The int cast truncates, so 9.7 seconds left shows as 9.
                String tempStr = game.strings.ContinueWarning + " " + (int)onlineTimer;
                game.drawString(tempStr, cPos, 0f, Color.White, 0.5f, true, true, true, false, false);
            }

        }


    }
}
