/*
 * Runs the title "press start" screen and the hand-off from it to signing in, choosing storage and
 * entering the menus. openPressStartScreen randomly picks intro effects, checks survival
 * achievements and stamps in the logos. process then runs each frame: it reacts to new songs,
 * fires music-driven missiles and debris, and polls the pads for Start or A. A press leads either
 * to the sign-in guide or to storage selection. gettingDevice carries that selection across frames
 * until a storage device is found, and the screen then moves to indexing, a PC-music confirm, or
 * the main menu. draw renders two mirrored spectrum bands and the version line.
 */
using System;
using System.Linq;
using Beat_Hazard_XNA;
using static Beat_Hazard_XNA.Enums;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Beat_Hazard_XNA
{
    public class CpressStartUI
    {
        Game1 game;

        float timer;
        /// <summary>
        /// Seconds-style counter reset by each colour change; once it passes 15, process picks a
        /// new colour type.
        /// </summary>
        float coltimer;

        /// <summary>
        /// When set, process only waits for back, select or X and then stamps the intro in again;
        /// the pad polling below is skipped.
        /// </summary>
        bool visOn;

        //intro sounds
        bool fireAIBlobs;
        Vector2 AIBlobPos;
        float AIBlobsTimer;

        bool fireHazard;
        Vector2 hazardPos;
        float hazardAng;

        bool fireDebris;

        float drawTrackTimer;
        /// <summary>
        /// True from the moment the storage selector is started until the device step finishes or
        /// fails, so later frames run the device branch and not the pad poll.
        /// </summary>
        bool gettingDevice;
        /// <summary>
        /// Makes process return once before reading pads after each openPressStartScreen.
        /// </summary>
        bool firstTime = true;

        public CpressStartUI()
        {
        }

        public void init(Game1 gamePtr)
        {
            game = gamePtr;
        }


        //for logonUI
        public void openPressStartScreen()
        {
            // Each intro effect is switched on with a coin flip from rand.Next(2), so the three
            // are chosen independently.
            visOn = false;
            fireAIBlobs = (game.rand.Next(2) == 0);
            AIBlobsTimer = 0f;
            fireHazard = (game.rand.Next(2) == 0);
            hazardAng = 0f;
            fireDebris = (game.rand.Next(2) == 0);

            game.spotEffectMgr.clearSpotEffects();
            stampIn();

            Vector2 pos = new Vector2(game.width2, game.height2);
            // The ship is parked at screen centre, where the super bomb effects in stampIn and on
            // new songs also go off.
            game.shipMgr.ship[0].setPos(pos);

            // The checks are independent and strict, so a best time of 650 calls setSurvive5mins
            // and setSurvive10mins, while exactly 300 calls none.
            if (game.statsMgr.getSurvivalBestTime() > 300f)
            {
                game.achievementMgr.setSurvive5mins();
            }
            if (game.statsMgr.getSurvivalBestTime() > 600f)
            {
                game.achievementMgr.setSurvive10mins();
            }
            if (game.statsMgr.getSurvivalBestTime() > 900f)
            {
                game.achievementMgr.setSurvive15mins();
            }
            if (game.statsMgr.getSurvivalBestTime() > 1200f)
            {
                game.achievementMgr.setSurvive20mins();
            }

            game.lobbyMgr.checkForCommandLineJoinGame();
            firstTime = true;
            // Every return to this screen marks the player as not signed in, so a fresh press has
            // to go through sign-in and storage again.
            game.playerSignedIn = false;

        }

        public void process()
        {
            // Trial status is read from Guide every frame, so a purchase made while on this screen
            // shows up at once.
            game.isTrialMode = Guide.IsTrialMode;

            if (drawTrackTimer > 0f)
            {
                drawTrackTimer -= game.frameTimeX;
            }


            //change song change reset our intro sounds
            if (game.music.startedNewSong)
            {
                // The flag is cleared here, so each new song triggers this block only once.
                game.music.startedNewSong = false;
                fireAIBlobs = (game.rand.Next(2) == 0);
                fireHazard = (game.rand.Next(2) == 0);
                fireDebris = (game.rand.Next(2) == 0);

                // The hazard source lands anywhere on screen; the AI blob source is fixed at the
                // horizontal centre with a random height.
                hazardPos.X = game.rand.Next(game.width);
                hazardPos.Y = game.rand.Next(game.height);

                AIBlobPos.X = game.width / 2f;
                AIBlobPos.Y = game.rand.Next(game.height);

                game.colourMgr.randColourType();
                coltimer = 0f;

                game.backgroundMgr.reset();

                Vector2 pos = new Vector2(game.width2, game.height2);
                // Each song change also clears the screen with a super bomb at centre, like
                // stampIn does.
                game.shipMgr.ship[0].doDeathSuperBomb(pos);

                drawTrackTimer = 10f;
            }

            timer += game.frameTimeX;
            coltimer += game.frameTimeX;
            // Once coltimer passes 15, the colour type is randomized again and the count restarts;
            // new songs and stampIn also reset it.
            if (coltimer > 15f)
            {
                game.colourMgr.randColourType();
                coltimer = 0f;
            }

            Vector2 pos2;
            float ang;

            //AI shit
            if (fireAIBlobs && game.currIntensity > 0f)
            {
                // The timer starts at 0, so the first pair fires on the first frame that has
                // intensity, and then every 0.5 of frameTimeX after that.
                AIBlobsTimer -= game.frameTimeX;

                if (AIBlobsTimer < 0f)
                {
                    pos2 = AIBlobPos;
                    // The random angle lies in [0, 6.2), just short of a full turn; the second
                    // blob uses the negated angle, mirroring the pair about the horizontal axis.
                    ang = (float)game.rand.NextDouble() * 6.2f;
                    AIBlobsTimer = 0.5f;
                    game.missileMgr.fireMissile(EMissleType.EMissleType_AIBlob, pos2, ang, 0, 1f);
                    game.missileMgr.fireMissile(EMissleType.EMissleType_AIBlob, pos2, -ang, 0, 1f);

                }
            }

            //hazard
            if (fireHazard && game.currIntensity > 0f)
            {
                // Beams fire every frame while intensity is above zero. The angle creeps forward
                // by 0.01 and speeds up with the music power at sample 50.
                pos2 = hazardPos;
                hazardAng += 0.01f;
                hazardAng += game.music.getSamplePower(50) * 0.2f;

                game.missileMgr.fireMissile(EMissleType.EMissleType_Beam, pos2, hazardAng, 0, 1f);
                game.missileMgr.fireMissile(EMissleType.EMissleType_Beam, pos2, hazardAng + MathHelper.Pi, 0, 1f);

                // Example: with width 1280 and hazardPos.X 300, the mirrored pair fires from X 980
                // with negated angles; pos2 is a copy, so hazardPos keeps its value.
                pos2.X = game.width - pos2.X;
                game.missileMgr.fireMissile(EMissleType.EMissleType_Beam, pos2, -hazardAng, 0, 1f);
                game.missileMgr.fireMissile(EMissleType.EMissleType_Beam, pos2, -hazardAng + MathHelper.Pi, 0, 1f);
            }


            //debris
            if (fireDebris)
            {
                // Unlike the blobs and the beams, debris does not check intensity and runs every
                // frame while fireDebris is set.
                pos2 = Vector2.Zero;
                Vector2 vel = Vector2.Zero;
                //grab 10
                for (int i = 0; i < 10; i++)
                {
                    pos2.X = game.rand.Next(game.width);
                    pos2.Y = game.rand.Next(game.height);

                    // Each velocity component lies in [-0.5, 0.5), giving a slow drift in any
                    // direction.
                    vel.X = 1f * ((float)game.rand.NextDouble() - 0.5f);
                    vel.Y = 1f * ((float)game.rand.NextDouble() - 0.5f);
                    game.effectMgr.thrustDebris(pos2, vel);

                    game.effectMgr.thrustExplo(pos2, (float)game.rand.NextDouble() * 6.2f);
                    // The second burst passes the music power at sample 50 as its angle argument.
                    game.effectMgr.thrustExplo(pos2, game.music.getSamplePower(50));
                }
            }

            if (visOn)
            {
                if (game.inputMgr.input[0].isBackPressed() || game.inputMgr.input[0].isSelectPressed() || game.inputMgr.input[0].isXPressed())
                {
                    game.audioMgr.playUi1();
                    visOn = false;
                }

                if (visOn == false)
                {
                    stampIn();
                }
                return;
            }



            // Skips pad reading on the first frame after opening, so a button still held from the
            // previous screen does not count as a press.
            if (firstTime)
            {
                firstTime = false;
                return;
            }

            // Runs after a press has started the storage selector; it keeps returning while the
            // selector is still open.
            if (gettingDevice)
            {
                //can't do anything until done
                if (game.saveMgr.waitingForDeviceSelect)
                {
                    return;
                }

                // With no storage device, this goes back to the pad poll on the next frame, and
                // the player must press again.
                if (game.saveMgr.getStorageDevice() == false)
                {
                    gettingDevice = false;
                    return;
                }

                // The pad that pressed Start or A becomes player 0's controller before the save
                // data is loaded.
                game.inputMgr.input[0].assignXboxController((int)game.playerIndex[0]);


                //load up index file and such
                game.saveMgr.requestLoad(); //index of music etc
                //check number of Xbox songs in index... if it doesn't match, we're gona have to do a re-index

                if (game.song.getNumSongsFromSource(SongSource.Xbox) != game.playerMgr.getNumSourceSongSaves(SongSource.Xbox))
                {
                    // A mismatch between the Xbox songs found and the saved Xbox song records
                    // forces a first-time run, so indexing runs again.
                    game.firstTimeRun = true;
                }

                gettingDevice = false;
                game.playerSignedIn = true;

                if (game.firstTimeRun)
                {
                    game.firstTimeRun = false;

                    //kick to indexing
                    game.indexingUI.justScan = true;
                    // justScan is set before the mode switch, so the indexing screen sees it when
                    // it takes over.
                    game.setGameMode(EgameMode.EgameMode_Indexing);

                    return;
                }

                if (game.song.PCAvailable)
                {
                    // Logic value 5 tells confirmUI which action to take; MainMenu and Indexing
                    // are passed as its two target modes.
                    game.confirmUI.logic = 5;
                    game.confirmUI.setConfirmMsg("PC Music Detected", "Would you like to play music from your PC?",
                                                 EgameMode.EgameMode_MainMenu, EgameMode.EgameMode_Indexing);
                    game.setGameMode(EgameMode.EgameMode_Confirm);
                }
                else
                {
                    // With no PC music, a random song starts and the menu opens directly.
                    game.music.playRandomSong();
                    game.setGameMode(EgameMode.EgameMode_MainMenu);
                }

                return;
            }

	        bool butpressed = false;

            //is player 1 connected and is the button pressed?
            for (int i = 0; i <= (int)PlayerIndex.Three; i++)
            {
                // The pads are read in index order with no dead zone, and the first connected pad
                // holding Start or A wins and becomes playerIndex[0].
                GamePadState s = GamePad.GetState((PlayerIndex)i, GamePadDeadZone.None);
                if (s.IsConnected)
                {
                    if (s.IsButtonDown(Buttons.Start) || s.IsButtonDown(Buttons.A))
                    {
	                    butpressed = true;
                        game.playerIndex[0] = (PlayerIndex)i;
                        break;
                    }
                }
            }


	        if (butpressed)
	        {
                bool signedIn = false;
		        // The press counts only if a gamer is signed in on that same pad index; otherwise
		        // the sign-in guide is shown.
		        foreach(var gamer in Gamer.SignedInGamers)
		        {
			        if(gamer.PlayerIndex == game.playerIndex[0])
			        {
                        signedIn = true;
                        break;
			        }

		        }

                if (!signedIn)
                {
                    // Any exception from ShowSignIn is swallowed, so the press is dropped and
                    // later frames simply poll again.
                    try
                    {
                        Guide.ShowSignIn(1, false);
                    }
                    catch { }
                }
                else
                {
                    game.audioMgr.playUiSelect();
                    // The storage selector is started here, and gettingDevice sends the following
                    // frames into the device branch above.
                    game.saveMgr.startStorageSelector();
                    gettingDevice = true;
                }

	        }
        }

        /// <summary>
        /// The bands sit at fixed Y 200 and 500, and the version line is drawn at the safe-area
        /// bottom-left only while visOn is false.
        /// </summary>
        public void draw()
        {
            Vector2 pos = Vector2.Zero;
            Vector2 scale = Vector2.Zero;
            scale.Y = 5f;
            scale.X = game.width;

            pos.X = 0;
            pos.Y = 200f;
            // With invert true, the upper band's bars rise with the music; the lower band's bars
            // drop.
            drawSpectrumBand(pos, scale, true);

            pos.X = 0;
            pos.Y = 500f;
            drawSpectrumBand(pos, scale, false);

            if (!visOn)
            {
                pos.X = game.safeX;
                pos.Y = game.height - game.safeY;

                string ver;
                if (game.hackCheckSumOk1)
                    ver = "";
                else
                    ver = "-";
                if (game.ultra)
                    ver += "Beat Hazard Ultra v1.80";
                else
                    ver += "Beat Hazard v1.80";

                ver += ".XBLIG";
                if (game.demoVersion)
                {
                    if (game.ultraDemoVersion)
                    {
                        ver += "    Trial Mode";
                    }
                    else
                    {
                        ver += "    Demo Version";
                    }
                }

                game.drawString(ver, pos, 0, Color.White, 0.4f, false, false, true, false, false);

                // For itsMe a second line with exeSum appended is drawn 20 pixels above the first.
                if (game.itsMe)
                {
                    ver += game.exeSum;
                    pos.Y -= 20f;
                    game.drawString(ver, pos, 0, Color.White, 0.4f, false, false, true, false, false);
                }
            }
        }

        /// <summary>
        /// Same pair of bands as draw, but placed 50 pixels inside the safe area from the top and
        /// bottom edges.
        /// </summary>
        public void drawSpectrumBands()
        {
            Vector2 pos = Vector2.Zero;
            Vector2 scale = Vector2.Zero;
            scale.Y = 5f;
            scale.X = game.width;

            pos.X = 0;
            pos.Y = game.safeY + 50f;
            drawSpectrumBand(pos, scale, true);

            pos.X = 0;
            pos.Y = game.height - (game.safeY + 50f);
            drawSpectrumBand(pos, scale, false);
        }





        /// <summary>
        /// Queues the stamp-in effects for the press-start text, glass, logo and title, resets
        /// colour and background, and then adds blur, shake and a centre super bomb.
        /// </summary>
        void stampIn()
        {


            game.spotEffectMgr.doStampInEffect(game.strings.PressStart, null, new Vector2(game.width / 2, 500), game.colWhite, 0.0f, 1.0f, 1.5f, true, false);
            game.colourMgr.reset(false, false);
            game.backgroundMgr.reset();
            Color col = Color.White;
            col.A = (byte)(150);

            Vector2 pos = new Vector2(game.width2, game.height2);
            game.doMotionBlur(pos, 0.2f);
            game.doScreenShake(1f);


            pos = new Vector2(game.width2, 150f);
            game.spotEffectMgr.doStampInEffect("", game.glass, pos, Color.White, 0.15f, 0.6f, 0.75f, true, false);


            pos = new Vector2(game.width2, 240f);
            game.spotEffectMgr.doStampInEffect("", game.logo, pos, Color.White, 0.05f, 1.0f, 0.5f, true, false);

            //beat hazard
            pos = new Vector2(game.width2, 130f);
            game.spotEffectMgr.doStampInEffect("", game.beatHazard, pos, Color.White, -0.10f, 0.8f, 1.0f, true, false);

            // Ultra moves the gamePlayPowered stamp down from 350 to 400 to make room for the
            // ultra logo at 320.
            if (game.ultra)
            {
                //ultra (it just looks better this way)
                pos = new Vector2(game.width2, 320f);
                game.spotEffectMgr.doStampInEffect("", game.ultraLogo, pos, Color.White, 0.0f, 0.8f, 2.0f, true, false);

                //gamePlay powered
                pos = new Vector2(game.width2, 400f);
                game.spotEffectMgr.doStampInEffect("", game.gamePlayPowered, pos, Color.White, 0.0f, 0.6f, 1.2f, true, false);
            }
            else
            {
                pos = new Vector2(game.width2, 350f);
                game.spotEffectMgr.doStampInEffect("", game.gamePlayPowered, pos, Color.White, 0.0f, 0.6f, 1.2f, true, false);
            }

            game.colourMgr.randColourType();
            coltimer = 0f;

            game.spotEffectMgr.doStampInEffect("For support or help contact me at www.examplestudio.example", null, new Vector2(game.width / 2, 560), game.colWhite, 0.0f, 0.7f, 0f, true, false);
            game.spotEffectMgr.doStampInEffect("(c) Example Studio 2009-2013", null, new Vector2(game.width / 2, game.height - game.safeY),
                                               game.colWhite, 0.0f, 0.5f, 0f, true, false);

            pos = new Vector2(game.width2, game.height2);
            game.shipMgr.ship[0].doDeathSuperBomb(pos);

            if (game.demoVersion)
            {
                // In the demo build, any pending invite is cleared whenever the intro is stamped
                // in.
                game.lobbyMgr.clearAcceptingInvite();
            }


        }

        /// <summary>
        /// Draws 256 columns (even i from 0 to 510), each offset by sample power and sized by
        /// frequency power, with two glow layers and occasional effects on strong frequencies.
        /// </summary>
        private void drawSpectrumBand(Vector2 pos, Vector2 scale, bool invert)
        {
            // Nothing is drawn when menuIntensity is zero.
            if (game.menuIntensity == 0f) return;

            // 512 steps span the full width, so each column is two steps wide.
            float incX = scale.X / 512f;
            int i;
            int index;

            Vector2 xy = Vector2.Zero;
            Vector2 scale2, scale3;

            Color col = Color.White;
            col.A = (byte)20;
            col.A = (byte)System.Math.Min(0.8f * 255, col.A * game.currIntensity);

            scale2 = scale;

            for (i = 0; i < 512; i += 2)
            {
                // This mirrors the spectrum around the centre: i 0 maps to index 255, i 254 to 1,
                // i 256 to 0 and i 510 to 254, so the lowest frequencies meet in the middle.
                if (i > 255)
                {
                    index = 256 - (i - 255);
                }
                else
                {
                    index = i;
                }
                index = 255 - index; //for cool looking mirrored goodness hihihi

                xy.X = i * incX;
                xy.Y = pos.Y;
                // The bar's position moves by sample power times 100, upward for the inverted band
                // and downward otherwise.
                if (invert)
                {
	                xy.Y -= game.music.getSamplePower(index)*100f;
                }
                else
                {
  	                xy.Y += game.music.getSamplePower(index)*100f;
                }

                // Height is (freqPower*1.2) to the fourth power, scaled by intensity up to 1 and
                // capped at 5; power 1 gives 2.07, and 1.25 would give 5.06, capped to 5.
                scale2.X = incX - 1f;
                scale2.Y = game.music.getFreqPower(index) * 1.2f;
                scale2.Y *= scale2.Y;
                scale2.Y *= scale2.Y;
                scale2.Y *= System.Math.Min(1f, game.currIntensity);
                if (scale2.Y > 5f)
                {
                    scale2.Y = 5f;
                }

                //light
                col = game.music.getSamplePowerColor(index, 3, false);
                col.A = (byte)80;
                // Alpha is 80 times intensity, capped at 204; an intensity of 2 gives 160, and 3
                // would give 240, capped to 204.
                col.A = (byte)System.Math.Min(0.8f * 255, col.A * game.currIntensity);
                // Since i is always even, i % 6 == 0 sets the flag on one column in three.
                game.spriteDraw(null, xy, col, game.currIntensity, scale2.Y * 0.5f, i % 6 == 0, Esprite.Esprite_photon2);
                if (game.gameMode == EgameMode.EgameMode_MainMenu)
                {
                    game.spriteDraw(null, xy, col, 0, scale2.Y * 0.5f, false, Esprite.Esprite_glow);
                }

                //heavy
                scale2.Y /= 2f;
                col = game.music.getSamplePowerColor(index, 1, false);
                col.A = (byte)80;
                col.A = (byte)System.Math.Min(0.8f * 255, col.A * game.currIntensity);
                game.spriteDraw(null, xy, col, game.currIntensity, scale2.Y * 0.5f, false, Esprite.Esprite_photon3);
                if (game.gameMode == EgameMode.EgameMode_MainMenu)
                {
                    game.spriteDraw(null, xy, col, 0, scale2.Y * 0.5f, false, Esprite.Esprite_glow);
                }

                // On a strong column, intensity 1 gives a 2.5% chance of paired explosions and an
                // 8% chance of up-and-down debris each frame.
                if (System.Math.Abs(game.music.getFreqPower(index)) > 0.7f)
                {
                    Vector2 polar = xy;

                    if (game.rand.NextDouble() < game.currIntensity * 0.025f)
                    {
                        game.effectMgr.thrustExplo(polar, 0f);
                        game.effectMgr.thrustExplo(polar, MathHelper.Pi);
                    }
                    if (game.rand.NextDouble() < game.currIntensity * 0.08f)
                    {
                        var vel = Vector2.UnitY;
                        game.effectMgr.thrustDebris(polar, vel);
                        vel = -Vector2.UnitY;
                        game.effectMgr.thrustDebris(polar, vel);
                    }
                }

                // A rarer effect on even stronger columns: a 1-in-100 ring placed on the band's
                // baseline, ignoring the sample offset.
                if (System.Math.Abs(game.music.getFreqPower(index)) > 0.78f)
                {
                    if (game.rand.Next(100) == 0)
                    {
                        Vector2 polar = xy;
                        polar.Y = pos.Y;

                        game.effectMgr.ring(polar);
                    }
                }
            }
        }


        


    }
}
