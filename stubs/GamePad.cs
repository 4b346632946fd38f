// Stand-in for the gamepad (Microsoft.Xna.Framework.Input.GamePad), a device this machine lacks.
// A real pad, where one is connected, is read as MonoGame reads it. Otherwise PlayerIndex One and
// Two are connected pads read from two blocks of the keyboard (the README gives the key map), and
// a test may set a pad's state by its own call (SetState).
extern alias MonoGame;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        // Per pad: A, B, X, Y, Start, Back, LB, RB, LT, RT, left stick up/left/down/right,
        // right stick up/left/down/right.
        static readonly Keys[][] keyMap =
        {
            new[] { Keys.Enter, Keys.Escape, Keys.X, Keys.Y, Keys.Tab, Keys.Back, Keys.Q, Keys.E, Keys.Z, Keys.C,
                    Keys.W, Keys.A, Keys.S, Keys.D, Keys.T, Keys.F, Keys.G, Keys.H },
            new[] { Keys.NumPad0, Keys.Decimal, Keys.NumPad7, Keys.NumPad9, Keys.Add, Keys.Subtract, Keys.NumPad1, Keys.NumPad3, Keys.Divide, Keys.Multiply,
                    Keys.NumPad8, Keys.NumPad4, Keys.NumPad5, Keys.NumPad6, Keys.Home, Keys.Delete, Keys.End, Keys.PageDown },
        };
        static readonly Buttons[] buttons =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Start, Buttons.Back,
            Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.LeftTrigger, Buttons.RightTrigger,
        };
        static readonly GamePadState?[] setStates = new GamePadState?[2];

        /// <summary>A test's own call: pad One or Two reads this state until it is set to null.</summary>
        public static void SetState(PlayerIndex index, GamePadState? state)
        {
            setStates[(int)index] = state;
        }

        public static GamePadState GetState(PlayerIndex index)
        {
            return GetState(index, GamePadDeadZone.IndependentAxes);
        }

        public static GamePadState GetState(PlayerIndex index, GamePadDeadZone deadZone)
        {
            GamePadState real = MonoGame::Microsoft.Xna.Framework.Input.GamePad.GetState(index, deadZone);
            if (real.IsConnected || (int)index >= keyMap.Length)
                return real;
            if (setStates[(int)index] != null)
                return setStates[(int)index].Value;

            KeyboardState keys = Keyboard.GetState();
            Keys[] map = keyMap[(int)index];
            Buttons down = 0;
            for (int i = 0; i < buttons.Length; i++)
                if (keys.IsKeyDown(map[i]))
                    down |= buttons[i];
            Vector2 left = Stick(keys, map, 10), right = Stick(keys, map, 14);
            return new GamePadState(new GamePadThumbSticks(left, right),
                new GamePadTriggers(keys.IsKeyDown(map[8]) ? 1 : 0, keys.IsKeyDown(map[9]) ? 1 : 0),
                new GamePadButtons(down), new GamePadDPad());
        }

        // Stick Y is positive when pushed up, as on a pad.
        static Vector2 Stick(KeyboardState keys, Keys[] map, int first)
        {
            return new Vector2((keys.IsKeyDown(map[first + 3]) ? 1 : 0) - (keys.IsKeyDown(map[first + 1]) ? 1 : 0),
                (keys.IsKeyDown(map[first]) ? 1 : 0) - (keys.IsKeyDown(map[first + 2]) ? 1 : 0));
        }

        public static bool SetVibration(PlayerIndex index, float leftMotor, float rightMotor)
        {
            return MonoGame::Microsoft.Xna.Framework.Input.GamePad.SetVibration(index, leftMotor, rightMotor);
        }
    }
}
