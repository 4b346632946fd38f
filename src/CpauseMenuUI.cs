/*
 * Drives the in-game pause menu. openPauseMenu fills three choices and pauses the song, and
 * process, run each frame while paused, keeps the song paused and turns a selection into a
 * game-mode change. Resume and back unpause and return to play, while restart and quit hand off to
 * the confirm screen, passing EgameMode_Paused along with the target mode.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using System.IO.IsolatedStorage;

namespace Beat_Hazard_XNA
{
	public class CpauseMenuUI
	{
		Game1			game;
		CUIMenu			pauseMenu;

		//CONSTRUCTOR
		//-------------------------
		public CpauseMenuUI( )
		{
		}
			
		public void init(Game1 gamePtr)
		{
			game = gamePtr;

			pauseMenu = new CUIMenu();
			pauseMenu.init(game);

			// The menu spans the width minus a safeX margin on each side and leaves 100 pixels
			// above and below; a 1280 by 720 screen with safeX 64 gives 1152 by 520.
			int x = game.safeX;
			int y = 100;
			int w = game.width  - x*2;
			int h = game.height - y*2;
			pauseMenu.setPosSize(x, y, w, h);
		}

        public void openPauseMenu()
		{
            //buttons
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.OK);
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, game.strings.Back);

			pauseMenu.clearMenuItems();
            pauseMenu.addItem(0,  game.strings.ResumeGame,     "");
            pauseMenu.addItem(1,  game.strings.Restart,  "");
            pauseMenu.addItem(2,  game.strings.QuitGame, "");
			// Selection starts on resume, item 0.
			pauseMenu.setSelectIdx(0);



			//pause player or continue playing
			if (!game.music.isRadio)
			{
				// Radio playback keeps running during the pause; any other song is paused.
				game.music.pauseSong();
			}
		}

		public void process()
		{
			pauseMenu.process();

			//stop pause player from unpausing
			if (!game.music.isRadio)
			{
				game.music.pauseSong();
			}


			if (pauseMenu.isSelectPressed())
			{
                game.audioMgr.playUiSelect();
				pauseMenu.clearButtonPress();

                //resume game
                if (pauseMenu.getSelectIdx() == 0)
                {
                    //resume player
                    game.music.unpauseSong();

                    game.setGameMode(Enums.EgameMode.EgameMode_Playing);
                }

                //restart song
                if (pauseMenu.getSelectIdx() == 1)
				{
					// Restart is not done here. The confirm screen receives the title and question
					// to show, plus the Paused and Intro modes.
					game.confirmUI.setConfirmMsg(game.strings.Restart, game.strings.AreYouSure, Enums.EgameMode.EgameMode_Paused, Enums.EgameMode.EgameMode_Intro);
					game.setGameMode(Enums.EgameMode.EgameMode_Confirm);
				}

                //quit game
                if (pauseMenu.getSelectIdx() == 2)
                {
                    game.confirmUI.setConfirmMsg(game.strings.QuitGame, game.strings.AreYouSure, Enums.EgameMode.EgameMode_Paused, Enums.EgameMode.EgameMode_MainMenu);
                    game.setGameMode(Enums.EgameMode.EgameMode_Confirm);
                }
			}

			if (pauseMenu.isBackPressed())
			{
                game.audioMgr.playUiBack();

				pauseMenu.clearButtonPress();
				//resume player
                game.music.unpauseSong();

				game.setGameMode(Enums.EgameMode.EgameMode_Playing);

			}
		}

		public void draw()
		{
			pauseMenu.draw();
		}


	}
}
