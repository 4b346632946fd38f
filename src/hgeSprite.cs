/*
 * Draws a rectangle of a texture as a sprite through the game's shared sprite batch, with a tint
 * colour, blend mode and hot spot. The constructor stores the source rectangle. init must then
 * supply the game, which Render and RenderEx draw through; SetTexture also uses it when a sprite
 * ID was given. SetTexture works out the source rectangle as fractions of the texture size. A hot
 * spot x of -1 marks a centred hot spot, which GetHotSpot, Render and RenderEx each treat as a
 * separate case.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Beat_Hazard_XNA
{	
	public class hgeSprite
	{
        private Game1 game;

        private Texture2D textureID;

		private float texx;
		private float texy;
		private float texw;
		private float texh;
        private float textureWidth;
        private float textureHeight;
		private float hotSpotx;
		private float hotSpoty;
		
		private Color color;
		
		private int spriteID;

        /// <summary>
        /// Source rectangle as fractions of the texture size. These stay 1.0 until SetTexture
        /// computes them; for example, texx 64 on a 256-wide texture gives 0.25.
        /// </summary>
        private float texxDivTextureWidth;
        private float texyDivTtextureHeight;
        private float texwDivTtextureWidth;
        private float texhDivTtextureHeight;

        private Rectangle rect;

        private Vector2 drawPos;
        private Vector2 origin;

        private Vector2 hotSpot;

        private Vector2 scale;

        private Vector2 tmp;

        private BlendState blendMode = BlendState.AlphaBlend;

		/// <summary>
		/// Colour starts as opaque white and the hot spot at the top-left (0, 0). A spriteID of -1
		/// means the texture's own size is used.
		/// </summary>
		public hgeSprite(Texture2D texID, float _texx, float _texy, float _texw, float _texh,int spriteID=-1)
		{
			textureID = texID;

			texx = _texx;
			texy = _texy;
			texw = _texw;
			texh = _texh;

            texxDivTextureWidth = 1.0f;
            texyDivTtextureHeight = 1.0f;
            texwDivTtextureWidth = 1.0f;
            texhDivTtextureHeight = 1.0f;

			color.R = (Byte)255;
            color.G = (Byte)255;
            color.B = (Byte)255;
            color.A = (Byte)255;

			hotSpotx = 0.0f;
			hotSpoty = 0.0f;

            rect = new Rectangle((int)texx,(int)texy,(int)texw,(int)texh);

            hotSpot.X = hotSpotx;
            hotSpot.Y = hotSpoty;

            game = null;

            this.spriteID = spriteID;
		}

        public void init(Game1 gamePtr)
        {
            game = gamePtr;
            SetTexture(textureID);
        }

        public float GetWidth()
        {
            return texw;
        }

        public float GetHeight()
        {
            return texh;
        }

        public void GetHotSpot(out float hsx, out float hsy)
        {
            // A hotSpotx of -1 marks a centred hot spot, reported as half the source size; for
            // example, 32 by 16 for a 64 by 32 source.
            if (hotSpotx == -1.0f)
            {
                hsx = texw / 2;
                hsy = texh / 2;
            }
            else
            {
                hsx = hotSpotx;
                hsy = hotSpoty;
            }
        }

        public void SetBlendMode(BlendState mode)
        {
            blendMode = mode;
        }

        public BlendState GetBlendMode()
        {
            return blendMode;
        }

        public void SetColor(Color col)
        {
            color = col;
        }

        public void SetTexture(Texture2D texID)
        {
            textureID = texID;
            // With spriteID -1, the real texture size is used. Otherwise the size comes from
            // spriteMgr, which needs init to have set game first.
            if (spriteID == -1)
            {
                textureWidth = texID.Width;
                textureHeight = texID.Height; 
            }
            else
            {
                textureWidth = game.spriteMgr.getSpriteWidth((Enums.Esprite)spriteID);
                textureHeight = game.spriteMgr.getSpriteHeight((Enums.Esprite)spriteID);
            }

            texxDivTextureWidth = (texx / textureWidth);
            texyDivTtextureHeight = (texy / textureHeight);
            texwDivTtextureWidth = (texw / textureWidth);
            texhDivTtextureHeight = (texh / textureHeight);

        }

        public void SetHotSpot(float x, float y)
        {
            hotSpotx = x;
            hotSpoty = y;
            hotSpot.X = x;
            hotSpot.Y = y;
        }

        public void Render(float posx, float posy)
        {
            origin.X = (textureID.Width) / 2f;
            origin.Y = (textureID.Height) / 2f;
            drawPos.X = posx;
            drawPos.Y = posy;
            game.checkBlendMode(this.blendMode);

            if (hotSpotx == -1.0f)
            {
                tmp.X = texw; tmp.Y = texh;
                game.spriteBatch.Draw(textureID, drawPos, rect, color, 0, origin, tmp, SpriteEffects.None, 0);
            }
            else
            {

                // Shifts the draw position by the hot spot and half the source size. For example,
                // hot spot (0, 0) and texw 64 drawn at x 100 gives drawPos.X = 100 - 0 + 32 = 132.
                drawPos.X = posx - hotSpotx + (texw * 0.5f);
                drawPos.Y = posy - hotSpoty + (texh * 0.5f);
                tmp.X = texw; tmp.Y = texh;
                game.spriteBatch.Draw(textureID, drawPos, rect, color, 0, origin, tmp, SpriteEffects.None, 0);
            }

        }

        public void RenderEx(float x, float y, float rot, float hscale = 1.0f, float vscale = 1.0f)
        {

            origin.X = (textureWidth / 2);
            origin.Y = (textureHeight / 2);
            

            drawPos.X = x; drawPos.Y = y;

            scale.X = hscale;
            scale.Y = vscale;

            game.checkBlendMode(blendMode);

            if (hotSpotx == -1.0f)
            {
                game.spriteBatch.Draw(textureID, drawPos, rect, color, rot, origin, scale, SpriteEffects.None, 0);
            }
            else if (hotSpotx == 0.0f)
            {
                // Reached only when hotSpotx is 0, so the position moves by half the scaled source
                // size. For example, texw 64 at hscale 2 adds 64.
                drawPos.X = x - hotSpotx*hscale + (texw*0.5f*hscale);
                drawPos.Y = y - hotSpoty*vscale + (texh*0.5f*vscale);

                game.spriteBatch.Draw(textureID, drawPos, rect, color, rot, origin, scale, SpriteEffects.None, 0);
            }
            else
            {
                // Any other hot spot is passed as the draw origin, so rotation and scaling pivot
                // around it.
                game.spriteBatch.Draw(textureID, drawPos, rect, color, rot, hotSpot, scale, SpriteEffects.None, 0);
            }

        }

        /// <summary>
        /// Resets the source size, texture size and draw rectangle, but the normalised
        /// values keep their previous values until changed elsewhere.
        /// </summary>
        public void SetRect(Rectangle r)
        {
            texx = r.X;
            texy = r.Y;
            texw = r.Width;
            texh = r.Height;
            textureWidth = r.Width;
            textureHeight = r.Height;
            rect = new Rectangle((int)texx, (int)texy, (int)texw, (int)texh);
        }
	}
}
