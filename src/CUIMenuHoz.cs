/*
 * Implements a horizontal scrolling menu: items sit in equal-width slots along one row, and the
 * row slides so the selected slot stays at the left edge. Callers call init, then addItem for each
 * entry, then process and draw once per frame. process reads player one's left/right input with an
 * accelerating auto-repeat, moves selectIdx, eases scrollX toward the selected slot, and latches
 * select/back for the caller to poll and then clear. draw reads the same selectIdx and scrollX,
 * animates each item's lerp, draws sprites, labels, a tooltip strip and the title, and calls
 * drawHighlight for the music-driven bar behind the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public class CUIMenuHoz
    {
        Game1 game;

        string title;
        bool titleCentered = false;
        float titleSize;
        Vector2 position;
        Vector2 size;

        /// <summary>
        /// Index into item of the current choice; process and draw both clamp it to the last index,
        /// and draw also raises it to 0.
        /// </summary>
        int selectIdx;
        /// <summary>
        /// Current horizontal scroll offset in pixels, eased each process call toward selectIdx *
        /// textSize.
        /// </summary>
        float scrollX = 0;

        /// <summary>
        /// When false the menu still eases and draws, but dimmed, without reading input or drawing
        /// the frequency bars.
        /// </summary>
        bool active;
        bool ignoreInputs;
        bool growText;
        float textScale;
        /// <summary>
        /// Width of one slot: the widest item label seen by addItem plus 10 pixels, so every item
        /// gets the same spacing.
        /// </summary>
        float textSize = 0;

        List<ChozMenuItem> item;

        /// <summary>
        /// Seconds left before the next auto-repeat step while left or right is held; starting at 0
        /// makes the first press move at once.
        /// </summary>
        float moveTimer;
        /// <summary>
        /// Repeat delay, shrinking by 0.02 s per step down to 0.02 s, and restored to 0.2 when no
        /// direction is held.
        /// </summary>
        float moveTimerMax;
        /// <summary>
        /// Latched by process from this frame's input; stays set until the next process call or
        /// clearButtonPress.
        /// </summary>
        bool selectPressed;
        bool backPressed;

        /// <summary>
        /// When false, drawHighlight still draws the grey and coloured bars but skips the frequency
        /// bars and particles.
        /// </summary>
        bool bdrawHighlight;
        public void setDrawHighlight(bool val)
        {
            bdrawHighlight = val;
        }

        bool hidden;

#region Accessors
        public void setTitle(string txt) { title = txt; }
        public void setTitleSize(float s) { titleSize = s; }
        public void setTitleCentered(bool state) { titleCentered = state; }

        public bool getDrawHighlight()
        {
            return bdrawHighlight;
        }

        public Vector2 getPos() { return position; }
        public Vector2 getSize() { return size; }

        /// <summary>
        /// Indexes directly, so it relies on selectIdx being a valid index for the current item
        /// list.
        /// </summary>
        public ChozMenuItem getSelectedItem() { return item[selectIdx]; }
        public ChozMenuItem getItem(int i) { return item[i]; }

        public void setActive(bool a) { active = a; }
        public bool getActive() { return active; }
        public void setHidden(bool a) { hidden = a; }
        public bool getHidden() { return hidden; }

        public void setIgnoreInputs(bool i) { ignoreInputs = i; }
        public bool getIgnoreInputs() { return ignoreInputs; }

        public void setGrowText(bool val) { growText = val; }
        public bool getGrowText() { return growText; }

        public void setTextScale(float val) { textScale = val; }
        public float getTextScale() { return textScale; }
        #endregion

        /// <summary>
        /// Must run before any other method, since it creates the item list and stores the game
        /// reference used by process, draw and addItem.
        /// </summary>
        public void init(Game1 gamePtr)
        {
            game = gamePtr;

            active = true;
            growText = true;
            textScale = 1.0f;
            textSize = 0.0f;

            hidden = false;

            position.X = 0;
            position.Y = 0;
            size.X = 500;
            size.Y = 500;

            item = new List<ChozMenuItem>();

            moveTimer = 0.0f;
            moveTimerMax = 0.2f;
            selectPressed = false;
            backPressed = false;

            bdrawHighlight = true;

            setTitle("");
            setTitleSize(1.0f);
            setTitleCentered(false);
            ignoreInputs = false;
        }

        /// <summary>
        /// Sets the screen rectangle; size.X is the visible row width and size.Y/2 places the row's
        /// centre line.
        /// </summary>
        public void setPosSize(int xp, int yp, int sx, int sy) { position.X = xp; position.Y = yp; size.X = sx; size.Y = sy; }

        /// <summary>
        /// Callers call this after acting on isSelectPressed or isBackPressed so one press is not
        /// handled twice before the next process call.
        /// </summary>
        public void clearButtonPress() { selectPressed = false; backPressed = false; }

        public bool isSelectPressed()
        {
            return selectPressed;
        }

        public bool isBackPressed()
        {
            return backPressed;
        }

        /// <summary>
        /// Target scroll is selectIdx slots of textSize; e.g. textSize 100 and selectIdx 2 gives
        /// 200. When the list is empty, the clamp leaves selectIdx at -1 and the target at 0.
        /// </summary>
        public void process()
        {
            float scrollTo = 0;
            selectIdx = Math.Min(selectIdx, item.Count() - 1);
            for (int i = 0; i < selectIdx; i++)
            {
                scrollTo += textSize;
            }

            // Moves 30% of the remaining distance per call: from 0 toward 200, scrollX goes 60,
            // 102, 131.4, ...
            scrollX += (scrollTo - scrollX) * 0.3f;

            // Scrolling eases even while inactive, so a menu that loses focus still settles on its
            // selection.
            if (!active)
            {
                return;
            }

            selectPressed = game.inputMgr.input[0].isSelectPressed();
            backPressed = game.inputMgr.input[0].isBackPressed();

            // Select and back are still read, then discarded, so both flags are false whenever
            // inputs are ignored.
            if (ignoreInputs==true)
            {
                selectPressed = false;
                backPressed = false;
            }


            // Scroll Left
            if (game.inputMgr.input[0].isLeftDown()==true && ignoreInputs==false)
            {
                // Counts down in non-pause frame time, so the repeat keeps its speed even while
                // the game is paused.
                moveTimer -= game.nonPauseFrameTime;

                if (moveTimer < 0)
                {
                    // The UI sound plays only when the move actually changes the index; at index 0
                    // the decrement is clamped back.
                    if (selectIdx > 0)
                    {
                        game.audioMgr.playUi1();
                    }
                    selectIdx--;
                    selectIdx = Math.Max(0, selectIdx);

                    // Repeat gaps while held run 0.2, 0.18, 0.16, ... down to 0.02 s, so holding a
                    // direction speeds up.
                    moveTimer = moveTimerMax;
                    moveTimerMax -= 0.02f;
                    moveTimerMax = Math.Max(0.02f, moveTimerMax);
                }
            }
            // Scroll Right
            else if (game.inputMgr.input[0].isRightDown()==true && ignoreInputs==false)
            {
                moveTimer -= game.nonPauseFrameTime;

                if (moveTimer < 0)
                {
                    // Sound only when a further item exists; the increment is clamped to the last
                    // index.
                    if (selectIdx < item.Count() - 1)
                    {
                        game.audioMgr.playUi1();
                    }
                    selectIdx++;
                    selectIdx = Math.Min(selectIdx, item.Count() - 1);

                    moveTimer = moveTimerMax;
					moveTimerMax -= 0.02f;
					moveTimerMax = Math.Max(0.02f, moveTimerMax);
				}
            }
            else
            {
                // Releasing both directions resets the repeat, so the next press moves immediately
                // with the slow 0.2 s delay.
                moveTimer = 0.0f;
                moveTimerMax = 0.2f;
            }
        }

        /// <summary>
        /// Draw order is highlight bar, items, tooltip strip, then title; any step relies on
        /// selectIdx, which is clamped below before use.
        /// </summary>
        public void draw()
        {
            Vector2 leftPos = Vector2.Zero;

            Vector2 pos, pos2, scale;
            pos = Vector2.Zero;
            pos2 = Vector2.Zero;
            scale = Vector2.Zero;

            Color col;
            col = Game1.Color_Title;
            // Hidden and empty menus draw nothing at all, including the title.
            if (hidden)
            {
                return;
            }

            col = Color.White;

            if (item.Count() == 0)
            {
                return;
            }

            if (selectIdx < 0)
            {
                selectIdx = 0;
            }
            selectIdx = Math.Min(selectIdx, item.Count() - 1);


            // leftPos.Y is the vertical centre of the menu relative to its position; the highlight
            // bar is built around that line.
            leftPos.Y = size.Y / 2;

            pos = leftPos;
            scale = new Vector2(size.X, 70);
            pos2 = pos;
            pos2.X += position.X;
            pos2.Y += position.Y;

            // Overlay rectangle
            drawHighlight(pos2, scale);

            // drawHighlight leaves the blend mode additive, so alpha blending is restored here
            // before the items and text.
            game.alphaBlend();


            leftPos += position;
            leftPos.X += 10;
            // Each slot starts 10 pixels in from the left edge and shifts left by scrollX, so the
            // selected slot settles at position.X + 10.
            leftPos.X -= scrollX;

            // Draw active items
            {
                if (active)
                {
                    col.A = 150;
                }
                else
                {
                    col.A = 100;
                }
                
                int i = 0;
                int j = 0;
                // i and j rise together, so item[j] is the item for slot i.
                for (i = 0; i < item.Count(); i++)
                {
                    ChozMenuItem m = item[j];
                    col = m.getColour();
                    // Check to see if we're selected
                    if (i == selectIdx)
                    {
                        if (m.lerp < 1)
                        {
                            m.lerp += 0.1f;
                        }
                        m.lerp = Math.Min(1, m.lerp);
                    }
                    else
                    {
                        if (m.lerp > 0)
                        {
                            m.lerp *= 0.95f;
                        }
                    }

                    if (i == selectIdx)
                    {
                        // Alpha maps lerp 0..1 onto 70..255; e.g. lerp 0.5 gives 70 + 0.5 * 185 =
                        // 162.5, stored as 162.
                        col.A = (byte)(MathHelper.Lerp((70f / 255f), 1, m.lerp) * 255);
                    }
                    else
                    {
                        col.A = (byte)(70);
                    }

                    pos = leftPos;

                    float fontScale;

                    if (growText)
                    {
                        // Label scale grows from 0.7 to 1.0 with lerp when growText is on, then
                        // multiplies by textScale.
                        fontScale = 0.7f + m.lerp * 0.3f;
                    }
                    else
                    {
                        fontScale = 0.7f;
                    }
                    fontScale *= textScale;

                    // Draw stuff
                    if (leftPos.X >= 0 + position.X && leftPos.X <= size.X + position.X && m.getSprite()!=null)
                    {
                        pos = leftPos;
                        Color colB = m.getColour();
                        float scaleB = 0.3f + (m.lerp * 0.7f);
                        colB.A = 127;
                        if (i == selectIdx)
                        {
                            colB.A = 255;
                        }
                        game.spriteDraw(m.getSprite(), pos, colB, 0, scaleB);
                    }

                    // Labels are drawn only for the selected item and its two neighbours.
                    if (i >= selectIdx - 1 && i <= selectIdx + 1)
                    {
                        // Centred labels are shifted by half the menu width for the draw and
                        // shifted back so later slots keep their positions.
                        if (m.getCentered() == true)
                        {
                            pos.X += size.X / 2;
                        }
                        game.drawString(m.getTxt(), pos, 0.0f, col, fontScale, m.getCentered(), false, true, true);

                        if (m.getCentered() == true)
                        {
                            pos.X -= size.X / 2;
                        }
                    }
                    // Advances one fixed slot width, matching the textSize steps used for scrollTo
                    // in process.
                    leftPos.X += textSize;

                    j++;
                }
            }

            if (getSelectedItem()!=null)
            {
                // Tooltips only show when set; addItem starts every item with an empty tip.
                if (getSelectedItem().getTipTxt()!="")
                {
                    // The tip text sits 120 pixels above the screen bottom over a full-width black
                    // strip 25 pixels tall starting 13 pixels above it.
                    pos = new Vector2(game.width / 2f, game.height - 120);


                    Vector2 pos3, scale3;

                    pos3 = Vector2.Zero;
                    scale3 = Vector2.Zero;

                    pos3.X = 0;
                    pos3.Y = pos.Y - 13;

                    scale3.X = game.width;
                    scale3.Y = 25;

                    // Overlay rectangle
                    col = Color.Black;
                    col.A = 255;

                    game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos3, col, 0f, scale3);

                    game.drawString(getSelectedItem().getTipTxt(), pos, 0.0f, Color.White, 0.5f, true, true, true);
                }
            }

            col = Game1.Color_Title;
            pos.X = position.X;
            pos.Y = position.Y + size.Y / 2;

            // Places the title to the left of the menu: its measured width plus 10 pixels before
            // position.X, on the row's centre line.
            pos.X -= game.font.MeasureString(title, game.fontScale * titleSize) + 10;
            if (active == false)
            {
                col.A = 90;
            }
            game.drawString(title, pos, 0, col, titleSize, false, false, true);
        }

        /// <summary>
        /// Returns the new item's index. The slot width only ever grows, measured at the textScale
        /// in force now, and clearMenuItems does not reset it.
        /// </summary>
        public int addItem(int val, string txt, hgeSprite sprite, bool centered, Color col)
        {
            ChozMenuItem m = new ChozMenuItem();

            item.Add(m);

            int i = item.Count() - 1;
            item[i].setVal(val);
            item[i].setTxt(txt);
            item[i].setSprite(sprite);

            item[i].setColour(col);
            item[i].setCentered(centered);
            item[i].lerp = 0;
            item[i].setTipTxt("");

            float size = game.font.MeasureString(txt, game.fontScale * textScale) + 10;
            if (size > textSize)
            {
                textSize = size;
            }
            return i;
        }
        public void clearMenuItems()
        {
            item.Clear();
        }

        public int getSelectIdx()
        {
            return selectIdx;
        }
        public void setSelectIdx(int idx)
        {
            selectIdx = idx;
        }
        public int getNumItems()
        {
            return item.Count();
        }

        /// <summary>
        /// Draws a full-width grey line, two strips tinted by the selected item's colour, then a
        /// mirrored spectrum of small glowing sprites across the menu width. pos2 is the row centre
        /// on screen and scale2.X the menu width; it reads item[selectIdx], so it needs a non-empty
        /// list.
        /// </summary>
        private void drawHighlight(Vector2 pos2, Vector2 scale2)
        {
            Vector2 pos, scale;
            pos = pos2;
            scale = scale2;

            // Spreads 512 frequency positions across the menu width; e.g. a 1024 wide menu gives 2
            // pixels per position.
            float xScale = scale.X / 512.0f;
            Color col;

            int i;
            int fIdx;

            Vector2 barPos;
            barPos = Vector2.Zero;

            Vector2 barScale;

            Color colB ;
            colB = item[selectIdx].getColour();

            barScale = scale;
            barScale.X = game.width;
            barScale.Y = 0.7f;
            pos.X = 0;

            // Grey line sits 22 pixels above the row centre and spans the whole screen width.
            pos.Y -= 22;

            game.sysSpriteDraw(game.buttonBG, pos, Game1.Color_Grey, 0, barScale);

            pos = pos2;

            // Net offset is -34 + 35 (half of the 70 pixel height passed by draw), so the strips
            // centre 1 pixel below the row centre.
            pos.Y -= 34;

            pos.Y += scale.Y / 2;

            if (active == true)
            {
                colB.A = 40;
            }
            else
            {
                colB.A = 20;
            }

            // The tinted strips and later glow sprites are drawn additively; the 10 and 4 pixel
            // strips are each centred by offsetting half their height.
            game.addative();
            barScale = scale;
            barScale.Y = 10;
            pos.Y -= 5;
            game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, colB, 0, barScale);
            pos.Y += 5;
            barScale.Y = 4;
            pos.Y -= 2;
            game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, colB, 0, barScale);
            pos.Y += 2;

            if (bdrawHighlight == false)
            {
                return;
            }

            if (active == false)
            {
                return;
            }

            // draw little frequency bars

            float currIntensity = game.currIntensity;

            // Steps i by 4 from 0 to 508, 128 bars. fIdx mirrors the band: i=0 gives 255, i=252
            // gives 3, i=256 gives 0, i=508 gives 252, so low indices sit in the middle and high
            // ones at both ends.
            for (i = 0; i < 255 * 2; i+=4)
            {
                if (i > 255)
                {
                    fIdx = 256 - (i - 255);
                }
                else
                {
                    fIdx = i;
                }
                fIdx = 255 - fIdx;

                barPos.X = (i) * xScale + pos.X;
                barPos.Y = pos.Y;
                barScale.X = xScale - 1.0f;
                // Bar height is the band's power, scaled by intensity up to 1 and capped at 4.
                barScale.Y = game.music.getFreqPower(fIdx);
                barScale.Y *= Math.Min(1.0f, currIntensity);
                barScale.Y = Math.Min(4.0f, barScale.Y);

                // Higher indices are pushed further down by sample power, scaled by fIdx/10.
                barPos.Y += game.music.getSamplePower(fIdx) * fIdx / 10.0f;

                col = game.music.getSamplePowerColor(fIdx, 3, false);

                // Base alpha 25 scales with intensity and is capped at 204 (80% of 255); e.g.
                // intensity 2 gives 50.
                col.A = 25;
                col.A = (byte)Math.Min(255 * 0.8f, col.A * currIntensity);

                // Three layers share one spot, each drawn at half the previous layer's scale:
                // coloured photon, second colour, then a white glow.
                game.spriteDraw(null, barPos, col, 0, barScale.Y * 0.5f, (i % 4) == 0, Enums.Esprite.Esprite_photon2);
                barScale.Y = barScale.Y / 2;

                col = game.music.getSamplePowerColor(fIdx, 1, false);
                col.A = 25;
                col.A = (byte)Math.Min(255 * 0.8f, col.A * currIntensity);

                game.spriteDraw(null, barPos, col, 0, barScale.Y * 0.5f, false, Enums.Esprite.Esprite_photon3);
                barScale.Y = barScale.Y / 2;

                col = Color.White;
                col.A = 38;
                col.A = (byte)Math.Min(255 * 0.8f, col.A * currIntensity);

                game.spriteDraw(null, barPos, col, 0, barScale.Y * 0.5f, false, Enums.Esprite.Esprite_glow);


                // Strong bands may spawn particles: per bar per frame, a chance of intensity *
                // 0.03 for a pair of opposite thrust bursts and intensity * 0.1 for debris sent up
                // and down.
                if (Math.Abs(game.music.getFreqPower(fIdx)) > 0.7f)
                    {
                        if (game.rand.NextDouble() < game.currIntensity * 0.03f)
                        {
                            game.effectMgr.thrustExplo(barPos, 0.0f);
                            game.effectMgr.thrustExplo(barPos, (float)Math.PI);
                        }

                        if (game.rand.NextDouble() < game.currIntensity * 0.1f)
                        {
                            Vector2 angl;
                            angl = Vector2.UnitY;
                            game.effectMgr.thrustDebris(barPos, angl);

                            angl = -Vector2.UnitY;
                            game.effectMgr.thrustDebris(barPos, angl);
                        }


                    }
            }
        }
    }
}
