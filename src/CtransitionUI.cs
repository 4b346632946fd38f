/*
 * Plays a screen wipe between game modes: black bars close in from the top and bottom, hold while
 * the mode is switched, then open again. startTransition records the target mode and resets a
 * timer running from 0 to 1 that process advances once per call; at the midpoint process switches
 * the mode a single time, with sound, screen shake and debris. draw sizes the bars from the same
 * timer and, when intensity is above zero, edges them with a spectrum-driven glow from
 * drawHighlight.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Media;

namespace Beat_Hazard_XNA
{
    public class CtransitionUI
    {
        Game1 game;

        /// <summary>
        /// True from startTransition until the timer reaches 1; draw shows nothing otherwise.
        /// </summary>
        bool transitionActive;
        float transitionTimer;
        /// <summary>
        /// Makes the midpoint mode switch happen only once per transition.
        /// </summary>
        bool nextModeSet;
        Enums.EgameMode nextGameMode;

        /// <summary>
        /// Draws 52 glow sprites along a bar edge (i = 0 to 510 in steps of 10), each sized by the
        /// power of one frequency band; scale.X / 512 spreads them across the bar width.
        /// </summary>
        void drawHighlight(Vector2 pos2, Vector2 scale, bool top)
        {
            float blurScale = scale.X / 512f;

            Vector2 half = pos2;
            half.Y += scale.Y / 2;

            Vector2 pos = Vector2.Zero;
            Vector2 scale2 = scale;
            int samplePos;

            Color c = Color.White;
            c.A = 50;

            // Bands are mirrored about the centre and then flipped, e.g. i = 300 gives 511 - 300 =
            // 211, then 255 - 211 = 44, so both halves show the same bands.
            for (int i = 0; i < 512; i += 10)
            {
                if (i > 255)
                {
                    samplePos = 256 - (i - 255);
                }
                else
                {
                    samplePos = i;
                }
                samplePos = 255 - samplePos; //flip because element 0 is really "high pitch" and we want bass to be the lighting fx

                pos.X = i * blurScale;
                pos.Y = half.Y;

                scale2.X = blurScale - 1;
                // Power times 1.5 is raised to the fourth power and capped at 4, so weak bands
                // almost vanish, e.g. 0.5 becomes 0.75^4, about 0.32.
                scale2.Y = game.music.getFreqPower(samplePos) * 1.5f;
                scale2.Y *= scale2.Y;
                scale2.Y *= scale2.Y;

                if (scale2.Y > 4)
                    scale2.Y = 4;

                if (!top)
                {
                    c = game.music.getSamplePowerColor(samplePos, i % 4, false);
                    c.A = 80;

                    game.spriteDraw(null, pos,
        c, 0, scale2.Y * 0.5f, true, Enums.Esprite.Esprite_photon3);
                }
                // For the top bar the sprite is moved up by its size and drawn rotated by pi,
                // mirroring the bottom bar's glow.
                if (top)
                {
                    pos.Y -= scale2.Y;
                    c = game.music.getSamplePowerColor(samplePos, i % 4, false);
                    c.A = 80;

                    game.spriteDraw(null, pos,
        c, (float)Math.PI, scale2.Y * 0.5f, true, Enums.Esprite.Esprite_photon3);
                }
            }
        }

        public CtransitionUI()
        {
        }

        public void init(Game1 gamePtr)
        {
            game = gamePtr;
            transitionActive = false;
        }

        public void process()
        {
            Vector2 shatterPos;
            Vector2 shatterVel;

            shatterPos = Vector2.Zero;
            shatterVel = Vector2.Zero;

            // Fixed step per call: the mode switch comes on the 19th call (0.0272 × 19 ≈ 0.517)
            // and the transition ends on the 37th (≈ 1.006).
            transitionTimer += 0.0272f;

            if (transitionTimer >= 0.5f && !nextModeSet)
            {
                game.midTransitionSetGameMode(nextGameMode);
                nextModeSet = true;

                game.audioMgr.playBackWoosh();
                game.audioMgr.playExplosion();

                game.doScreenShake(0.6f);

                // Debris is spawned every 30 pixels across the middle of the screen, with velocity
                // components in [-1, 1), unless the game mode is then Lang.
                if (game.gameMode != Enums.EgameMode.EgameMode_Lang)
                    for (int i = 0; i < game.width; i += 30)
                    {
                        shatterPos.X = i;
                        shatterPos.Y = game.height / 2f;
                        shatterVel.X = 2 * ((float)game.rand.NextDouble() - 0.5f);
                        shatterVel.Y = 2 * ((float)game.rand.NextDouble() - 0.5f);
                        game.effectMgr.debris(shatterPos, shatterVel,
                            20, false);
                    }
            }

            if (transitionTimer >= 1)
            {
                transitionActive = false;
            }
        }

        public void draw()
        {
            if (!transitionActive)
                return;

            Vector2 pos;
            pos = Vector2.Zero;
            Vector2 scale;
            scale = Vector2.Zero;
            // The bars overhang 10 pixels on each side and start 5 pixels above the screen, so no
            // gap shows at the edges.
            scale.X = game.width + 20;
            pos.X = -10;
            pos.Y = -5;

            // alpha is each bar's height in pixels: it grows to half the screen by t = 0.4, holds
            // until 0.6, then shrinks to 0 at t = 1; e.g. with a height of 720, t = 0.2 gives 180.
            float alpha;
            if (transitionTimer < 0.4f)
                alpha = transitionTimer * game.height * 1.25f;
            else
            if (transitionTimer > 0.6f)
                alpha = (game.height * (0.5f - (transitionTimer - 0.6f) * 1.25f));
            else
                alpha = game.height / 2f;

            scale.Y = alpha + 5;
            Color c;
            c = Color.Black;
            game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull), pos,
                c, 0, scale);

            pos.Y = alpha - 2;
            scale.Y = 2;
            c = Color.White;

            if (game.currIntensity > 0)
                drawHighlight(pos, scale, true);

            game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull), pos,
                c, 0, scale);

            pos.Y = game.height - alpha;
            scale.Y = alpha + 5;
            c = Color.Black;
            game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull), pos,
    c, 0, scale);

            scale.Y = 2;
            c = Color.White;
            if (game.currIntensity > 0)
                drawHighlight(pos, scale, false);
            game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull), pos,
                c, 0, scale);
        }

        public bool isTransitionActive()
        {
            return transitionActive;
        }

        /// <summary>
        /// If a transition is still running, its pending mode is applied first so that it is not
        /// lost when the new target replaces it.
        /// </summary>
        public void startTransition(Enums.EgameMode mode)
        {
            game.audioMgr.playInWoosh();
            if (transitionActive)
            {
                game.midTransitionSetGameMode(nextGameMode);
            }
            transitionActive = true;
            transitionTimer = 0;
            nextGameMode = mode;
            nextModeSet = false;
            game.vibeMgr[0].doMenuRumble();
        }
    }
}
