/*
 * Owns a fixed pool of Enums.MaxSpotEffects effect slots and starts every effect. Each do method
 * takes the first free slot, fills it with a type-specific speed, position, colour and scale, and
 * marks it in use; when every slot is busy, the request is dropped. process and draw run the pool
 * each frame but queue two types: only the first in-use achievement in slot order advances and is
 * drawn, and only one news item advances at a time, drawn through drawNews rather than draw. init
 * must run first, since it allocates the slots.
 */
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
    public class CspotEffectMgr
    {
        private Game1 game;
        private CspotEffect[] spotEffect;
        public CspotEffectMgr()
        {
        }
        public void init(Game1 gamePtr)
        {
            int i;
            this.game = gamePtr;
            // Slots are created once here and then reused; effects never allocate new objects.
            this.spotEffect = new CspotEffect[Enums.MaxSpotEffects];
            for (i = 0; i < Enums.MaxSpotEffects; i++)
            {
                this.spotEffect[i] = new CspotEffect();
                this.spotEffect[i].init(this.game);
            }
        }
        public void loadContent()
        {
        }
        public void process()
        {
            bool noNewsProcessed;
            int j;
            bool firstAchievement = true;
            noNewsProcessed = true;
            for (j = 0; j < Enums.MaxSpotEffects; j++)
            {
                // Achievements after the first in slot order are not processed, so their timers
                // wait until the earlier ones free their slots.
                if (spotEffect[j].inUse && spotEffect[j].type != Enums.EspotEffect.EspotEffect_news)
                {
                    if (spotEffect[j].type == Enums.EspotEffect.EspotEffect_achievement)
                    {
                        if (firstAchievement)
                        {
                            spotEffect[j].process();
                            firstAchievement = false;
                        }
                    }
                    else
                    {
                        spotEffect[j].process();
                    }
                }
            }
            // First pass advances the news item already running, recognised by timer > 0, and
            // stops after one.
            for (j = 0; j < Enums.MaxSpotEffects; j++)
            {
                if (!noNewsProcessed)
                {
                    break;
                }
                if (spotEffect[j].inUse && spotEffect[j].type == Enums.EspotEffect.EspotEffect_news && spotEffect[j].timer > 0f)
                {
                    spotEffect[j].process();
                    noNewsProcessed = false;
                }
            }
            // The second pass runs only if no news item was running, and starts the first pending
            // one so its timer leaves 0. For example, with two queued items both at 0, the lower
            // slot starts and the other waits until the first frees itself at timer 1.
            if (noNewsProcessed)
            {
                for (j = 0; j < Enums.MaxSpotEffects; j++)
                {
                    if (!noNewsProcessed)
                    {
                        return;
                    }
                    if (spotEffect[j].inUse && spotEffect[j].type == Enums.EspotEffect.EspotEffect_news)
                    {
                        spotEffect[j].process();
                        noNewsProcessed = false;
                    }
                }
            }
        }
        public void draw()
        {
            int j;
            for (j = 0; j < Enums.MaxSpotEffects; j++)
            {
                // News is drawn only through drawNews, and achievements are drawn one at a time
                // below.
                if (spotEffect[j].inUse && spotEffect[j].type != Enums.EspotEffect.EspotEffect_achievement && spotEffect[j].type != Enums.EspotEffect.EspotEffect_news)
                {
                    spotEffect[j].draw();
                }
            }
            for (j = 0; j < Enums.MaxSpotEffects; j++)
            {
                // Only the first in-use achievement is drawn, matching process.
                if (spotEffect[j].inUse && spotEffect[j].type == Enums.EspotEffect.EspotEffect_achievement)
                {
                    spotEffect[j].draw();
                    return;
                }
            }
        }
        public void drawNews()
        {
            int j;
            for (j = 0; j < Enums.MaxSpotEffects; j++)
            {
                // A news item whose timer is still 0 has not started and is skipped.
                if (spotEffect[j].inUse && spotEffect[j].type == Enums.EspotEffect.EspotEffect_news && spotEffect[j].timer > 0f)
                {
                    spotEffect[j].draw();
                    return;
                }
            }
        }
        /// <summary>
        /// Returns the slot index so the caller can later remove the effect with clearSpotEffect. A
        /// stamp-in stays in use once at rest, so removing it relies on that call or on
        /// clearSpotEffects.
        /// </summary>
        public int doStampInEffect(string txt, hgeSprite sprite, Vector2 pos, Color col, float rot = 0, float finalScale = 1, float startDelay = 0.2f, bool center = true, bool drawBorder = true)
        {
            int i;
            Vector2 vector;
            // Takes the first free slot. If every slot is busy, -1 is returned and nothing is
            // shown.
            for (i = 0; i < Enums.MaxSpotEffects; i++)
            {
                if (!this.spotEffect[i].inUse)
                {
                    break;
                }
            }
            if (i == Enums.MaxSpotEffects)
            {
                return -1;
            }
            this.spotEffect[i].inUse = true;
            this.spotEffect[i].type = Enums.EspotEffect.EspotEffect_stampIn;
            this.spotEffect[i].timer = 0f;
            // Speed 4 makes the stamp-in land after 0.25 of frameTimeX once the start delay ends.
            this.spotEffect[i].speed = 4f;
            this.spotEffect[i].txt = txt;
            this.spotEffect[i].sprite = sprite;
            this.spotEffect[i].playAlarm = false;
            this.spotEffect[i].center = center;
            this.spotEffect[i].drawBorder = drawBorder;
            vector = pos;
            this.spotEffect[i].pos = vector;
            this.spotEffect[i].rot = rot;
            this.spotEffect[i].vel = Vector2.Zero;
            this.spotEffect[i].col = col;
            this.spotEffect[i].finalScale = finalScale;
            this.spotEffect[i].startDelay = startDelay;
            return i;
        }
        /// <summary>
        /// Unlike doStampInEffect this returns nothing, since the effect frees itself at timer 1.
        /// startScale is stored in finalScale, which stamp-out uses as its starting size.
        /// </summary>
        public void doStampOutEffect(string txt, hgeSprite sprite, Vector2 pos, Color col, float rot, float startScale, float startDelay, bool playAlarm)
        {
            int i;
            for (i = 0; i < Enums.MaxSpotEffects; i++)
            {
                if (!this.spotEffect[i].inUse)
                {
                    break;
                }
            }
            if (i == Enums.MaxSpotEffects)
            {
                return;
            }
            this.spotEffect[i].inUse = true;
            this.spotEffect[i].type = Enums.EspotEffect.EspotEffect_stampOut;
            this.spotEffect[i].timer = 0f;
            this.spotEffect[i].speed = 1f;
            this.spotEffect[i].txt = txt;
            this.spotEffect[i].sprite = sprite;
            this.spotEffect[i].pos = pos;
            this.spotEffect[i].rot = rot;
            this.spotEffect[i].vel = Vector2.Zero;
            this.spotEffect[i].col = col;
            this.spotEffect[i].finalScale = startScale;
            this.spotEffect[i].startDelay = startDelay;
            this.spotEffect[i].playAlarm = playAlarm;
        }
        public void doAchievement(string txt, hgeSprite spr)
        {
            int i;
            for (i = 0; i < Enums.MaxSpotEffects; i++)
            {
                if (!this.spotEffect[i].inUse)
                {
                    break;
                }
            }
            if (i == Enums.MaxSpotEffects)
            {
                return;
            }
            this.spotEffect[i].inUse = true;
            this.spotEffect[i].type = Enums.EspotEffect.EspotEffect_achievement;
            this.spotEffect[i].timer = 0f;
            // Speed 0.2 keeps an achievement up for 5 of frameTimeX once it reaches the head of
            // the queue.
            this.spotEffect[i].speed = 0.2f;
            this.spotEffect[i].txt = txt;
            this.spotEffect[i].sprite = spr;
            this.spotEffect[i].pos = new Vector2(this.game.width / 2f, (float)(this.game.height - 120));
            this.spotEffect[i].rot = 0f;
            this.spotEffect[i].vel = Vector2.Zero;
            this.spotEffect[i].col = Color.White;
            // Text alone is drawn at scale 0.6; with a sprite, the text is full size.
            if (spr == null)
            {
                this.spotEffect[i].finalScale = 0.6f;
            }
            else
            {
                this.spotEffect[i].finalScale = 1f;
            }
            this.spotEffect[i].startDelay = 0f;
            this.spotEffect[i].playAlarm = false;
        }
        /// <summary>
        /// Keeps at most one tip. An existing tip's slot is reused and overwritten, and an empty
        /// txt removes the current tip, or does nothing if there is none.
        /// </summary>
        public void doTip(string txt, hgeSprite spr)
        {
            int i;
            bool tipFound = false;
            for (i = 0; i < Enums.MaxSpotEffects; i++)
            {
                if (this.spotEffect[i].inUse && this.spotEffect[i].type == Enums.EspotEffect.EspotEffect_tip)
                {
                    if (txt == "")
                    {
                        this.spotEffect[i].inUse = false;
                        return;
                    }
                    tipFound = true;
                    break;
                }
            }
            if (txt == "")
            {
                return;
            }
            if (!tipFound)
            {
                for (i = 0; i < Enums.MaxSpotEffects; i++)
                {
                    if (!this.spotEffect[i].inUse)
                    {
                        break;
                    }
                }
            }
            // If a tip was found, i is its slot; otherwise, when no slot is free, i equals the
            // pool size and the tip is dropped.
            if (i == Enums.MaxSpotEffects)
            {
                return;
            }
            this.spotEffect[i].inUse = true;
            this.spotEffect[i].type = Enums.EspotEffect.EspotEffect_tip;
            this.spotEffect[i].timer = 0f;
            // The near-zero speed keeps the tip's timer practically at 0. Tips are not freed by
            // process, so one stays until it is replaced, removed with empty text, or cleared.
            this.spotEffect[i].speed = 1E-07f;
            this.spotEffect[i].txt = txt;
            this.spotEffect[i].sprite = spr;
            this.spotEffect[i].pos = new Vector2(this.game.width / 2f, (float)(this.game.height - 120));
            this.spotEffect[i].rot = 0f;
            this.spotEffect[i].vel = Vector2.Zero;
            this.spotEffect[i].col = Color.White;
            this.spotEffect[i].finalScale = 0.5f;
            this.spotEffect[i].startDelay = 0f;
            this.spotEffect[i].playAlarm = false;
        }
        public void doNews(string txt, Color col, bool tweet)
        {
            int i;
            for (i = 0; i < Enums.MaxSpotEffects; i++)
            {
                if (!this.spotEffect[i].inUse)
                {
                    break;
                }
            }
            if (i == Enums.MaxSpotEffects)
            {
                return;
            }
            this.spotEffect[i].inUse = true;
            this.spotEffect[i].type = Enums.EspotEffect.EspotEffect_news;
            this.spotEffect[i].timer = 0f;
            // Speed 0.1 runs a news item for 10 of frameTimeX, including its slide in and out at
            // each end.
            this.spotEffect[i].speed = 0.1f;
            this.spotEffect[i].txt = txt;
            this.spotEffect[i].pos = new Vector2(80f, (float)(this.game.height - 25));
            this.spotEffect[i].rot = 0f;
            this.spotEffect[i].vel = Vector2.Zero;
            this.spotEffect[i].col = col;
            this.spotEffect[i].finalScale = 0.6f;
            this.spotEffect[i].startDelay = 0f;
            this.spotEffect[i].playAlarm = false;
        }
        public void doError(string txt)
        {
            int i;
            for (i = 0; i < Enums.MaxSpotEffects; i++)
            {
                if (!this.spotEffect[i].inUse)
                {
                    break;
                }
            }
            if (i == Enums.MaxSpotEffects)
            {
                return;
            }
            this.spotEffect[i].inUse = true;
            this.spotEffect[i].type = Enums.EspotEffect.EspotEffect_error;
            this.spotEffect[i].timer = 0f;
            this.spotEffect[i].speed = 0.15f;
            this.spotEffect[i].txt = txt;
            this.spotEffect[i].sprite = null;
            this.spotEffect[i].pos = new Vector2(this.game.width / 2f, (float)(this.game.height - 160));
            this.spotEffect[i].rot = 0f;
            this.spotEffect[i].vel = Vector2.Zero;
            this.spotEffect[i].col = Color.White;
            this.spotEffect[i].finalScale = 1f;
            this.spotEffect[i].startDelay = 0f;
            this.spotEffect[i].playAlarm = false;
        }
        public void clearSpotEffects()
        {
            int j;
            for (j = 0; j < Enums.MaxSpotEffects; j++)
            {
                // Achievements and news survive this call; every other slot is marked free,
                // whether in use or not.
                if (spotEffect[j].type != Enums.EspotEffect.EspotEffect_achievement && spotEffect[j].type != Enums.EspotEffect.EspotEffect_news)
                {
                    spotEffect[j].inUse = false;
                }
            }
        }
        public void clearSpotEffect(int idx)
        {
            // Ignores -1, the value doStampInEffect returns when no slot was free.
            if (idx == -1)
            {
                return;
            }
            this.spotEffect[idx].inUse = false;
        }
    }
}
