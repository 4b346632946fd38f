/*
 * Builds the game's sprites from one packed sprite sheet and serves them by Enums.Esprite value.
 * loadContent must run after init and before any getter. It first reads a text description of the
 * sheet into a map from sprite file name to source rectangle. It then loads the sheet texture and,
 * for each index, looks up that index's spriteInfo entry by file name to cut out an hgeSprite with
 * the entry's blend mode. loadSprite instead wraps a whole standalone texture in a sprite of its
 * own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Beat_Hazard_XNA
    {
    // CspriteMgr
    public class CspriteMgr
        {
        /// <summary>
        /// One row of the sprite table: the name used to look up the sprite's rectangle in the
        /// parsed sheet description, and whether it draws additively.
        /// </summary>
        public struct SspriteInfo
            {
            /// <summary>
            /// Must match a name after "Sprite " in the sheet description exactly, or the lookups
            /// in loadContent and the size getters throw KeyNotFoundException.
            /// </summary>
            public string filename;
            /// <summary>
            /// True selects BlendState.Additive in loadContent; false selects
            /// BlendState.AlphaBlend.
            /// </summary>
            public bool additiveBlend;
            };

        /// <summary>
        /// This table's order defines the sprite indices. Entry N becomes sprite[N] and must line
        /// up with Enums.Esprite value N, so entries can only be appended or reordered together
        /// with that enum. There are Esprite_NumTypes (76) entries, the count loadContent loads.
        /// </summary>
        static SspriteInfo[] spriteInfo = new SspriteInfo[]
            {
            // Particle sprites
            new SspriteInfo() {filename = "ss_flare.png", additiveBlend = true},
            new SspriteInfo() {filename = "ss_glow.png", additiveBlend = true},
            new SspriteInfo() {filename = "ss_preFire.png", additiveBlend = true},
            new SspriteInfo() {filename = "ss_bossTurretFire.png", additiveBlend = true},
            new SspriteInfo() {filename = "ss_photon2.png", additiveBlend = true},
            new SspriteInfo() {filename = "ss_photon3.png", additiveBlend = true},
            new SspriteInfo() {filename = "ss_whitePixel.png", additiveBlend = true},
            new SspriteInfo() {filename = "ss_whitePixelFull.png", additiveBlend = false},
            // Enemy element sprites
            new SspriteInfo() {filename = "ss_ElementBody2.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_ElementLaserTurret.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_ElementMissileTurret.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_LightTurret.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_RadialTurret.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_LaunchTurret.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_ElementWing.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_ElementWingLeft.png", additiveBlend = false},
            // Enemy ships
            new SspriteInfo() {filename = "ss_BossBody.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_BossWingRight.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_BossWingLeft.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_FighterBody.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_FighterWingRight.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_FighterWingLeft.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_BomberWingRight.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_BomberWingLeft.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_ScoutWingRight.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_ScoutWingLeft.png", additiveBlend = false},
            // Miscellaneous sprites
            new SspriteInfo() {filename = "ss_rock1.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_rock1b.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_rock2.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_rock3.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_BossMissile.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_BossMissile2.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_WingmanMissile.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_debris.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_debris1.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_debris2.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_debris3.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_debris4.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_debris5.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_debris6.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_debris7.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_line.png", additiveBlend = true},
            new SspriteInfo() {filename = "ss_Multiplier.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_Multiplier5.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_Multiplier10.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_BombPickup.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_PowPickup.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_VolPickup.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_CashPickup.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_ReflectPickup.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_ReflectPickupBW.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_MissileWingmanPickup.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_MissileWingmanPickupBW.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_LighteningWingmanPickup.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_LighteningWingmanPickupBW.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_LogoSmall.png", additiveBlend = true},
            new SspriteInfo() {filename = "ss_ring.png", additiveBlend = true},
            new SspriteInfo() {filename = "ss_Sight.png", additiveBlend = false},
            // Boss level
            new SspriteInfo() {filename = "ss_SuperBossBody.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_SuperBossWingRight.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_SuperBossWingLeft.png", additiveBlend = false},

            // Kraken enemies
            new SspriteInfo() {filename = "ss_bulldog.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_mine.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_mineShip.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_Reaper.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_Pulsar.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_Stalker.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_Repulsar.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_SnakeHead.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_SnakeBody.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_SnakeBodyDead.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_SnakeTail.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_FlockEdge.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_FlockArm.png", additiveBlend = false},
            new SspriteInfo() {filename = "ss_glow.png", additiveBlend = true},
            new SspriteInfo() {filename = "ss_goldship.png", additiveBlend = false},

            };

        private Game1 game;

        /// <summary>
        /// Indexed by Esprite value; stays null until loadContent runs, so getSprite called earlier
        /// fails.
        /// </summary>
        hgeSprite [] sprite;
        /// <summary>
        /// The shared sheet texture; every table sprite is a rectangle cut from it.
        /// </summary>
        Texture2D spriteSheetTex;
        /// <summary>
        /// Filled once per loadContent; Add throws on a repeated name, so a second loadContent call
        /// on the same instance would fail at its first entry.
        /// </summary>
        Dictionary<string, Rectangle> parsedSpriteSheetInfo = new Dictionary<string, Rectangle>();
        
        //----------------
        // CspriteMgr
        //----------------
        public CspriteMgr()
            {}

        //----------------
        // init
        //----------------
        public void init(Game1 gamePtr)
            {
            game = gamePtr;
            }

        //----------------
        // loadContent
        //----------------
        public void loadContent()
            {
            // Load the spritesheet informaiton.

            // Parse the text file that has details on how to parse the sprite sheet.

            using (TextReader tr = new StreamReader(TitleContainer.OpenStream("Content/sheet/spriteSheet11.res")))
                {
                // Holds the current line of the description file while it is scanned.
                String s2;

                // Lines without the "Sprite" prefix are skipped, so only the records below are
                // read.
                while ((s2 = tr.ReadLine()) != null)
                    {
                    if (s2.StartsWith("Sprite"))
                        {
                        // Drops the first seven characters, the "Sprite" word and the space after
                        // it; the rest of the line, untrimmed, is the dictionary key.
                        string spriteName = s2.Substring(7); // Discard "Sprite "

                        tr.ReadLine();  // Discard first line
                        tr.ReadLine();  // Discard second liline
                        // The third line after the header holds the rectangle; if the file ends
                        // before it, ReadLine returns null and Trim throws.
                        s2 = tr.ReadLine().Trim();
                        // Drops the first seven characters of the trimmed line, leaving the
                        // comma-separated numbers.
                        s2 = s2.Substring(7);// Discard string up to rect

                        // Parse "%d,%d,%d,%d" //////////////////////////////////////////
                        string[] intStrs = s2.Split(',');

                        // The four fields become X, Y, Width, Height in that order; a non-numeric
                        // field makes int.Parse throw, and fewer than four fields makes the
                        // indexing throw.
                        parsedSpriteSheetInfo.Add(spriteName,
                            new Rectangle(int.Parse(intStrs[0]), int.Parse(intStrs[1]),
                                          int.Parse(intStrs[2]), int.Parse(intStrs[3])));
                        }
                    }
                }

            // Create the main sprite sheet.
            sprite      = new hgeSprite[(int)Enums.Esprite.Esprite_NumTypes];

            // Loaded once and shared by every sprite built in the loop below.
            spriteSheetTex = game.Content.Load<Texture2D>("sheet/spriteSheet");

            // Iterate through all the sprites in the game.
            for (int idx = 0; idx < (int)Enums.Esprite.Esprite_NumTypes; idx++)
                {
                // The loop bound must equal spriteInfo.Length. Adding a table entry without a new
                // Esprite value leaves the new entry unloaded.
                SspriteInfo spriteInfoStruct = spriteInfo[idx];
                // Repeated file names in the table resolve to the same rectangle, so such entries
                // draw the same pixels.
                Rectangle location = parsedSpriteSheetInfo[spriteInfoStruct.filename];

                // The last argument passes the table index into the sprite.
                sprite[idx]  = new hgeSprite(spriteSheetTex,
                                            location.X, location.Y,
                                            location.Width, location.Height, idx);
                // Each sprite is initialised with the game right after it is built, before its
                // blend mode and hotspot are set.
                sprite[idx].init(game);

                // Blend mode.
                if (spriteInfoStruct.additiveBlend == true)
                    {
                    sprite[idx].SetBlendMode(BlendState.Additive);
                    }
                else
                    {
                    sprite[idx].SetBlendMode(BlendState.AlphaBlend);
                    }

                // Set hotspot.
                if (idx == 0)
                    {
                    // Entry 0 is anchored at bottom-centre, so it extends up from its position;
                    // for a 32x64 rectangle the hotspot is (16, 63) rather than the centre used
                    // below.
                    sprite[idx].SetHotSpot(sprite[idx].GetWidth() / 2, sprite[idx].GetHeight() - 1);
                    }
                else
                    {
                    // Every other table sprite is anchored at its centre, for example (16, 32) for
                    // a 32x64 rectangle.
                    sprite[idx].SetHotSpot(sprite[idx].GetWidth() / 2, sprite[idx].GetHeight() / 2);
                    }
                }
            
            }

        //----------------
        // getSprite
        //----------------
        public hgeSprite getSprite(Enums.Esprite spr)
            {
            // Casts the enum straight to an array index with no range check, so only values below
            // Esprite_NumTypes are valid.
            return sprite[(int)spr];
            }
        //----------------
        // getTexture
        //----------------
        public Texture2D getTexture()
            {
            // The single sheet texture that all table sprites sample from.
            return spriteSheetTex;
            }

        //----------------
        // loadSprite
        //----------------
        public hgeSprite loadSprite(String filename)
            {
            hgeSprite returnSprite = null;

            // Loads through the content pipeline by asset name, separately from the sprite sheet.
            Texture2D tex = game.Content.Load<Texture2D>(filename);
            if (tex == null)
                game.error("Cant load sprite file: " + filename);

            float width = tex.Width;
            float height = tex.Height;

            // Uses the full texture as the source rectangle; index -1 marks it as outside the
            // sprite table.
            returnSprite = new hgeSprite(tex, 0, 0, width, height, -1);
            returnSprite.init(game);

            // Centred anchor, the same as most table sprites.
            returnSprite.SetHotSpot(width / 2, height / 2);

            // Not stored here, so the caller keeps the only reference to this sprite.
            return returnSprite;
            }
        //----------------
        // getSpriteWidth
        //----------------
        public int getSpriteWidth(Enums.Esprite spr)
            {
            // Reads the width from the parsed sheet rectangle rather than from the built sprite,
            // so it needs loadContent's parsing but not the sprite array.
            return parsedSpriteSheetInfo[(spriteInfo[(int)spr]).filename].Width;
            }
        //----------------
        // getSpriteHeight
        //----------------
        public int getSpriteHeight(Enums.Esprite spr)
            {
            // Same lookup as getSpriteWidth, returning the rectangle's height.
            return parsedSpriteSheetInfo[(spriteInfo[(int)spr]).filename].Height;
            }



      }


    } // End namespace
