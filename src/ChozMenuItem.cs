/*
 * Holds one horizontal menu entry: a return value, label, tooltip, sprite, colour and centring
 * flag behind get/set pairs, plus lerp, a public 0..1 highlight amount that the menu's draw raises
 * while selected and decays otherwise.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Beat_Hazard_XNA
{
    public class ChozMenuItem
    {
        int val;
        string txt;
        string tipTxt;
        bool centered;
        Color col;
        hgeSprite sprite;

        public float lerp;

        public int getVal() { return val; }
        public void setVal(int v) { val = v; }

        public string getTxt() { return txt; }
        public void setTxt(string t) { txt = t; }

        public string getTipTxt() { return tipTxt; }
        public void setTipTxt(string t) { tipTxt = t; }

        public hgeSprite getSprite() { return sprite; }
        public void setSprite(hgeSprite spr) { sprite = spr; }

        public void setCentered(bool val) { centered = val; }
        public bool getCentered() { return centered; }

        public void setColour(Color ncol) { col = ncol; }
        public Color getColour() { return col; }
    }
}
