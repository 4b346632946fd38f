extern alias MonoGame;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Beat_Hazard_XNA;
using GamePad = Microsoft.Xna.Framework.Input.GamePad;
using MonoGame::Microsoft.Xna.Framework;
using MonoGame::Microsoft.Xna.Framework.Input;

namespace Game.Tests
{
    /// <summary>
    /// Starts the game as XNA_Main.Main does, but steps it a frame at a time instead of its
    /// blocking Run loop, and presses pad buttons through the gamepad stand-in. A started game is
    /// never disposed: MonoGame shuts its sound down with a disposed game, for good.
    /// </summary>
    public static class GameHarness
    {
        public static string NewSaveDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static Game1 Start(string saveDir, string musicDir = null)
        {
            Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saveDir);
            Environment.SetEnvironmentVariable("GAME_MUSIC_DIR", musicDir ?? Path.Combine(saveDir, "no-music"));
            Release(PlayerIndex.One);
            Release(PlayerIndex.Two);
            // The player is shared by every game in the process; an earlier test's may still play.
            Microsoft.Xna.Framework.Media.MediaPlayer.Stop();
            Game1 game = new Game1();
            game.hasM4ADLC = true;
            game.ultra = true;
            game.goldShipUnlocked = false;
            XNA_Main.game = game;
            game.IsFixedTimeStep = false;
            game.RunOneFrame();
            return game;
        }

        public static void Frames(Game1 game, int count)
        {
            for (int i = 0; i < count; i++)
                game.RunOneFrame();
        }

        /// <summary>Steps frames until the condition holds; false after max frames.</summary>
        public static bool StepUntil(Game1 game, Func<bool> condition, int max = 600)
        {
            for (int i = 0; i < max && !condition(); i++)
                game.RunOneFrame();
            return condition();
        }

        public static void Hold(PlayerIndex pad, Buttons buttons, Vector2 leftStick = default, Vector2 rightStick = default)
        {
            GamePad.SetState(pad, new GamePadState(new GamePadThumbSticks(leftStick, rightStick), new GamePadTriggers(),
                new GamePadButtons(buttons), new GamePadDPad()));
        }

        public static void Release(PlayerIndex pad)
        {
            Hold(pad, 0);
        }

        /// <summary>A private field of one of the game's screens or managers.</summary>
        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>The texts of the stamps and notices on screen.</summary>
        public static string[] Texts(Game1 game)
        {
            return Field<CspotEffect[]>(game.spotEffectMgr, "spotEffect").Where(e => e.inUse && e.txt != null).Select(e => e.txt).ToArray();
        }

        /// <summary>Holds the buttons for a few frames, then lets go (the game acts on release).</summary>
        public static void Press(Game1 game, Buttons buttons, PlayerIndex pad = PlayerIndex.One)
        {
            Hold(pad, buttons);
            Frames(game, 3);
            Release(pad);
            Frames(game, 3);
        }
    }
}
