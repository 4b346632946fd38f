/*
 * Runs the game-type screen, where the player picks a game mode on one horizontal menu row and a
 * song play type on a second row below it. init builds and places both rows once. openScreen must
 * then run each time the screen is shown, because it refills the items, clears every mode flag on
 * game and arms the input delay. process runs every frame: it moves focus between the rows, copies
 * the play-type choice into game.playType, and on confirm sets at most one mode flag and switches
 * the game mode. draw renders both rows.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;


namespace Beat_Hazard_XNA
{
	public class CgameTypeUI
	{
		Game1					game;
	
        bool oldTrial;


		
        /// <summary>
        /// Seconds left before process reacts to input; openScreen sets it to 0.2 and process
        /// counts it down by frame time.
        /// </summary>
        float timer;

        int currItemIdx;

        CUIMenuHoz				playType;

        CUIMenuHoz				mainMenu;
        /// <summary>
        /// True while the game-mode row has focus; the play-type row is given the opposite active
        /// state each time, so exactly one row takes input.
        /// </summary>
        bool mainActive;

		//CONSTRUCTOR
		//-------------------------
		public CgameTypeUI( )
		{
            
		}


        //INITIALISE
        //---------------------------------------------------------------------
        public void init(Game1 gamePtr)
        {
			mainMenu				= new CUIMenuHoz( );
			playType				= new CUIMenuHoz( );

            game = gamePtr;
            mainMenu.init(game);
            playType.init(game);

			//init menu
			mainMenu.clearMenuItems();
			playType.clearMenuItems();

			
			// Both rows share this left edge and a width of 600 (500 plus 100). The mode row
			// starts 200 below safeY and the play-type row sits h = 70 below it, so with safeY at
			// 40 the rows would be at y 240 and 310.
			int x = (int)game.width2 - 250;
			int h = 70;

			int y = game.safeY + 200;
			int w2 = 500;
			w2 += 100;

			mainMenu.setPosSize	(x, y, w2, 50);
			mainMenu.setTitle	(game.strings.GameType);
			mainMenu.setTitleSize(0.7f);
			mainMenu.setTextScale(0.7f);

			playType.init		(game);

			y += h;
			playType.setPosSize	(x, y, w2, 50);
			playType.setTitle	(game.strings.SongPlayType);
			playType.setTitleSize(0.7f);
			playType.setTextScale(0.7f);
			
			

		}


        //OPEN SCREEN
        //---------------------------------------------------------------------
		public void openScreen()
		{
            float y = game.safeY + 20;
            float x = game.width / 2;
			Vector2 pos = new Vector2(x, y);

            game.spotEffectMgr.doStampInEffect(game.strings.SELECTGAMETYPE, null, pos, Game1.Color_Title, 0, 1.0f, 0.2f, true, true);

			//PC Input
			game.inputMgr.input[0].setPCXKey(Enums.HGEK_V);
			game.inputMgr.input[0].setPCYKey(Enums.HGEK_N);
			
			game.buttonBarUI.setPCButtons(Enums.EbuttonSprite.EbuttonSprite_V, Enums.EbuttonSprite.EbuttonSprite_N);


			//buttons
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.OK);
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, game.strings.Back);
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_Y, true, game.strings.NextTrack);

			
			mainMenu.clearMenuItems();
			
			currItemIdx = -1;


			Color col = Color.White;


			// Item values are the mode ids tested in process (1 standard, 3 boss rush, 2 survival,
			// 10 chill), not list positions. In the demo, survival and chill are shown red with a
			// tip text, and process refuses them with the back sound.
			if (game.demoVersion) 
			{
				mainMenu.addItem		(1, game.strings.StandardMode, null, true, Color.White);
				mainMenu.addItem		(3, game.strings.BossRushMode, null, true, Color.White);
				int	itm			= mainMenu.addItem		(2, game.strings.SurvivalMode, null, true, Color.Red);
				mainMenu.getItem		(itm).setTipTxt(game.strings.ErrorNoFeature1);
				itm				= mainMenu.addItem		(10, game.strings.ChillMode, null, true, Color.Red);
				mainMenu.getItem		(itm).setTipTxt(game.strings.ErrorNoFeature1);
			}
			else
			{
				mainMenu.addItem		(1, game.strings.StandardMode, null, true, col);
				mainMenu.addItem		(3, game.strings.BossRushMode, null, true, col);
				mainMenu.addItem		(2, game.strings.SurvivalMode, null, true, col);
				mainMenu.addItem		(10, game.strings.ChillMode, null, true, col);
			}
			
			
			

			playType.clearMenuItems();
            // Values 0 to 3 are cast straight to Enums.EplayType in process, so they must line up
            // with that enum's values.
            playType.addItem(0, game.strings.PlayType1, null, true, col);
			playType.addItem(1, game.strings.PlayType2, null, true, col);
			playType.addItem(2, game.strings.PlayType3, null, true, col);
			playType.addItem(3, game.strings.PlayType4, null, true, col);

			game.colourMgr.reset(false, false);
			game.backgroundMgr.reset();

            timer = 0.2f;



            game.onlineMgr.closeDown();

			
			//default game mode standard
			game.chillMode = false;
			// Every mode flag is cleared here so that at most one is set again in process on
			// confirm; standard mode is the case where none is set.
			game.survivalMode = false;
			game.coop = false;
			game.head2head = false;
			game.bossRush = false;
			game.invadersMode = false;
			


            mainActive = true;
            mainMenu.setActive(true);
            playType.setActive(false);



		}

		public void process()
		{

			// While the timer is positive the whole frame is skipped, menu processing included, so
			// no input is read until it reaches zero or below.
			if (timer > 0)
			{
				timer -= game.frameTimeX;
				return;
			}
			

			mainMenu.process();
			playType.process();

            if (game.inputMgr.input[0].isUpPressed() || game.inputMgr.input[0].isDownPressed())
            {
                // With only two rows, up and down both just move focus to the other row.
                mainActive = !mainActive;
                
                mainMenu.setActive(mainActive);
                playType.setActive(!mainActive);
            }
			
			//get play type
			game.playType = (Enums.EplayType)playType.getSelectedItem().getVal();


            //music select
            if (game.inputMgr.input[0].isYPressed())
            {
                // Y starts a random song and returns, so select and back are not checked on that
                // frame.
                game.audioMgr.playUi1();
                game.music.playRandomSong();
                return;
            }

            //next screen
			if (game.inputMgr.input[0].isSelectPressed())
			{
                game.audioMgr.playUiSelect();


				mainMenu.clearButtonPress();
				
				// This is set before the mode checks, so it stays set even when a demo or locked
				// mode is then refused.
				game.musicSelectUI.fromGameType = true;

                // For the three automatic play types the song is chosen here from the save, using
                // its score and percentComplete. For ChooseTrack no song is set, and the game
                // moves to EgameMode_SelectMusic instead.
                if (game.playType == Enums.EplayType.EplayType_RandomTrack)
                {
                    CsongSave ss = game.playerMgr.getSongSave( game.playerMgr.getRandomSongSave(false) );
                    game.music.setCurrSong(ss, ss.score, ss.percentComplete);
                }
                else if (game.playType == Enums.EplayType.EplayType_NotPlayedYet)
                {
                    CsongSave ss = game.playerMgr.getSongSave(game.playerMgr.getNotPlayedYetSongSave());
                    game.music.setCurrSong(ss, ss.score, ss.percentComplete);
                }
                else if (game.playType == Enums.EplayType.EplayType_NowPlayingTrack)
                {
                    CsongSave ss = game.playerMgr.getSongSave(game.music.currentRandomSongSaveIdx);
                    game.music.setCurrSong(ss, ss.score, ss.percentComplete);
                }
                
                                            
				//standard
				if (mainMenu.getSelectedItem().getVal() == 1)
				{
		
					// Every accepted mode follows this rule: ChooseTrack goes to music selection,
					// and any other play type goes straight to game settings.
					if (game.playType == Enums.EplayType.EplayType_ChooseTrack)
					{
						game.setGameMode(Enums.EgameMode.EgameMode_SelectMusic);
					}
					else
					{
						game.setGameMode(Enums.EgameMode.EgameMode_GameSettings);
					}
				}

				//survival
				if (mainMenu.getSelectedItem().getVal() == 2)
				{
					// The demo refuses survival with the back sound and returns, leaving
					// survivalMode false and this screen open.
					if (game.demoVersion)
					{
                        game.audioMgr.playUiBack();
                        return;
					}
					else
					{
						game.survivalMode = true;
					
						if (game.playType == Enums.EplayType.EplayType_ChooseTrack)
						{
							game.setGameMode(Enums.EgameMode.EgameMode_SelectMusic);
						}
						else
						{
							game.setGameMode(Enums.EgameMode.EgameMode_GameSettings);
						}

					}
				}

                //boss rush
                if (mainMenu.getSelectedItem().getVal() == 3)
                {
					// Boss rush is gated by game.ultra, not by demoVersion; without ultra it is
					// refused in the same way.
					if (!game.ultra)
					{
						//haven't purchased it
                        game.audioMgr.playUiBack();
                        return;
					}
					else
					{
						
						game.bossRush = true;

						if (game.playType == Enums.EplayType.EplayType_ChooseTrack)
						{
							game.setGameMode(Enums.EgameMode.EgameMode_SelectMusic);
						}
						else
						{
							game.setGameMode(Enums.EgameMode.EgameMode_GameSettings);
						}

					}
                }

                //chill
                if (mainMenu.getSelectedItem().getVal() == 10)
                {
					if (game.demoVersion)
					{
                        game.audioMgr.playUiBack();
                        return;
					}
					else
					{
						game.chillMode = true;

						if (game.playType == Enums.EplayType.EplayType_ChooseTrack)
						{
							game.setGameMode(Enums.EgameMode.EgameMode_SelectMusic);
						}
						else
						{
							game.setGameMode(Enums.EgameMode.EgameMode_GameSettings);
						}

					}
                }
			}



			//back
			if (game.inputMgr.input[0].isBackPressed())
			{
                game.audioMgr.playUiBack();

				mainMenu.clearButtonPress();

				// Back goes to the main menu without setting any mode flag.
				game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
			}


		}


		/// <summary>
		/// Both rows are drawn on every call, whichever one is active and even while the input
		/// delay runs.
		/// </summary>
		public void draw()
		{
			mainMenu.draw();
			playType.draw();
		}
	}
}
