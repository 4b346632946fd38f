/*
 * Animates and draws a music-driven backdrop made of two parts: a set of large rotating sprite
 * layers and a field of small stars. init allocates the star array and calls reset. reset seeds
 * every layer and star from game.rand and uses the song's magic number to pick a sprite pair and a
 * scale mode. loadContent must load the ten sprites before draw runs. process runs each update to
 * move, scale, fade and wrap everything and to ease a global opacity. draw and drawStars then
 * render the result, and draw runs at most once until backgroundDrawn is cleared.
 */
using System;
using System.Linq;

namespace Beat_Hazard_XNA
{
    public class CbackgroundMgr
    {
        /// <summary>
        /// Per-sprite state shared by layers and stars. Layers use rot, pos, speed, scale and alpha
        /// (0 to 255). Stars use a and a2 as opacity factors and s and s1 as draw sizes.
        /// </summary>
        public class Sbg
        {
            public float rot;
            public Microsoft.Xna.Framework.Vector2 pos;
            public Microsoft.Xna.Framework.Vector2 speed;
            public float scale;
            public float alpha;
            public float a;
            public float a2;
            public float s;
            public float s1;
        }

        private Game1 game;
        private hgeSprite[] bgSpr;
        private Sbg[] bg;
        private Sbg[] star;
        /// <summary>
        /// Current backdrop opacity factor. process eases it toward newA, and draw multiplies it
        /// into every layer's alpha.
        /// </summary>
        private float lastA;
        private float newA;
        /// <summary>
        /// Even index into bgSpr; draw uses this sprite and the one after it as a pair.
        /// </summary>
        private int bgSet;
        private Enums.EbgScaleType scaleType;
        /// <summary>
        /// Smoothed drift velocity taken from the ship, used for the parallax of layers and stars.
        /// </summary>
        private Microsoft.Xna.Framework.Vector2 vel;
        /// <summary>
        /// Number of trailing layers that process and draw skip.
        /// </summary>
        private int lessBg;
        /// <summary>
        /// Number of trailing stars that process and drawStars skip; reset lowers it by 50, never
        /// below 0.
        /// </summary>
        private int lessStars;

        public string R_res;
        public bool backgroundDrawn;

        public CbackgroundMgr()
        {
            R_res = "res";
            backgroundDrawn = false;
        }

        public void init(Game1 gamePtr)
        {
            // The star array must exist before reset, which fills it; the bg array is reallocated
            // by reset itself.
            star = new Sbg[Enums.maxStars];

            game = gamePtr;
            lastA = 0.01f;
            lessBg = 0;
            lessStars = 0;

            reset(); //do bg too
        }

        public bool loadContent()
        {
            bgSpr = new hgeSprite[10];
            // The loop runs to 11 so that step 10, after all ten sprites are loaded, switches each
            // of them to additive blending and returns true.
            for (int i = 0; i < 11; i++)
            {
                switch (i)
                {
                    case 0: bgSpr[0] = game.spriteMgr.loadSprite("smoke"); break;
                    case 1: bgSpr[1] = game.spriteMgr.loadSprite("smoke2"); break;
                    case 2: bgSpr[2] = game.spriteMgr.loadSprite("crystal1"); break;
                    case 3: bgSpr[3] = game.spriteMgr.loadSprite("crystal2"); break;
                    case 4: bgSpr[4] = game.spriteMgr.loadSprite("sand1"); break;
                    case 5: bgSpr[5] = game.spriteMgr.loadSprite("sand2"); break;
                    case 6: bgSpr[6] = game.spriteMgr.loadSprite("star1"); break;
                    case 7: bgSpr[7] = game.spriteMgr.loadSprite("star2"); break;
                    case 8: bgSpr[8] = game.spriteMgr.loadSprite("cloud1"); break;
                    case 9: bgSpr[9] = game.spriteMgr.loadSprite("cloud2"); break;
                    case 10:
                        for (int j = 0; j < 10; j++)
                        {
                            bgSpr[j].SetBlendMode(Microsoft.Xna.Framework.Graphics.BlendState.Additive);
                        }
                        return true;
                }
            }
            return false;
        }

        public void reset()
        {
            // Each layer gets a rotation up to 7 radians, X in [-500, width-250), Y on screen, a
            // drift speed in [-5, 5) per axis and a scale in [0, 2).
            bg = new Sbg[Enums.maxBg];
            int i;
            for (i = 0; i < Enums.maxBg; i++)
            {
                bg[i] = new Sbg();
                bg[i].rot = (float)game.rand.NextDouble() * 7;
                bg[i].pos.X = (float)game.rand.Next(game.width + 250) - 500;
                bg[i].pos.Y = (float)game.rand.Next(game.height);
                bg[i].speed.X = (float)((game.rand.NextDouble() - 0.5) * 10);
                bg[i].speed.Y = (float)((game.rand.NextDouble() - 0.5) * 10);
                bg[i].scale = (float)game.rand.NextDouble() * 2.0f;
                bg[i].a = 10.0f;
                bg[i].a2 = 10.0f;
                bg[i].alpha = 10.0f;
                bg[i].s = 0.5f;
                bg[i].s1 = 0.5f;
            }

            for (i = 0; i < Enums.maxStars; i++)
            {
                star[i] = new Sbg();
                star[i].rot = (float)game.rand.NextDouble() * 7;
                star[i].pos.X = game.rand.Next(game.width);
                star[i].pos.Y = game.rand.Next(game.height);
                // Star alpha falls in [0, 1), which sets s to [0.1, 0.4) and s1 to [0.05, 0.09),
                // so brighter stars draw bigger and, in process, move faster.
                star[i].alpha = (float)game.rand.NextDouble() * 0.5f * 2;

                star[i].a = star[i].alpha;
                star[i].a2 = star[i].a;
                star[i].s = 0.1f + (star[i].alpha * 0.3f);
                star[i].s1 = 0.05f + (star[i].alpha * 0.04f);
            }

            // Both choices come from the same song number. For example, 7 gives bgSet (7 % 5) * 2
            // = 4, the sand pair, and scale type (7 / 3) % 3 = 2.
            bgSet = (game.music.getSongMagicNumber() % 5) * 2;
            scaleType = (Enums.EbgScaleType)((game.music.getSongMagicNumber() / 3) % 3);

            lessStars = Math.Max(0, lessStars - 50);
            lessBg = Math.Max(0, lessBg - 10);
        }

        public void process()
        {
            int i;
            Sbg curBg;
            float driftScale;
            Microsoft.Xna.Framework.Vector2 shipVel = new Microsoft.Xna.Framework.Vector2(0, 0);
            Microsoft.Xna.Framework.Vector2 posAdj = new Microsoft.Xna.Framework.Vector2(0, 0);

            if (game.gameMode == Enums.EgameMode.EgameMode_Playing)
            {
                // Layers are skipped in proportion to active effects: with half of NumEffects
                // active, the last half of maxBg layers are neither moved nor drawn. Outside play,
                // all layers are kept.
                lessBg = (int)(Enums.maxBg * ((float)game.effectMgr.numActive * 1.0f) / Enums.NumEffects);
                lessBg = Math.Max(0, lessBg);
                lessBg = Math.Min(Enums.maxBg, lessBg);
            }
            else
            {
                lessBg = 0;
            }

            shipVel = game.shipMgr.ship[0].getVel();

            if (game.gameMode == Enums.EgameMode.EgameMode_Playing)
            {
                // When the moving average of the music rises above 5.3, the screen shakes lightly.
                float m = game.gameMgr.getUnclampedMovingAve(0.0f, 10.0f);
                if (m > 5.3f)
                {
                    game.doScreenShake(0.15f);
                }

                // A boss fight subtracts 8 from the drift target's Y and shakes the screen harder.
                // Invaders mode subtracts an amount that grows with the music.
                if (game.shipMgr.bossActive)
                {
                    shipVel.Y -= 8;
                    game.doScreenShake(0.5f);
                }
                if (game.invadersMode)
                {
                    shipVel.Y -= game.gameMgr.getUnclampedMovingAve(0.01f, 5.8f) * 1.5f;
                }
                // vel moves 1% of the way toward its target on each call, so ship movement shows
                // in the backdrop with a lag. In play the target is the ship velocity scaled by 3
                // on X and 4 on Y.
                vel.X = Microsoft.Xna.Framework.MathHelper.Lerp(vel.X, shipVel.X * 3, 0.01f);
                vel.Y = Microsoft.Xna.Framework.MathHelper.Lerp(vel.Y, shipVel.Y * 4, 0.01f);
            }
            else
            {
                vel.X = Microsoft.Xna.Framework.MathHelper.Lerp(vel.X, shipVel.X, 0.01f);
                vel.Y = Microsoft.Xna.Framework.MathHelper.Lerp(vel.Y, shipVel.Y, 0.01f);
            }

            // Layer self-drift grows with the wave number: wave 4 gives 0.4, and waves 10 onward
            // give the full 1.0.
            driftScale = ((float)game.gameMgr.waveNum * 0.1f);
            if (driftScale > 1.0f)
            {
                driftScale = 1.0f;
            }

            if (game.gameMgr.waveNum < 2 && game.gameMode == Enums.EgameMode.EgameMode_Playing)
            {
                newA = 0.3137255f;
            }
            else
            {
                newA = 0.1f + (game.music.getFreqPowerDelta(100) * 0.1f);
            }

            // When getMaxVolPickups() is 0, the backdrop is forced dark at once rather than faded.
            if (game.multiplierMgr.getMaxVolPickups() == 0)
            {
                newA = 0.0f;
                lastA = 0.0f;
            }

            // Gaps larger than 0.01 close by only 0.2% per call; for example, lastA 0.01 heading
            // to 0.31 moves 0.0006. Smaller gaps close by 20% per call, so large changes fade in
            // slowly while small jitter is followed closely.
            if (Math.Abs(newA - lastA) > .01f)
            {
                lastA += (newA - lastA) * 0.002f;
            }
            else
            {
                lastA += (newA - lastA) * 0.2f;
            }

            for (i = 0; i < Enums.maxBg - lessBg; i++)
            {
                curBg = bg[i];
                curBg.pos.X += (curBg.speed.X * driftScale * .2f);
                curBg.pos.Y += (curBg.speed.Y * driftScale * .2f);
                // Parallax: larger layers move further against the drift, by (scale + 0.1) * 0.6
                // per unit of vel.
                curBg.pos.X -= (vel.X * (curBg.scale + 0.1f) * 0.6f);
                curBg.pos.Y -= (vel.Y * (curBg.scale + 0.1f) * 0.6f);

                switch (scaleType)
                {
                    case Enums.EbgScaleType.EbgScaleType_Wobble:
                        if (i % 2 == 0)
                        {
                            curBg.scale -= 0.001f + Math.Abs(game.music.getSamplePower(i)) * 0.005f;
                        }
                        else
                        {
                            curBg.scale += 0.001f + Math.Abs(game.music.getFreqPower(i)) * 0.005f;
                        }
                        break;
                    case Enums.EbgScaleType.EbgScaleType_In:
                        curBg.scale -= 0.001f + Math.Abs(game.music.getSamplePower(i)) * 0.005f;
                        break;
                    case Enums.EbgScaleType.EbgScaleType_Out:
                        curBg.scale += 0.001f + Math.Abs(game.music.getFreqPower(i)) * 0.005f;
                        break;
                    default:
                        game.error("ScaleType");
                        break;
                }

                // Scale wraps between 0.1 and 2.0, so a growing layer restarts small and a
                // shrinking one restarts large.
                if (curBg.scale > 2.0f)
                {
                    curBg.scale = 0.1f;
                }
                if (curBg.scale < 0.1f)
                {
                    curBg.scale = 2.0f;
                }

                // Alpha fades to 0 at both ends of the scale range, so the wrap cannot be seen.
                // For example, scale 1.75 gives 255 - 0.25 * 2 * 255 = 127.5, and scale 0.35 also
                // gives 127.5.
                curBg.alpha = 255.0f;
                if (curBg.scale > 1.5f)
                {
                    curBg.alpha = 255.0f - ((curBg.scale - 1.5f) * 2.0f * 255.0f);
                }
                if (curBg.scale < 0.6f)
                {
                    curBg.alpha = ((curBg.scale - 0.1f) * 2.0f * 255.0f);
                }

                // Even layers turn one way and odd layers the other, and the rotation is kept
                // within [0, 2π].
                if (i % 2 == 0)
                {
                    curBg.rot -= .002f;
                }
                else
                {
                    curBg.rot += .002f;
                }

                if (curBg.rot > Math.PI * 2)
                {
                    curBg.rot -= ((float)Math.PI * 2);
                }
                if (curBg.rot < 0)
                {
                    curBg.rot += ((float)Math.PI * 2);
                }

                // Positions wrap with a 256-pixel margin past each edge, so a layer is out of view
                // before it reappears on the opposite side.
                if (curBg.pos.Y > game.height + 256)
                {
                    curBg.pos.Y = -256;
                }
                if (curBg.pos.Y < -256)
                {
                    curBg.pos.Y = game.height + 255;
                }

                if (curBg.pos.X > game.width + 256)
                {
                    curBg.pos.X = -256;
                }
                if (curBg.pos.X < -256)
                {
                    curBg.pos.X = game.width + 255;
                }

                // Sbg is a class, so curBg already refers to bg[i], and this line stores the same
                // object back.
                bg[i] = curBg;
            }

            // Stars use the drift with an extra -0.5 on Y, so they keep scrolling down the screen
            // even when the ship is still.
            Microsoft.Xna.Framework.Vector2 v1;
            v1 = vel;
            v1.Y -= 0.5f;

            float d;
            for (i = 0; i < Enums.maxStars - lessStars; i++)
            {
                // The speed factor d is (s - 0.1) * 2, which runs from 0 for the smallest stars to
                // under 0.6 for the largest. Positions wrap by one screen width or height.
                d = ((star[i].s - 0.1f) * 2.0f);
                star[i].pos.X -= v1.X * d;
                star[i].pos.Y -= v1.Y * d;
                if (star[i].pos.X > game.width)
                {
                    star[i].pos.X -= game.width;
                }
                if (star[i].pos.Y > game.height)
                {
                    star[i].pos.Y -= game.height;
                }
                if (star[i].pos.X < 0)
                {
                    star[i].pos.X += game.width;
                }
                if (star[i].pos.Y < 0)
                {
                    star[i].pos.Y += game.height;
                }
            }
        }

        public void draw()
        {
            // After the first call, further calls do nothing until backgroundDrawn is set false
            // again.
            if (backgroundDrawn == true)
            {
                return;
            }
            backgroundDrawn = true;

            Microsoft.Xna.Framework.Color color;
            Sbg curBg;
            int i, j;

            i = 0;
            for (j = 0; j < Enums.maxBg - lessBg; j++)
            {
                curBg = bg[i];

                // The color source cycles with j % 4 through the music's sample and frequency
                // colors, reading band j * 4.
                switch (j % 4)
                {
                    case 0:
                        color = game.music.getSamplePowerColor(j * 4, 0, false);
                        break;
                    case 1:
                        color = game.music.getSamplePowerColor(j * 4, 1, false);
                        break;
                    case 2:
                        color = game.music.getFreqPowerColor(j * 4, 0, false);
                        break;
                    case 3:
                        color = game.music.getFreqPowerColor(j * 4, 1, false);
                        break;
                    default:
                        color = Microsoft.Xna.Framework.Color.Red;
                        break;
                }

                // lastA 0.3137255 gives 120, and a layer at alpha 127.5 halves that to 60. Any
                // result above 178 is set to 153.
                color.A = (byte)(lastA * 1.5f * 255);
                color.A = (byte)(color.A * (curBg.alpha / 255.0f));
                if (color.A > 178.5f) color.A = 153;

                // The first 15 layers use the first sprite of the pair, and the rest use its
                // partner.
                if (j < 15)
                {
                    game.spriteDraw(bgSpr[bgSet], curBg.pos, color, curBg.rot, curBg.scale);
                }
                else
                {
                    game.spriteDraw(bgSpr[bgSet + 1], curBg.pos, color, curBg.rot, curBg.scale);
                }
                ++i;
            }
        }

        /// <summary>
        /// Zeroes both the current and the target opacity, so process fades the backdrop back in
        /// from 0 at the slow rate.
        /// </summary>
        public void setBlack()
        {
            newA = 0;
            lastA = 0;
        }

        public void drawStars()
        {
            int i, j;
            float n;

            Microsoft.Xna.Framework.Color color;
            Sbg curBg;

            i = 0;
            for (j = 0; j < Enums.maxStars - lessStars; j++)
            {
                curBg = star[i];

                // Each star is drawn as a tinted photon3 sprite plus a white glow. Both sizes
                // follow n, which is 1.5 times the frequency power of band j, capped at 2.
                color = game.music.getFreqPowerColor(0, 0, false);
                color.A = (byte)(curBg.a2 * .3f * 255);
                n = game.music.getFreqPower(j) * 1.5f;
                n = Math.Min(2.0f, n);
                // The tinted size grows with n squared, so s 0.3 and n 2 give 0.3 * 4 * 0.5 = 0.6.
                // The glow grows only linearly with n.
                game.spriteDraw(null, curBg.pos, color, 0, curBg.s * n * n * 0.5f, false, Enums.Esprite.Esprite_photon3);

                color = Microsoft.Xna.Framework.Color.White;
                color.A = (byte)(curBg.a * 255);
                game.spriteDraw(null, curBg.pos, color, 0, curBg.s1 * n * 0.5f, false, Enums.Esprite.Esprite_glow);
                ++i;
            }
        }
    }
}
