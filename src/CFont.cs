/*
 * Loads a bitmap font from a text descriptor under Content and draws strings with it. The hgeFont
 * constructor reads a Bitmap line that names the texture and Char lines that cut one sprite per
 * character code out of it, filling the letters, pre and post arrays indexed 0 to 255.
 * GetStringWidth and Render use the same per-glyph advance rule and both substitute '*' for codes
 * above 255 or without a glyph, so measured widths match what is drawn. CFont wraps one hgeFont
 * loaded from font.fnt; init must run before loadContent because the font needs the game's content
 * manager.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Beat_Hazard_XNA;
using Microsoft.Xna.Framework.Media;

namespace Beat_Hazard_XNA
{
    public class hgeFont
    {

        public static string FNTHEADERTAG = "[HGEFONT]";
        public static string FNTBITMAPTAG = "Bitmap";
        public static string FNTCHARTAG = "Char";

        /// <summary>
        /// Horizontal alignment lives in the low two bits (HGETEXT_HORZMASK = 3) and vertical
        /// alignment in the next two (HGETEXT_VERTMASK = 12), so one value of each can be OR-ed
        /// together; Render keeps only the horizontal bits.
        /// </summary>
        public static int HGETEXT_LEFT = 0;
        public static int HGETEXT_RIGHT = 1;
        public static int HGETEXT_CENTER = 2;
        public static int HGETEXT_HORZMASK = 3;
        public static int HGETEXT_TOP = 0;
        public static int HGETEXT_BOTTOM = 4;
        public static int HGETEXT_MIDDLE = 8;
        public static int HGETEXT_VERTMASK = 12;

        private Game1 game;
        public String buffer;
        public Texture2D hTexture;
        public hgeSprite[] letters;
        public float[] pre;
        public float[] post;
        public float fHeight;
        public float fScale;
        public float fProportion;
        public float fRot;
        public float fTracking;
        public float fSpacing;
        public Color dwCol;
        public float fZ;
        public int nBlend;
        public hgeFont(string fontFilename, bool bMipmap, Game1 gamePtr)
        {
        
            dwCol = Color.White;
            letters = new hgeSprite[256];
            pre = new float[256];
            post = new float[256];
            game = gamePtr;
            fHeight = 0f;
            fScale = 1f;
            fProportion = 1f;
            fRot = 0f;
            fTracking = 0f;
            fSpacing = 1f;
            hTexture = null;
            fZ = 0.5f;
            nBlend = Enums.BLEND_COLORMUL | Enums.BLEND_ALPHABLEND | Enums.BLEND_NOZWRITE;
            // The descriptor is read line by line as key = value pairs; the stream is opened
            // relative to the title's Content folder and disposed when parsing ends.
            using (TextReader textReader = new StreamReader(TitleContainer.OpenStream("Content/" + fontFilename)))
            {
                String text;

                string[] names;
                while ((text = textReader.ReadLine()) != null)
                {
                    int i2, x, y, w, h, a, c;
                    // Blank lines and lines starting with '[' (such as the FNTHEADERTAG section
                    // header) or ')' are skipped; every other line is expected to contain '=' so
                    // that strArray[1] exists.
                    if (text.Length > 0 && !text.StartsWith("[") && !text.StartsWith(")") && !String.IsNullOrEmpty(text))
                    {
                        // Splitting on '=' with surrounding whitespace puts the key in
                        // strArray[0]; the value is then split on commas into fields, for every
                        // line, though only Char uses fields.
                        string[] strArray = System.Text.RegularExpressions.Regex.Split(text, "\\s*=\\s*");
                        string[] fields = System.Text.RegularExpressions.Regex.Split(strArray[1], "\\s*,\\s*");

                        switch (strArray[0])
                        {
                            case "Bitmap":
                                // Only the part before the first '.' is used as the content asset
                                // name, so a value like font.png loads the asset font.
                                names = System.Text.RegularExpressions.Regex.Split(strArray[1], "\\s*\\.\\s*");
                                hTexture = game.Content.Load<Texture2D>(names[0]);
                                break;
                            case "Char":
                                i2 = 0;
                                // A third piece after splitting on '=' means the character itself
                                // is '='; for Char = "=",10,20,... the pieces are Char, a quote,
                                // and the rest, so fields are re-split from strArray[2] and the
                                // coordinates still start at fields[1].
                                if (strArray.Length > 2)
                                {
                                    a = System.Convert.ToChar("=");
                                    fields = System.Text.RegularExpressions.Regex.Split(strArray[2], "\\s*,\\s*");
                                }
                                else if (fields[0].StartsWith("\""))
                                {
                                    // A quoted comma splits into two quote-only fields, so i2 = 1
                                    // shifts every following field index by one to skip the extra
                                    // piece.
                                    if (fields[1].StartsWith("\""))
                                    {
                                        a = System.Convert.ToChar(",");
                                        i2 = 1;
                                    }
                                    else
                                    {
                                        // Any other quoted character is the one right after the
                                        // opening quote, e.g. "A" gives 'A'.
                                        string s = fields[0].Substring(1, 1);
                                        a = System.Convert.ToChar(s);
                                    }
                                }
                                else
                                {
                                    // Unquoted codes are hexadecimal: 41 gives 65, the code of
                                    // 'A'.
                                    a = System.Convert.ToInt16(fields[0], 16);
                                }
                                // The numbers after the character are x, y, width, height, then
                                // the lead-in spacing stored in pre and the trailing spacing
                                // stored in post.
                                x = System.Convert.ToInt16(fields[1 + i2]);
                                y = System.Convert.ToInt16(fields[2 + i2]);
                                w = System.Convert.ToInt16(fields[3 + i2]);
                                h = System.Convert.ToInt16(fields[4 + i2]);
                                c = System.Convert.ToInt16(fields[5 + i2]);
                                // The sprite takes whatever hTexture holds at this point, so the
                                // Bitmap line has to come before the Char lines; a repeated
                                // character code replaces the earlier sprite and spacing.
                                letters[a] = new hgeSprite(hTexture, x, y, w, h, -1);
                                letters[a].init(game);
                                letters[a].SetHotSpot(0f, 0f);
                                letters[a].SetRect( 
                                    new Rectangle(x, y, w, h));
                                pre[a] = c;
                                post[a] = System.Convert.ToInt16(fields[6 + i2]);
                                // fHeight ends as the tallest glyph height and is the line step
                                // Render uses for newlines.
                                if(h > fHeight)
                                {
                                    fHeight = h;
                                }
                                break;
                        }
                    }
                }
            }
        }
        public void SetScale(float _scale)
        {
            fScale = _scale;
        }
        public void SetRotation(float _rot)
        {
            fRot = _rot;
        }
        public void SetColor(Color col)
        {
            BlendState blend = BlendState.AlphaBlend;
            dwCol = col;
            // Colors with alpha below 229 switch every glyph to additive blending; higher alpha
            // keeps alpha blending. Color and blend are stored on each loaded glyph sprite, so
            // they persist for later Render calls.
            if (col.A < 229) {
                blend = BlendState.Additive;
            }
            hgeSprite[] spriteArray = letters;
            for (int j = 0; j < spriteArray.Length; j++)
            {
                hgeSprite h = spriteArray[j];
                if (h != null)
                {
                    h.SetColor(col);
                    h.SetBlendMode(blend);
                }
            }
        }
        public float GetStringWidth(String aString, bool bMultiline = true)
        {
            int i;
            float stringWidth = 0f;
            if (aString != null)
            {
                char[] chars;
                float width;
                chars = aString.ToCharArray();
                // Codes above 255 would fall outside the 256-entry tables, so they are measured
                // and drawn as '*'.
                for (int j = 0; j < aString.Length; j++)
                {
                    if (chars[j] > 255)
                    {
                        chars[j] = '*';
                    }
                }
                width = 0f;
                for (int k = 0; k < aString.Length; k++)
                {
                    i = chars[k];
                    // A missing glyph falls back to '*'; if the font has no '*' either, the
                    // character adds no width.
                    if (letters[i] == null)
                    {
                        i = (int)('*');
                    }
                    if (letters[i] == null)
                    {
                        continue;
                    }
                    // Each glyph adds its sprite width plus its pre and post spacing plus
                    // fTracking. Example: two glyphs of width 10 with pre 1 and post 2 and no
                    // tracking sum to 26; at fScale 0.5 and fProportion 1 the result is 13.
                    width += letters[i].GetWidth() + pre[i] + post[i] + fTracking;
                }
                // With bMultiline false the scaled width is returned directly; otherwise it is
                // kept only if greater than zero, so a null string or a sum that is not positive
                // gives 0.
                if (!(bMultiline))
                {
                    return (width * fScale) * fProportion;
                }
                else if (width > stringWidth)
                {
                    stringWidth = width;
                }
            }

            return (stringWidth * fScale) * fProportion;
        }
        public float GetHeight()
        {
            return fHeight;
        }
        public void Render(float x, float y, int align, String aString)
        {
            int i, i2;
            float x2;
            x2 = x;
            // Vertical alignment bits are dropped, so only left, right or center affect placement;
            // the first line's shift is measured over the whole string with bMultiline false.
            align = align & HGETEXT_HORZMASK;
            if (align == HGETEXT_RIGHT)
            {
                x2 -= GetStringWidth(aString, false);
            }
            if (align == HGETEXT_CENTER)
            {
                // Centering shifts by half the width truncated to whole pixels, e.g. a width of 41
                // moves x back by 20.
                x2 -= (int)(GetStringWidth(aString, false) / 2f);
            }
            if (aString != null)
            {
                char[] chars;
                chars = aString.ToCharArray();
                i2 = 0;
                while (i2 < aString.Length)
                {
                    if (chars[i2] > 255)
                    {
                        chars[i2] = '*';
                    }
                    // A newline moves down by fHeight × fScale × fSpacing, truncated, and restarts
                    // at the original x; for right or center alignment the text up to the next
                    // newline is measured so each line gets its own offset.
                    if (chars[i2] == '\n')
                    {
                        y += (int)(fHeight * fScale * fSpacing);
                        x2 = x;
                        string nextLine = aString.Substring(i2 + 1).Split('\n')[0];
                        if (align == HGETEXT_RIGHT)
                        {
                            x2 -= GetStringWidth(nextLine, false);
                        }
                        if (align == HGETEXT_CENTER)
                        {
                            x2 -= (int)(GetStringWidth(nextLine, false) / 2f);
                        }
                    }
                    else
                    {
                        // The glyph is drawn after advancing by its scaled pre spacing, stretched
                        // horizontally by fScale × fProportion and vertically by fScale; x then
                        // advances by its width, post spacing and tracking at the same horizontal
                        // scale, matching GetStringWidth.
                        i = chars[i2];
                        if (letters[i] == null)
                        {
                            i = (int)('*');
                        }
                        if (letters[i] != null)
                        {
                            x2 += pre[i] * fScale * fProportion;
                            letters[i].RenderEx(x2, y, fRot, fScale * fProportion, fScale);
                            x2 += (letters[i].GetWidth() + post[i] + fTracking) * fScale * fProportion;
                        }
                    }
                    i2++;
                }
            }
        }
        /// <summary>
        /// Passes the string through unchanged; no formatting is applied.
        /// </summary>
        public void printf(float x, float y, int align, string format)
        {
            this.Render(x, y, align, format);
        }
    }
    /// <summary>
    /// Holds one hgeFont; the font field stays null until loadContent runs.
    /// </summary>
    public class CFont
    {
        private Game1 game;
        public hgeFont font;
        public CFont()
        {
        }
        public void init(Game1 gamePtr)
        {
            game = gamePtr;
        }
        public void loadContent()
        {
            font = new hgeFont("font.fnt", false, game);
        }
        /// <summary>
        /// Sets the scale on the shared font itself, so later Render calls through font keep this
        /// scale until it is changed again. The width is measured with bMultiline true and
        /// truncated to an int.
        /// </summary>
        public int MeasureString(String txt, float scale)
        {
            font.SetScale(scale);
            return (int)font.GetStringWidth(txt);
        }
    }
}
