/*
 * Runs the music-scanner screen. openScreen either starts a scan straight away (when justScan or
 * justScanPC is set) or builds a menu of scan choices. process reads the chosen option, and a
 * later process call runs the scan. The scan itself calls game.song.readSongs on a worker thread
 * while the main thread runs game.doWaiting. After an automatic scan the game moves to the
 * PC-music prompt, the diagnostic screen or the main menu. After a menu scan the screen stays open
 * with refreshed song counts. draw shows the menu and those counts only while no scan is pending.
 */
using Microsoft.Xna.Framework;

namespace Beat_Hazard_XNA
{
	public class CindexingUI
	{
		private Game1 game;
		private int dots;
		private float timer;
		/// <summary>
		/// openScreen or a menu choice sets this, and the next process call past the timer gate
		/// clears it after running the whole scan. draw hides the menu while it is set.
		/// </summary>
		private bool scanMusic;
		/// <summary>
		/// Set before openScreen to skip the menu and scan Xbox at once. justScanPC does the same
		/// for PC, and justScan wins if both are set.
		/// </summary>
		public bool justScan;
		public bool justScanPC;
		/// <summary>
		/// Read only after an automatic scan. When set, the save request and the PC prompt are
		/// skipped and the game returns to the diagnostic mode instead of the main menu.
		/// </summary>
		public bool diagnostic;
		private int numXboxSongs;
		private int numPCSongs;
		private CUIMenu menu;
		
		public CindexingUI()
		{
		}
		public void init(Game1 gamePtr)
		{
			game = gamePtr;
			menu = new CUIMenu();
			menu.init(game);
			menu.setPosSize(game.safeX, game.safeY + 100, game.width - game.safeX*2, game.height - (game.safeY + 50)*2);
		}
		public void openScreen()
		{
			float ypos = (float)game.safeY + 20;
			float xpos = ((float) game.width) / 2;
			dots = 0;
			
			Vector2 pos = new Vector2(xpos, ypos);
			game.spotEffectMgr.doStampInEffect("MUSIC SCANNER", null, pos, Game1.Color_Title, 0f, 1f, 0.2f, true, true);
			
			if( justScan || justScanPC) // auto start
			{
				if( justScan)
				{
					game.song.setMediaSource(Enums.SongSource.Xbox);
					
					// More than 300 saved Xbox songs selects the fast scan. For example, 301 gives
					// fullScan false, while exactly 300 still gives a full scan.
					if( game.playerMgr.getNumSourceSongSaves(Enums.SongSource.Xbox) > 300)
						game.song.fullScan = false;
					else
						game.song.fullScan = true;
						
				}
				else
				{
					game.song.setMediaSource(Enums.SongSource.PC);
					game.song.fullScan = false; // at least for now, we have don't want to scan PC by force
				}
				
				game.song.resetGetSongOnDevice();
				scanMusic = true;
			}
			else
			{
				game.buttonBarUI.setButton(    Enums.Ebuttons.Ebuttons_A         , true,  game.strings.OK);
				game.buttonBarUI.setButton(    Enums.Ebuttons.Ebuttons_B         , true,  game.strings.Back);
				
				menu.clearMenuItems();
				
				doMenu();
			}
			
			// Both branches read these counts so draw has figures for the menu view. They are read
			// again after each menu-started scan.
			numPCSongs = game.playerMgr.getNumSourceSongSaves(Enums.SongSource.PC);
			numXboxSongs = game.playerMgr.getNumSourceSongSaves(Enums.SongSource.Xbox);
		}
		/// <summary>
		/// The item values are ids that process branches on, not positions. Display order is 0, 3,
		/// 1, 2, and the two PC items exist only when PCAvailable.
		/// </summary>
		private void doMenu()
		{
			menu.clearMenuItems();
			
			menu.addItem(0, "Re-Scan Xbox", "", null, true, Color.White);
			menu.addItem(3, "Re-Scan Xbox Fast", "", null, true, Color.White);
			
			if( game.song.PCAvailable )
			{
				menu.addItem(1, "Quick Scan PC", "", null, true, Color.White);
				menu.addItem(2, "Full Scan PC", "", null, true, Color.White);
			}
		}
		public void process()
		{
			timer += game.frameTimeX;
			
			// timer is only ever increased in this class, so this gate holds back just the first
			// 0.2 seconds of processing for the object's lifetime.
			if( timer < 0.2f)
				return;
			
			if( scanMusic )
			{
				// Only this thread may draw (OpenGL), so readSongs() runs on its own thread while
				// the please-wait animation runs here.
				game.music.stopSong();
				
				// start the scan in a seperate thread
				game.keepWaiting = true;
				game.threadAlive = true;
				game.keepWaitingCount = 5;
				// The worker clears keepWaiting when readSongs returns. threadAlive is not cleared
				// anywhere in this class, so the loop below ends only when other game code clears
				// it.
				System.Threading.Thread thr = new System.Threading.Thread(() => { game.song.readSongs(); game.keepWaiting = false; });
				thr.Start();
				
				game.doWaiting();
				
				// wait until thread is finished
				while(game.threadAlive)
				{
				}
				
				scanMusic = false;
				if( justScan || justScanPC )
				{
					if( !diagnostic )
						game.saveMgr.requestSave();
						
					// The PC prompt appears only after an automatic Xbox scan, outside diagnostic
					// mode, and only when PC music is available. Confirming leads to the indexing
					// screen and declining to the main menu.
					if( !diagnostic && justScan && game.song.PCAvailable )
					{
						game.confirmUI.logic = 5;
						game.confirmUI.setConfirmMsg("PC Music Detected", "Would you like to play music from your PC?", Enums.EgameMode.EgameMode_MainMenu, Enums.EgameMode.EgameMode_Indexing);
						game.setGameMode( Enums.EgameMode.EgameMode_Confirm);
					
						// Both flags are cleared before the early return so the next openScreen
						// shows the menu instead of scanning again.
						justScan = false; // start again
						justScanPC = false; // start again
						return;
					}
						
					justScan = false; // start again
					justScanPC = false; // start again
					
					if( diagnostic )
						game.setGameMode(Enums.EgameMode.EgameMode_Diagnostic);
					else
						game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
				}
				else
				{
					// The menu choice had disabled OK and relabelled B as STOP SCAN, so both
					// buttons are restored here and the counts are refreshed for draw.
					game.buttonBarUI.setButton(    Enums.Ebuttons.Ebuttons_A         , true,  game.strings.OK);
					game.buttonBarUI.setButton(    Enums.Ebuttons.Ebuttons_B         , true,  game.strings.Back);
					numPCSongs = game.playerMgr.getNumSourceSongSaves(Enums.SongSource.PC);
					numXboxSongs = game.playerMgr.getNumSourceSongSaves(Enums.SongSource.Xbox);
				}
				
				return;
			}
			
			// process menu
			menu.process();
			
			// Each choice disables OK, sets the source and fullScan, then returns. The scan itself
			// runs on the next process call through the scanMusic branch, after the new button
			// labels have had a frame to show.
			if ( game.inputMgr.input[0].isSelectPressed() )
			{
				if( menu.getSelectedItem().getVal() == 0 )
				{
					game.buttonBarUI.setButton(    Enums.Ebuttons.Ebuttons_A         , false,  game.strings.OK);
					game.buttonBarUI.setButton(    Enums.Ebuttons.Ebuttons_B         , true,  "STOP SCAN");
					
					game.song.fullScan = true;
					game.song.setMediaSource(Enums.SongSource.Xbox);
					game.song.resetGetSongOnDevice();
					scanMusic = true; // start scan
					return;
				}
				
				else if( menu.getSelectedItem().getVal() == 3 )
				{
					game.buttonBarUI.setButton(    Enums.Ebuttons.Ebuttons_A         , false,  game.strings.OK);
					game.buttonBarUI.setButton(    Enums.Ebuttons.Ebuttons_B         , true,  "STOP SCAN");
					
					game.song.fullScan = false;
					game.song.setMediaSource(Enums.SongSource.Xbox);
					game.song.resetGetSongOnDevice();
					scanMusic = true; // start scan
					return;
				}
				
				else if( menu.getSelectedItem().getVal() == 1 )
				{
					game.buttonBarUI.setButton(    Enums.Ebuttons.Ebuttons_A         , false,  game.strings.OK);
					game.buttonBarUI.setButton(    Enums.Ebuttons.Ebuttons_B         , true,  "STOP SCAN");
					
					game.song.fullScan = false; // no full dir scan
					game.song.setMediaSource(Enums.SongSource.PC);
					game.song.resetGetSongOnDevice();
					scanMusic = true; // start scan
					return;
				}
				
				else if( menu.getSelectedItem().getVal() == 2 )
				{
					game.buttonBarUI.setButton(    Enums.Ebuttons.Ebuttons_A         , false,  game.strings.OK);
					game.buttonBarUI.setButton(    Enums.Ebuttons.Ebuttons_B         , true,  "STOP SCAN");
					
					game.song.fullScan = true; // full dir scan
					game.song.setMediaSource(Enums.SongSource.PC);
					game.song.resetGetSongOnDevice();
					scanMusic = true; // start scan
					return;
				}
			}
			// Back requests a save even when no scan has run, then leaves for the main menu.
			if ( game.inputMgr.input[0].isBackPressed() )
			{
				game.saveMgr.requestSave();
				game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
			}
		}
		public void draw()
		{
			Vector2 dpos = Vector2.Zero;
			Vector2 pos = Vector2.Zero;
			Color col = Color.White;
			
			int height2 = (int)game.height2;
			
			dpos.X = game.width2;
			dpos.Y = 130;
			
			// Nothing is drawn here while a scan is pending.
			if( !scanMusic )
			{
				// options
				menu.draw();
				
				string dots = "Xbox Songs: " + numXboxSongs;
					
				game.drawString(dots, dpos, 0, col, 0.7f, true, true,true);
				
				if( game.song.PCAvailable )
				{
					// The PC count is drawn 30 pixels below the Xbox count, and only when a PC
					// source exists.
					dpos.Y += 30;
					dots = "PC Songs: " + numPCSongs;
					game.drawString(dots, dpos, 0, col, 0.7f, true, true, true);
				}
			}
			
		}
	}
}
