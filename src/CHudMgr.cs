/*
 * Draws and updates the in-game heads-up display: song progress and the record marker, the song
 * title and the record to beat, each player's score, multiplier, lives, super bombs and cash,
 * power-up stocks, the volume and weapon-power bars, and the boss-rush wave and timer. init must
 * run once to allocate the arrays and store the game. openHUD must then run at the start of each
 * game to reset the record flags, timers and bar layout. process runs once per update: it
 * announces new records with a stamp effect and a sound, eases the bar fills toward the pickup
 * counts, and changes game mode after a game-over delay. draw renders in two passes through the
 * same helpers, first sprites and then text, and a bool tells each helper which half to draw.
 */
using System;
using System.Linq;

namespace Beat_Hazard_XNA
{
    /// <summary>
    /// One instance holds the HUD state for a game. Its arrays stay null until init runs, and
    /// openHUD must come before process and draw in each game.
    /// </summary>
    public class CHUDMgr
    {
        /// <summary>
        /// The shared game object, set by init. Every method reads screen size, safe-area margins,
        /// mode flags and managers through it.
        /// </summary>
        Game1 game;
        /// <summary>
        /// The score to beat. openHUD takes it from stats or from the current song, and process
        /// raises it to player 0's live score whenever that score passes it.
        /// </summary>
        double currHighScore;
        /// <summary>
        /// True once no new-high-score announcement should be made. It is set when the stored
        /// record is zero, in chill and head-to-head modes, and after the announcement has played.
        /// </summary>
        bool gotHighScore;
        /// <summary>
        /// The survival best time to beat. process raises it to the survival timer while the timer
        /// is ahead.
        /// </summary>
        float currBestTime;
        /// <summary>
        /// True once no best-time announcement is due. It is checked only in survival mode.
        /// </summary>
        bool gotBestTime;
        /// <summary>
        /// True once no track-record announcement is due. It is set when the stored completion is
        /// zero, in chill and head-to-head modes, and after the announcement fires.
        /// </summary>
        bool gotPercentComplete;
        /// <summary>
        /// Seconds left of the song bar's red and white blink after a new track record.
        /// drawSongProgress counts it down.
        /// </summary>
        float flashTimer;
        /// <summary>
        /// Sub-timer that cycles from 0.2 down to 0. The lower half picks red and the upper half
        /// picks white, which gives a 0.1-second blink.
        /// </summary>
        float flashTimer2;
        /// <summary>
        /// Seconds to wait after the game reports game over before process changes game mode.
        /// </summary>
        float gameOverTimer;
        /// <summary>
        /// Shown fill fraction of each player's volume bar. It eases toward the pickup ratio
        /// instead of jumping.
        /// </summary>
        float[] volProg;
        /// <summary>
        /// Shown fill fraction of each player's weapon-power bar, eased the same way as volProg.
        /// </summary>
        float[] powProg;
        /// <summary>
        /// Pixel length of one full bar. Each side's bar runs from its safe edge to 50 pixels short
        /// of the screen centre.
        /// </summary>
        int powVolWidth;
        /// <summary>
        /// Half of the gap left between the left and right bars around the screen centre.
        /// </summary>
        int powVolSpace;
        /// <summary>
        /// Y of the bar tracks: 5 pixels above the bottom safe margin.
        /// </summary>
        int powVolHeight;
        /// <summary>
        /// Alpha for most HUD text as a fraction; 0.3137255 × 255 gives a byte alpha of 80.
        /// </summary>
        float txtAlpha;
        /// <summary>
        /// Scale for labels and small text. Large values draw at 1.0 instead.
        /// </summary>
        float txtSize;
        /// <summary>
        /// X position of each of the three power-up help rows. It starts at the screen width and
        /// loses 2% per process call, so each prompt slides in from the right until it is clamped
        /// at its left limit.
        /// </summary>
        float[] powerUpHelp;
        /// <summary>
        /// Per-player seconds left of the volume bar's pulse and particle burst. It is public; this
        /// class only counts it down while drawing.
        /// </summary>
        public float[] volUpTimer;
        /// <summary>
        /// Per-player seconds left of the weapon-power bar's pulse and particle burst. It is public
        /// and only counted down here.
        /// </summary>
        public float[] powUpTimer;

        /// <summary>
        /// Leaves every array null, so init must be called before openHUD, process or draw.
        /// </summary>
        public CHUDMgr()
        {
        }

        /// <summary>
        /// Allocates the arrays: two entries per player and three help rows. It also fixes text
        /// alpha and scale. Per-game state is reset by openHUD, not here.
        /// </summary>
        public void init(Game1 gamePtr)
        {
            volProg = new float[2];
            powProg = new float[2];
            powerUpHelp = new float[3];
            volUpTimer = new float[2];
            powUpTimer = new float[2];

            game = gamePtr;

            txtAlpha = 0.3137255f;
            txtSize = 0.4f;
        }

        //////////////////////////////////////////////////////////////////////////
        // HUD FUNCTIONS
        //////////////////////////////////////////////////////////////////////////

        public void openHUD()
        {
            powerUpHelp[0] = game.width;						// this is the time left to display when a powerup is collected
            powerUpHelp[1] = game.width;
            powerUpHelp[2] = game.width;

            // Turns the help prompt back on for each of the three power-ups. drawPowerUpHelp shows
            // a row only while its flag is true.
            game.showUsedPowerUp[0] = true;						// Reflect Shield
            game.showUsedPowerUp[1] = true;						// Micro Missiles
            game.showUsedPowerUp[2] = true;						// Ultra Beam

            // get our current state variables
            if (game.survivalMode)
            {
                // Survival mode checks both a stored score and a stored best time. The other modes
                // set gotBestTime false, but process reads that flag only in survival mode.
                currHighScore = game.statsMgr.getSurvivalHighscore();
                currBestTime = game.statsMgr.getSurvivalBestTime();

                // if our best time is zero then this must be our first time, so set our flag
                if (currBestTime == 0)
                    gotBestTime = true;
                else
                    gotBestTime = false;
            }
            else if (game.bossRush)
            {
                // Boss rush uses its own stored high score and has no best time.
                currHighScore = game.statsMgr.getBossRushHighScore();
                gotBestTime = false;
            }
            else
            {
                // Every other mode uses the score stored for the current song as the record.
                currHighScore = game.music.getCurrSongScore();
                gotBestTime = false;
            }

            // if our best score is zero then this must be our first time, so set our flag
            if (currHighScore == 0)
                gotHighScore = true;
            else
                gotHighScore = false;

            // With no stored completion there is no track record to beat, so the track-record
            // stamp stays off for this game.
            if (game.music.getCurrSongPercentComplete() == 0)
                gotPercentComplete = true;
            else
                gotPercentComplete = false;


            // always have our got highscore flags set to true when in chill or head 2 head mode
            if (game.chillMode || game.head2head)
            {
                // Forcing both flags true turns off the score and track-record announcements in
                // these modes. The best-time announcement needs survival mode anyway.
                gotHighScore = true;
                gotPercentComplete = true;
            }

            // do we kill off this game at end ?
            gameOverTimer = 2.0f;										// hang around for a while after game over

            // set up the flash values
            flashTimer = 0.0f;
            // Clearing both flash timers stops any blink left over from the previous game.
            flashTimer2 = 0.0f;

            // set up the pow/vol progress stuff
            volProg[0] = 0.0f;
            volProg[1] = 0.0f;
            powProg[0] = 0.0f;
            powProg[1] = 0.0f;
            powVolSpace = 50;
            // Integer maths with the gap of 50 on each side of centre. Example: width 1280 and
            // safeX 64 give 640 − 114 = 526. The left bar spans x 64 to 590, and the right bar
            // spans 690 to 1216, which is the right safe edge.
            powVolWidth = game.width / 2 - (powVolSpace + game.safeX);
            // Both bar tracks sit at this Y. The head-to-head layout stacks a second bar 30 pixels
            // above it.
            powVolHeight = game.height - (game.safeY + 5);
        }

        /// <summary>
        /// Per-update logic: slide the help prompts, announce new records, run the game-over
        /// countdown and ease the bar fills. It relies on openHUD having set the flags and timers
        /// for this game.
        /// </summary>
        public void process()
        {
            //these slowly decay the timer 
            powerUpHelp[0] *= 0.98f;
            // All three rows decay by the same factor each call. From a width of 1280 the x falls
            // to about 1280 × 0.98^50 ≈ 466 after 50 calls, so the slide speed depends on how
            // often process is called.
            powerUpHelp[1] *= 0.98f;
            powerUpHelp[2] *= 0.98f;

            // check for new high score
            if (currHighScore < game.gameMgr.getCurrScore(0))
            {
                // check if we have just gotten a new highscore
                if (gotHighScore == false)
                {
                    // Runs at most once per game because gotHighScore stays true afterwards. Only
                    // player 0's score is compared.
                    string buffer, strng;
                    Microsoft.Xna.Framework.Vector2 pos = new Microsoft.Xna.Framework.Vector2();

                    gotHighScore = true;
                    // The stamp text is built from currHighScore before it is replaced below, so
                    // it shows the record held up to this call.
                    buffer = currHighScore.ToString();
                    game.convertNumToScore(ref buffer);
                    strng = game.strings.HighScore + buffer;

                    // Centred horizontally, 46 pixels below the top safe margin. That is below the
                    // title and record lines, which drawSongTitle draws at 16 and 31.
                    pos.X = game.width / 2f;
                    pos.Y = 26 + game.safeY + 20;
                    game.spotEffectMgr.doStampOutEffect(strng, null, pos, Microsoft.Xna.Framework.Color.White, 0, txtSize, 0, false);

                    // play the new high score sound
                    game.audioMgr.playUih2hChange();
                }
                // Updated on every call while player 0 is ahead, even after the announcement. This
                // keeps the record line in drawSongTitle equal to the live score once the old
                // record is passed.
                currHighScore = game.gameMgr.getCurrScore(0);
            }


            // check for new best time
            if (game.survivalMode)
            {
                // The best time tracks the running survival timer once it passes the stored best.
                // From then on the best time grows every call.
                if (currBestTime < game.gameMgr.survivalModeTimer)
                {
                    // check if we have just gotten a new best time
                    if (gotBestTime == false)
                    {
                        string buffer, strng;
                        Microsoft.Xna.Framework.Vector2 pos = new Microsoft.Xna.Framework.Vector2();

                        gotBestTime = true;
                        // Unlike the score stamp, this one shows the new time, formatted from the
                        // current survival timer.
                        game.convertTimeToString(game.gameMgr.survivalModeTimer, out buffer, Enums.MaxFilename, true);
                        strng = game.strings.BESTTIME + buffer;

                        pos.X = game.width / 2f;
                        pos.Y = 26 + game.safeY + 20;
                        game.spotEffectMgr.doStampOutEffect(strng, null, pos, Microsoft.Xna.Framework.Color.White, 0, txtSize, 0, false);

                        // play the new high score sound
                        game.audioMgr.playUih2hChange();
                    }
                    // Keeps the best time equal to the timer so that drawSongTitle shows the live
                    // value.
                    currBestTime = game.gameMgr.survivalModeTimer;
                }
            }

            // check for new percent complete
            if (gotPercentComplete == false && game.music.getCurrSongPercentComplete() < game.music.getSongFloatLeft())
            {
                // Fires once, when the current song position passes the stored completion. Both
                // values are fractions of the track, as drawSongProgress scales them by the bar
                // width.
                string strng;
                Microsoft.Xna.Framework.Vector2 pos = new Microsoft.Xna.Framework.Vector2();

                gotPercentComplete = true;
                strng = game.strings.NewTrackRecord;
                pos.X = game.width / 2f;
                pos.Y = 26 + game.safeY + 20;
                game.spotEffectMgr.doStampOutEffect(strng, null, pos, Microsoft.Xna.Framework.Color.White, 0, txtSize, 0, false);

                // play the new high score sound
                game.audioMgr.playUih2hChange();

                // start the completion effect
                flashTimer = 5.0f;
                // Starts a five-second blink of the song bar, which drawSongProgress runs with
                // these two timers.
                flashTimer2 = 0.2f;
            }

            // check for game over
            if (game.gameMgr.isGameOver())
            {
                // Counts down only while the game reports game over. The 2.0 set in openHUD gives
                // two seconds of delay. The timer keeps falling below zero, so the mode is set
                // again on any later call while game over still holds.
                gameOverTimer -= game.frameTimeX;
                if (gameOverTimer < 0)
                {
                    // Trial mode wins over every other mode. It shows an error message and passes
                    // the plain game-over mode to the error UI before switching to the error
                    // screen.
                    if (game.isTrialMode)
                    {
                        game.errorUI.setErrorMsg(game.strings.TrailModeGameOver, "Unlock the full version to complete tracks and save your progress", Enums.EgameMode.EgameMode_GameOver);
                        game.setGameMode(Enums.EgameMode.EgameMode_Error);
                    }
                    else if (game.survivalMode)
                    {
                        // Survival and boss rush each have their own game-over screen. Every other
                        // mode goes to the plain game-over screen.
                        game.setGameMode(Enums.EgameMode.EgameMode_GameOverSurvival);
                    }
                    else if (game.bossRush)
                    {
                        game.setGameMode(Enums.EgameMode.EgameMode_GameOverBossRush);
                    }
                    else if (game.chillMode)
                    { 		// chill mode is never game over, player just quits
                        // Chill mode leaves for the main menu instead of a game-over screen.
                        game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
                    }
                    else
                    {
                        game.setGameMode(Enums.EgameMode.EgameMode_GameOver);
                    }
                }
            }

            int i;
            float tempF;
            // Runs for both players in every mode. Each call moves the shown fill 2% of the way to
            // its target. Example: a target of 0.5 from a fill of 0 gives 0.01, then 0.0198, and
            // about 0.43 after 100 calls.
            for (i = 0; i < 2; i++)
            {
                // move the fill progresses
                tempF = ((float)game.multiplierMgr.getNumPowPickups(i) / (float)Enums.MaxPowPickups);
                powProg[i] += (tempF - powProg[i]) * 0.02f;

                tempF = ((float)game.multiplierMgr.getNumVolPickups(i) / (float)Enums.MaxVolPickups);
                volProg[i] += (tempF - volProg[i]) * 0.02f;
            }
        }

        /// <summary>
        /// Draws the HUD in two passes. First the sprite halves of the song bar, scores, power bars
        /// and power-up stocks. Then the same calls again with text on. The title, boss-rush
        /// readout and power-up help are text only, so they are called just once.
        /// </summary>
        public void draw()
        {
            drawSongProgress(false);
            drawScore(0, false);
            if (game.head2head)
                drawScore(1, false);
            if (game.head2head)
                drawPowVolHead2Head(false);
            else
                drawPowVol(false);
            drawPowerUps(0, false);
            if (game.head2head)
                drawPowerUps(1, false);

            // The second pass repeats the helper calls. Timers and particle effects inside the
            // helpers are not gated by the text flag, so flashTimer, volUpTimer and powUpTimer
            // fall by two frame times per draw.
            drawSongProgress(true);
            drawSongTitle();
            drawScore(0, true);
            if (game.head2head)
                drawScore(1, true);
            if (game.head2head)
                drawPowVolHead2Head(true);
            else
                drawPowVol(true);
            drawPowerUps(0, true);
            if (game.head2head)
                drawPowerUps(1, true);

            if (game.bossRush)
            {
                drawBossRush();
            }

            // show the powerup help
            if (!game.coop)
                drawPowerUpHelp();
        }

        //////////////////////////////////////////////////////////////////////////
        // HUD DRAWING FUNCTIONS
        //////////////////////////////////////////////////////////////////////////


        ////////////////////////////////////////////////////////////////////////
        // draw the power up help
        //////////////////////////////////////////////////////////////////////////

        void drawPowerUpHelp()
        {
            if (game.coop)
                return;
                
            Microsoft.Xna.Framework.Vector2 pos = new Microsoft.Xna.Framework.Vector2();
            Microsoft.Xna.Framework.Color col = Microsoft.Xna.Framework.Color.White;
            col.A = 255;
            // The three help rows start 160 pixels above the bottom safe margin and step 50 pixels
            // down. This matches the icon rows in drawPowerUps.
            pos.Y = game.height - (game.safeY + 160);

            float minX;

            // Left limit where the sliding prompt stops; it is further right in chill mode.
            if (game.chillMode)
                minX = 190;
            else
                minX = 110;


            // A row shows only when three things hold: its flag is set, that slot's used-power-up
            // count is above zero, and player 0's perk for it is enabled. Only input 0 and perk
            // slot 0 are checked, so the help follows player 0.
            if (game.showUsedPowerUp[0] == true && game.usedPowerUp[0] > 0 && game.perkMgr.isEnabled(0, Enums.Eperk.Eperk_ReflectShield_Enable))
            {
                // Takes the larger of the decaying slide position and the left limit. The text
                // moves in from the right edge and then stops; with safeX 64 and a limit of 110 it
                // settles at x 174.
                pos.X = System.Math.Max(game.safeX + minX, powerUpHelp[0]);
                // Mouse users get a plain text prompt. Otherwise a controller button icon is drawn
                // and the alternate text is placed 20 pixels to its right at a smaller scale.
                if (game.inputMgr.input[0].isUsingMouse())
                    game.drawString(game.strings.FireHelp1, pos, 0.0f, col, 0.4f, false, false);
                else
                {
                    game.sysSpriteDraw(game.buttonBarUI.getXboxLTrigger(), pos, col, 0.0f, 0.5f);
                    pos.X += 20;
                    game.drawString(game.strings.FireHelp1b, pos, 0.0f, col, 0.3f, false, false);
                }
            }

            // The next help row sits 50 pixels lower whether or not the row above was drawn, so
            // every prompt keeps its slot.
            pos.Y += 50;
            if (game.showUsedPowerUp[1] == true && game.usedPowerUp[1] > 0 && game.perkMgr.isEnabled(0, Enums.Eperk.Eperk_MicroMissiles_Enable))
            {
                pos.X = System.Math.Max(game.safeX + minX, powerUpHelp[1]);
                if (game.inputMgr.input[0].isUsingMouse())
                        game.drawString(game.strings.FireHelp2, pos, 0.0f, col, 0.5f, false, false);
                else
                {
                    game.sysSpriteDraw(game.buttonBarUI.getXboxLBumper(), pos, col, 0.0f, 0.5f);
                    pos.X += 20;
                    game.drawString(game.strings.FireHelp2b, pos, 0.0f, col, 0.3f, false, false);
                }
            }

            pos.Y += 50;
            if (game.showUsedPowerUp[2] == true && game.usedPowerUp[2] > 0 && game.perkMgr.isEnabled(0, Enums.Eperk.Eperk_UltraBeam_Enable))
            {
                pos.X = System.Math.Max(game.safeX + minX, powerUpHelp[2]);
                if (game.inputMgr.input[0].isUsingMouse())
                        game.drawString(game.strings.FireHelp3, pos, 0.0f, col, 0.5f, false, false);
                else {
                    game.sysSpriteDraw(game.buttonBarUI.getXboxRBumper(), pos, col, 0.0f, 0.5f);
                    pos.X += 20;
                    game.drawString(game.strings.FireHelp3b, pos, 0.0f, col, 0.3f, false, false);
                }
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // draw the score/multiplier
        //////////////////////////////////////////////////////////////////////////
        void drawScore(int idx, bool text)
        {
            // Lays out one player's column from top to bottom: survival time, score, multiplier,
            // lives, super bombs and cash, plus bonus bars and a floating multiplier near the
            // ship. Player 0 is left-aligned at the left safe edge. Player 1 is right-justified at
            // the right edge, and sideDir makes its icon rows grow leftward. The layout maths runs
            // in both passes, so sprites and text land on the same rows.
            Microsoft.Xna.Framework.Vector2 pos = Microsoft.Xna.Framework.Vector2.Zero;
            Microsoft.Xna.Framework.Color col;
            int i, n;
            int sideDir = 1;
            float x;
            string myString = "";
            bool justified = false;

            if (idx == 0)
                x = game.safeX;
			else
			{
                x = (float)game.width - (float)(game.safeX);
                justified = true;
                sideDir = -1;
			}

            // BEST TIME
            pos.X = x;
            // The column starts 60 pixels below the top safe margin, or 110 in head-to-head.
            pos.Y = game.safeY + 60;
            if (game.head2head)
                pos.Y += 50;
            
            // The survival time block takes 75 pixels of height: a label, 30 pixels down a value
            // at full scale, then 45 pixels down to the score label.
            if (game.survivalMode)
            {
                col = Microsoft.Xna.Framework.Color.White;
                // Byte alpha 80 from txtAlpha. It is set again before each item.
                col.A = (byte)(txtAlpha * 255);

                if (text)
                    game.drawString(game.strings.TIME, pos, 0, col, txtSize, false, false, false, false, false);

                pos.Y += 30;

                col.A = (byte)(txtAlpha * 255);
                if (text)
                {
                    game.convertTimeToString(game.gameMgr.survivalModeTimer, out myString, Enums.MaxFilename, true);
                    game.drawString(myString, pos, 0.1f, col, 1.0f, false, false, false, false, false);
                }

                pos.Y += 45;
            }

            // SCORE
            pos.X = x;
            // Head-to-head gives each player a tint. Other modes stay white.
            getHudCol(idx, out col);
            col.A = (byte)(txtAlpha * 255);
            if (text)
                game.drawString(game.strings.Score, pos, 0, col, txtSize, false, false, false, false, justified);

            pos.Y += 30;

            col.A = (byte)(txtAlpha * 255);
            if (text)
            {
            int score = game.gameMgr.getCurrScore(idx);
            myString = score.ToString();
            game.convertNumToScore(ref myString);
            game.drawString(myString, pos, 0.1f, col, 1.0f, false, false, false, false, justified);
            }

            pos.Y += 45;

            // MULTIPLIER
            col.A = (byte)(txtAlpha * 255);
            if (text)
                game.drawString(game.strings.Multiplier, pos, 0, col, txtSize, false, false, false, false, justified);

            pos.Y += 30;

            col.A = (byte)(txtAlpha * 255);
            if (text)
            {
            // The multiplier value's scale follows the multiplier manager's pulse, so it swells
            // when the pulse rises above 1.
            myString = "X" + game.multiplierMgr.getMultiplier(idx).ToString();
            game.drawString(myString, pos, 0.1f, col, 1.0f * game.multiplierMgr.getPulse(idx), false, false, false, false, justified);
            }
            
            // Lives are shown only outside chill and head-to-head.
            if (!game.chillMode && !game.head2head)
            {
                // LIVES
                pos.Y += 45;

                col.A = (byte)(txtAlpha * 255);
                if (text)
                    game.drawString(game.strings.Lives, pos, 0, col, txtSize, false, false, false, false, justified);

                pos.Y += 20;
                col.A = (byte)(txtAlpha * 255);

                // draw our lives
                pos.X += (10 * sideDir);
                // One white square, the white pixel scaled by 15, per life, 20 pixels apart after
                // a 10-pixel indent. Example: 3 lives for player 0 with safeX 64 draw at x 74, 94
                // and 114. Player 1's squares run leftward from the right edge.
                for (i = 0; i < game.gameMgr.getCurrNumLives(idx); i++)
                {
                    if (!text)
                        game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0.1f, 15);
                    pos.X += 20 * sideDir;
                }
            }
            // Super Bombs
            pos.X = x;
            // X goes back to the column edge but Y keeps any lives offset. Bombs sit 40 pixels
            // under the lives row, or under the multiplier when lives are hidden.
            pos.Y += 40;

            col.A = (byte)(txtAlpha * 255);
            if (text)
                game.drawString(game.strings.SuperBombs, pos, 0, col, txtSize, false, false, false, false, justified);

            pos.Y += 20;

            pos.X += (10 * sideDir);
            col.A = (byte)(txtAlpha * 255);
            n = 0;
            // n counts squares in the current row. After the sixth, the next row starts 20 pixels
            // lower at the indented edge. Example: 8 bombs draw 6 on the first row and 2 on the
            // second.
            for (i = 0; i < game.gameMgr.getCurrNumSuperBombs(idx); i++)
            {
                if (!text)
                    game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0.1f, 15);
                pos.X += 20 * sideDir;
                n++;
                if (n == 6)
                {
                    n = 0;
                    pos.X = x + (10 * sideDir);
                    pos.Y += 20;
                }
            }

            // CASH
            if (!game.coop && !game.survivalMode && !game.chillMode)
            {
                // Cash has no sprite, so it is drawn only in the text pass and only in player 0's
                // column. Co-op, survival and chill modes hide it.
                if (text && idx == 0)
                {
                    pos.X = x;
                    pos.Y += 30;

                    col.A = (byte)(txtAlpha * 255);
                    game.drawString(game.strings.Cash, pos, 0, col, txtSize, false, false, false, false, justified);

                    pos.Y += 25;

                    int cash = game.statsMgr.getCash();
                    myString = cash.ToString();
                    game.convertNumToScore(ref myString);
                    string mystringBuff = "$" + myString;
                    game.drawString(mystringBuff, pos, 0.1f, col, txtSize + 0.2f, false, false, false, false, justified);
                }
            }

            // DAREDEVIL bonus
            if (game.multiplierMgr.getDareDevilTimer(idx) > 0.75f)
            {
                // Shown once this player's daredevil timer passes 0.75. In co-op without
                // head-to-head, ship 1's bar is drawn under the same check.
                drawDareDevil(idx, text);
                if (game.coop && !game.head2head)
                    drawDareDevil(1, text); 
            }


            // SURVIVOR bonus
            if (game.multiplierMgr.getSurvivorTimer(idx) > 25.0f)
            {
                // Shown once the survivor timer passes 25. drawSurvivor moves its bar down when
                // the daredevil bar is also showing.
                drawSurvivor(idx, text);
                if (game.coop && !game.head2head)
                    drawSurvivor(1, text);
            }

            // Draw the multiplier above the ship
            if (game.multiplierMgr.getPulse(idx) > 1.0f)
            {
                // Text only, so the floating multiplier is drawn once per frame. It appears only
                // while the pulse is above 1.
                if (text)
                {
                    myString = "x" + game.multiplierMgr.getMultiplier(idx).ToString();
                    // Placed relative to the ship: 200 pixels up plus 50 pixels per pulse unit,
                    // and 20 pixels left. A pulse of 1.5 puts it 125 pixels above the ship.
                    pos = game.shipMgr.ship[idx].getPos();
                    pos.Y -= 200;
                    pos.Y += game.multiplierMgr.getPulse(idx) * 50;
                    pos.X -= 20;

                    col = Microsoft.Xna.Framework.Color.White;
                    // Alpha follows the pulse. A pulse of 1.5 gives 0.5 × 0.5 × 255 = 63, so the
                    // text fades out as the pulse falls back to 1.
                    col.A = (byte)((game.multiplierMgr.getPulse(idx) - 1.0f) * 0.5f * 255);
                    game.drawString(myString, pos, 0.1f, col, 1, false, false, false, false, false);
                }
            }
        }


        //////////////////////////////////////////////////////////////////////////
        // SONG STUFF [progress bar]
        //////////////////////////////////////////////////////////////////////////
        void drawSongProgress(bool text)
        {
            // Nothing is drawn while game.musicInfo.isOn() is true. drawSongTitle makes the same
            // check.
            if (game.musicInfo.isOn())
                return;

            Microsoft.Xna.Framework.Vector2			   pos = Microsoft.Xna.Framework.Vector2.Zero;
            Microsoft.Xna.Framework.Vector2		       size =  Microsoft.Xna.Framework.Vector2.One;
            Microsoft.Xna.Framework.Color col = Microsoft.Xna.Framework.Color.White;

            float percentLeft;

            // flash if we have a new record
            if (flashTimer > 0)
            {
                // flashTimer2 counts down from 0.2 and resets. It is red while below 0.1 and white
                // otherwise, so the bar alternates every 0.1 seconds until flashTimer runs out.
                // Both draw passes run this block.
                flashTimer -= game.frameTimeX;
                flashTimer2 -= game.frameTimeX;
                if (flashTimer2 < 0)
                    flashTimer2 = 0.2f;

                if (flashTimer2 < 0.1f)
                    col = Microsoft.Xna.Framework.Color.Red;
                else
                    col = Microsoft.Xna.Framework.Color.White;
            }

            // Draw the progress bar
            col.A = 30;
            // Faint 5-pixel track across the full width between the safe margins, on the top safe
            // line.
            pos.X = game.safeX;
            size.X = game.width - (game.safeX * 2);
            pos.Y = game.safeY;
            size.Y = 5;
            if (!text)
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0.0f, size);

            // Brighter 2-pixel fill, 2 pixels inside the track, as long as the played fraction.
            // Example: width 1280, safeX 64 and 0.25 played give 1152 × 0.25 = 288 pixels.
            col.A = 120;
            pos.X = game.safeX;
            size.X = (game.width - (game.safeX * 2)) * game.music.getSongFloatLeft();
            pos.Y = game.safeY + 2;
            size.Y = 2;
            if (!text)
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0, size);

            // effect on the track
            if (game.rand.Next(20) == 1)
            {
                // About one call in twenty emits debris here. pos.X moves from the bar start by
                // the fill length to the fill's leading edge.
                pos.X += size.X;
                Microsoft.Xna.Framework.Vector2 vel = Microsoft.Xna.Framework.Vector2.Zero;
                game.effectMgr.thrustDebris(pos, vel);
            }

            // check if we are currently still beating this
            if (!game.survivalMode && !game.chillMode && !game.head2head)
            {
                // Draw our progress marker
                percentLeft = game.music.getCurrSongPercentComplete();
                // The marker sits at the stored completion or the current position, whichever is
                // further, so it rides with the fill once the record is passed. Survival, chill
                // and head-to-head modes have no marker.
                if (game.music.getSongFloatLeft() > percentLeft)
                    percentLeft = game.music.getSongFloatLeft();

                // Marker x is the fraction times the track length, offset by the left safe margin;
                // it is 5 pixels wide and 6 tall.
                pos.X = game.safeX + (((game.width - (game.safeX * 2)) * percentLeft));
                size.X = 5;
                pos.Y = game.safeY;
                size.Y = 6;
                if (!text)
                    game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0.0f, size);
            }


            // draw the song time left, so we can see around the status bar
            if (text)
            {
                // Time remaining is clamped at zero and drawn at the fill's end, 15 pixels above
                // the top safe margin. It uses the bar colour with alpha 120, so it blinks with
                // the bar.
                float fraction = game.music.getSongFloatLeft();
                float timeLeft = game.music.getSongFloatLeftInSecs(false);
                timeLeft = System.Math.Max(0.0f, timeLeft); 		// limit at 0.0 seconds
                string myString;
                game.convertTimeToString(timeLeft, out myString, 100, true);
                pos.X = game.safeX + (((game.width - (game.safeX * 2)) * fraction));
                pos.Y = game.safeY - 15;
                game.drawString(myString, pos, 0.0f, col, txtSize, true, true, true, false, false);
            }
        }

        void drawSongTitle()
        {
            if (game.musicInfo.isOn())
                return;

            string mainString, str, remainingTime;
            Microsoft.Xna.Framework.Vector2 pos = Microsoft.Xna.Framework.Vector2.Zero;
            Microsoft.Xna.Framework.Vector2 size;
            // The title is drawn only by this text call, 16 pixels below the top safe margin at
            // the left edge.
            mainString = game.music.getCurrSongTitleFast(false);
            pos.X = game.safeX;
            pos.Y = 16 + game.safeY;

            Microsoft.Xna.Framework.Color col = Microsoft.Xna.Framework.Color.White;
            col.A = (byte)(txtAlpha * 255);
            game.drawString(mainString, pos, 0, col, txtSize, false, false, false, false, false);

            // Chill and head-to-head modes show no record line.
            if (game.chillMode || game.head2head)
                return;

            if (game.survivalMode)
            {
                float measurement;

                // The survival record line carries both the score to beat and the best time, 15
                // pixels under the title.
                pos.Y += 15;
                str = currHighScore.ToString();
                game.convertNumToScore(ref str);
                game.convertTimeToString(currBestTime, out remainingTime, Enums.MaxFilename, true);
                mainString = game.strings.HighScore + " " + str + "    " + game.strings.BESTTIME2 + " " + remainingTime;

                size.X = game.font.MeasureString(mainString, game.fontScale);
                measurement = size.X * txtSize;
                // Centred by hand: the measured width is scaled by txtSize and half of it is taken
                // off the screen centre. Example: a measured width of 400 becomes 160, so on a
                // 1280-wide screen x = 640 − 80 = 560.
                pos.X = (game.width / 2f) - ((measurement) / 2);
                game.drawString(mainString, pos, 0, col, txtSize, false, false, false, false, false);

            }
            else
            {
                float measurement;
                pos.Y += 15;
                str = currHighScore.ToString();
                game.convertNumToScore(ref str);

                // Other modes show only the score to beat, centred the same way.
                mainString = game.strings.HighScore + " " + str;
                size.X = game.font.MeasureString(mainString, game.fontScale);
                measurement = size.X * txtSize;
                pos.X = (game.width / 2f) - ((measurement) / 2);
                game.drawString(mainString, pos, 0, col, txtSize, false, false, false, false, false);
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // draw the power and volume
        //////////////////////////////////////////////////////////////////////////
        void drawPowVol(bool text)
        {
            // Single-player and co-op layout. It draws the volume bar on the left, growing right,
            // and the weapon-power bar on the right, growing left from the right safe edge. It
            // adds labels, particles at each fill's leading edge and the centre logo. Only index 0
            // of the progress and timer arrays is used.
            Microsoft.Xna.Framework.Color col = Microsoft.Xna.Framework.Color.White;
            Microsoft.Xna.Framework.Vector2 pos  = Microsoft.Xna.Framework.Vector2.Zero;
            Microsoft.Xna.Framework.Vector2 size  = Microsoft.Xna.Framework.Vector2.One;
            Microsoft.Xna.Framework.Vector2 vel = Microsoft.Xna.Framework.Vector2.Zero;

            // draw our empty bars
            col.A = 30;
            // Empty tracks are 5 pixels tall at alpha 30. Fills are 2 pixels tall, 2 pixels down,
            // at alpha 120.
            pos.X = game.safeX;
            size.X = powVolWidth;
            pos.Y = powVolHeight;
            size.Y = 5;
            if (!text)
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0, size);

            col.A = 120;
            pos.X = game.safeX;
            size.X = powVolWidth;			// current width
            size.X = size.X * volProg[0];
           	if (volUpTimer[0 ]> 0)
            {
                // During a pulse the bar grows 25 pixels up and down per second left, around the
                // same centre line. Example: at 0.4 the top is 10 pixels above the resting Y and
                // the bar is 22 pixels tall.
                pos.Y = powVolHeight + 2 - volUpTimer[0] * 25;
                size.Y = 2 + volUpTimer[0] * 50;
            }
            else
            {
                pos.Y = powVolHeight + 2;
                size.Y = 2;
            }
            if (!text)
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0, size);


            // flash it if we are just firing them up
           	if (volUpTimer[0] > 0)
            {
                // The countdown happens inside drawing. Each call fires a thrust explosion and
                // debris at the fill tip, and a ring about one call in five.
                volUpTimer[0] -= game.frameTimeX;
                pos.Y = powVolHeight + 2;
                pos.X += size.X;
                if (game.rand.Next(5) == 0)
                    game.effectMgr.ring(pos);
                game.effectMgr.thrustExplo(pos, (float)Math.PI / 2);
                game.effectMgr.thrustDebris(pos, vel);
            }
            else
            {
                pos.X += size.X;
                // Idle sparkles: Next(8) below the pickup count has probability count/8, capped at
                // 1 from 8 pickups up, and then one in five. Example: 4 pickups give 4/8 × 1/5 =
                // 10% per call.
                if (game.rand.Next(8) < game.multiplierMgr.getNumVolPickups(0))
                    if (game.rand.Next(5) == 0)
                    {
                        game.effectMgr.thrustDebris(pos, vel);
                        game.effectMgr.thrustExplo(pos, ((float)Math.PI / 2) + (((float)game.rand.NextDouble() - .5f) * 0.1f));
                    }
            }

            pos.X = game.safeX;
            pos.Y = powVolHeight - 20;
            // Labels use byte alpha 80 + 20 = 100, 20 pixels above the track.
            col.A = (byte)(txtAlpha * 255 + 20);
            if (text)
                game.drawString(game.strings.Volume, pos, 0, col, txtSize, false, false, false, false, false);

            // draw our empty bars
            col.A = 30;
            // The power track starts 50 pixels right of centre and ends at the right safe edge.
            pos.X = game.width / 2f + (powVolSpace);
            size.X = powVolWidth;
            pos.Y = powVolHeight;
            size.Y = 5;
            if (!text)
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0, size);

            pos.Y = powVolHeight - 20;
            col.A = (byte)(txtAlpha * 255  + 20);
            if (text) {
                // Right-aligned by hand: x is the right safe edge minus the label's measured width
                // at the text scale.
                pos.X = game.width - game.safeX;
                pos.X -= game.font.MeasureString(game.strings.WeaponPower, txtSize * game.fontScale);
                game.drawString(game.strings.WeaponPower, pos, 0, col, txtSize, false, false, false, false, false);
            }


            col.A = 120;
            pos.X = game.width - (game.safeX);
            // The fill is anchored to the right edge. Example: a fill of 0.5 with a bar length of
            // 526 starts 263 pixels left of the right safe edge.
            pos.X -= (powVolWidth * powProg[0]);
            size.X = powVolWidth * powProg[0];
            if (powUpTimer[0] > 0)
            {
                // The pulse offsets here are truncated to whole pixels, unlike the volume bar's.
                pos.Y = powVolHeight + 2 - ((int)(powUpTimer[0] * 25));
                size.Y = 2 + ((int)(powUpTimer[0] * 50));
            }
            else
            {
                pos.Y = powVolHeight + 2;
                size.Y = 2;
            }
			if (!text)
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0, size);


            // finish the fill anim
            if (powUpTimer[0] > 0)
            {
                // pos.X is not moved, because for a right-anchored fill the starting x is already
                // the leading edge.
                powUpTimer[0] -= game.frameTimeX;
                pos.Y = powVolHeight + 2;
                if (game.rand.Next(5) == 0)
                    game.effectMgr.ring(pos);
                game.effectMgr.thrustExplo(pos, -(float)Math.PI / 2);
                game.effectMgr.thrustDebris(pos, vel);
            }
            else if (game.rand.Next(8) < game.multiplierMgr.getNumPowPickups(0))
                if (game.rand.Next(5) == 0)
                {
                    game.effectMgr.thrustDebris(pos, vel);
                    game.effectMgr.thrustExplo(pos, -((float)Math.PI / 2) + (((float)game.rand.NextDouble() - .5f) * 0.1f));
                }

            // show the beat hazard symbol
            pos.X = game.width / 2f;
            pos.Y = game.height - (game.safeY + 0);
            float mul = 1.0f;
            // When isPlayerBeatHazard holds for either player, the logo brightens to alpha 200 and
            // scales to max(0.99, 0.8 + 0.8 × getFreqPower(50)), so a power of 0.5 gives 1.2.
            // Otherwise it stays at alpha 30 and scale 1.
            if (game.multiplierMgr.isPlayerBeatHazard(0) || game.multiplierMgr.isPlayerBeatHazard(1))
            {
                col.A = (byte)200;

                mul = 0.99f * 1.0f;
                if (0.8f + game.music.getFreqPower(50) * 0.8f > mul)
                    mul = 0.8f + game.music.getFreqPower(50) * 0.8f;
            }
            else
            {
                mul = 1.0f;
                col.A = 30;
            }
            // No text check guards this call, so the logo is drawn in both passes.
            game.spriteDraw(null, pos, col, 0.0f, mul, false, Enums.Esprite.Esprite_LogoSmall);
            if (game.multiplierMgr.isPlayerBeatHazard(0) || game.multiplierMgr.isPlayerBeatHazard(1))
                game.effectMgr.thrustExplo(pos, (float)game.rand.NextDouble() * 6.2f);
        }
        /// <summary>
        /// Head-to-head layout. Each side stacks a power bar 30 pixels above its volume bar, tinted
        /// with that player's colour from getHudCol. Player 1's bars fill from the left safe edge;
        /// player 2's fill from the right edge, using index 1 of the progress and timer arrays.
        /// Labels use a fixed 0.4 scale and sit 15 pixels lower than in drawPowVol. It ends with
        /// the centre logo and, unless scores are tied, a pulsing logo near the leader's column.
        /// </summary>
        void drawPowVolHead2Head(bool text)
        {
            Microsoft.Xna.Framework.Color col= Microsoft.Xna.Framework.Color.White;
            Microsoft.Xna.Framework.Vector2 pos = Microsoft.Xna.Framework.Vector2.Zero;
            Microsoft.Xna.Framework.Vector2 size= Microsoft.Xna.Framework.Vector2.One;
            Microsoft.Xna.Framework.Vector2 vel= Microsoft.Xna.Framework.Vector2.Zero;

            // player 1
            // draw our empty bars
            getHudCol(0, out col);
            // The tint keeps its RGB and only the alpha changes between the track, fill and label.
            col.A = 30;
            pos.X = game.safeX;
            size.X = powVolWidth;
            pos.Y = powVolHeight;
            size.Y = 5;
            if (!text)
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0, size);

            col.A = 120;
            pos.X = game.safeX;
            size.X = powVolWidth;			// current width
            size.X *= volProg[0];
            if (volUpTimer[0] > 0)
            {
                pos.Y = powVolHeight + 2 - (volUpTimer[0] * 25);
                size.Y = 2 + volUpTimer[0] * 50;
            }
            else
            {
                pos.Y = powVolHeight + 2;
                size.Y = 2;
            }
            if (!text)
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0, size);


            // flash it if we are just firing them up
            if (volUpTimer[0] > 0)
            {
                volUpTimer[0] -= game.frameTimeX;
                pos.Y = powVolHeight + 2;
                pos.X += size.X;
                if (game.rand.Next(5) == 0)
                    game.effectMgr.ring(pos);
                game.effectMgr.thrustExplo(pos, (float)Math.PI/2);
                game.effectMgr.thrustDebris(pos, vel);
            }
            else
            {
                pos.X += size.X;
                if (game.rand.Next(8) < game.multiplierMgr.getNumVolPickups(0))
                    if (game.rand.Next(5) == 0)
                    {
                        game.effectMgr.thrustDebris(pos, vel);
                        game.effectMgr.thrustExplo(pos, ((float)Math.PI / 2) + (((float)game.rand.NextDouble() - .5f) * 0.1f));
                    }
            }

            pos.X = game.safeX;
            // The label sits 5 pixels above the track, 15 pixels lower than the single-player
            // label.
            pos.Y = powVolHeight - 20 + 15;
            col.A = (byte)(txtAlpha * 255 + 20);
            if (text)
                game.drawString(game.strings.Volume, pos, 0, col, 0.4f, false, false, false, false, false);

            // POWER PROGRESS for 1st player ship

            // draw our empty bars
            col.A = 30;
            pos.X = game.safeX;
            size.X = powVolWidth;
            // Player 1's power bar is raised 30 pixels. Its pulse and particle positions carry the
            // same offset.
            pos.Y = powVolHeight - 30;
            size.Y = 5;
            if (!text)
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0, size);


            col.A = 120;
            pos.X = game.safeX;
            size.X = powVolWidth;
            size.X = (size.X * powProg[0]);
            if (powUpTimer[0] > 0)
            {
                pos.Y = powVolHeight + 2 - (powUpTimer[0] * 25) - 30;
                size.Y = 2 + powUpTimer[0] * 50;
            }
            else
            {
                pos.Y = powVolHeight + 2 - 30;
                size.Y = 2;
            }
            if(!text)
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0, size);

            // finish the fill anim
            if (powUpTimer[0] > 0)
            {
                powUpTimer[0] -= game.frameTimeX;
                pos.Y = powVolHeight + 2 - 30;
                pos.X += size.X;
                if (game.rand.Next(5) == 0)
                    game.effectMgr.ring(pos);
                game.effectMgr.thrustExplo(pos, (float)Math.PI / 2);
                game.effectMgr.thrustDebris(pos, vel);
            }
            else
            {
                pos.X += size.X;
                if (game.rand.Next(8) < game.multiplierMgr.getNumPowPickups(0))
                    if (game.rand.Next(5) == 0)
                    {
                        game.effectMgr.thrustDebris(pos, vel);
                        game.effectMgr.thrustExplo(pos, (float)(-Math.PI / 2) + (((float)game.rand.NextDouble() - .5f) * 0.1f));
                    }
            }

            pos.X = game.safeX;
            pos.Y = powVolHeight - 50 + 15;
            col.A = (byte)(txtAlpha * 255 + 20);
            if (text)
                game.drawString(game.strings.WeaponPower, pos, 0, col, 0.4f, false, false, false, false, false);


            // player 2
            // draw our empty bars
            getHudCol(1, out col);
            // Player 2's tint stays in col for the rest of the method, including both logos.
            col.A = 30;
            pos.X = game.width / 2f + (powVolSpace);
            size.X = powVolWidth;
            pos.Y = powVolHeight - 30;
            size.Y = 5;
            if (!text)
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0, size);

            pos.Y = powVolHeight - 50 + 15;
            col.A = (byte)(txtAlpha * 255 + 20);
            if (text) {
                pos.X = game.width - game.safeX;
                pos.X -= game.font.MeasureString(game.strings.WeaponPower, 0.4f * game.fontScale);
                game.drawString(game.strings.WeaponPower, pos, 0, col, 0.4f, false, false, false, false, false);
            }


            col.A = 120;
            pos.X = game.width - (game.safeX);
            // Right-anchored like drawPowVol's power bar; the fill length is taken off the right
            // safe edge.
            pos.X -= (powVolWidth * powProg[1]);
            size.X = powVolWidth * powProg[1];
            if (powUpTimer[1] > 0)
            {
                pos.Y = powVolHeight + 2 - ((int)(powUpTimer[1] * 25)) - 30;
                size.Y = 2 + ((int)(powUpTimer[1] * 50));
            }
            else
            {
                pos.Y = powVolHeight + 2 - 30;
                size.Y = 2;
            }
            if (!text)
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0, size);


            // finish the fill anim
            if (powUpTimer[1] > 0)
            {
                // No pos.X change is needed here, because the leading edge of a right-anchored
                // fill is its starting x.
                powUpTimer[1] -= game.frameTimeX;
                pos.Y = powVolHeight + 2 - 30;
                if (game.rand.Next(5) == 0)
                    game.effectMgr.ring(pos);
                game.effectMgr.thrustExplo(pos, -(float)Math.PI / 2);
                game.effectMgr.thrustDebris(pos, vel);
            }
            else if (game.rand.Next(8) < game.multiplierMgr.getNumPowPickups(1))
                if (game.rand.Next(5) == 0)
                {
                    game.effectMgr.thrustDebris(pos, vel);
                    game.effectMgr.thrustExplo(pos, -((float)Math.PI / 2) + (((float)game.rand.NextDouble() - .5f) * 0.1f));
                }

            // VOLUME PROGRESS for 2nd player ship

            // draw our empty bars
            col.A = 30;
            pos.X = game.width / 2f + (powVolSpace);
            size.X = powVolWidth;
            pos.Y = powVolHeight;
            size.Y = 5;
            if (!text)
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0, size);

            pos.Y = powVolHeight - 20 + 15;
            col.A = (byte)(txtAlpha * 255 + 20);
            if (text)
            {
                pos.X = game.width - game.safeX;
                pos.X -= game.font.MeasureString(game.strings.WeaponPower, 0.4f * game.fontScale);
                game.drawString(game.strings.Volume, pos, 0, col, 0.4f, false, false, false, false, false);
            }

            
            col.A = 120;
            pos.X = game.width - (game.safeX);
            // Player 2's volume fill is also right-anchored, sitting on the base line under the
            // power bar.
            pos.X -= (powVolWidth * volProg[1]);
            size.X = powVolWidth * volProg[1];
            if (volUpTimer[1] > 0)
            {
                pos.Y = powVolHeight + 2 - ((int)(volUpTimer[1] * 25));
                size.Y = 2 + ((int)(volUpTimer[1] * 50));
            }
            else
            {
                pos.Y = powVolHeight + 2;
                size.Y = 2;
            }
            if (!text)
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0, size);


            // flash it if we are just firing them up
            if (volUpTimer[1] > 0)
            {
                // Index 1's countdown runs here. Its pulse also truncates offsets to whole pixels.
                volUpTimer[1] -= game.frameTimeX;
                pos.Y = powVolHeight + 2;
                if (game.rand.Next(5) == 0)
                    game.effectMgr.ring(pos);
                game.effectMgr.thrustExplo(pos, -(float)Math.PI / 2);
                game.effectMgr.thrustDebris(pos, vel);
            }
            else if (game.rand.Next(8) < game.multiplierMgr.getNumVolPickups(1))
            {
                game.effectMgr.thrustDebris(pos, vel);
                game.effectMgr.thrustExplo(pos, -((float)Math.PI / 2) + (((float)game.rand.NextDouble() - .5f) * 0.1f));
            }


            // show the beat hazard symbol
            pos.X = game.width / 2f;
            pos.Y = game.height - (game.safeY);
            float mul = 1.0f;
            // Same logo rule as drawPowVol. Either player's state lights it and the bass power
            // sets its scale.
            if (game.multiplierMgr.isPlayerBeatHazard(0) || game.multiplierMgr.isPlayerBeatHazard(1))
            {
                col.A = (byte)200;

                mul = 0.99f * 1.0f;
                if (0.8f + game.music.getFreqPower(50) * 0.8f > mul)
                    mul = 0.8f + game.music.getFreqPower(50) * 0.8f;
            }
            else
            {
                mul = 1.0f;
                col.A = 30;
            }

            game.spriteDraw(null, pos, col, 0.0f, mul, false, Enums.Esprite.Esprite_LogoSmall);
            if (game.multiplierMgr.isPlayerBeatHazard(0) || game.multiplierMgr.isPlayerBeatHazard(1))
                game.effectMgr.thrustExplo(pos, (float)game.rand.NextDouble() * 6.2f);


            // draw a cunning thing to tell us who is winning
            if (game.gameMgr.getCurrScore(0) > game.gameMgr.getCurrScore(1))
            {
                // The marker goes 30 pixels inside the leader's side, at the top of the score
                // column.
                pos.X = game.safeX + 30;
            }
            else if (game.gameMgr.getCurrScore(0) < game.gameMgr.getCurrScore(1))
            {
                pos.X = game.width - (game.safeX + 30);
            }
            else
            {
                // Equal scores end the method before any marker is drawn.
                return;
            }
            pos.Y = game.safeY + 60;

            mul = 1.0f;
            col.A = 255;
            mul = 0.99f * 1.0f;
            // Scale is max(0.99, 0.6 + 0.6 × power). A power of 0.5 gives 0.9, so 0.99 is kept; a
            // power of 1 gives 1.2.
            if (0.6f + game.music.getFreqPower(50) * 0.6f > mul)
                mul = 0.6f + game.music.getFreqPower(50) * 0.6f;
            game.spriteDraw(null, pos, col, 0.0f, mul, false, Enums.Esprite.Esprite_LogoSmall);

        }
        /// <summary>
        /// Draws the daredevil label and timer bar below and 40 pixels left of the ship: label 40
        /// down, a 75 × 5 track at alpha 50 50 down, and a 3-pixel fill at alpha 170 51 down. The
        /// fill is 15 pixels per timer unit, so 2 gives 30 pixels and 5 fills the track.
        /// </summary>
        void drawDareDevil(int shipNum, bool text)
        {
            Microsoft.Xna.Framework.Vector2 size = Microsoft.Xna.Framework.Vector2.One;

            Microsoft.Xna.Framework.Vector2 pos = game.shipMgr.ship[shipNum].getPos();
            pos.Y += 40;
            pos.X -= 40;
            Microsoft.Xna.Framework.Color col = Microsoft.Xna.Framework.Color.White;
            col.A = 100;
            if (text)
                game.drawString(game.strings.DareDevil, pos, 0, col, txtSize, false, false, false, false, false);

            size.X = 75;
            size.Y = 5;
            col.A = 50;
            pos = game.shipMgr.ship[shipNum].getPos();
            pos.Y += 50;
            pos.X -= 40;
            hgeSprite hTemp;
            // One sprite lookup serves both rectangles.
            hTemp = game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel);
            if(!text)
                game.sysSpriteDraw(hTemp, pos, col, 0, size);

            size.X = game.multiplierMgr.getDareDevilTimer(shipNum) * 15;
            size.Y = 3;
            col.A = 170;
            pos = game.shipMgr.ship[shipNum].getPos();
            pos.Y += 51;
            pos.X -= 40;
            if(!text)
                game.sysSpriteDraw(hTemp, pos, col, 0, size);
        }
        /// <summary>
        /// Same layout as drawDareDevil, but 30 pixels lower when the daredevil bar is also
        /// showing, so the two do not overlap.
        /// </summary>
        void drawSurvivor(int shipNum, bool text)
        {
            Microsoft.Xna.Framework.Vector2 size = Microsoft.Xna.Framework.Vector2.One;
            
            float ypos = 0;
            if (game.multiplierMgr.getDareDevilTimer(shipNum) > 0.75f)
                ypos = 30;


            Microsoft.Xna.Framework.Vector2 pos = game.shipMgr.ship[shipNum].getPos();
            pos.Y += 40 + ypos;
            pos.X -= 40;
            Microsoft.Xna.Framework.Color col = Microsoft.Xna.Framework.Color.White;
            col.A = 100;
            if (text)
                game.drawString(game.strings.Survivor, pos, 0, col, txtSize, false, false, false, false, false);

            size.X = 75;
            size.Y = 5;
            col.A = 50;
            pos = game.shipMgr.ship[shipNum].getPos();
            pos.Y += 50 + ypos;
            pos.X -= 40;
            if (!text)
            {
                hgeSprite hTemp = game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel);
                game.sysSpriteDraw(hTemp, pos, col, 0, size);
            }

            // The fill counts from the display threshold of 25. Example: 27 gives (27 − 25) × 15 =
            // 30 pixels, and 30 fills the 75-pixel track.
            size.X = (game.multiplierMgr.getSurvivorTimer(shipNum) - 25.0f) * 15;
            size.Y = 3;
            col.A = 170;
            pos = game.shipMgr.ship[shipNum].getPos();
            pos.Y += 51 + ypos;
            pos.X -= 40;
            if (!text)
            {
                hgeSprite hTemp;
                hTemp = game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel);
                game.sysSpriteDraw(hTemp, pos, col, 0, size);
            }
        }

        /// <summary>
        /// Only head-to-head gives per-player tints; every other mode returns white. Callers set
        /// the alpha afterwards.
        /// </summary>
        void getHudCol(int idx, out Microsoft.Xna.Framework.Color col)
        {
            Microsoft.Xna.Framework.Color col2 = new Microsoft.Xna.Framework.Color();
            // player 1 is red, player 2 is blue
            if (game.head2head)
            {
                if (idx == 0)
                {
                    col2.A = 255;
                    col2.R = 255;
                    col2.G = 153;
                    col2.B = 153;
                }
                else
                {
                    col2.A = 255;
                    col2.R = 204;
                    col2.G = 204;
                    col2.B = 255;
                }
            }
            else
            {
                col2 = Microsoft.Xna.Framework.Color.White;
            }
            col = col2;
        }

        /// <summary>
        /// Draws one player's stock of four pickup types as rows of icons, 50 pixels apart,
        /// starting 160 pixels above the bottom safe margin. In the text pass it labels the first
        /// three rows. Player 0's icons run right from the left edge; player 1's run left from the
        /// right edge.
        /// </summary>
        void drawPowerUps(int idx, bool text)
        {
            Microsoft.Xna.Framework.Vector2 pos=Microsoft.Xna.Framework.Vector2.Zero;
            int i, j, num;

            Enums.Esprite spr;
            Microsoft.Xna.Framework.Color col= Microsoft.Xna.Framework.Color.White;
            getHudCol(idx, out col);

            pos.Y = game.height - (game.safeY + 160);

            // for each powerup do
            for (i = 0; i < 4; i++)
            {
                // A type whose perk is off still moves Y down, so every type keeps a fixed row and
                // the labels line up. Type 3 has no perk check and is always drawn.
                if (i == 0 && !game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_ReflectShield_Enable))
                {
                    pos.Y += 50;
                    continue;
                }
                else if (i == 1 && !game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_MicroMissiles_Enable))
                {
                    pos.Y += 50;
                    continue;
                }
                else if (i == 2 && !game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_UltraBeam_Enable))
                {
                    pos.Y += 50;
                    continue;
                }

                // get our corner
                if (idx == 0)
                    pos.X = game.safeX + 15;
                else
                    pos.X = game.width - (game.safeX + 15);


                // The icon is the sprite enum value one after the one getPowerupSprite returns for
                // this type.
                spr = (Enums.Esprite)(((int)game.multiplierMgr.getPowerupSprite((Enums.EpickupType)i)) + 1);

                // display the icons
                int tmp = game.multiplierMgr.getNumPowerups(idx, (Enums.EpickupType)i);
                // Icons are 30 pixels apart up to 4. From 5 on, the step is 150/num, so the row
                // never spans more than 150 pixels. Example: 6 icons step 25 pixels.
                for (num = tmp, j = 0; j < num; j++)
                {
                    // Icons are drawn at alpha 178 and 0.4 scale in the player's tint.
                    col.A = 178;
                    if (!text)
                        game.sysSpriteDraw(game.spriteMgr.getSprite(spr), pos, col, 0, 0.4f);
                    if (idx == 0)
                    {
                        if (num < 5)
                            pos.X += 30;
                        else
                            pos.X += 150.0f / (float)num;
                    }
                    else
                    {
                        if (num < 5)
                            pos.X -= 30;
                        else
                            pos.X -= 150.0f / (float)num;
                    }
                }

                pos.Y += 50;
            }

            if (text)
            {
                // for each powerup do
                pos.Y = game.height - (game.safeY + 160);
                if (idx == 0)
                    pos.X = game.safeX;
                else
                    pos.X = game.width - game.safeX;
                col.A = 100;


                // Each label sits 20 pixels above its icon row. Player 1's labels are
                // right-justified at the right safe edge.
                pos.Y -= 20;
                if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_ReflectShield_Enable))
                {
                    game.drawString(game.strings.REFLECTSHIELD, pos, 0.0f, col, txtSize, false, false, false, false, idx == 1);
                }
                pos.Y += 50;

                if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_MicroMissiles_Enable))
                {
                    game.drawString(game.strings.MICROMISSILES, pos, 0.0f, col, txtSize, false, false, false, false, idx == 1);
                }
                pos.Y += 50;

                if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_UltraBeam_Enable))
                {
                    game.drawString(game.strings.ULTRABEAM, pos, 0.0f, col, txtSize, false, false, false, false, idx == 1);
                }
            }
        }



        // Boss rush mode stuff
        void drawBossRush()
        {
            // Draws the boss-rush wave number and a one-decimal countdown under it. The countdown
            // grows, brightens and drops as it nears zero. It is text only and called once per
            // draw.
            string myString;
            Microsoft.Xna.Framework.Vector2 pos = Microsoft.Xna.Framework.Vector2.Zero;
            float size = 1.0f;
            pos.X = game.safeX;
            pos.Y = 16 + game.safeY;

            Microsoft.Xna.Framework.Color col = Microsoft.Xna.Framework.Color.White;
            col.A = (byte)(txtAlpha * 255);

            // draw the wave
            pos.X = game.width / 2f;
            // The wave sits at screen centre, 61 pixels below the top safe margin, at three times
            // the text scale.
            pos.Y += 45;

            int num = game.gameMgr.getBossRushWave();
            myString = game.strings.WAVE + " " + num;
            game.drawString(myString, pos, 0, col, txtSize * 3, true, false, false, false, false);

            // draw the time
            pos.X = game.width / 2f;
            pos.Y += 33;

            float tempTime = game.gameMgr.getBossRushTimer();
            // A negative timer is shown as 0.0, and it still counts as under five seconds.
            if (tempTime < 0.0f)
                tempTime = 0.0f;

            // One decimal place, so 4.37 seconds shows as 4.4.
            myString = tempTime.ToString("F1");

            // if less than 5 seconds left
            if (tempTime < 5.0f)
            {
                // Under five seconds, size grows by the time missing. Example: at 2 seconds size
                // is 4, alpha gains 102 to reach 182, Y drops 16 pixels and the scale becomes 0.1
                // + 0.4 × 4 = 1.7. At 0 these reach 233, 24 and 2.5.
                size += 5.0f - tempTime;
                col.A += (byte)((size / 10) * 255);
                pos.Y += (size * 4);
            }

            // The timer is hidden while the wave is 0.
            if (num > 0)
                game.drawString(myString, pos, 0, col, 0.1f + txtSize * size, true, false, false, false, false);
        }
    }
}
