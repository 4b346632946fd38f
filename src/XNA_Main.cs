/*
 * Program entry: Main builds the shared Game1 instance, sets its feature flags and runs it.
 * StartHGE relies on Main having set game first, then initialises the save, stats, game, input and
 * multiplier managers in that order.
 */
using Microsoft.Xna.Framework;

namespace Beat_Hazard_XNA
{
    public class XNA_Main
    {
        public static Game1 game;

        // The main entry point for the application.
        public static void Main(string[] args)
        {
            game = new Game1();
            game.hasM4ADLC = true;
            game.ultra = true;
            game.goldShipUnlocked = false;
            game.Run();
        }

        public static bool StartHGE()
        {
            game.saveMgr.init(game);

            game.statsMgr.init(game);
            game.gameMgr.preinit(game);
            game.inputMgr.preinit(game);
            game.multiplierMgr = new CmultiplierMgr();
            game.multiplierMgr.init(game);

            if (game.realWidth == -1)
            {
                game.realWidth = 1280;
                game.realHeight = 720;
                game.windowed = false;
            }

            game.setWideScreen();

            // These values are set after setWideScreen and replace whatever was there before, so
            // StartHGE always leaves the display at 1280x720 windowed.
            game.realWidth = 1280;
            game.realHeight = 720;
            game.windowed = true;

            return true;
        }
    }
}
