/*
 * Runs the pre-game intro: openIntroScreen resets the game managers, lowers music and stamps the
 * song title, caution warning, logos and a 3-2-1-Go countdown. process counts elapsed time, keeps
 * the song paused meanwhile, and once the intro time passes resets state again and starts the
 * game; it also fires a warning rumble on both controllers every 1.5 s. Radio songs stay on this
 * screen until another part of the game sets the public radioReady flag.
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
    public class CintroUI
    {
        Game1 game;

        float timer = 0;
        /// <summary>
        /// Countdown to the next warning rumble; starting at 0 makes the first rumble fire on the
        /// first process call.
        /// </summary>
        float atimer = 0;

        /// <summary>
        /// Set from outside once a radio stream is ready; until then the intro wait is effectively
        /// unbounded.
        /// </summary>
        public bool radioReady = false;

        public void init(Game1 gamePtr)
        {
            game = gamePtr;
        }

        public void openIntroScreen()
        {
            game.onlineMgr.setClientInLobby(false);
            radioReady = false;

            game.music.pauseSong();

            game.gameMgr.reset();

            game.music.setMusicVolume(0.3f * game.masterVolume);

            game.missileMgr.reset();
            game.multiplierMgr.resetMultiplier(0);
            game.multiplierMgr.resetMultiplier(1);
            game.powerupMgr[0].reset();
            game.powerupMgr[1].reset();

            game.colourMgr.reset(true, false);
            game.colourMgr2.reset(true, true);
            game.backgroundMgr.reset();

            game.achievementMgr.reset();

            if (game.online)
            {
                // Online games clear both intro-sync flags so the sync sent when the intro ends
                // starts from a fresh state.
                game.onlineMgr.sentIntroSync = false;
                game.onlineMgr.receivedIntroSync = false;
            }

            Color col = Color.White;
            col = Color.Black;


            float y = game.safeY + 20;


            timer = 0;
            atimer = 0;


            Vector2 pos;

            pos = new Vector2(game.width / 2f, y);

            game.spotEffectMgr.doStampInEffect(game.music.getCurrSongTitleFast(true), null, pos, Game1.Color_Title, 0, 1.0f, 0.1f, true, true);

            pos.Y += 80;

            game.spotEffectMgr.doStampInEffect(game.strings.Caution, null, pos, Game1.Color_Title, 0, 1.0f, 0.2f, true, false);

            pos.Y += 150;

            game.spotEffectMgr.doStampInEffect(null, game.glass, pos, Color.White, 0, 0.6f, 0.4f, true, false);

            game.spotEffectMgr.doStampInEffect(null, game.beatHazard, pos, Color.White, 0.1f, 0.8f, 0.4f, true, false);

            // The extra logo is placed 100 pixels lower, then pos is moved back so the countdown
            // lines land at the same place with or without it.
            if (game.ultra == true)
            {
                pos.Y += 100;
                
                game.spotEffectMgr.doStampInEffect(null, game.ultraLogo, pos, Color.White, 0, 0.5f, 0.5f, true, false);
                pos.Y -= 100;
            }
            
            // Countdown digits start from black and raise only the red channel, 100, 150, 200 then
            // 255 for Go, with delays 2.0, 2.1, 2.2 and 3.0 so they appear in order.
            col.R = 100;
            pos.Y += 150;
            game.spotEffectMgr.doStampInEffect("3", null, pos, col, 0, 1.0f, 2.0f, true, false);
            col.R = 150;
            pos.Y += 40;
            game.spotEffectMgr.doStampInEffect("2", null, pos, col, 0, 1.0f, 2.1f, true, false);
            col.R = 200;
            pos.Y += 40;
            game.spotEffectMgr.doStampInEffect("1", null, pos, col, 0, 1.0f, 2.2f, true, false);
            col.R = 255;
            pos.Y += 80;
            game.spotEffectMgr.doStampInEffect(game.strings.Go, null, pos, col, 0, 3.0f, 3.0f, true, false);
        }

        public void process()
        {
            float intro = 3.0f;

            if (game.music.isRadio == true)
            {
                if (radioReady == true)
                {
                    // Radio waits the normal 3 s only once ready; 60000 s keeps the intro open
                    // until then.
                    intro = 3;
                }
                else
                {
                    // force wait for radio to load
                    intro = 60000;
                }
            }

            timer += game.frameTimeX;

            // Radio streams are not started here; other songs start playing once the intro time
            // has passed.
            if (timer > intro)
            {
                if (game.music.isRadio == false)
                {
                    game.music.playSong();
                }

                game.multiplierMgr.resetMusicVolume();

                game.gameMgr.reset();

                game.turretLib.reset();

                game.colourMgr.reset(true, false);
                game.backgroundMgr.reset();

                // Managers are reset before startGame and colours switched to white after it.
                game.startGame();

                game.colourMgr.setWhiteColours();



                game.inputMgr.input[0].centerMouse();

                // Online games pause the song again and send the intro sync, leaving the start of
                // music to the online manager.
                if (game.online == true)
                {
                    game.music.pauseSong();
                    game.onlineMgr.sendIntroSync();
                }

            }
            else
            {
                // During the countdown any playing song is paused, so music does not start early.
                if (game.music.isPlaying() == true)
                {
                    game.music.pauseSong();
                }
            }

            atimer-=game.frameTimeX;

            if (atimer<0)
            {
                atimer = 1.5f;
                game.vibeMgr[0].doWarnRumble();
                game.vibeMgr[1].doWarnRumble();
            }
        }

        public void draw()
        {
        }
    }
}
