/*
 * Holds the data for one menu entry: an id value, main, sub and tip text, two colours, an optional
 * sprite with its scale, and a centering flag. It has no logic beyond getters and setters.
 */
using Microsoft.Xna.Framework;

namespace Beat_Hazard_XNA
{
	public class CmenuItem
	{
		/// <summary>
		/// This is the id that callers branch on, such as 0 to 3 in the music scanner, and it is
		/// separate from the item's position in the menu.
		/// </summary>
		private int val;
		private string txt;
		private string subTxt;
		private string tipTxt;
		
		private Microsoft.Xna.Framework.Color col;
		private Microsoft.Xna.Framework.Color subCol;
		
		private bool centered;
		
		private hgeSprite sprite;
		private float spriteScale;
		
		/// <summary>
		/// A public field with no accessor; nothing in this class reads or writes it.
		/// </summary>
		public float lerp;
	

		
		public int getVal()
		{
			return val;
		}
		public void setVal(int v)
		{
			val = v;
		}
		public string getTxt()
		{
			return txt;
		}
		public void setTxt(string t)
		{
			txt = t;
		}
		public string getTipTxt()
		{
			return tipTxt;
		}
		public void setTipTxt(string t)
		{
			tipTxt = t;
		}
		public hgeSprite getSprite()
		{
			return sprite;
		}
		public void setSprite(hgeSprite spr)
		{
			sprite = spr;
		}
		public string getSubTxt()
		{
			return subTxt;
		}
		public void setSubTxt(string t)
		{
			subTxt = t;
		}
		public void setCentered (bool val)
		{
			centered = val;
		}
		public bool getCentered()
		{
			return centered;
		}
		
		public void setSpriteScale(float val)
		{
			spriteScale = val;
		}
		
		public float getSpriteScale()
		{
			return spriteScale;
		}
		
		public void setColour(Microsoft.Xna.Framework.Color ncol)
		{
			col = ncol;
		}
		
		public Microsoft.Xna.Framework.Color getColour()
		{
			return col;
		}
		
		public void setSubColour(Microsoft.Xna.Framework.Color ncol)
		{
			subCol = ncol;
		}
		
		public Microsoft.Xna.Framework.Color getSubColour()
		{
			return subCol;
		}
		
		public CmenuItem()
		{
		}
	}
}
