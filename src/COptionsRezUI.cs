/*
 * Shows a resolution picker in the options flow and turns a confirmed choice into a pending
 * display-mode change. The constructor fills a table of width and height pairs, and each row index
 * is also the value of the matching menu item. init builds the menu, and openOptionsScreen must
 * run before process so the menu has items and a highlighted row. process then reads input each
 * frame until the player backs out or confirms. A confirmed new choice only flips game.windowed
 * and hands control to the error screen, leaving realWidth and realHeight as they were.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Beat_Hazard_XNA
    {
    public class CoptionsRezUI
        {
        /// <summary>
        /// Row count of rez; the highlight loop in openOptionsScreen walks all of these rows,
        /// including ones that never became menu items.
        /// </summary>
        static int NumRez = 8;

        private Game1 game;

        /// <summary>
        /// Column 0 is width and column 1 is height; row 0 holds -1,-1 for fullscreen, which
        /// process recognises by testing rez[n,0] == -1.
        /// </summary>
        int[,] rez = new int[NumRez, 2];

        /// <summary>
        /// Seconds since openOptionsScreen reset it; process ignores Back and Select until this
        /// reaches 0.5.
        /// </summary>
        float timer;

        CUIMenu menu;
        //----------------
        // CoptionsRezUI
        //----------------
        public CoptionsRezUI()
            {
            // Initialize array.

            rez[0, 0] = -1;         rez[0, 1] = -1;
            rez[1, 0] = 800;        rez[1, 1] = 600;
            rez[2, 0] = 1024;       rez[2, 1] = 768;
            rez[3, 0] = 1280;       rez[3, 1] = 720;
            rez[4, 0] = 1280;       rez[4, 1] = 768;
            rez[5, 0] = 1280;       rez[5, 1] = 1024;
            rez[6, 0] = 1440;       rez[6, 1] = 900;
            rez[7, 0] = 1680;       rez[7, 1] = 1050;
            }

        //----------------
        // init
        //----------------
        public void init(Game1 gamePtr)
            {
            game = gamePtr;

            // Initialize menu.
            menu = new CUIMenu();
            menu.init(game);
            // For example, with width 1280, height 720 and safeY 36, the box starts at x 140, y
            // 236 and is 1000 wide and 720 - 186*2 = 348 high.
            menu.setPosSize(game.width / 2 - 500, game.safeY + 200, 1000, game.height - (game.safeY + 150) * 2);
            }

        //----------------
        // openOptionsScreen
        //----------------
        public void openOptionsScreen()
            {
            float topY = game.safeY + 20;
            float midx = game.width / 2.0f;

            Vector2 pos = new Vector2(midx, topY);
            game.spotEffectMgr.doStampInEffect(game.strings.OPTIONS, null, pos, Game1.Color_Title, 0.0f, 1.0f, 0.2f, true, true);


            // Clearing first keeps items from an earlier visit from piling up, since every call
            // adds items again.
            menu.clearMenuItems();
            timer = 0;

            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.OK);
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, game.strings.Cancel);

            // Make a list of all resolutions that would 100% fit on all XBox 360s.
            game.realWidth = 1280;
            game.realHeight = 720;

            int myWidth, myHeight;
            myWidth = 1280;
            myHeight = 720;


            // i is the rez row under test; each check is followed by i++, so the value passed to
            // addItem always equals its rez row. With a 1280x720 limit, rows 1 to 3 fit and rows 4
            // to 7 fail on height, so the menu holds items 0 to 3.
            int i = 1;

            menu.addItem(0, game.strings.RezFullscreen, "", null, true, Game1.Color_Body, null);


            if (myWidth >= rez[i,0] && myHeight >= rez[i,1])    menu.addItem(1, game.strings.Rez800x600, "", null, true, Game1.Color_Body, null);
            i++;
            if (myWidth >= rez[i,0] && myHeight >= rez[i,1])    menu.addItem(2, game.strings.Rez1024x768, "", null, true, Game1.Color_Body, null);
            i++;
            if (myWidth >= rez[i,0] && myHeight >= rez[i,1])    menu.addItem(3, game.strings.Rez1280x720, "", null, true, Game1.Color_Body, null);
            i++;
            if (myWidth >= rez[i,0] && myHeight >= rez[i,1])    menu.addItem(4, game.strings.Rez1280x768, "", null, true, Game1.Color_Body, null);
            i++;
            if (myWidth >= rez[i,0] && myHeight >= rez[i,1])    menu.addItem(5, game.strings.Rez1280x1024, "", null, true, Game1.Color_Body, null);
            i++;
            if (myWidth >= rez[i,0] && myHeight >= rez[i,1])    menu.addItem(6, game.strings.Rez1440x900, "", null, true, Game1.Color_Body, null);
            i++;
            if (myWidth >= rez[i,0] && myHeight >= rez[i,1])    menu.addItem(7, game.strings.Rez1680x1050, "", null, true, Game1.Color_Body, null);

            // Highlight current resolution choice.
            if (!game.windowed)
                {
                menu.setSelectIdx(0);
                }
            else
                {
                // This compares menu position with rez row, and they line up because the items
                // that pass form an unbroken run from row 0; with realWidth and realHeight set to
                // 1280x720 above, only row 3 matches.
                for (i = 0; i < NumRez; i++)
                    {
                    if (game.realWidth == rez[i, 0] && game.realHeight == rez[i, 1])
                        {
                        menu.setSelectIdx(i);
                        }
                    }
                }
            }

        //----------------
        // process
        //----------------
        public void process()
            {
            // Accumulates frame time so the 0.5 second guard below counts real time rather than
            // frames.
            timer += game.frameTimeX;

            // Runs before the guard, so the menu keeps updating during the input delay.
            menu.process();

            if (timer < 0.5f)
                {
                // Don't do anything for the first .5 seconds.
                return;
                }

            // Input
            if (game.inputMgr.input[0].isBackPressed())
                {
                // Quit
                game.setGameMode(Enums.EgameMode.EgameMode_OptionsMenu);
                }

            if (game.inputMgr.input[0].isSelectPressed())
                {
                // The item's value is the rez row it was added with, so n indexes rez directly.
                int n = menu.getSelectedItem().getVal();

                // Change resolution.

                // Fullscreen choice on Windows.
                if (!game.windowed && rez[n,0] == -1)
                    {
                    // Choosing fullscreen while already fullscreen needs no change. When windowed,
                    // the fullscreen row falls through, because realWidth never equals -1.
                    game.setGameMode(Enums.EgameMode.EgameMode_OptionsMenu);
                    return;
                    }

                // Didn't change resolution.
                if (game.realWidth == rez[n,0] && game.realHeight == rez[n,1])
                    {
                    // The size is unchanged here, but windowed mode is not compared before this
                    // return.
                    game.setGameMode(Enums.EgameMode.EgameMode_OptionsMenu);
                    return;
                    }

                // Store old resolution in case of an error.
                int oldWidth = game.realWidth;
                // Saved so the real size can be restored after the new values are written below.
                int oldHeight = game.realHeight;

                // Set new resolution info.
                game.realWidth = rez[n, 0];
                game.realHeight = rez[n, 1];

                // 0 is fullscreen, otherwise windowed.
                if (n == 0)
                    {
                    game.windowed = false;
                    }
                else
                    {
                    game.windowed = true;
                    }

                // Put back old values in case player declines change.
                game.realWidth = oldWidth;
                // Only the windowed flag survives this block; the size goes back to what it was
                // before the choice.
                game.realHeight = oldHeight;

                // Switch to error screen.
                game.errorUI.setErrorMsg(game.strings.RezChange1, "", Enums.EgameMode.EgameMode_Exit);

                // The message and its exit mode are set before switching, so the error screen has
                // them from its first frame.
                game.setGameMode(Enums.EgameMode.EgameMode_Error);
                }
            }

        //----------------
        // draw
        //----------------
        public void draw()
            {
            menu.draw();
            }

        }
    }
