/*
 * Picks and fades a four-colour palette, with each colour slot indexed 0 to 3. reset seeds the
 * palette style and saturation from the song's magic number, and randColourType seeds them from
 * the game's random generator. createNewColours stores the on-screen colours as the fade source
 * and fills new targets through one of the HSV generators. process runs each frame and decays the
 * fade weight. getColour blends old and new colours using that weight, so init must run before any
 * other call.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;


namespace Beat_Hazard_XNA
{
    public class CcolourMgr
    {
        private Game1 game;
        /// <summary>
        /// Target colours for slots 0 to 3. The generators write these slots through ref.
        /// </summary>
        Color[] randCol;
        /// <summary>
        /// The colours that were on screen when the last change started. Each fade starts from
        /// these.
        /// </summary>
        Color[] oldRandCol;
        /// <summary>
        /// Scratch buffer for the blended colours. Color is a struct, so getColour returns a copy
        /// of the blended value.
        /// </summary>
        Color[] tmpLerpCol;
        /// <summary>
        /// Fade weight. At 1 getColour shows oldRandCol, at 0 it shows randCol, and process lowers
        /// it towards 0.
        /// </summary>
        float lerp;
        public string R_con;
        public Enums.EcolourType colourType;
        public Chsv hsv;

        public CcolourMgr()
        {
            R_con = "con";
        }
        /// <summary>
        /// Must be called before any other method, because the arrays, hsv and game are all unset
        /// until now.
        /// </summary>
        public void init(Game1 gamePtr)
        {
            hsv = new Chsv();
            randCol = new Color[4];
            oldRandCol = new Color[4];
            tmpLerpCol = new Color[4];
            for (int ca = 0; ca <4; ca++)
            {
                randCol[ca] = new Color();
                oldRandCol[ca] = new Color();
                tmpLerpCol[ca] = new Color();
            }
            // game must be set before reset, because reset reads the song's magic number through
            // it.
            game = gamePtr;
            reset(false);
            
        }
        /// <summary>
        /// Example with num 123: 123 % 7 is 4, so the type with value 4 is chosen, and 123 % 100 is
        /// 23, so saturation is 0.5 unless that type is Rand1 or Rand2. When newGame is true, no
        /// colours are generated here.
        /// </summary>
        public void reset(bool newGame,bool invaders = false)
        {
            int num = (int)game.music.getSongMagicNumber();
            if (invaders)
            {
                num *= 3;
            }
            lerp = 0;
            
            colourType = (Enums.EcolourType)(num % 7);
            
            if (((num % 100) >= 50) || colourType == Enums.EcolourType.EcolourType_Rand1 || colourType == Enums.EcolourType.EcolourType_Rand2)
            {
                hsv.s = 1.0f;
            }
            else
            {
                hsv.s = 0.5f;
            }
            hsv.v = 1.0f;
            if (!newGame)
                createNewColours();
        }
        /// <summary>
        /// Works like reset, but the style comes from rand.Next(100) % 7 and the saturation from a
        /// coin flip.
        /// </summary>
        public void randColourType()
        {
            lerp = 0;

            //pick one at random
            colourType = (Enums.EcolourType)(game.rand.Next(100) % 7);

            if (game.rand.Next(2) == 0  || colourType == Enums.EcolourType.EcolourType_Rand1 || colourType == Enums.EcolourType.EcolourType_Rand2)
            {
                hsv.s = 1.0f;
            }
            else
            {
                hsv.s = 0.5f;
            }
            hsv.v = 1.0f;
            createNewColours();
        }
        /// <summary>
        /// Each frame lowers lerp by frameTimeX * 0.3, so a fade from 1 takes about 3.3 units of
        /// frameTimeX. The weight is clamped so it never goes below 0.
        /// </summary>
        public void process()
        {
            if (lerp > 0)
            {
                //so .3 takes 3 sec to lerp
                lerp -= game.frameTimeX * 0.3f;
                if (lerp < 0)
                    lerp = 0;

            }
        }
        public void setWhiteColours()
        {

            //clients use colours created by host, unless host doesnt have multi
            
            if (game.online && !game.onlineMgr.isHost())
            {
                createNewColours();
                return;
            }

            // Sets the old and new colours to the same white and sets lerp to 0, so the switch is
            // instant with no fade.
            randCol[0] = Color.White;
            randCol[1] = Color.White;
            randCol[2] = Color.White;
            randCol[3] = Color.White;

            oldRandCol[0] = randCol[0];
            oldRandCol[1] = randCol[1];
            oldRandCol[2] = randCol[2];
            oldRandCol[3] = randCol[3];
            lerp = 0;
        }
        public void createNewColours()
        {
            // getColour returns the colour blended at the current lerp. A change made mid-fade
            // therefore starts from what is on screen, not from the previous target.
            oldRandCol[0] = getColour(0);
            oldRandCol[1] = getColour(1);
            oldRandCol[2] = getColour(2);
            oldRandCol[3] = getColour(3);

            //for 0 multi - go straight to white
            if ((game.multiplierMgr.getMaxVolPickups() < 1 && game.gameMode == Enums.EgameMode.EgameMode_Playing))
            {
                randCol[0] = Color.White;
                randCol[1] = Color.White;
                randCol[2] = Color.White;
                randCol[3] = Color.White;
                // With no volume pickups during play, the palette snaps to white with no fade.
                lerp = 0;
            }
            else
            {
                lerp = 1;
                switch (colourType)
                {
                case Enums.EcolourType.EcolourType_Tri:
                default:
                    makeTriColours();
                    break;
                case Enums.EcolourType.EcolourType_CompSmall:
                    makeCompColoursSmall();
                    break;
                case Enums.EcolourType.EcolourType_CompBig:
                    makeCompColoursBig();
                    break;
                case Enums.EcolourType.EcolourType_Arc:
                    makeArcColours();
                    break;
                case Enums.EcolourType.EcolourType_Sat:
                    makeSatColours();
                    break;
                case Enums.EcolourType.EcolourType_Rand1:
                    case Enums.EcolourType.EcolourType_Rand2:
                    makeRandColours();
                    break;
                }
            }
        }
        public Color getColour(int n)
        {
            if (lerp > 0)
            {
                // lerpColour computes c1 + (c2 - c1) * lerp with c1 as the new colour and c2 as
                // the old one. Example: R new 0, old 200, lerp 0.25 gives 50. The caller must keep
                // n between 0 and 3.
                lerpColour(ref tmpLerpCol[n], randCol[n], oldRandCol[n], lerp);
                return tmpLerpCol[n];
            }
            else
            {
                return randCol[n];
            }
        }
        /// <summary>
        /// Sector-based HSV to RGB conversion with h in degrees and s, v in 0 to 1. Example: h 200,
        /// s 1, v 1 gives sector 3 with ff about 0.33, which yields R 0, G about 170, B 255.
        /// </summary>
        public void HSVtoRGB(Chsv hsv, ref Color rgb)
        {
            float tmpH = hsv.h, tmpS = hsv.s, tmpV = hsv.v;
            float r = 0, g = 0, b = 0, H = 0;
            if(tmpS == 0)
            {
                r = tmpV;
                g = tmpV;
                b = tmpV;
            }
            else
            {
                // Folds hues of 360 or more back into range, so the generators can keep adding
                // offsets without wrapping them first.
                while(tmpH >= 360)
                {
                    tmpH -= 360;
                }
                H = tmpH;
                H = H / 60;
                int ii;
                float ff, m, n, k;

                ii = (int)H;
                ff = H - ii;
                m = tmpV * (1 - tmpS);
                n = tmpV * (1 - tmpS * ff);
                k = tmpV * (1 - tmpS * (1.0f - ff));
                switch (ii)
                {
                    case 0:
                        r = tmpV;
                        g = k;
                        b = m;
                    break;

                    case 1:
                        r = n;
                        g = tmpV;
                        b = m;
                    break;

                    case 2:
                        r = m;
                        g = tmpV;
                        b = k;
                    break;

                    case 3:
                        r = m;
                        g = n;
                        b = tmpV;
                    break;

                    case 4:
                        r = k;
                        g = m;
                        b = tmpV;
                    break;

                    case 5:
                        r = tmpV;
                        g = m;
                        b = n;
                        break;



                    // A sector outside 0 to 5 reports an error and leaves RGB at black.
                    default:
                        game.error("Bad col");
                        break;
                }
                

            }
            r = Math.Max(r, 0);
            g = Math.Max(g, 0);
            b = Math.Max(b, 0);
            r = Math.Min(r, 1);
            g = Math.Min(g, 1);
            b = Math.Min(b, 1);

            // Channels are clamped to 0 to 1 and then truncated when scaled to a byte. Alpha is
            // always opaque.
            rgb.R = (byte)(r * 255);
            rgb.G = (byte)(g * 255);
            rgb.B = (byte)(b * 255);
            rgb.A = 255;
    
   
        }
        void lerpColour(ref Color colourIn, Color c1, Color c2, float lerp)
        {
            colourIn.R = (byte)(c1.R + (c2.R - c1.R) * lerp);
            colourIn.G = (byte)(c1.G + (c2.G - c1.G) * lerp);
            colourIn.B = (byte)(c1.B + (c2.B - c1.B) * lerp);
            colourIn.A = (byte)(c1.A + (c2.A - c1.A) * lerp);

        }
        /// <summary>
        /// Gives four independent random hues. The slots are filled in the order 0, 2, 1, 3.
        /// </summary>
        void makeRandColours()
        {
            hsv.h = game.rand.Next(360);

            HSVtoRGB(hsv, ref randCol[0]);

            hsv.h = game.rand.Next(360);

            HSVtoRGB(hsv, ref randCol[2]);

            hsv.h = game.rand.Next(360);

            HSVtoRGB(hsv, ref randCol[1]);

            hsv.h = game.rand.Next(360);

            HSVtoRGB(hsv, ref randCol[3]);
        }
        /// <summary>
        /// Keeps one hue and steps saturation down 1, 0.8, 0.6, 0.4 across slots 0, 2, 1, 3. hsv.s
        /// stays near 0.4 afterwards, and later generators use that value until reset or
        /// randColourType sets it again.
        /// </summary>
        void makeSatColours()
        {
            hsv.s = 1;
            hsv.h = game.rand.Next(360);

            HSVtoRGB(hsv, ref randCol[0]);
            hsv.s -= 0.2f;
            HSVtoRGB(hsv, ref randCol[2]);
            hsv.s -= 0.2f;
            HSVtoRGB(hsv, ref randCol[1]);
            hsv.s -= 0.2f;
            HSVtoRGB(hsv, ref randCol[3]);
        }
        /// <summary>
        /// Hues go up in steps of 120. The fourth slot, at h + 360, wraps to the same hue as slot
        /// 0.
        /// </summary>
        void makeTriColours()
        {
            hsv.h = game.rand.Next(360);

            HSVtoRGB(hsv, ref randCol[0]);
            hsv.h += 120;
            HSVtoRGB(hsv, ref randCol[2]);
            hsv.h += 120;
            HSVtoRGB(hsv, ref randCol[1]);
            hsv.h += 120;
            HSVtoRGB(hsv, ref randCol[3]);
        }
        /// <summary>
        /// Four neighbouring hues 20 degrees apart, filled in slot order, span 60 degrees.
        /// </summary>
        void makeArcColours()
        {
            hsv.h = game.rand.Next(360);

            HSVtoRGB(hsv, ref randCol[0]);
            hsv.h += 20;
            HSVtoRGB(hsv, ref randCol[1]);
            hsv.h += 20;
            HSVtoRGB(hsv, ref randCol[2]);
            hsv.h += 20;
            HSVtoRGB(hsv, ref randCol[3]);
        }
        /// <summary>
        /// Steps of 50 degrees spread over 150 degrees, filled in the order 0, 2, 1, 3.
        /// </summary>
        void makeCompColoursSmall()
        {
            hsv.h = game.rand.Next(360);

            HSVtoRGB(hsv, ref randCol[0]);
            hsv.h += 50;
                HSVtoRGB(hsv, ref randCol[2]);
            hsv.h += 50;
            HSVtoRGB(hsv, ref randCol[1]);
            hsv.h += 50;
            HSVtoRGB(hsv, ref randCol[3]);
        }

        /// <summary>
        /// Each offset adds to the last. From h 0, the slots get 0, 260, 530 (wraps to 170) and 810
        /// (wraps to 90).
        /// </summary>
        void makeCompColoursBig()
        {
            hsv.h = game.rand.Next(360);
            HSVtoRGB(hsv, ref randCol[0]);
            hsv.h += 260;
                HSVtoRGB(hsv, ref randCol[1]);
            hsv.h += 270;
            HSVtoRGB(hsv, ref randCol[2]);
            hsv.h += 280;
            HSVtoRGB(hsv, ref randCol[3]);
        }
        /// <summary>
        /// Each channel comes from rand.Next(255), which gives 0 to 254. Alpha keeps the struct
        /// default.
        /// </summary>
        void makeRandCol(out Color colOut, int offset)
        {
            Color col;
            col = new Color();
            col.R = (byte)game.rand.Next(255);
            col.G = (byte)game.rand.Next(255);
            col.B = (byte)game.rand.Next(255);
            colOut = col;
            
        }

        /// <summary>
        /// Reads channels as 0 to 255. v is divided by 255 only at the end, while s is the ratio
        /// delta / v. Example: (255, 0, 0) gives h 0, s 1, v 1.
        /// </summary>
        void RGBtoHSV(Color rgb, Chsv hsv)
        {
            float tmpR = rgb.R, tmpG = rgb.G, tmpB = rgb.B;
            float h, s, v;
            float min = Math.Min(tmpR, tmpG);
            min = Math.Min(min, tmpB);

            v = Math.Max(tmpR, tmpG);
            v = Math.Max(v, tmpB);
            
            

            float delta = v - min;

            if (v == 0)
                s = 0;
            else
                s = delta / v;

            if (s == 0)
                h = 0;
            else
            {
                // The dominant channel sets the base hue of 0, 120 or 240 degrees. A negative
                // result from the red branch is then moved into range by adding 360.
                if (tmpR == v)
                    h = 60 * (tmpG - tmpB) / delta;
                else if (tmpG == v)
                    h = 120 + 60 * (tmpB - tmpR) / delta;
                else
                    h = 240 + 60 * (tmpR - tmpG) / delta;

                if (h < 0)
                    h += 360;
            }

            hsv.h = h;
            hsv.s = s;
            hsv.v = v / 255;
        }
    }
}
