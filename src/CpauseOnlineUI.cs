/*
 * Provides the pause overlay for online games, which pauses nothing but opens a two-choice menu
 * over a darkened screen. open builds the menu with Resume and Quit and selects Resume; process
 * and draw do nothing while it is closed. Resume or back closes the overlay, and Quit disconnects,
 * leaves the room and returns to the main menu.
 */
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
    public class CpauseOnlineUI
    {
        Game1 game;

        bool bIsOpen;

        /// <summary>
        /// Static, so the menu's init and layout run only on the first open() of any instance.
        /// </summary>
        static bool POinit = false;
        CUIMenu pauseMenu = new CUIMenu();
        
        public void init(Game1 gamePtr)
        {
            game = gamePtr;
            bIsOpen = false;
        }

        public void open()
        {
            if (POinit == false)
            {
                POinit = true;
                pauseMenu.init(game);
                int xp, yp, sx, sy;

                // The menu fills the screen inside safeX on both sides and 100 pixels at top and
                // bottom.
                xp = game.safeX;
                yp = 100;

                sx = game.width - (xp * 2);
                sy = game.height - (yp * 2);

                pauseMenu.setPosSize(xp, yp, sx, sy);
            }
            
            // Items are rebuilt on every open, so Resume is always index 0 and Quit index 1, with
            // Resume selected.
            pauseMenu.clearMenuItems();
            pauseMenu.addItem(0, game.strings.ResumeGame, "", null, true, Color.White, null);
            pauseMenu.addItem(1, game.strings.QuitGame, "", null, true, Color.White, null);

            pauseMenu.setSelectIdx(0);

            bIsOpen = true;
        }

        public void close()
        {
            bIsOpen = false;
        }

        public void process()
        {
            if (bIsOpen == false)
            {
                return;
            }

            pauseMenu.process();

            if (pauseMenu.isSelectPressed() == true)
            {
                game.audioMgr.playUiSelect();
                // Clearing the latched press keeps one press from acting again before the menu's
                // next process call.
                pauseMenu.clearButtonPress();
                
                if (pauseMenu.getSelectIdx() == 0)
                {
                    bIsOpen = false;
                }
                else if (pauseMenu.getSelectIdx() == 1)
                {
                    game.lobbyMgr.disconnect();
                    game.lobbyMgr.leaveRoom();
                    game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
                }
            }
            if (pauseMenu.isBackPressed() == true)
            {
                game.audioMgr.playUiBack();
                pauseMenu.clearButtonPress();

                bIsOpen = false;
            }
        }

        public void draw()
        {
            if (bIsOpen == false)
            {
                return;
            }

            // blackness
            Vector2 pos, scale;
            pos = Vector2.Zero;
            scale = Vector2.Zero;
            Color col = Color.Black;

            pos.X = 0;
            pos.Y = 0;
            // Alpha 178 darkens the game behind the menu to about 70%.
            col.A = 178;
            scale.X = game.width;
            scale.Y = game.height;

            game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull), pos, col, 0, scale);
            
            pauseMenu.draw();
        }

        public bool isOpen()
        {
            return bIsOpen;
        }
    }
}
