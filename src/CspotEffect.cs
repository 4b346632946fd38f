/*
 * Holds one pooled on-screen effect, such as text or a sprite that stamps in or out, an
 * achievement or error banner, a tip, or a news bar. The manager fills the public fields and sets
 * inUse. process then waits out startDelay, playing a woosh (and optionally an alarm) when it
 * ends, and advances timer from 0 toward 1 at speed per unit of frameTimeX. draw picks a routine
 * by type, and each routine reads timer to set scale, alpha or slide offset. Stamp-out,
 * achievement, news and error effects free themselves at timer 1, stamp-in and tip effects stay
 * until cleared, and both stamp types fire a row of explosions through doStampInFinish.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
namespace Beat_Hazard_XNA
{
    public class CspotEffect
    {
        private Game1 game;
        /// <summary>
        /// True while the slot is taken; the manager reuses slots whose flag is false.
        /// </summary>
        public bool inUse;
        public Enums.EspotEffect type;
        /// <summary>
        /// Rate at which timer rises per unit of frameTimeX; for example, speed 4 reaches 1 after
        /// 0.25 of accumulated frameTimeX.
        /// </summary>
        public float speed;
        public string txt;
        public hgeSprite sprite;
        public bool center;
        public Vector2 pos;
        public Vector2 vel;
        public float rot;
        /// <summary>
        /// Resting scale for stamp-in, starting scale for stamp-out, and plain text scale for the
        /// banner types.
        /// </summary>
        public float finalScale;
        /// <summary>
        /// Countdown before the effect shows or animates.
        /// </summary>
        public float startDelay;
        public Color col;
        /// <summary>
        /// Animation progress from 0 to 1, clamped at 1.
        /// </summary>
        public float timer;
        public bool playAlarm;
        public bool drawBorder;
        public CspotEffect()
        {
        }
        public void init(Game1 gamePtr)
        {
            this.game = gamePtr;
        }
        public void draw()
        {
            if (!this.inUse)
            {
                return;
            }
            // Nothing is drawn while the start delay is running.
            if (this.startDelay > 0f)
            {
                return;
            }
            if (this.type == Enums.EspotEffect.EspotEffect_stampIn)
            {
                this.drawStampIn();
                return;
            }
            if (this.type == Enums.EspotEffect.EspotEffect_stampOut)
            {
                this.drawStampOut();
                return;
            }
            if (this.type == Enums.EspotEffect.EspotEffect_achievement)
            {
                this.drawAchievement();
                return;
            }
            if (this.type == Enums.EspotEffect.EspotEffect_error)
            {
                this.drawError();
                return;
            }
            if (this.type == Enums.EspotEffect.EspotEffect_tip)
            {
                this.drawTip();
                return;
            }
            if (this.type == Enums.EspotEffect.EspotEffect_news)
            {
                this.drawNews();
            }
        }
        public void process()
        {
            if (!this.inUse)
            {
                return;
            }
            // On the frame the delay runs out, only the sounds play; animation starts on the next
            // frame.
            if (this.startDelay > 0f)
            {
                this.startDelay -= this.game.frameTimeX;
                if (this.startDelay <= 0f)
                {
                    this.game.audioMgr.playInWoosh();
                    if (this.playAlarm)
                    {
                        this.game.audioMgr.playAlarm();
                    }
                }
                return;
            }
            // A stamp-out bursts at its start, while timer is still exactly 0; a stamp-in bursts
            // when it lands at 1.
            if (this.timer == 0f && this.type == Enums.EspotEffect.EspotEffect_stampOut)
            {
                this.doStampInFinish();
            }
            if (this.timer < 1f)
            {
                this.timer += this.game.frameTimeX * this.speed;
                // The clamp keeps the draw routines in range and makes the >= 1 check fire once,
                // since this block is skipped after timer reaches 1.
                this.timer = Math.Min(this.timer, 1f);
                if (this.timer >= 1f)
                {
                    if (this.type == Enums.EspotEffect.EspotEffect_stampIn)
                    {
                        this.doStampInFinish();
                    }
                    // Tips and stamp-ins are not freed here and stay drawn at timer 1 until the
                    // manager clears them.
                    if (this.type == Enums.EspotEffect.EspotEffect_stampOut || this.type == Enums.EspotEffect.EspotEffect_achievement || this.type == Enums.EspotEffect.EspotEffect_news || this.type == Enums.EspotEffect.EspotEffect_error)
                    {
                        this.inUse = false;
                    }
                }
            }
        }
        private void drawStampIn()
        {
            Color color = this.col;
            // The border is two yellow full-width lines at pos.Y ± 20*finalScale, plus two faint
            // fills between them; the second fill is inset 10 from top and bottom.
            if (this.txt != "" && this.drawBorder)
            {
                Vector2 vector = Vector2.Zero;
                Vector2 position = Vector2.Zero;
                position.X = 0f;
                position.Y = this.pos.Y - this.finalScale * 20f;
                vector.X = (float)this.game.width;
                vector.Y = 1f;
                color = Color.Yellow;
                color.A = 120;
                this.game.sysSpriteDraw(this.game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), position, color, 0f, vector);
                position.Y += this.finalScale * 40f;
                this.game.sysSpriteDraw(this.game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), position, color, 0f, vector);
                position.Y = this.pos.Y - this.finalScale * 20f;
                vector.Y = this.finalScale * 40f;
                color.A = 50;
                this.game.sysSpriteDraw(this.game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), position, color, 0f, vector);
                position.Y += 10f;
                vector.Y -= 20f;
                color.A = 50;
                this.game.sysSpriteDraw(this.game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), position, color, 0f, vector);
            }
            color = this.col;
            // Fades in with timer: alpha is timer times the colour's own alpha.
            color.A = (byte)(this.timer * (float)this.col.A);
            // Scale eases from finalScale + 10 at timer 0 down to finalScale at 1; for example,
            // timer 0.5 gives 7.5 + finalScale.
            float num = (1f - this.timer * this.timer) * 10f;
            num += this.finalScale;
            if (this.txt != "")
            {
                // Equality holds once timer has reached 1; that final draw passes true instead of
                // false as the ninth drawString argument.
                if (num == this.finalScale)
                {
                    this.game.drawString(this.txt, this.pos, this.rot, color, num, this.center, true, true, true, false);
                }
                else
                {
                    this.game.drawString(this.txt, this.pos, this.rot, color, num, this.center, true, true, false, false);
                }
            }
            if (this.sprite != null)
            {
                // While the sprite is drawn larger than 2, an alpha-blended sprite is switched to
                // additive for this one draw and then restored, so its stored blend mode is
                // unchanged.
                if ((double)num > 2.0 && this.sprite.GetBlendMode() == BlendState.AlphaBlend)
                {
                    this.sprite.SetBlendMode(BlendState.Additive);
                    this.game.sysSpriteDraw(this.sprite, this.pos, color, this.rot, num);
                    this.sprite.SetBlendMode(BlendState.AlphaBlend);
                    return;
                }
                this.game.sysSpriteDraw(this.sprite, this.pos, color, this.rot, num);
            }
        }
        private void drawStampOut()
        {
            // Writes alpha into the col field itself, fading from 255 to 0 as timer goes from 0 to
            // 1.
            this.col.A = (byte)((1f - this.timer) * 255f);
            // Scale grows from the starting scale held in finalScale to that value + 10; timer 0.5
            // adds 2.5.
            float num = this.timer * this.timer * 10f;
            num += this.finalScale;
            if (this.txt != "")
            {
                Vector2 vector = this.pos;
                if (num == this.finalScale)
                {
                    this.game.drawString(this.txt, vector, this.rot, this.col, num, true, true, true, false, false);
                }
                else
                {
                    this.game.drawString(this.txt, vector, this.rot, this.col, num, true, true, true, false, false);
                }
            }
            if (this.sprite != null)
            {
                if ((double)num > 2.0 && this.sprite.GetBlendMode() == BlendState.AlphaBlend)
                {
                    this.sprite.SetBlendMode(BlendState.Additive);
                    this.game.sysSpriteDraw(this.sprite, this.pos, this.col, this.rot, num);
                    this.sprite.SetBlendMode(BlendState.AlphaBlend);
                    return;
                }
                this.game.sysSpriteDraw(this.sprite, this.pos, this.col, this.rot, num);
            }
        }
        private void drawAchievement()
        {
            Color color = this.col;
            float scale;
            Vector2 vector = Vector2.Zero;
            // Forces full alpha on the stored col before drawing.
            this.col.A = 255;
            scale = this.finalScale;
            if (this.txt != "")
            {
                vector = this.pos;
                Vector2 size = Vector2.Zero;
                Vector2 vector2 = Vector2.Zero;
                vector2.X = 0f;
                // The dark backing bar spans the screen width; its top is 23*finalScale above pos
                // and it is 50*finalScale tall.
                vector2.Y = this.pos.Y - this.finalScale * 23f;
                size.X = (float)this.game.width;
                size.Y = 50f * this.finalScale;
                color = Color.Black;
                color.A = 180;
                this.game.sysSpriteDraw(this.game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull), vector2, color, 0f, size);
                this.game.drawString(this.txt, vector, this.rot, this.col, scale, true, true, true, true, false);
            }
            if (this.sprite != null)
            {
                // vector holds pos only when txt is non-empty; otherwise it stays zero, and the
                // sprite is drawn 50 above the origin.
                vector.Y -= 50f;
                this.game.sysSpriteDraw(this.sprite, vector, Color.White, 0.1f, 1f);
            }
        }
        private void drawError()
        {
            Color color = this.col;
            float scale;
            this.col.A = 255;
            scale = this.finalScale;
            if (this.txt != "")
            {
                Vector2 vector = this.pos;
                Vector2 size = Vector2.Zero;
                Vector2 vector2 = Vector2.Zero;
                vector2.X = 0f;
                vector2.Y = this.pos.Y - this.finalScale * 23f;
                size.X = (float)this.game.width;
                // The error bar has a fixed height of 40, unlike the achievement bar, which
                // scales.
                size.Y = 40f;
                color = Color.Black;
                color.A = 180;
                this.game.sysSpriteDraw(this.game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull), vector2, color, 0f, size);
                this.game.drawString(this.txt, vector, this.rot, this.col, scale, true, true, true, false, false);
            }
        }
        private void drawTip()
        {
            Color color = this.col;
            float scale;
            Vector2 vector = Vector2.Zero;
            this.col.A = 255;
            scale = this.finalScale;
            if (this.txt != "")
            {
                vector = this.pos;
                Vector2 size = Vector2.Zero;
                Vector2 vector2 = Vector2.Zero;
                vector2.X = 0f;
                vector2.Y = this.pos.Y - this.finalScale * 23f;
                size.X = (float)this.game.width;
                // The tip bar has a fixed height of 25.
                size.Y = 25f;
                color = Color.Black;
                color.A = 180;
                this.game.sysSpriteDraw(this.game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull), vector2, color, 0f, size);
                this.game.drawString(this.txt, vector, this.rot, this.col, scale, true, true, true, false, false);
            }
            if (this.sprite != null)
            {
                vector.Y -= 50f;
                this.game.sysSpriteDraw(this.sprite, vector, Color.White, 0.1f, 1f);
            }
        }
        private void drawNews()
        {
            Color color = this.col;
            float scale;
            Vector2 vector = Vector2.Zero;
            float num = 0f;
            float num2 = 0.05f;
            // num is a downward slide offset. It falls from 100 to 0 over the first 0.05 of timer
            // and rises from 0 to 100 over the last 0.05; for example, timer 0.025 gives (0.05 -
            // 0.025)*100/0.05 = 50.
            if (this.timer < num2)
            {
                num = (num2 - this.timer) * 100f * 1f / num2;
            }
            if (this.timer > 1f - num2)
            {
                float num3 = 1f - this.timer;
                num = (num2 - num3) * 100f * 1f / num2;
            }
            this.col.A = 255;
            scale = this.finalScale;
            if (!string.IsNullOrEmpty(this.txt))
            {
                vector = this.pos;
                vector.Y += num;
                Vector2 position = Vector2.Zero;
                Vector2 vector2 = Vector2.Zero;
                vector2.X = 0f;
                vector2.Y = this.pos.Y - this.finalScale * 23f;
                vector2.Y += num;
                position.X = (float)this.game.width;
                position.Y = 30f;
                color = Color.White;
                // During play, both the bar and the text are dimmer.
                if (this.game.gameMode == Enums.EgameMode.EgameMode_Playing)
                {
                    color.A = 50;
                    this.col.A = 150;
                }
                else
                {
                    color.A = 100;
                }
                this.game.sysSpriteDraw(this.game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull), vector2, color, 0f, position);
                this.game.drawString(this.txt, vector, this.rot, this.col, scale, false, true, true, true, false);
            }
            if (this.sprite != null)
            {
                // The news sprite sits at x 50, left of the text, which the manager places at x
                // 80.
                vector.X = 50f;
                vector.Y += 1f;
                this.game.sysSpriteDraw(this.sprite, vector, Color.White, 0f, 0.4f);
            }
        }
        private void doStampInFinish()
        {
            // No burst is fired when menuIntensity is zero or in the Lang game mode.
            if ((double)this.game.menuIntensity == 0.0)
            {
                return;
            }
            int randAngle;
            int i;
            float theta;
            Vector2 vector = this.pos;
            if (this.game.gameMode == Enums.EgameMode.EgameMode_Lang)
            {
                return;
            }
            randAngle = 0;
            i = 0;
            // Fires 250 bursts, 4 apart along x, from pos.X - 500 to pos.X + 496. Directions
            // alternate between rot + pi/2 and rot - pi/2, each with up to ±0.5 radians of random
            // spread.
            while (randAngle < 500)
            {
                theta = this.rot;
                if (i % 2 == 1)
                {
                    theta += MathHelper.PiOver2;
                }
                else
                {
                    theta -= MathHelper.PiOver2;
                }
                theta += (float)(this.game.rand.NextDouble() - 0.5) * 1f;
                vector.X = this.pos.X - 500f + (float)(randAngle * 2);
                this.game.effectMgr.thrustExplo(vector, theta);
                randAngle += 2;
                i++;
            }
        }
    }
}
