/*
 * Turns one player's keyboard, mouse and XNA gamepad state into per-frame button flags, thumbstick
 * values and a game-space mouse position. process is meant to run once per frame: it reads all
 * three devices, applies deadzones, and updates pairs of fields in which the Down flag tracks a
 * held control and the Pressed flag is true for exactly one process call when that control
 * changes. The is...Down, is...Pressed, getThumb... and getMousePos methods only return what the
 * last process call stored. How inputs are mapped depends on game.gameMode and on usingMouse. The
 * pad is addressed through controllerIdx, which can differ from the player slot m_id.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
namespace Beat_Hazard_XNA
{
    public class CInput
    {
        /// <summary>
        /// Ordinals follow declaration order starting at 0 for HGEK_XAXIS: the eight axes take 0 to
        /// 7, the sixteen buttons take 8 to 23, then start is 24 and select is 25.
        /// </summary>
        public enum joystick_buttons {
            HGEK_XAXIS,		/** X axis (-1..+1). */
            HGEK_YAXIS,		/** Y axis (-1..+1). */
            HGEK_ZAXIS,		/** Z axis (-1..+1). */
            HGEK_RXAXIS,		/** Rotation X axis (-1..+1). */
            HGEK_RYAXIS,		/** Rotation Y axis (-1..+1). */
            HGEK_RZAXIS,		/** Rotation Z axis (-1..+1). */
            HGEK_SLIDER1,		/** Slider 1 control (-1..+1). */
            HGEK_SLIDER2,		/** Slider 2 control (-1..+1). */
            HGEK_BUTTON1,		/** Joystick button 1 state (0..1). */
            HGEK_BUTTON2,		/** Joystick button 2 state (0..1). */
            HGEK_BUTTON3,		/** Joystick button 3 state (0..1). */
            HGEK_BUTTON4,		/** Joystick button 4 state (0..1). */
            HGEK_BUTTON5,		/** Joystick button 5 state (0..1). */
            HGEK_BUTTON6,		/** Joystick button 6 state (0..1). */
            HGEK_BUTTON7,		/** Joystick button 7 state (0..1). */
            HGEK_BUTTON8,		/** Joystick button 8 state (0..1). */
            HGEK_BUTTON9,		/** Joystick button 9 state (0..1). */
            HGEK_BUTTON10,		/** Joystick button 10 state (0..1). */
            HGEK_BUTTON11,		/** Joystick button 11 state (0..1). */
            HGEK_BUTTON12,		/** Joystick button 12 state (0..1). */
            HGEK_BUTTON13,		/** Joystick button 13 state (0..1). */
            HGEK_BUTTON14,		/** Joystick button 14 state (0..1). */
            HGEK_BUTTON15,		/** Joystick button 15 state (0..1). */
            HGEK_BUTTON16,	/** Joystick button 16 state (0..1). */
            HGEK_START,		/** Joystick start state (0..1). */
            HGEK_SELECT		/** Joystick select state (0..1). */
        }
        /// <summary>
        /// Owner game, read for gameMode, screen size and scale, mouse options and the ship list.
        /// </summary>
        Game1 game;
        public static int DEADZONE = 10000;
        /// <summary>
        /// Stick deadzone shared by every CInput. It is the digital direction threshold for the
        /// left stick and the right stick's analog deadzone in all modes. Outside EgameMode_Playing
        /// it is also the left stick's analog deadzone.
        /// </summary>
        public static float fDEADZONE = 0.4f;
        /// <summary>
        /// Left-stick analog deadzone used while playing. At 0 the in-zone test in process can
        /// never succeed, so raw stick values pass through.
        /// </summary>
        public static float fPlayDEADZONE = 0.0f;
        /// <summary>
        /// Player slot, used as the index into game.shipMgr.ship by drawMouse; assignXboxController
        /// leaves it unchanged.
        /// </summary>
        int m_id;

        /// <summary>
        /// When true, analog sticks are ignored outside EgameMode_MivaVex and EgameMode_Lang, the R
        /// and M keys can start a super bomb or powerup, and drawMouse draws the sight.
        /// </summary>
        bool usingMouse;
        
        /// <summary>
        /// Each control has a Down flag that stays true while it is held and a Pressed flag that
        /// process sets for one call only; see process for which call that is.
        /// </summary>
        bool upDown;
        bool upPressed;

        bool downDown;
        bool downPressed;

        bool rightDown;
        bool rightPressed;

        bool leftDown;
        bool leftPressed;

        bool selectDown;
        bool selectPressed;

        bool backDown;
        bool backPressed;

        bool startDown;
        bool startPressed;

        bool YDown;
        bool YPressed;
        bool XDown;
        bool XPressed;

        bool BumpRDown;
        bool BumpRPressed;

        bool BumpLDown;
        bool BumpLPressed;

        bool superBombDown;
        bool superBombPressed;

        bool powerupDown;
        bool powerupPressed;

        int PCXKey;
        int PCYKey;
        /// <summary>
        /// Wheel direction written by other code. Outside play, process treats a positive value as
        /// up and a negative one as down, then sets it back to 0, so a value counts for one call
        /// only.
        /// </summary>
        public int wheelMouse;
        /// <summary>
        /// Mouse position in game coordinates, clamped by process to 0..game.width and
        /// 0..game.height.
        /// </summary>
        float mousePosX;
        float mousePosY;

        // controller (Xbox)
        int controllerIdx;
        /// <summary>
        /// Analog stick values after the deadzone, in -1..+1; process resets all four to 0 at the
        /// start of every call.
        /// </summary>
        float thumbLeftY = 0.0f;
        float thumbLeftX = 0.0f;
        float thumbRightY = 0.0f;
        float thumbRightX = 0.0f;


        // Joystick
        public bool joystickEnabled = false;
        /// <summary>
        /// Explicit codes 0 to 68: four hats of four directions each (2 to 17), then sixteen each
        /// of switches (18 to 33), absolute axes (34 to 49) and relative axes (50 to 65), then
        /// three catch-all items.
        /// </summary>
        public enum input_item_id
        {
            HGEK_INVALID = 0,	// Invalid item

            HGEK_FIRST_VALID = 1,	// This is the first item that contains information about the controller state.

            // The rest of the items are described based on the capabilities of the joystick/controller
            // To avoid chaos, the rudder may be used instead of the z axis if it is supported. Rudders are treated
            // as regular Axes (ABSOLUTE or RELATIVE)

            HGEK_HAT1UP = 2,	// D-pad 1 Up
            HGEK_HAT1DOWN = 3,	// D-pad 1 Down
            HGEK_HAT1LEFT = 4,	// D-pad 1 Left
            HGEK_HAT1RIGHT = 5,	// D-pad 1 Right

            HGEK_HAT2UP = 6,	// D-pad 2 Up
            HGEK_HAT2DOWN = 7,	// D-pad 2 Down
            HGEK_HAT2LEFT = 8,	// D-pad 2 Left
            HGEK_HAT2RIGHT = 9,	// D-pad 2 Right
    
            HGEK_HAT3UP = 10,	// D-pad 3 Up
            HGEK_HAT3DOWN = 11,	// D-pad 3 Down
            HGEK_HAT3LEFT = 12,	// D-pad 3 Left
            HGEK_HAT3RIGHT = 13,	// D-pad 3 Right

            HGEK_HAT4UP = 14,	// D-pad 4 Up
            HGEK_HAT4DOWN = 15,	// D-pad 4 Down
            HGEK_HAT4LEFT = 16,	// D-pad 4 Left
            HGEK_HAT4RIGHT = 17,	// D-pad 4 Right

            HGEK_ADD_SWITCH1 = 18,	// Additional switch 1
            HGEK_ADD_SWITCH2 = 19,	// Additional switch 2
            HGEK_ADD_SWITCH3 = 20,	// Additional switch 3
            HGEK_ADD_SWITCH4 = 21,	// Additional switch 4
            HGEK_ADD_SWITCH5 = 22,	// Additional switch 5
            HGEK_ADD_SWITCH6 = 23,	// Additional switch 6
            HGEK_ADD_SWITCH7 = 24,	// Additional switch 7
            HGEK_ADD_SWITCH8 = 25,	// Additional switch 8
            HGEK_ADD_SWITCH9 = 26,	// Additional switch 9
            HGEK_ADD_SWITCH10 = 27,	// Additional switch 10
            HGEK_ADD_SWITCH11 = 28,	// Additional switch 11
            HGEK_ADD_SWITCH12 = 29,	// Additional switch 12
            HGEK_ADD_SWITCH13 = 30,	// Additional switch 13
            HGEK_ADD_SWITCH14 = 31,	// Additional switch 14
            HGEK_ADD_SWITCH15 = 32,	// Additional switch 15
            HGEK_ADD_SWITCH16 = 33,	// Additional switch 16

            HGEK_ADD_ABSOLUTE1 = 34,	// Additional absolute axis 1
            HGEK_ADD_ABSOLUTE2 = 35,	// Additional absolute axis 2
            HGEK_ADD_ABSOLUTE3 = 36,	// Additional absolute axis 3
            HGEK_ADD_ABSOLUTE4 = 37,	// Additional absolute axis 4
            HGEK_ADD_ABSOLUTE5 = 38,	// Additional absolute axis 5
            HGEK_ADD_ABSOLUTE6 = 39,	// Additional absolute axis 6
            HGEK_ADD_ABSOLUTE7 = 40,	// Additional absolute axis 7
            HGEK_ADD_ABSOLUTE8 = 41,	// Additional absolute axis 8
            HGEK_ADD_ABSOLUTE9 = 42,	// Additional absolute axis 9
            HGEK_ADD_ABSOLUTE10 = 43,	// Additional absolute axis 10
            HGEK_ADD_ABSOLUTE11 = 44,	// Additional absolute axis 11
            HGEK_ADD_ABSOLUTE12 = 45,	// Additional absolute axis 12
            HGEK_ADD_ABSOLUTE13 = 46,	// Additional absolute axis 13
            HGEK_ADD_ABSOLUTE14 = 47,	// Additional absolute axis 14
            HGEK_ADD_ABSOLUTE15 = 48,	// Additional absolute axis 15
            HGEK_ADD_ABSOLUTE16 = 49,	// Additional absolute axis 16

            HGEK_ADD_RELATIVE1 = 50,	// Additional relative axis 1
            HGEK_ADD_RELATIVE2 = 51,	// Additional relative axis 2
            HGEK_ADD_RELATIVE3 = 52,	// Additional relative axis 3
            HGEK_ADD_RELATIVE4 = 53,	// Additional relative axis 4
            HGEK_ADD_RELATIVE5 = 54,	// Additional relative axis 5
            HGEK_ADD_RELATIVE6 = 55,	// Additional relative axis 6
            HGEK_ADD_RELATIVE7 = 56,	// Additional relative axis 7
            HGEK_ADD_RELATIVE8 = 57,	// Additional relative axis 8
            HGEK_ADD_RELATIVE9 = 58,	// Additional relative axis 9
            HGEK_ADD_RELATIVE10 = 59,	// Additional relative axis 10
            HGEK_ADD_RELATIVE11 = 60,	// Additional relative axis 11
            HGEK_ADD_RELATIVE12 = 61,	// Additional relative axis 12
            HGEK_ADD_RELATIVE13 = 62,	// Additional relative axis 13
            HGEK_ADD_RELATIVE14 = 63,	// Additional relative axis 14
            HGEK_ADD_RELATIVE15 = 64,	// Additional relative axis 15
            HGEK_ADD_RELATIVE16 = 65,	// Additional relative axis 16

            HGEK_OTHER_SWITCH = 66,	// This item represents other switch that is not enumerated above.
                                    // One of these items will be generated for each switch if
                                    // g_iAllJoysticks >= 2

            HGEK_OTHER_AXIS_ABSOLUTE = 67,	// This item represents other absolute axis that is not enumerated above
                                            // One of these items will be generated for each absolute axis if
                                            // g_iAllJoysticks = 2

            HGEK_OTHER_AXIS_RELATIVE = 68	// This item represents other relative axis that is not enumerated above.
                                            // One of these items will be generated for each relative axis if
                                            // g_iAllJoysticks = 2
        };


        /// <summary>
        /// Switches which gamepad this player reads. A negative index makes process return early,
        /// keeps isXboxAPressed false and makes setVibration do nothing.
        /// </summary>
        public void assignXboxController(int idx)
        {
            controllerIdx = idx;

        }
        /// <summary>
        /// Sets up a fresh player: both the ship slot and the pad index start as idx, mouse mode is
        /// off, and the super bomb, powerup and stick state are cleared. The other Down and Pressed
        /// flags keep their default false.
        /// </summary>
        public void init(Game1 gamePtr, int idx)
        {
            game = gamePtr;
            m_id = idx;

            controllerIdx = idx;
            usingMouse = false;

            superBombPressed = false;
            superBombDown = false;

            powerupPressed = false;
            powerupDown = false;

            thumbLeftY = 0.0f;
            thumbLeftX = 0.0f;
            thumbRightY = 0.0f;
            thumbRightX = 0.0f;
        }

        /// <summary>
        /// Queries the pad live rather than using the state stored by process, so the answer does
        /// not wait for the next frame.
        /// </summary>
        public bool controllerIsConnected()
        {

            GamePadState gamePadState1 = GamePad.GetState((PlayerIndex)controllerIdx, GamePadDeadZone.Circular);
            return (gamePadState1.IsConnected);
        }

        /// <summary>
        /// With a negative controllerIdx or a disconnected pad this returns right after zeroing the
        /// sticks. In that case keyboard and mouse are not read at all, and every Down and Pressed
        /// flag keeps its previous value.
        /// </summary>
        public void process()
        {
            bool controlUp = false;
            bool controlDown = false;
            bool controlLeft = false;
            bool controlRight = false;

            thumbLeftY = 0.0f;
            thumbLeftX = 0.0f;
            thumbRightY = 0.0f;
            thumbRightX = 0.0f;

            if (controllerIdx < 0)
            {
                return;
            }


            // All three devices are sampled once here, so every check below sees one consistent
            // snapshot.
            KeyboardState keyboardState1 = Keyboard.GetState();
            GamePadState gamePadState1 = GamePad.GetState((PlayerIndex)controllerIdx, GamePadDeadZone.Circular );
            MouseState mouseState1 = Mouse.GetState();

            if (gamePadState1.IsConnected == false)
            {
                return;
            }


            // Sticks are read only when the mouse isn't the aiming device, or in the two listed
            // modes. The Circular deadzone passed to GetState is applied before the thresholds
            // below.
            if (usingMouse == false || game.gameMode == Enums.EgameMode.EgameMode_MivaVex || game.gameMode == Enums.EgameMode.EgameMode_Lang)
            {
                // XNA stick Y is positive when pushed up, so a positive Y sets controlUp and a
                // negative Y sets controlDown, as the D-pad checks below do.
                if (gamePadState1.ThumbSticks.Left.Y > fDEADZONE)
                {
                    controlUp = true;
                }
                if (gamePadState1.ThumbSticks.Left.Y < -fDEADZONE)
                {
                    controlDown = true;
                }

                if (gamePadState1.ThumbSticks.Left.X < -fDEADZONE)
                {
                    controlLeft = true;
                }
                if (gamePadState1.ThumbSticks.Left.X > fDEADZONE)
                {
                    controlRight = true;
                }

                if (gamePadState1.DPad.Up == ButtonState.Pressed)
                {
                    controlUp = true;
                }
                if (gamePadState1.DPad.Down == ButtonState.Pressed)
                {
                    controlDown = true;
                }

                if (gamePadState1.DPad.Left == ButtonState.Pressed)
                {
                    controlLeft = true;
                }
                if (gamePadState1.DPad.Right == ButtonState.Pressed)
                {
                    controlRight = true;
                }



                // Left stick analog value. In menus, a stick at (0.3, -0.2) lies inside the 0.4
                // square and becomes (0, 0), while (0.5, 0.1) passes through whole, because both
                // axes must be inside the square for it to be zeroed. In play the deadzone is 0,
                // so every value passes.
                var stickY = gamePadState1.ThumbSticks.Left.Y;
                var stickX = gamePadState1.ThumbSticks.Left.X;

                float deadzone = fDEADZONE;
                if (game.gameMode == Enums.EgameMode.EgameMode_Playing)
                {
                    deadzone = fPlayDEADZONE; // less deadzone in game
                }

                if ((stickY < deadzone) && (stickY > -deadzone) && (stickX < deadzone) && (stickX > -deadzone)) // deadzone
                {
                    stickX = 0.0f;
                    stickY = 0.0f;
                    thumbLeftX = 0.0f;
                    thumbLeftY = 0.0f;
                }
                else
                {
                    thumbLeftX = stickX;
                    thumbLeftY = stickY;
                }

                // The right stick always uses fDEADZONE, whatever the mode.
                stickY = gamePadState1.ThumbSticks.Right.Y;
                stickX = gamePadState1.ThumbSticks.Right.X;

                if ((stickY < fDEADZONE) && (stickY > -fDEADZONE) && (stickX < fDEADZONE) && (stickX > -fDEADZONE)) // deadzone
                {
                    stickX = 0.0f;
                    stickY = 0.0f;
                    thumbRightX = 0.0f;
                    thumbRightY = 0.0f;
                }
                else
                {
                    thumbRightX = stickX;
                    thumbRightY = stickY;
                }
            }

            // During play only up and down take the left stick. Left and right come from the arrow
            // keys and D-pad alone, so moving the stick sideways raises no left or right flags.
            if (game.gameMode == Enums.EgameMode.EgameMode_Playing)
            {

                // Release-edge pattern used by most controls. While the control is held, Down is
                // true; on the first call after release, Pressed becomes true and Down false; the
                // next call clears Pressed. If a control is held over calls 1 to 3 and released on
                // call 4, downPressed is true only during call 4.
                downPressed = false;
                if (keyboardState1.IsKeyDown(Keys.Down) || gamePadState1.IsButtonDown(Buttons.DPadDown) || controlDown == true)
                    downDown = true;
                else
                {
                    if (downDown)
                    {
                        downPressed = true;
                        downDown = false;
                    }
                }

                upPressed = false;
                if (keyboardState1.IsKeyDown(Keys.Up) || gamePadState1.IsButtonDown(Buttons.DPadUp) || controlUp == true)
                    upDown = true;
                else
                {
                    if (upDown)
                    {
                        upPressed = true;
                        upDown = false;
                    }
                }

                leftPressed = false;
                if (keyboardState1.IsKeyDown(Keys.Left) || gamePadState1.IsButtonDown(Buttons.DPadLeft))
                    leftDown = true;
                else
                {
                    if (leftDown)
                    {
                        leftPressed = true;
                        leftDown = false;
                    }
                }

                rightPressed = false;
                if (keyboardState1.IsKeyDown(Keys.Right) || gamePadState1.IsButtonDown(Buttons.DPadRight))
                    rightDown = true;
                else
                {
                    if (rightDown)
                    {
                        rightPressed = true;
                        rightDown = false;
                    }
                }


            }
            else
            {
                // Outside play the mouse wheel also counts as up or down, and the stick's left and
                // right directions drive the left and right flags.
                downPressed = false;
                if (keyboardState1.IsKeyDown(Keys.Down) || wheelMouse < 0 || gamePadState1.IsButtonDown(Buttons.DPadDown) || controlDown == true)
                    downDown = true;
                else
                {
                    if (downDown)
                    {
                        downPressed = true;
                        downDown = false;
                    }
                }

                upPressed = false;
                if (keyboardState1.IsKeyDown(Keys.Up) || wheelMouse > 0 || gamePadState1.IsButtonDown(Buttons.DPadUp) || controlUp == true)
                    upDown = true;
                else
                {
                    if (upDown)
                    {
                        upPressed = true;
                        upDown = false;
                    }
                }

                leftPressed = false;
                if (keyboardState1.IsKeyDown(Keys.Left) || gamePadState1.IsButtonDown(Buttons.DPadLeft) || controlLeft == true)
                    leftDown = true;
                else
                {
                    if (leftDown)
                    {
                        leftPressed = true;
                        leftDown = false;
                    }
                }

                rightPressed = false;
                if (keyboardState1.IsKeyDown(Keys.Right) || gamePadState1.IsButtonDown(Buttons.DPadRight) || controlRight == true)
                    rightDown = true;
                else
                {
                    if (rightDown)
                    {
                        rightPressed = true;
                        rightDown = false;
                    }
                }
            }




            // Shoulder buttons come from the pad only and use the same release edge.
            BumpRPressed = false;
            if (gamePadState1.IsButtonDown(Buttons.RightShoulder) == true)
            {
                BumpRDown = true;
            }
            else
            {
                if (BumpRDown == true)
                {
                    BumpRPressed = true;
                    BumpRDown = false;
                }

            }


            BumpLPressed = false;
            if (gamePadState1.IsButtonDown(Buttons.LeftShoulder) == true)
            {
                BumpLDown = true;
            }
            else
            {
                if (BumpLDown == true)
                {
                    BumpLPressed = true;
                    BumpLDown = false;
                }

            }

            // The super bomb fires on the press edge instead. On the first call that sees R (in
            // mouse mode) or the right trigger, both Down and Pressed turn true. Every later call
            // clears Pressed, and Down stays true until R and the trigger are both up, so a long
            // hold gives only one Pressed.
            if (superBombDown == false)
            {
                if ((usingMouse == true && keyboardState1.IsKeyDown(Keys.R)) || gamePadState1.IsButtonDown(Buttons.RightTrigger) == true)
                {
                    superBombDown = true;
                }
                if (superBombDown == true)
                {
                    superBombPressed = true;
                }
            }
            else if (superBombDown == true)
            {
                superBombPressed = false;
                if (keyboardState1.IsKeyDown(Keys.R) == false && gamePadState1.IsButtonDown(Buttons.RightTrigger) == false)
                {
                    superBombDown = false;
                }
            }



            // The powerup follows the same press-edge latch, using the M key and the left trigger.
            if (powerupDown == false)
            {
                if ((usingMouse == true && keyboardState1.IsKeyDown(Keys.M)) || gamePadState1.IsButtonDown(Buttons.LeftTrigger) == true)
                {
                    powerupDown = true;
                }
                if (powerupDown == true)
                {
                    powerupPressed = true;
                }
            }
            else if (powerupDown == true)
            {
                powerupPressed = false;
                if (keyboardState1.IsKeyDown(Keys.M) == false && gamePadState1.IsButtonDown(Buttons.LeftTrigger) == false)
                {
                    powerupDown = false;
                }
            }

            // Select is Enter, Space, L or pad A, reported on release.
            selectPressed = false;
            if ((keyboardState1.IsKeyDown(Keys.Enter) || keyboardState1.IsKeyDown(Keys.Space)) || keyboardState1.IsKeyDown(Keys.L) || gamePadState1.IsButtonDown(Buttons.A) == true)
            {
                selectDown = true;
            }
            else
            {
                if (selectDown == true)
                {
                    selectPressed = true;
                    selectDown = false;
                }
            }

            // Start is read from the pad only.
            startPressed = false;
            if ((gamePadState1.IsButtonDown(Buttons.Start) == true))
            {
                startDown = true;
            }
            else
            {
                if (startDown)
                {
                    startPressed = true;
                    startDown = false;
                }
            }

            // During play, pad Start also counts as back, so releasing Start in play raises both
            // startPressed and backPressed on the same call. Outside play the R key counts as back
            // instead.
            if (game.gameMode == Enums.EgameMode.EgameMode_Playing)
            {
                backPressed = false;
                if (keyboardState1.IsKeyDown(Keys.Escape) || gamePadState1.IsButtonDown(Buttons.B) == true || gamePadState1.IsButtonDown(Buttons.Start) == true || gamePadState1.IsButtonDown(Buttons.Back) == true)
                {
                    backDown = true;
                }
                else
                {
                    if (backDown)
                    {
                        backPressed = true;
                        backDown = false;
                    }
                }
            }
            else
            {
                backPressed = false;
                if (keyboardState1.IsKeyDown(Keys.Escape) ||keyboardState1.IsKeyDown(Keys.R) || gamePadState1.IsButtonDown(Buttons.B) == true || gamePadState1.IsButtonDown(Buttons.Back) == true)
                {
                    backDown = true;
                }
                else
                {
                    if (backDown)
                    {
                        backPressed = true;
                        backDown = false;
                    }
                }
            }

            YPressed = false;
            if (keyboardState1.IsKeyDown(Keys.Y) == true || gamePadState1.IsButtonDown(Buttons.Y) == true)
            {
                YDown = true;
            }
            else
            {
                if (YDown)
                {
                    YPressed = true;
                    YDown = false;
                }
            }

            XPressed = false;
            if (keyboardState1.IsKeyDown(Keys.X) == true || gamePadState1.IsButtonDown(Buttons.X) == true)
            {
                XDown = true;
            }
            else
            {
                if (XDown)
                {
                    XPressed = true;
                    XDown = false;
                }
            }

            wheelMouse = 0;

            // Sets the game's mouse mode to absolute on every call, before it is tested.
            game.oldMouseMode = true;

            if (game.oldMouseMode == true)
            {
                // Absolute mode: window pixels are divided by the game scale to give game
                // coordinates. With gameScaleX 1.5, a cursor at x 960 maps to 640.
                mousePosX = ((float)mouseState1.X);
                mousePosY = ((float)mouseState1.Y);

                mousePosX /= game.gameScaleX;
                mousePosY /= game.gameScaleY;
            }
            else
            {
                // Relative mode: the cursor's offset from the recentre point (width2, height2 -
                // 50) is added to the stored position, and the cursor is warped back there, so
                // motion accumulates without reaching the window edge. centerMouse uses the same
                // point.
                float mouseX = (float)mouseState1.X;
                float mouseY = (float)mouseState1.Y;

                mousePosX = mousePosX + mouseX - game.width2;
                mousePosY = mousePosY + mouseY - (game.height2-50f); // on this current mouse mode, the mouse-y position is biased towards the bottom of the screen, so adjust for that

                Mouse.SetPosition((int)(game.width2), (int)((game.height2-50f)));

            }

            // Clamp to the game area: with game.width 1280, a scaled x of 1300 becomes 1280 and -5
            // becomes 0.
            mousePosX = Math.Min(game.width, mousePosX);
            mousePosY = Math.Min(game.height, mousePosY);

            mousePosX = Math.Max(0.0f, mousePosX);
            mousePosY = Math.Max(0.0f, mousePosY);


        }
        public void setPCXKey(int key)
        {
            PCXKey = key;
        }

        public void setPCYKey(int key)
        {
            PCYKey = key;
        }



        /// <summary>
        /// Getters return the flags as the last process call left them. Reading a flag does not
        /// clear it, so several callers in one frame all see the same edge.
        /// </summary>
        public bool isUpDown()
        {
            return upDown;
        }
        public bool isUpPressed()
        {
            return upPressed;
        }

        public bool isDownDown()
        {
            return downDown;
        }
        public bool isDownPressed()
        {
            return downPressed;
        }

        public bool isLeftDown()
        {
            return leftDown;
        }
        public bool isLeftPressed()
        {
            return leftPressed;
        }

        public bool isRightDown()
        {
            return rightDown;
        }
        public bool isRightPressed()
        {
            return rightPressed;
        }

        public bool isBumpRDown()
        {
            return BumpRDown;
        }

        public bool isBumpRPressed()
        {
            return BumpRPressed;
        }

        public bool isBumpLDown()
        {
            return BumpLDown;
        }

        public bool isBumpLPressed()
        {
            return BumpLPressed;
        }

        public bool isSelectDown()
        {
            return selectDown;
        }

        public bool isSelectPressed()
        {
            return selectPressed;
        }

        public bool isBackDown()
        {
            return backDown;
        }

        public bool isBackPressed()
        {
            return backPressed;
        }

        public bool isStartDown()
        {
            return startDown;
        }

        public bool isStartPressed()
        {
            return startPressed;
        }

        public bool isSuperBombDown()
        {
            return superBombDown;
        }
        public bool isSuperBombPressed()
        {
            return superBombPressed;
        }

        public bool isPowerupDown()
        {
            return powerupDown;
        }
        public bool isPowerupPressed()
        {
            return powerupPressed;
        }


        public bool isYDown()
        {
            return YDown;
        }
        public bool isYPressed()
        {
            return YPressed;
        }

        public bool isXDown()
        {
            return XDown;
        }
        public bool isXPressed()
        {
            return XPressed;
        }

        /// <summary>
        /// Unlike the flag getters, this reads the keyboard live. It is true on every call while
        /// Enter is held, with no edge detection and no pad check.
        /// </summary>
        public bool isPCEnterPressed()
        {
            
            KeyboardState keyboardState1 = Keyboard.GetState();
            return keyboardState1.IsKeyDown(Keys.Enter);
        }

        public bool isUsingMouse()
        {
            return usingMouse;
        }

        /// <summary>
        /// The new mode takes effect on the next process call, changing whether sticks are read and
        /// whether the R and M keys count.
        /// </summary>
        public void setUsingMouse(bool val)
        {
            usingMouse = val;
        }

        /// <summary>
        /// Thumb values from the last process call, already deadzoned.
        /// </summary>
        public float getThumbLeftY()
        {
            return thumbLeftY;
        }
        public float getThumbLeftX()
        {
            return thumbLeftX;

        }
        public float getThumbRightY()
        {
            return thumbRightY;
        }
        public float getThumbRightX()
        {
            return thumbRightX;

        }
        /// <summary>
        /// Setters let other code overwrite the stick values. process zeroes all four at its start,
        /// so an override lasts only until the next process call.
        /// </summary>
        public void setThumbLeftY(float val)
        {
            thumbLeftY = val;
        }
        public void setThumbLeftX(float val)
        {
            thumbLeftX = val;

        }
        public void setThumbRightY(float val)
        {
            thumbRightY = val;
        }
        public void setThumbRightX(float val)
        {
            thumbRightX = val;

        }

        /// <summary>
        /// Live read of pad A with no edge detection. Returns false when no pad is assigned or the
        /// pad is disconnected.
        /// </summary>
        public bool isXboxAPressed()
        {
            if (controllerIdx < 0)
            {
                return false;
            }


            GamePadState gamePadState1 = GamePad.GetState((PlayerIndex)controllerIdx, GamePadDeadZone.Circular);

            if (gamePadState1.IsConnected == false)
            {
                return false;
            }
            

            return (gamePadState1.IsButtonDown(Buttons.A) == true);
        }

        /// <summary>
        /// Draws the aiming sight only in mouse mode. With game.altMouseAim the sight sits 200
        /// units from this player's ship along the ship's rotation; otherwise it sits at the stored
        /// mouse position.
        /// </summary>
        public void drawMouse()
        {
            if (usingMouse == false)
            {
                return;
            }

            Vector2 vec;
            vec = new Vector2();

            // The offset (0, 200) is rotated about Z by the ship's angle and added to the ship
            // position. At angle 0 the sight is 200 units along +Y from the ship; at angle pi/2
            // the rotation maps (0, 200) to (-200, 0).
            if (game.altMouseAim == true)
            {
                vec.X = 0;
                vec.Y = 200;

                vec = Vector2.Transform(vec, Matrix.CreateRotationZ(game.shipMgr.ship[m_id].getRot()));

                vec.X += game.shipMgr.ship[m_id].getPos().X;
                vec.Y += game.shipMgr.ship[m_id].getPos().Y;

            }
            else
            {
                vec.X = mousePosX;
                vec.Y = mousePosY;
            }

            game.spriteDraw(null, vec, Color.White, 0, 0.75f, false, Enums.Esprite.Esprite_Sight);
        }

        /// <summary>
        /// Warps the cursor to (width2, height2 - 50) and stores the same point as the mouse
        /// position, so getMousePos matches it straight away.
        /// </summary>
        public void centerMouse()
        {
            Mouse.SetPosition((int)(game.width2), (int)((game.height2-50f)));

            mousePosX = game.width2;
            mousePosY = game.height2-50f;
        }

        /// <summary>
        /// Vibrates the pad at controllerIdx, and does nothing when no pad is assigned.
        /// </summary>
        public void setVibration(int playerIdx, float leftVal, float rightVal)
        {
            if (controllerIdx >= 0)
            {
                GamePad.SetVibration((PlayerIndex)controllerIdx, leftVal, rightVal);
            }
        }

        /// <summary>
        /// Returns the game-space position left by the last process call or centerMouse.
        /// </summary>
        public void getMousePos(out float x, out float y)
        {
            x = mousePosX;
            y = mousePosY;
        }


        public bool isControllerConnected()
        {
            return (false);
        }

        public bool isJoystickDInput()
        {
            return false;
        }
    }
}
