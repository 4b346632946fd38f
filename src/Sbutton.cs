/*
 * Holds a button's state as plain public data: an active flag, a sprite and a text label, with no
 * behaviour of its own.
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
    public class Sbutton
    {
        public bool active;
        public hgeSprite spr;
        public string txt;
        public Sbutton()
        {
        }
    }
}
