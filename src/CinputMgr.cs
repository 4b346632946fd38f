/*
 * Holds the two players' CInput objects and the default control mappings. preinit must run before
 * init: it creates and initialises both CInput objects and sets the button and keyboard defaults.
 * init then detaches both from any pad by giving them controller index -1. process runs player one
 * every call and player two only when the game isn't online, and does nothing while the game has
 * lost focus, so every flag keeps its last value.
 */
using Microsoft.Xna.Framework;

namespace Beat_Hazard_XNA
{
    public class CinputMgr
    {
        Game1 game;
        /// <summary>
        /// Button mapping numbers. preinit sets six of these defaults and leaves UltraBeam, Shield
        /// and Missiles at 0.
        /// </summary>
        public int mapping_A;
        public int mapping_B;
        public int mapping_X;
        public int mapping_Y;
        public int mapping_Pause;
        public int mapping_SuperBomb;
        public int mapping_UltraBeam;
        public int mapping_Shield;
        public int mapping_Missiles;
        public bool flipLX;
        public bool flipLY;
        public bool flipRX;
        public bool flipRY;
        public int leftX;
        public int leftY;
        public int rightX;
        public int rightY;
        public bool rotLeft;
        public bool rotRight;
        public int kb_Left;
        public int kb_Right;
        public int kb_Up;
        public int kb_Down;
        public int kb_Fire;
        public int kb_SuperBomb;
        public int kb_UltraBeam;
        public int kb_Shield;
        public int kb_MicroMissiles;

        public CInput[] input;

        public char[] g_hid_key_table;

        public bool joystickAvailable;

        public void setPlayer2controller()
        {
        }

        public void init(Game1 gamePtr)
        {
            game = gamePtr;

            // A negative index makes each CInput.process return early, so no input is read until
            // assignXboxController is given a pad.
            input[0].assignXboxController(-1);
            input[1].assignXboxController(-1);

            
        }

        public void preinit(Game1 gamePtr)
        {
            game = gamePtr;
            input = new CInput[2];
            input[0] = new CInput();
            input[0].init(game, 0);


            input[1] = new CInput();
            input[1].init(game, 1);

            mapping_A = 1;
            mapping_B = 2;
            mapping_X = 0;
            mapping_Y = 3;
            mapping_Pause = 9;
            mapping_SuperBomb = 7;

            flipLX = false;
            flipLY = false;
            flipRX = false;
            flipLY = false;
            rotLeft = false;
            rotRight = false;

            leftX = 0;
            leftY = 0;
            rightX = 0;
            rightY = 0;


            // Keyboard defaults: A, D, W and S move, Space fires, and X, C, F and E are the
            // special actions.
            kb_Left = Enums.HGEK_A;
            kb_Right = Enums.HGEK_D;
            kb_Up = Enums.HGEK_W;
            kb_Down = Enums.HGEK_S;
            kb_Fire = Enums.HGEK_SPACE;
            kb_SuperBomb = Enums.HGEK_X;
            kb_Shield = Enums.HGEK_C;
            kb_MicroMissiles = Enums.HGEK_F;
            kb_UltraBeam = Enums.HGEK_E;



            

        }

        public void process()
        {
            if (game.lostFocus)
            {
                return;
            }

            input[0].process();
            if (game.online == false )
             input[1].process();

        }

    }
}
