/*
 * Scrolling vertical menu of CmenuItem entries driven by the first input device. process reads
 * input, moves selectIdx with an accelerating key repeat and eases scrollY toward the selected
 * item's offset, while draw lays items out from the vertical middle of the menu area minus
 * scrollY, so the selected item settles on the highlight band drawn there. Per-item lerp values,
 * advanced in draw, fade in and grow the selected item and shrink the rest. Items are added
 * through addItem, which returns each item's index; isSelectPressed and isBackPressed report the
 * presses latched in the last process call.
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
using Beat_Hazard_XNA;

namespace Beat_Hazard_XNA
{
    public class CUIMenu
    {
        private Game1 game;
        private Vector2 position;
        private Vector2 size;
        private int selectIdx;
        /// <summary>
        /// Pixel offset of the list, eased toward the summed height of items above selectIdx: 40
        /// per item without subtext, 85 with it, the same steps draw uses.
        /// </summary>
        private float scrollY;
        private bool active;
        private bool ignoreInputs;
        private bool collapse;
        private bool growText;
        private bool skipBlank;
        private float textScale;
        /// <summary>
        /// Bumper key seen in the previous process call; page jumps fire only when this changes, so
        /// holding a bumper jumps once.
        /// </summary>
        private int lastKey;
        private List<CmenuItem> item;
        /// <summary>
        /// Time left before the next repeat step; moveTimerMax is the delay after each step and
        /// shrinks while a direction is held.
        /// </summary>
        private float moveTimer;
        private float moveTimerMax;
        private bool selectPressed;
        private bool backPressed;
        private bool bdrawHighlight;
        private bool drawBGIcon;

        public void setDrawHighlight(bool val)
        {
            bdrawHighlight = val;
        }
        public bool getDrawHighlight()
        {
            return bdrawHighlight;
        }
        public Vector2 getPos()
        {
            return position;
        }
        public Vector2 getSize()
        {
            return size;
        }
        /// <summary>
        /// An index past the end is reset to 0 here; -1 or an empty list returns null.
        /// </summary>
        public CmenuItem getSelectedItem()
        {
            if (selectIdx >= item.Count())
            {
                selectIdx = 0;
            }
            if (selectIdx != -1 && selectIdx < item.Count())
            {
                return item[selectIdx];
            }
            else
            {
                return null;
            }
        }
        public CmenuItem getItem(int i)
        {
            return item[i];
        }
        public void setSkipBlank(bool val)
        {
            skipBlank = val;
        }
        public void setActive(bool a)
        {
            active = a;
        }
        public bool getActive()
        {
            return active;
        }
        public void setIgnoreInputs(bool i)
        {
            ignoreInputs = i;
        }
        public bool getIgnoreInputs()
        {
            return ignoreInputs;
        }
        public void setCollapse(bool val)
        {
            collapse = val;
        }
        public bool getCollapse()
        {
            return collapse;
        }
        public void setGrowText(bool val)
        {
            growText = val;
        }
        public bool getGrowText()
        {
            return growText;
        }
        public void setTextScale(float val)
        {
            textScale = val;
        }
        public float getTextScale()
        {
            return textScale;
        }
        public CUIMenu()
        {
        }
        /// <summary>
        /// Must be called before any other member, since it creates the item list; defaults give a
        /// 500 × 500 area at the origin, an active menu and a 0.2 repeat delay.
        /// </summary>
        public void init(Game1 gamePtr)
        {
            item = new List<CmenuItem>();

            game = gamePtr;
            active = true;
            collapse = true;
            growText = true;
            skipBlank = false;
            textScale = 1f;
            position.X = 0f;
            position.Y = 0f;
            size.X = 500;
            size.Y = 500;
            moveTimer = 0f;
            moveTimerMax = 0.2f;
            selectPressed = false;
            backPressed = false;
            bdrawHighlight = true;
            ignoreInputs = false;
            lastKey = 0;
            item.Clear();
            drawBGIcon = false;
        }
        public void setPosSize(int xp, int yp, int sx, int sy)
        {
            position.X = xp;
            position.Y = yp;
            size.X = sx;
            size.Y = sy;
        }
        public void clearButtonPress()
        {
            selectPressed = false;
            backPressed = false;
        }
        public Boolean isSelectPressed()
        {
            return selectPressed;
        }
        public Boolean isBackPressed()
        {
            return backPressed;
        }
        public void process()
        {
            int i, x;
            int s;


            // Keeps the selection inside the list after items are removed; with no items it
            // becomes -1.
            selectIdx = Math.Min(selectIdx, item.Count - 1);

            x = 0;
            // Sums the height of items above the selection. Example: selectIdx 2, where the first
            // item has subtext and the second has none, gives 85 + 40 = 125.
            for (i = 0; i < selectIdx; i++)
            {
                if (item[i].getSubTxt() == "")
                {
                    x += 40;
                }
                else
                {
                    x += 85;
                }
            }
            // Moves 30% of the remaining gap per call, so going from 0 toward 125 scrollY reads
            // 37.5, then 63.75, and so on; this runs even while the menu is inactive.
            scrollY += (x - scrollY) * 0.3f;
            if (!active)
            {
                return;
            }
            // Presses are latched each call from input 0 and cleared when inputs are ignored, so
            // callers read them after process.
            selectPressed = game.inputMgr.input[0].isSelectPressed();
            backPressed = game.inputMgr.input[0].isBackPressed();
            if (ignoreInputs)
            {
                selectPressed = false;
                backPressed = false;
            }
            i = 0;
            s = 0;
            // i is the step request: positive moves the selection toward index 0, negative toward
            // the end. A bumper only counts on the call where it differs from lastKey, so holding
            // it pages once; the right bumper pages 8 toward the end, the left 8 toward the start.
            if (game.inputMgr.input[0].isBumpRDown())
            {
                s = Enums.HGEK_PGDN;
            }
            if (game.inputMgr.input[0].isBumpLDown())
            {
                s = Enums.HGEK_PGUP;
            }
            if (s != lastKey)
            {
                lastKey = s;
                if (s == Enums.HGEK_PGDN)
                {
                    i = -8;
                }
                if (s == Enums.HGEK_PGUP)
                {
                    i = 8;
                }
                if (s == Enums.HGEK_HOME)
                {
                    i = 10000;
                }
                if (s == Enums.HGEK_END)
                {
                    i = -10000;
                }
            }
            // Up and down are checked every call and override a bumper step in the same call; down
            // wins if both are held.
            if (game.inputMgr.input[0].isUpDown())
            {
                i = 1;
            }
            if (game.inputMgr.input[0].isDownDown())
            {
                i = -1;
            }
            // While inputs are ignored the repeat timer is reset, so the first step after inputs
            // return fires at once.
            if (ignoreInputs)
            {
                moveTimer = 0f;
                moveTimerMax = 0.2f;
                return;
            }
            // moveTimer starts at 0, so a fresh press steps immediately; while held, each step
            // waits moveTimerMax, which then drops by 0.02 down to 0.02: delays of 0.2, 0.18, 0.16
            // and so on.
            if (i > 0)
            {
                moveTimer -= game.nonPauseFrameTime;
                if (moveTimer < 0f)
                {
                    // The move sound plays only when the selection is not already on the first
                    // item.
                    if (selectIdx > 0)
                    {
                        game.audioMgr.playUi1();
                    }
                    // Steps i times, then with skipBlank set keeps stepping past blank items (no
                    // sprite, text or subtext), stopping at index 0; the clamp after catches a
                    // page jump past the start.
                    do
                    {
                        selectIdx--;
                        i--;
                    }
                    while ((i > 0) || ((skipBlank) && (selectIdx > 0) &&
                        (item[selectIdx].getSprite() == null) &&
                        (item[selectIdx].getTxt() == "") &&
                        (String.IsNullOrEmpty(item[selectIdx].getSubTxt()))));
                    selectIdx = Math.Max(0, selectIdx);
                    moveTimer = moveTimerMax;
                    moveTimerMax -= 0.02f;
                    moveTimerMax = Math.Max(0.02f, moveTimerMax);
                    return;
                }
            }
            else if (i < 0)
            {
                moveTimer -= game.nonPauseFrameTime;
                if (moveTimer < 0f)
                {
                    // Mirror of the upward step: sound only when not on the last item, blank items
                    // skipped up to the last index, and a page jump past the end is clamped.
                    if (selectIdx < item.Count - 1)
                    {
                        game.audioMgr.playUi1();
                    }
                    do
                    {
                        selectIdx++;
                        i++;
                    }
                    while ((i < 0) || ((skipBlank) && (selectIdx < item.Count - 1) &&
                        (item[selectIdx].getSprite() == null) &&
                        (item[selectIdx].getTxt() == "") &&
                        (item[selectIdx].getSubTxt() == "")));
                    selectIdx = Math.Min(selectIdx, item.Count - 1);
                    moveTimer = moveTimerMax;
                    moveTimerMax -= 0.02f;
                    moveTimerMax = Math.Max(0.02f, moveTimerMax);
                    return;
                }
            }
            else
            {
                // With no direction held the repeat returns to its initial 0.2 delay.
                moveTimer = 0f;
                moveTimerMax = 0.2f;
            }
        }
        public void draw()
        {
            Vector2 pos = Vector2.Zero;
            Vector2 tippos;
            Vector2 tipsize;
            Vector2 scale;
            Color col = Color.White;
            Color subcol = Color.White;
            int i, j;
            CmenuItem t;
            float scale2;


            // Empty menus draw nothing, which also keeps drawHighlight from indexing item.
            if (item.Count == 0)
            {
                return;
            }
            if (selectIdx < 0)
            {
                selectIdx = 0;
            }

            // Clamps selectIdx into range before drawHighlight reads item[selectIdx].
            selectIdx = Math.Min(selectIdx, item.Count - 1);

            // The highlight band is anchored at the vertical middle of the menu area; items start
            // there minus scrollY, so the selected item lands on the band.
            pos.Y = size.Y / 2f;
            tippos = pos;
            tipsize.X = size.X;
            tipsize.Y = 70;
            if (bdrawHighlight)
            {
                scale = tippos;
                scale.X = scale.X + position.X;
                scale.Y = scale.Y + position.Y;
                drawHighlight(scale, tipsize);
            }
            game.alphaBlend();
            pos += position;
            pos.X = pos.X + 10f;
            pos.Y = pos.Y + -scrollY;
            if (active)
            {
                col.A = 150;
            }
            else
            {
                col.A = 100;
            }
            j = 0;
            i = 0;
            while ((i < item.Count))
            {
                t = item[j];
                col = t.getColour();
                subcol = t.getSubColour();
                // Selected items gain 0.1 lerp per draw up to 1; others shrink by 5% per draw and
                // approach 0 without reaching it. lerp drives alpha, indent and scale below.
                if (i == selectIdx)
                {
                    if (t.lerp < 1f)
                    {
                        t.lerp += 0.1f;
                    }
                    t.lerp = Math.Min(1f, t.lerp);
                }
                else
                {
                    if (t.lerp > 0f)
                    {
                        t.lerp *= 0.95f;
                    }
                }
                if (active)
                {
                    // Alpha runs from 90 at lerp 0 to 255 at lerp 1, e.g. 172 at lerp 0.5;
                    // inactive menus use a flat 90.
                    col.A = (byte) MathHelper.Lerp(90, 255, t.lerp);
                    subcol.A = (byte) MathHelper.Lerp(90, 255, t.lerp);
                }
                else
                {
                    col.A = 90;
                    subcol.A = 90;
                }
                if (t.getCentered())
                {
                    pos.X = position.X + size.X / 2f;
                }
                scale = pos;
                if (!t.getCentered())
                {
                    // Non-centered items slide right by up to 20 pixels as they become selected.
                    scale.X = scale.X + 20f * t.lerp;
                }
                if (growText)
                {
                    // Text scale grows from 0.7 to 1.0 with lerp, e.g. 0.85 at lerp 0.5, then is
                    // multiplied by textScale.
                    scale2 = 0.7f + (t.lerp * 0.3f);
                }
                else
                {
                    scale2 = 0.7f;
                }
                scale2 *= textScale;
                // Sprites and text are drawn only when the row's y lies within the menu's vertical
                // bounds; rows outside still advance pos.Y.
                if ((pos.Y >= 0 + position.Y) && (pos.Y <= size.Y + position.Y) && (t.getSprite() != null))
                {
                    Color col2;
                    float scale3;
                    col2 = t.getColour();
                    // Icon scale runs from 0.3 to 1.0 with lerp, times the item's sprite scale;
                    // the selected icon is fully opaque, others about half.
                    scale3 = 0.3f + (t.lerp * 0.7f);
                    col2.A = 127;
                    if (i == selectIdx) { col2.A = 255; }
                    if (drawBGIcon)
                    {
                        game.spriteDraw(game.iconBG, scale, Game1.Color_Grey, 0f, scale3 * t.getSpriteScale() * 1.1f, false, Enums.Esprite.Esprite_NumTypes);
                    }
                    game.spriteDraw(t.getSprite(), scale, col2, 0f,
                    scale3 * t.getSpriteScale(), false, Enums.Esprite.Esprite_NumTypes);
                }
                if ((pos.Y >= 0 + position.Y) && (pos.Y <= size.Y + position.Y))
                {
                    game.drawString(t.getTxt(), scale, 0f,
                        col, scale2, t.getCentered(), false, true, true, false);
                }
                // Each row is 40 pixels high, plus 45 more when it has subtext, which is the
                // spacing process assumes when computing scrollY.
                pos.Y = pos.Y + 40f;
                if (t.getCentered())
                {
                    pos.X = position.X + size.X / 2f;
                }
                scale = pos;
                if (!t.getCentered())
                {
                    scale.X = scale.X + 20f * t.lerp;
                }
                if (t.getSubTxt() != "")
                {
                    // Subtext scale runs from 0.4 to 0.6 with lerp and ignores textScale.
                    scale2 = 0.4f + (t.lerp * 0.2f);
                    if ((pos.Y >= 0 + position.Y) && (pos.Y <= size.Y + position.Y))
                    {
                        game.drawString(t.getSubTxt(), scale, 0f,
                            subcol, scale2, t.getCentered(), false, true, true, false);
                    }
                    pos.Y = pos.Y + 45f;
                }
                i++;
                j++;
            }

            //tooltip
            if ((getSelectedItem() != null) && (getSelectedItem().getTipTxt() != "" ))
            {
                // The selected item's tip text, when non-empty, is drawn centered on a grey strip
                // 140 pixels above the bottom of the screen.
                pos = new Vector2(game.width / 2f, game.height - 140f);
                Vector2 sc;
                sc = default(Vector2);
                Vector2 po;
                po = default(Vector2);
                po.X = 0f;
                po.Y = pos.Y - 13f;
                sc.X = game.width;
                sc.Y = 0.5f;
                col = Color.Gray; col.A = 255;
                game.sysSpriteDraw(game.buttonBG, po, col, 0f, sc);
                pos.Y = pos.Y + 3;
                game.drawString(getSelectedItem().getTipTxt(), pos, 0f, 
                    Color.White, 0.5f, true ,true, true, false, false);
            }
            // Mouse users get arrow graphics at the menu's left edge and vertical middle, only on
            // an active menu that draws its highlight.
            if ((game.inputMgr.input[0].isUsingMouse()) && (active) && bdrawHighlight)
            {
                tippos = position;
                tippos.Y = tippos.Y + size.Y / 2f;
                game.sysSpriteDraw(game.menuArrows, tippos, Color.White, 0f, 0.5f);
            }
        }
        /// <summary>
        /// Default item: no sprite, centered, Game1.Color_Body for both lines.
        /// </summary>
        public int addItem(int val, string txt, string subTxt)
        {
            return addItem(val, txt, subTxt, null, true, Game1.Color_Body);
        }
        /// <summary>
        /// Returns the new item's index. The subtext colour defaults to col when subCol is omitted;
        /// tip text starts empty and lerp at 0, so the item fades in when first selected.
        /// </summary>
        public int addItem(int val, string txt, string subTxt, hgeSprite sprite, bool centered, Color col, Color? subCol = null)
        {
            CmenuItem p = new CmenuItem();
            item.Add(p);
            int i = item.Count - 1;
            item[i].setVal(val);
            item[i].setTxt(txt);
            item[i].setSubTxt(subTxt);
            item[i].setSprite(sprite);
            item[i].setCentered(centered);
            item[i].setColour(col);
            item[i].setSpriteScale(1f);
            item[i].setTipTxt("");
            if (subCol != null)
            {
                item[i].setSubColour((Color)subCol);
            }
            else
            {
                item[i].setSubColour(col);
            }
            item[i].lerp = 0f;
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
            return item.Count;
        }
        /// <summary>
        /// Draws the selection band additively: two strips in the selected item's colour, 10 and 4
        /// pixels tall and centered on the same line, then, on an active menu only, a row of 510
        /// columns driven by game.music. Requires selectIdx to index an existing item.
        /// </summary>
        private void drawHighlight(Vector2 pos2, Vector2 scale2)
        {
            Vector2 pos = pos2;
            Vector2 size = scale2;
            Vector2 trailPos2;
            float sc = size.X / 512f;
            int i, j2;
            Vector2 pos4 = Vector2.Zero;
            Vector2 scale;
            Color col = item[selectIdx].getColour();

            // Net shift is -34 plus half the band height, i.e. +1 pixel for the 70-pixel height
            // draw passes.
            pos.Y = pos.Y - 34;
            pos.Y = pos.Y + size.Y / 2f;
            if (active)
            {
                col.A = 40;
            }
            else
            {
                col.A = 20;
            }
            game.addative();

            scale = size;
            scale.Y = 10f;
            pos.Y -= 5;
            game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0f, scale);
            pos.Y = pos.Y + 5;
            scale.Y = 4f;
            pos.Y -= 2;
            game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, col, 0f, scale);
            pos.Y = pos.Y + 2;

            // Each column is size.X/512 wide. j2 mirrors the column around the middle: column 0
            // reads band 255, columns 255 and 256 read band 0, and column 509 reads band 253, so
            // the lowest band sits in the centre.
            for (i = 0; i < 512 - 2; i++)
            {
                if (active)
                {
                    if (i > 255) {j2 = 256 - (i - 255);} else {j2 = i;}
                    j2 = 255 - j2;
                    pos4.X = (i * sc) + pos.X;
                    pos4.Y = pos.Y;
                    scale.X = sc - 1;
                    // Column height is the band's frequency power scaled by currIntensity capped
                    // at 1, then limited to 4; the sample power lifts the column off the line by
                    // an amount weighted by j2/10, so outer columns move further.
                    scale.Y = game.music.getFreqPower(j2);
                    scale.Y = scale.Y * Math.Min(1f, game.currIntensity);
                    scale.Y = Math.Min(4f, scale.Y);
                    pos4.Y = pos4.Y + game.music.getSamplePower(j2) * j2 / 10f;
                    col = game.music.getSamplePowerColor(j2, 3, false);
                    col.A = 25;
                    // Each layer's alpha is its base alpha times currIntensity, capped at 204; the
                    // three layers are drawn at halving sizes.
                    col.A = (Byte)Math.Min(204, col.A * game.currIntensity);
                    game.spriteDraw(null, pos4, col, 0f, scale.Y * 0.5f, i % 4 == 0, 
                        Enums.Esprite.Esprite_photon2);
                    scale.Y = scale.Y / 2f;
                    col = game.music.getSamplePowerColor(j2, 1, false);
                    col.A = 25;
                    col.A = (Byte)Math.Min(204, col.A * game.currIntensity);
                    game.spriteDraw(null, pos4, col, 0f, scale.Y * 0.5f, false, 
                        Enums.Esprite.Esprite_photon3);
                    scale.Y = scale.Y / 2f;
                    col = Color.White;
                    col.A = 38;
                    col.A = (Byte)Math.Min(204, col.A * game.currIntensity);
                    game.spriteDraw(null, pos4, col, 0f, scale.Y * 0.5f, false, 
                        Enums.Esprite.Esprite_glow);

                    // Bands over 0.7 may spawn particles: per column per draw, explosions in both
                    // directions with chance currIntensity × 0.03 and vertical debris with chance
                    // currIntensity × 0.1, e.g. 3% and 10% at intensity 1.
                    if (Math.Abs(game.music.getFreqPower(j2)) > 0.7f)
                    {
                        if (game.rand.NextDouble() < (game.currIntensity * 0.03f))
                        {
                            game.effectMgr.thrustExplo(pos4, 0f);
                            game.effectMgr.thrustExplo(pos4, (float)Math.PI);
                        }
                        if (game.rand.NextDouble() < (game.currIntensity * 0.1f))
                        {
                            trailPos2 = Vector2.UnitY;
                            game.effectMgr.thrustDebris(pos4, trailPos2);
                            trailPos2 = -Vector2.UnitY;
                            game.effectMgr.thrustDebris(pos4, trailPos2);
                        }
                    }
                }
            }
        }
        public void setDrawBGIcon(bool val)
        {
            drawBGIcon = val;
        }
    }
}
