/*
 * Runs a step-by-step check of the music and storage systems, where each press of select advances
 * one stage: media source setup, Xbox and PC track counts, scans and playback, then storage
 * selection, loading and the main menu. init must be called first to bind the shared Game1, and
 * openScreen starts the opening delay. process is called each frame to run the current stage. draw
 * reads the same mode, timer and result fields that process writes, to show the current stage
 * label and any results gathered so far.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;



namespace Beat_Hazard_XNA {
	public class CdiagnosticUI {
		Game1 game;
		/// <summary>
		/// Countdown after each step; while it is positive, process does nothing else and draw
		/// shows the waiting label.
		/// </summary>
		float timer;
		/// <summary>
		/// Set while a storage device selection is pending; process then polls the save manager
		/// instead of running stages.
		/// </summary>
		bool gettingDevice;
		/// <summary>
		/// Index of the current stage, from 0 to 10; it becomes 11 after the main menu step, which
		/// no branch in process or draw handles.
		/// </summary>
		int mode;
		bool pressStart = true;
		/// <summary>
		/// Track counts use -1 as not yet counted, so draw leaves them out until the matching stage
		/// has run.
		/// </summary>
		int numXboxTracks = -1;
		int numPCTracks = -1;
		/// <summary>
		/// -1 until stage 4 runs, then 1 or 0 for whether the PC source reported itself available.
		/// </summary>
		int PCConnected = -1;
		
		public CdiagnosticUI()
		{
			
		}

		public void init(Game1 gamePtr) {
			game = gamePtr;
			// Sign-in is cleared here and set again in process only once a storage device has been
			// chosen.
			game.playerSignedIn = false;
		}

		public void openScreen() {
			game.spotEffectMgr.clearSpotEffects();
			// Starts the delay, so no stage can run until it ends.
			timer = 1.0f;
		}
		
		public void process() {
			float timeDelay = 1.0f;
			game.isTrialMode = Guide.IsTrialMode;
			
			if (timer > 0) {
				game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, false, "OK");
				// The countdown only runs while select is released, so a button held from the last
				// step pauses it and one long press can't trigger several stages.
				if (game.inputMgr.input[0].isSelectPressed() == false) {
					timer -= game.frameTimeX;
				}
				return;
			}
			game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, "OK");
			
			// Polls the selector started in stage 8; either outcome clears the flag, and only a
			// chosen device marks the player signed in.
			if (gettingDevice) {
				if (game.saveMgr.waitingForDeviceSelect == true) {
					return;
				}
				bool deviceSelected = game.saveMgr.getStorageDevice();
				if (deviceSelected == true) {
					gettingDevice = false;
					game.playerSignedIn = true;
					return;
				} else {
					gettingDevice = false;
					return;
				}
			}
			
			if (pressStart) {
				bool foundController = false;
				// Takes the first connected pad, in index order 0 to 3, that has A or Start down;
				// later pads are not checked that frame.
				for (int i = 0; i <= 3; i++) {
					GamePadState gamepadState = GamePad.GetState((PlayerIndex)i, GamePadDeadZone.Circular);
					if (gamepadState.IsConnected) {
						if (gamepadState.IsButtonDown(Buttons.A) || gamepadState.IsButtonDown(Buttons.Start)) {
							foundController = true;
							pressStart = false;
							game.playerIndex[0] = (PlayerIndex)i;
							game.inputMgr.input[0].assignXboxController((int)game.playerIndex[0]);
							
							timer = timeDelay;
							break;
						}
					}
				}
				
				if (foundController == true) {
					//check if signed in
					bool signedIn = false;
					// Looks for a signed-in profile on the chosen pad index.
					foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers) {
						if (gamer.PlayerIndex == game.playerIndex[0]) {
							signedIn = true;
						}
					}

					if (signedIn == false) {
						// If the sign-in prompt throws, this frame ends early; pressStart is
						// already false, so the prompt is not offered again.
						try {
							Guide.ShowSignIn(1, false);
						} catch {
							return;
						}
					}
				}					
			}
						
			// Each stage runs on a select press after the delay, then advances mode and restarts
			// the delay; the else chain lets at most one stage run per frame.
			if (mode == 0 && game.inputMgr.input[0].isSelectPressed()) {
				game.song.initMediaSource();
				++mode;
				timer = timeDelay;
			} else
			if (mode == 1 && game.inputMgr.input[0].isSelectPressed()) {
				game.song.setMediaSource(Enums.SongSource.Xbox);
				numXboxTracks = game.song.getNumSongsFromSource(Enums.SongSource.Xbox);
				++mode;
				timer = timeDelay;
			} else
			if (mode == 2 && game.inputMgr.input[0].isSelectPressed()) {
				// The flags are set before switching to the indexing mode, so that screen sees
				// them when it takes over.
				game.indexingUI.justScan = true;
				game.indexingUI.diagnostic = true;
				game.setGameMode( Enums.EgameMode.EgameMode_Indexing);
				++mode;
				timer = timeDelay;
			} else
			if (mode == 3 && game.inputMgr.input[0].isSelectPressed()) {
				game.song.setMediaSource(Enums.SongSource.Xbox);
				game.music.playRandomSong();
				++mode;
				timer = timeDelay;
			} else
			if (mode == 4 && game.inputMgr.input[0].isSelectPressed()) {
				// With no PC available, stages 5 to 7 are skipped and the check jumps straight to
				// storage selection at stage 8.
				if (game.song.PCAvailable == true) {
					PCConnected = 1;
				} else {
					PCConnected = 0;
				}
				
				if (PCConnected == 1) {
					++mode;
				} else {
					mode = 8;
				}
				
				timer = timeDelay;
			} else
			if (mode == 5 && game.inputMgr.input[0].isSelectPressed()) {
				numPCTracks = game.song.getNumSongsFromSource(Enums.SongSource.PC);
				++mode;
				timer = timeDelay;
			} else
			if (mode == 6 && game.inputMgr.input[0].isSelectPressed()) {
				game.indexingUI.justScanPC = true;
				game.indexingUI.diagnostic = true;
				game.setGameMode(Enums.EgameMode.EgameMode_Indexing);
				++mode;
				timer = timeDelay;
			} else
			if (mode == 7 && game.inputMgr.input[0].isSelectPressed()) {
				game.song.setMediaSource(Enums.SongSource.PC);
				game.music.playRandomSong();
				++mode;
				timer = timeDelay;
			} else
			if (mode == 8 && game.inputMgr.input[0].isSelectPressed()) {
				game.saveMgr.startStorageSelector();
				gettingDevice = true;
				++mode;
				timer = timeDelay;
			} else
			if (mode == 9 && (game.saveMgr.getStorageDevice() == false)) {
				mode = 8;
				return;
			} else
			if (mode == 9 && game.inputMgr.input[0].isSelectPressed()) {
				game.saveMgr.requestLoad();
				++mode;
				timer = timeDelay;
			} else
			if (mode == 10 && game.inputMgr.input[0].isSelectPressed()) {
				// mode becomes 11 here, which no branch matches, so process stops acting after
				// this step.
				game.setGameMode( Enums.EgameMode.EgameMode_MainMenu);
				++mode;
				timer = timeDelay;
			}
		}
		
		public void draw() {
			Vector2 vec = Vector2.Zero;
			vec.X = game.width2;
			vec.Y = game.safeY + 10;
			game.drawString("This mode will check the music system a step at a time.", vec, 0, Game1.Color_Title, 0.6f, true, true, true, false, false);
			vec.Y += 30;
			game.drawString("If there are any problems, contact me at www.gamestudio.example", vec, 0, Game1.Color_Title, 0.6f, true, true, true, false, false);
			
			// The status line goes at the vertical centre; timer is checked first, so Waiting
			// overrides both the Press Start prompt and the stage label.
			vec.Y = game.height2;
			
			if (timer > 0) {
				game.drawString("Waiting", vec, 0, Game1.Color_Yellow, 1.0f, true, true, true, false, false);
			} else if (pressStart) {
				game.drawString("Press Start", vec, 0, Game1.Color_White, 1.0f, true, true, true, false, false);	
			} else {
				if (mode == 0) {
					game.drawString("Initialise media source" , vec, 0, Game1.Color_White, 1.0f, true, true, true, false, false);
				} 

				if (mode == 1) {
					game.drawString("Get number of tracks on Xbox" , vec, 0, Game1.Color_White, 1.0f, true, true, true, false, false);
				} 

				if (mode == 2) {
					game.drawString("Scan Xbox for music" , vec, 0, Game1.Color_White, 1.0f, true, true, true, false, false);
				} 

				if (mode == 3) {
					game.drawString("Play random track on Xbox" , vec, 0, Game1.Color_White, 1.0f, true, true, true, false, false);
				}

				if (mode == 4) {
					game.drawString("Check if PC connected" , vec, 0, Game1.Color_White, 1.0f, true, true, true, false, false);
				}
				if (mode == 5) {
					game.drawString("Get number of tracks on PC (There will be a 5 second delay)" , vec, 0, Game1.Color_White, 1.0f, true, true, true, false, false);
				} 

				
				if (mode == 6) {
					game.drawString("Scan PC for music" , vec, 0, Game1.Color_White, 1.0f, true, true, true, false, false);
				} 

				if (mode == 7) {
					game.drawString("Play random track on PC" , vec, 0, Game1.Color_White, 1.0f, true, true, true, false, false);
				}

				if (mode == 8) {
					game.drawString("Select Storage Device" , vec, 0, Game1.Color_White, 1.0f, true, true, true, false, false);
				}
				if (mode == 9) {
					game.drawString("Load Game" , vec, 0, Game1.Color_White, 1.0f, true, true, true, false, false);
				}
				if (mode == 10) {
					game.drawString("Go to Main Menu" , vec, 0, Game1.Color_White, 1.0f, true, true, true, false, false);
				}
				
			}
			
			// Results stack below the status line, 20 apart, and only known ones are drawn, so
			// rows shift up when earlier ones are absent; for example, with no PC the Xbox count
			// sits at height2 + 70 and "PC is not connected" at height2 + 90.
			vec.Y += 50;
			if (numXboxTracks != -1) {
				string numXboxTrackStr = "Num Xbox tracks = " + numXboxTracks;
				vec.Y += 20.0f;
				game.drawString(numXboxTrackStr, vec, 0.0f, Game1.Color_Body, 0.5f, true, true, true, false, false);
			}
			
			if (PCConnected == 1) {
				string PCConnectStr = "PC is connected";
				vec.Y += 20.0f;
				game.drawString(PCConnectStr, vec, 0.0f, Game1.Color_Body, 0.5f, true, true, true, false, false);
			}
			if (PCConnected == 0) {
				string PCConnectStr = "PC is not connected";
				vec.Y += 20.0f;
				game.drawString(PCConnectStr, vec, 0.0f, Game1.Color_Body, 0.5f, true, true, true, false, false);
			}
			
			if (numPCTracks != -1) {
				string numPCTrackStr = "Num PC tracks = " + numPCTracks;
				vec.Y += 20.0f;
				game.drawString(numPCTrackStr, vec, 0.0f, Game1.Color_Body, 0.5f, true, true, true, false, false);
			}
		}

	}
	
}
