/*
 * Draws the bottom-right bar of controller or keyboard prompts, one icon plus label per active
 * slot. init creates the slot array, loadContent fills the glyph table through the sprite manager
 * and maps the Xbox glyphs onto the slots, and screens then switch slots on and set their labels
 * with setButton, setButtonActive and clear. setPCButtons can swap the face-button glyphs for
 * keyboard ones while the mouse is in use, and setXboxButtons puts the pad glyphs back. draw reads
 * the slot flags every frame and lays the active slots out from right to left.
 */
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
    public class CbuttonBarUI
    {
        Game1 game;
        /// <summary>
        /// One slot per Ebuttons value, each holding an active flag, the label text and the glyph
        /// sprite that draw uses.
        /// </summary>
        Sbutton[] button;
        /// <summary>
        /// Glyph table indexed by EbuttonSprite; slots take their sprite from here, and the get
        /// methods below hand the same instances to other screens.
        /// </summary>
        hgeSprite[] buttonSprites;
        hgeSprite iPadButton;
        hgeSprite iPadButtonLeft;
        hgeSprite iPadButtonRight;
        hgeSprite iPadArrowLeft;
        hgeSprite iPadArrowRight;

        hgeSprite iPadDragLR;
        hgeSprite iPadDragUD;

        public CbuttonBarUI()
        {
        }

        /// <summary>
        /// Must run before loadContent, clear or any setter, because they all index the slot array
        /// created here. Slots are indexed by the Ebuttons value, so the array length follows
        /// Ebuttons_numButtons.
        /// </summary>
        public void init(Game1 gamePtr)
        {
            button = new Sbutton[(int)Ebuttons.Ebuttons_numButtons];
            for (int i = 0; i < (int)Ebuttons.Ebuttons_numButtons; i++)
            {
                button[i] = new Sbutton();
            }

            // Fixed length of 19, so every EbuttonSprite value used to index it must be below 19;
            // loadContent fills 16 entries and the rest stay unset.
            buttonSprites = new hgeSprite[19];

            game = gamePtr;
            // Every slot starts inactive, so draw shows nothing until a screen switches a slot on.
            clear();
        }

        /// <summary>
        /// Needs init first, because it uses game.spriteMgr and the arrays created there; in the
        /// shown code it always returns true.
        /// </summary>
        public bool loadContent()
        {
            buttonSprites[(int)EbuttonSprite.EbuttonSprite_A] = game.spriteMgr.loadSprite("xboxA");
            buttonSprites[(int)EbuttonSprite.EbuttonSprite_B] = game.spriteMgr.loadSprite("xboxB");
            buttonSprites[(int)EbuttonSprite.EbuttonSprite_X] = game.spriteMgr.loadSprite("xboxX");
            buttonSprites[(int)EbuttonSprite.EbuttonSprite_Y] = game.spriteMgr.loadSprite("xboxY");
            buttonSprites[(int)EbuttonSprite.EbuttonSprite_RStick] = game.spriteMgr.loadSprite("xbox_RStick");
            buttonSprites[(int)EbuttonSprite.EbuttonSprite_LStick] = game.spriteMgr.loadSprite("xbox_LStick");
            buttonSprites[(int)EbuttonSprite.EbuttonSprite_RTrigger] = game.spriteMgr.loadSprite("xbox_RTrigger");
            buttonSprites[(int)EbuttonSprite.EbuttonSprite_LTrigger] = game.spriteMgr.loadSprite("xbox_LTrigger");

            buttonSprites[(int)EbuttonSprite.EbuttonSprite_RBumper] = game.spriteMgr.loadSprite("xbox_RBumper");
            buttonSprites[(int)EbuttonSprite.EbuttonSprite_LBumper] = game.spriteMgr.loadSprite("xbox_LBumper");
            buttonSprites[(int)EbuttonSprite.EbuttonSprite_Dpad] = game.spriteMgr.loadSprite("xboxDpad");

            buttonSprites[(int)EbuttonSprite.EbuttonSprite_Esc] = game.spriteMgr.loadSprite("pcEsc");
            buttonSprites[(int)EbuttonSprite.EbuttonSprite_Enter] = game.spriteMgr.loadSprite("pcEnter");
            buttonSprites[(int)EbuttonSprite.EbuttonSprite_V] = game.spriteMgr.loadSprite("pcV");
            buttonSprites[(int)EbuttonSprite.EbuttonSprite_N] = game.spriteMgr.loadSprite("pcN");
            buttonSprites[(int)EbuttonSprite.EbuttonSprite_H] = game.spriteMgr.loadSprite("pcH");
            // Must come after the loads above, because it copies table entries into the slots and
            // would copy empty entries if it ran earlier.
            setXboxButtons();

            return true;
        }

        /// <summary>
        /// Only turns flags off; each slot keeps its text and sprite, so setButtonActive(true)
        /// later shows the previous label again.
        /// </summary>
        public void clear()
        {
            for (int i = 0; i < (int)Ebuttons.Ebuttons_numButtons; i++)
            {
                button[i].active = false;
            }
        }

        public void process()
        {
        }

        /// <summary>
        /// Label and visibility change together; the glyph is left as set by setXboxButtons or
        /// setPCButtons.
        /// </summary>
        public void setButton(Ebuttons but, bool active, string txt)
        {
            button[(int)but].active = active;
            button[(int)but].txt = txt;
        }

        public void setButtonActive(Ebuttons but, bool state)
        {
            button[(int)but].active = state;
        }

        public bool isButtonActive(Ebuttons but)
        {
            return button[(int)but].active;
        }

        /// <summary>
        /// Starts at the safe-area bottom-right corner and walks pos.X leftwards, one active slot
        /// at a time, drawing each label and then its glyph to the left of it.
        /// </summary>
        public void draw()
        {
            Color col;
            Color col2;
            Color col3;

            Vector2 pos = new Vector2();
            Vector2 xy = new Vector2();

            // While an invite is being accepted the bar is hidden, except in MivaVex mode.
            if (game.lobbyMgr.isAcceptingInvite() && game.gameMode != EgameMode.EgameMode_MivaVex)
            {
                return;
            }

            //these are shouldn't change, so we own the bottom row by default
            pos.Y = game.height - game.safeY;
            pos.X = game.width - game.safeX;
            //get them a little bit off the bottom
            pos.Y = pos.Y - 25f;

            col = Color.White;
            col.A = 255;
            col2 = Color.White;
            col2.A = 255;
            col3 = Color.White;
            col3.A = 255;

            //text
            col = Color.White;

            //shadow
            col2 = Color.White;
            col2.A = (byte)(0.8f * 255);
            col2.R = 127;
            col2.G = 127;
            col2.B = 127;
            col2.A = 255;

            //pressed
            col3 = Color.White;
            col3.A = 255;

            // MivaVex mode uses a tinted text colour in place of white.
            if (game.gameMode == EgameMode.EgameMode_MivaVex)
            {
                col.R = 148;
                col.B = 222;
                col.G = 205;

                col2.R = 148;
                col2.B = 222;
                col2.G = 205;

                col3 = Color.Blue;
            }

            //shadow
            Color col4 = col2;
            col4.R = col4.G = col4.B = 51;
            col4.A = 255;

            // During a VOIP transition only the "Initializing..." text is drawn, shifted left by
            // half its measured width, and no buttons appear.
            if (game.lobbyMgr.voipTransition())
            {
                xy.X = game.font.MeasureString("Initializing...", game.fontScale);
                pos.X = pos.X - (xy.X * 0.5f);
                game.drawString("Initializing...", pos, 0, col, 0.5f, false, false, true, false, false);
                return;
            }

            // Walks from the last Ebuttons value down to the first, so the highest-numbered active
            // slot sits rightmost and lower ones follow to its left.
            for (int i = (int)Ebuttons.Ebuttons_numButtons - 1; i >= 0; i--)
            {
                if (button[i].active)
                {
                    // Example: label width 80 and glyph width 64 with pos.X at 1200; the label is
                    // drawn at 1160, the glyph at 1160 - 16 - 5 = 1139, and the next slot starts
                    // from 1099.
                    xy.X = game.font.MeasureString(button[i].txt, game.fontScale);
                    pos.X = pos.X - (xy.X * 0.5f); //center on sprite

                    game.drawString(button[i].txt, pos, 0, col, 0.5f, false, false, true, false, false);

                    // The glyph is drawn at half scale, so a quarter of its full width is half of
                    // its drawn width.
                    pos.X = pos.X - button[i].spr.GetWidth() * 0.5f * 0.5f; //button is at 50% scale
                    pos.X = pos.X - 5f; //a little bit of padding
                    // The 1-pixel drop applies to the glyph only and is undone right after, so
                    // every label keeps the same baseline.
                    pos.Y = pos.Y + 1f; //text offset


                    game.sysSpriteDraw(button[i].spr, pos, Color.White, 0, .5f);

                    pos.Y = pos.Y - 1f; //text offset
                    pos.X = pos.X - 40f; //space between buttons
                }
            }
        }


        /// <summary>
        /// Points each Xbox slot at its pad glyph; calling it also undoes what setPCButtons swapped
        /// in.
        /// </summary>
        public void setXboxButtons()
        {
            //A
            button[(int)Ebuttons.Ebuttons_A].spr = buttonSprites[(int)EbuttonSprite.EbuttonSprite_A];
            //B
            button[(int)Ebuttons.Ebuttons_B].spr = buttonSprites[(int)EbuttonSprite.EbuttonSprite_B];
            //X
            button[(int)Ebuttons.Ebuttons_X].spr = buttonSprites[(int)EbuttonSprite.EbuttonSprite_X];
            //Y
            button[(int)Ebuttons.Ebuttons_Y].spr = buttonSprites[(int)EbuttonSprite.EbuttonSprite_Y];
            //left stick
            button[(int)Ebuttons.Ebuttons_LStick].spr = buttonSprites[(int)EbuttonSprite.EbuttonSprite_LStick];
            //right stick
            button[(int)Ebuttons.Ebuttons_RStick].spr = buttonSprites[(int)EbuttonSprite.EbuttonSprite_RStick];

            //left trigger
            button[(int)Ebuttons.Ebuttons_LTrigger].spr = buttonSprites[(int)EbuttonSprite.EbuttonSprite_LTrigger];
            //right trigger
            button[(int)Ebuttons.Ebuttons_RTrigger].spr = buttonSprites[(int)EbuttonSprite.EbuttonSprite_RTrigger];

            //left bumper
            button[(int)Ebuttons.Ebuttons_LBumper].spr = buttonSprites[(int)EbuttonSprite.EbuttonSprite_LBumper];
            //right bumper
            button[(int)Ebuttons.Ebuttons_RBumper].spr = buttonSprites[(int)EbuttonSprite.EbuttonSprite_RBumper];

            // The d-pad slot takes the d-pad glyph; setPCButtons never changes it.
            button[(int)Ebuttons.Ebuttons_Dpad].spr = buttonSprites[(int)EbuttonSprite.EbuttonSprite_Dpad];

        }

        /// <summary>
        /// Has an effect only while player 0 is using the mouse; otherwise the slots keep whatever
        /// glyphs they had, usually the Xbox ones.
        /// </summary>
        public void setPCButtons(EbuttonSprite xspr, EbuttonSprite yspr)
        {
            if (game.inputMgr.input[0].isUsingMouse())
            {
                //enter
                button[(int)Ebuttons.Ebuttons_A].spr = buttonSprites[(int)EbuttonSprite.EbuttonSprite_Enter];
                //esc
                button[(int)Ebuttons.Ebuttons_B].spr = buttonSprites[(int)EbuttonSprite.EbuttonSprite_Esc];

                // X and Y have no fixed keyboard glyph, so the caller chooses them by
                // EbuttonSprite value.
                button[(int)Ebuttons.Ebuttons_X].spr = buttonSprites[(int)xspr];
                button[(int)Ebuttons.Ebuttons_Y].spr = buttonSprites[(int)yspr];
            }
        }

        /// <summary>
        /// These getters return the entries of the shared glyph table, so what they give before
        /// loadContent has run depends on the unset table slots.
        /// </summary>
        public hgeSprite getPCEnter()
        {
            return buttonSprites[(int)EbuttonSprite.EbuttonSprite_Enter];
        }

        public hgeSprite getXboxA()
        {
            return buttonSprites[(int)EbuttonSprite.EbuttonSprite_A];
        }

        public hgeSprite getXboxB()
        {
            return buttonSprites[(int)EbuttonSprite.EbuttonSprite_B];
        }

        public hgeSprite getXboxX()
        {
            return buttonSprites[(int)EbuttonSprite.EbuttonSprite_X];
        }

        public hgeSprite getXboxY()
        {
            return buttonSprites[(int)EbuttonSprite.EbuttonSprite_Y];
        }

        public hgeSprite getXboxLStick()
        {
            return buttonSprites[(int)EbuttonSprite.EbuttonSprite_LStick];
        }

        public hgeSprite getXboxRStick()
        {
            return buttonSprites[(int)EbuttonSprite.EbuttonSprite_RStick];
        }

        public hgeSprite getXboxLTrigger()
        {
            return buttonSprites[(int)EbuttonSprite.EbuttonSprite_LTrigger];
        }

        public hgeSprite getXboxRTrigger()
        {
            return buttonSprites[(int)EbuttonSprite.EbuttonSprite_RTrigger];
        }

        public hgeSprite getXboxLBumper()
        {
            return buttonSprites[(int)EbuttonSprite.EbuttonSprite_LBumper];
        }

        public hgeSprite getXboxRBumper()
        {
            return buttonSprites[(int)EbuttonSprite.EbuttonSprite_RBumper];
        }

        /// <summary>
        /// Any EbuttonSprite value is accepted; it is used directly as the index, so it must be
        /// below 19.
        /// </summary>
        public hgeSprite getPCButton(EbuttonSprite spr)
        {
            return buttonSprites[(int)spr];
        }


        public hgeSprite getiPadButton()
        {
            return iPadButton;
        }

        public hgeSprite getiPadButtonLeft()
        {
            return iPadButtonLeft;
        }

        public hgeSprite getiPadButtonRight()
        {
            return iPadButtonRight;
        }

        public hgeSprite getiPadArrowLeft()
        {
            return iPadArrowLeft;
        }

        public hgeSprite getiPadArrowRight()
        {
            return iPadArrowRight;
        }

        public hgeSprite getiPadDragLR()
        {
            return iPadDragLR;
        }

        public hgeSprite getiPadDragUD()
        {
            return iPadDragUD;
        }



        public void processTouch()
        {
        }
    }
}
