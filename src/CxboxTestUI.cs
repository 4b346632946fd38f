/*
 * Shows a warning screen while the game lacks control of music playback, and waits for control to
 * come back. openXboxTestScreen stamps the messages and resets the timer. After a 0.5 second
 * delay, process starts a random song and moves to the press-start mode once
 * MediaPlayer.GameHasControl is true, and exits the game when B is held on any of the four
 * gamepads.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;


namespace Beat_Hazard_XNA
{
	public class CxboxTestUI
	{
		//CONSTRUCTOR
        //---------------------------------------------------------------------  
        public CxboxTestUI()
        {

		}
				
		Game1 game;
        float timer;

		//INIT
        //---------------------------------------------------------------------
        public void init(Game1 gamePtr)
        {
			game = gamePtr;
		}

		//OPEN TEST SCREEN
        //---------------------------------------------------------------------
		public void openXboxTestScreen()
		{
            Color col = Color.Yellow;
            float x = game.width / 2;
            float y = game.height / 2;

            //stamp
            y-= 100;
            game.spotEffectMgr.doStampInEffect(game.strings.Attention, null, new Vector2(x, y), game.colTitle, 0, 1.0f, 0.2f, true, true);

            y += 50;
            game.spotEffectMgr.doStampInEffect(game.strings.Error_MusicControl1, null, new Vector2(x, y), game.colBody, 0, 0.7f, 0.3f, true, false); y += 50;
            game.spotEffectMgr.doStampInEffect(game.strings.Error_MusicControl2, null, new Vector2(x, y), game.colBody, 0, 0.7f, 0.4f, true, false); 


            //buttons
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, "QUIT GAME");
            
			timer = 0;

		}



        //PROCESS
        //------------------------------
        public void process()
        {
			// This timer counts up from zero, and both checks wait until it reaches 0.5 seconds.
			timer+= game.frameTimeX;
			if (timer  < 0.5f)
				return;

			if (MediaPlayer.GameHasControl)
			{
				
				game.music.playRandomSong();
				
				game.setGameMode(Enums.EgameMode.EgameMode_PressStart);
			}

			// Pads are read directly through GamePad, so B on any of the four controllers quits.
			for (PlayerIndex playerIdx = PlayerIndex.One; playerIdx <= PlayerIndex.Four; playerIdx++)
			{
				if (GamePad.GetState(playerIdx).Buttons.B == ButtonState.Pressed)
				{
					game.Exit();
				}
			}
        }


        //DRAW
        //------------------------------
        public void draw()
        {
			
        }

    }
}
