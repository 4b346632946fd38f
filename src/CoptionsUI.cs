/*
 * Runs the options screen. openOptionsScreen fills ten horizontal selector menus with their
 * choices, selects each menu's entry to match the current game settings, and snapshots those
 * settings. process moves focus between rows with up and down, and writes each changed selection
 * straight into the game's settings so it takes effect at once. Back restores every snapshot and
 * returns to the main menu; select keeps the live values, requests a save and returns. init must
 * run once before openOptionsScreen, and openOptionsScreen must run before process and draw,
 * because it builds the items and snapshots those two depend on.
 */
using Microsoft.Xna.Framework;
using static Beat_Hazard_XNA.Enums;

namespace Beat_Hazard_XNA
{
	public class CoptionsUI
	{
		private Game1 game;

        /// <summary>
        /// Seconds since openOptionsScreen reset it to zero. process ignores navigation, value
        /// changes, back and select until it reaches 0.5.
        /// </summary>
        private float timer = 0;
        /// <summary>
        /// Music volume chosen on this screen, as selection index times 0.1. Select writes it back
        /// to game.masterVolume.
        /// </summary>
        private float newVolVolume = 0;
        /// <summary>
        /// Music volume when the screen opened. Back restores it and reapplies it to the music.
        /// </summary>
        private float oldVolVolume = 0;
        /// <summary>
        /// Effects volume chosen on this screen, as selection index times 0.1. Select writes it
        /// back to game.sfxVolume.
        /// </summary>
        private float newSfxVolume = 0;
        private float oldSfxVolume = 0;

        /// <summary>
        /// Last selection index seen for each menu. process compares each menu's current index
        /// against these, so it applies a setting only on the frame its selection changes, not on
        /// every frame.
        /// </summary>
        private int volCurrSel;
        private int sfxCurrSel;
        private int vibrationCurrSel;
        private int driftCurrSel;
        private int intensityCurrSel;
        private int newsFeedCurrSel;
        private int onlineNewsFeedCurrSel;
        private int shipFireSFXCurrSel;
        private int goldShipCurrSel;
        private int greenBlobCurrSel;

        /// <summary>
        /// Settings captured by openOptionsScreen. process applies changes to the game immediately,
        /// so back needs these copies to undo them.
        /// </summary>
        private bool oldShipFireSFX;
        private bool oldGoldShip;
        private bool oldNoRumble;
        private bool oldDrift;
        private float oldIntensity;
        private bool oldNewsFeed;
        private bool oldOnlineNewsFeed;
        private bool oldGreenBlob;

        /// <summary>
        /// Row that has focus: 0 music, 1 sfx, 2 ship fire sound, 3 visuals intensity, 4 vibration,
        /// 5 drift, 6 gold ship. process activates the menu for this row.
        /// </summary>
        private int currMenu;

        /// <summary>
        /// One horizontal selector per setting. process reads a menu's selection only while that
        /// menu is active.
        /// </summary>
        private CUIMenuHoz volMenu;
        private CUIMenuHoz sfxMenu;
        private CUIMenuHoz intensityMenu;
        private CUIMenuHoz vibrationMenu;
        private CUIMenuHoz driftMenu;
        private CUIMenuHoz newsFeedMenu;
        private CUIMenuHoz onlineNewsFeedMenu;
        private CUIMenuHoz shipFireSFXMenu;
        private CUIMenuHoz goldShipMenu;
        private CUIMenuHoz greenBlobMenu;

		public CoptionsUI()
		{
		}

        /// <summary>
        /// Creates each menu and lays it out. No items are added here, because openOptionsScreen
        /// clears and refills them on every opening.
        /// </summary>
        public void init(Game1 gamePtr)
        {
            game = gamePtr;

            volMenu = new CUIMenuHoz();
            volMenu.init(game);

            sfxMenu = new CUIMenuHoz();
            sfxMenu.init(game);

            vibrationMenu = new CUIMenuHoz();
            vibrationMenu.init(game);

            driftMenu = new CUIMenuHoz();
            driftMenu.init(game);
            intensityMenu = new CUIMenuHoz();
            intensityMenu.init(game);

            newsFeedMenu = new CUIMenuHoz();
            newsFeedMenu.init(game);

            onlineNewsFeedMenu = new CUIMenuHoz();
            onlineNewsFeedMenu.init(game);

            shipFireSFXMenu = new CUIMenuHoz();
            shipFireSFXMenu.init(game);

            goldShipMenu = new CUIMenuHoz();
            goldShipMenu.init(game);

            greenBlobMenu = new CUIMenuHoz();
            greenBlobMenu.init(game);

            // Rows are 500 by 50, placed 50 pixels apart starting 150 below safeY, at x = width2 -
            // 150. xx is an extra row offset and is zero here. For example, row 3 sits at safeY +
            // 150 + 3 * 50 = safeY + 300.
            int lside = ((int)game.width2 - 150);
            int step = 50;
            int start = 150;
            int xx = 0;

            volMenu.setPosSize(lside, (game.safeY + start + (step * 0)), 500, 50);
            volMenu.setTitle( game.strings.MUSICVOLUME);
            volMenu.setTitleSize(0.7f);
            volMenu.setTextScale(0.7f);



            sfxMenu.setPosSize(lside, (game.safeY + start + (step * 1)), 500, 50);
            sfxMenu.setTitle(game.strings.SFXVOLUME);
            sfxMenu.setTitleSize(0.7f);
            sfxMenu.setTextScale(0.7f);

            shipFireSFXMenu.setPosSize(lside, (game.safeY + start + (step * (2 + xx))), 500, 50);
            shipFireSFXMenu.setTitle(game.strings.ShipFireSound);
            shipFireSFXMenu.setTitleSize(0.7f);
            shipFireSFXMenu.setTextScale(0.7f);

            intensityMenu.setPosSize(lside, (game.safeY + start + (step * (3 + xx))), 500, 50);
            intensityMenu.setTitle(game.strings.MenuVisuals);
            intensityMenu.setTitleSize(0.7f);
            intensityMenu.setTextScale(0.7f);

            vibrationMenu.setPosSize(lside, (game.safeY + start + (step * (4 + xx))), 500, 50);
            vibrationMenu.setTitle(game.strings.PadVibration);
            vibrationMenu.setTitleSize(0.7f);
            vibrationMenu.setTextScale(0.7f);

            driftMenu.setPosSize(lside, (game.safeY + start + (step * (5 + xx))), 500, 50);
            driftMenu.setTitle("Ship Drift");
            driftMenu.setTitleSize(0.7f);
            driftMenu.setTextScale(0.7f);

            goldShipMenu.setPosSize(lside, (game.safeY + start + (step * (6 + xx))), 500, 50);
            goldShipMenu.setTitle(game.strings.GoldShipTxt);
            goldShipMenu.setTitleSize(0.7f);
            goldShipMenu.setTextScale(0.7f);

            greenBlobMenu.setPosSize(lside, (game.safeY + start + (step * (4 + xx))), 500, 50);
            greenBlobMenu.setTitle("Photon Colour");
            greenBlobMenu.setTitleSize(0.7f);
            greenBlobMenu.setTextScale(0.7f);

            newsFeedMenu.setPosSize(lside, (game.safeY + start + (step * (6 + xx))), 500, 50);
            newsFeedMenu.setTitle(game.strings.NewsFeed);
            newsFeedMenu.setTitleSize(0.7f);
            newsFeedMenu.setTextScale(0.7f);

            onlineNewsFeedMenu.setPosSize(lside, (game.safeY + start + (step * (7 + xx))), 500, 50);
            onlineNewsFeedMenu.setTitle(game.strings.OnlineNewsFeed);
            onlineNewsFeedMenu.setTitleSize(0.7f);
            onlineNewsFeedMenu.setTextScale(0.7f);
        }
        /// <summary>
        /// Prepares the screen for each visit: stamps the title, rebuilds every menu's items, puts
        /// focus on music volume, selects entries from the current settings, then records both the
        /// selections and the settings that back restores.
        /// </summary>
        public void openOptionsScreen()
        {
            float y = game.safeY + 20.0f;
            float tcx = game.width / 2f;

            string name;
            Vector2 hotspot;

            hotspot.X = tcx;
            hotspot.Y = y;
            // Stamps the title text at the top centre of the screen, 20 pixels below the safe
            // area.
            game.spotEffectMgr.doStampInEffect(game.strings.OPTIONS, null, hotspot, Game1.Color_Title, 0, 1f, 0.2f, true, true);

            // Items are cleared before being re-added, so repeated openings do not append
            // duplicate entries to the menus.
            volMenu.clearMenuItems();
            sfxMenu.clearMenuItems();
            vibrationMenu.clearMenuItems();
            driftMenu.clearMenuItems();
            intensityMenu.clearMenuItems();
            newsFeedMenu.clearMenuItems();
            onlineNewsFeedMenu.clearMenuItems();
            shipFireSFXMenu.clearMenuItems();
            goldShipMenu.clearMenuItems();
            greenBlobMenu.clearMenuItems();
            

            // Focus starts on music volume, which matches currMenu = 0 below.
            volMenu.setActive(true);
            sfxMenu.setActive(false);
            vibrationMenu.setActive(false);
            driftMenu.setActive(false);
            intensityMenu.setActive(false);
            newsFeedMenu.setActive(false);
            onlineNewsFeedMenu.setActive(false);
            shipFireSFXMenu.setActive(false);
            goldShipMenu.setActive(false);
            greenBlobMenu.setActive(false);

            currMenu = 0;
            
            // Volume items have values 0 to 10.
            for (int i = 0; i <= 10; i++)
            {
                name=i.ToString();
                volMenu.addItem(i,  name, null, true, Game1.Color_Body);
                sfxMenu.addItem(i, name, null, true, Game1.Color_Body);
            }

            // Item values are percentages. process divides the selected value by 100 to get
            // menuIntensity; for example, 150 gives 1.5.
            intensityMenu.addItem(50, "50%", null, true, Game1.Color_Body);
            intensityMenu.addItem(75, "75%", null, true, Game1.Color_Body);
            intensityMenu.addItem(100, "100%", null, true, Game1.Color_Body);
            intensityMenu.addItem(150, "150%", null, true, Game1.Color_Body);
            intensityMenu.addItem(200, "200%", null, true, Game1.Color_Body);

            // In every two-item menu, index 0 means on (or yes, or green) and index 1 means off
            // (or no, or red). Vibration is the inverse of noRumble, so index 1 sets noRumble
            // true.
            vibrationMenu.addItem(0,game.strings.On, null, true, Game1.Color_Body);
            vibrationMenu.addItem(1,game.strings.Off, null, true, Game1.Color_Body);

            driftMenu.addItem(0, game.strings.On, null, true, Game1.Color_Body);
            driftMenu.addItem(1, game.strings.Off, null, true, Game1.Color_Body);

            newsFeedMenu.addItem(0, game.strings.On, null, true, Game1.Color_Body);
            newsFeedMenu.addItem(1, game.strings.Off, null, true, Game1.Color_Body);

            onlineNewsFeedMenu.addItem(0, game.strings.On, null, true, Game1.Color_Body);
            onlineNewsFeedMenu.addItem(1, game.strings.Off, null, true, Game1.Color_Body);

            shipFireSFXMenu.addItem(0, game.strings.On, null, true, Game1.Color_Body);
            shipFireSFXMenu.addItem(1, game.strings.Off, null, true, Game1.Color_Body);

            goldShipMenu.addItem(0, game.strings.Yes, null, true, Game1.Color_Body);
            goldShipMenu.addItem(1, game.strings.No, null, true, Game1.Color_Body);

            greenBlobMenu.addItem(0, "Green", null, true, Game1.Color_Body);
            greenBlobMenu.addItem(1, "Red", null, true, Game1.Color_Body);

            timer = 0;

            // The A button is labelled OK, matching select in process; the B button is labelled
            // Cancel, matching back.
            game.buttonBarUI.setButton(Ebuttons.Ebuttons_A, true, game.strings.OK);
            game.buttonBarUI.setButton(Ebuttons.Ebuttons_B, true, game.strings.Cancel);
 
            // maintain selection index going into options screen

            if (game.masterVolume == 0.7f)
            {
                // A volume of exactly 0.7 is given index 7 directly instead of going through the
                // multiply-and-truncate below.
                volMenu.setSelectIdx(7);
            }
            else
            {
                // Volume 0.0..1.0 maps to index 0..10 by truncation; for example, 0.5 gives 5 and
                // 0.35 gives 3.
                volMenu.setSelectIdx((int)(game.masterVolume * 10f));
            }

            if (game.sfxVolume == 0.7f)
            {
                sfxMenu.setSelectIdx(7);
            }
            else
            {
                sfxMenu.setSelectIdx((int)(game.sfxVolume * 10f));
            }

            if (game.noRumble == true)
            {
                // noRumble true means vibration is off, which is item 1.
                vibrationMenu.setSelectIdx(1);
            }
            else
            {
                vibrationMenu.setSelectIdx(0);
            }

            if (game.shipDrift[0] == true)
            {
                driftMenu.setSelectIdx(0);
            }
            else
            {
                driftMenu.setSelectIdx(1);
            }

            if (game.newsFeed == true)
            {
                newsFeedMenu.setSelectIdx(0);
            }
            else
            {
                newsFeedMenu.setSelectIdx(1);
            }

            if (game.onlineNewsFeed == true)
            {
                onlineNewsFeedMenu.setSelectIdx(0);
            }
            else
            {
                onlineNewsFeedMenu.setSelectIdx(1);
            }

            if (game.shipFireSFX == true)
            {
                shipFireSFXMenu.setSelectIdx(0);
            }
            else
            {
                shipFireSFXMenu.setSelectIdx(1);
            }

            if (game.goldShip[0] == true)
            {
                goldShipMenu.setSelectIdx(0);
            }
            else
            {
                goldShipMenu.setSelectIdx(1);
            }

            if (game.greenBlobs == true)
            {
                greenBlobMenu.setSelectIdx(0);
            }
            else
            {
                greenBlobMenu.setSelectIdx(1);
            }

            // Picks the first bucket whose upper bound holds the setting, so values between the
            // listed steps round up. For example, 0.8 selects 100% (index 2). A value above 2.0
            // sets no index here.
            if (game.menuIntensity <= 0.5f)
            {
                intensityMenu.setSelectIdx(0);
            }
            else if (game.menuIntensity <= 0.75f)
            {
                intensityMenu.setSelectIdx(1);
            }
            else if (game.menuIntensity <= 1.0f)
            {
                intensityMenu.setSelectIdx(2);
            }
            else if (game.menuIntensity <= 1.5f)
            {
                intensityMenu.setSelectIdx(3);
            }
            else if (game.menuIntensity <= 2.0f)
            {
                intensityMenu.setSelectIdx(4);
            }

           

            // Recorded after the indices are set, so process treats only later changes made by the
            // player as changes.
            sfxCurrSel = sfxMenu.getSelectIdx();
            volCurrSel = volMenu.getSelectIdx();
            vibrationCurrSel = vibrationMenu.getSelectIdx();
            driftCurrSel = driftMenu.getSelectIdx();
            intensityCurrSel = intensityMenu.getSelectIdx();
            newsFeedCurrSel = newsFeedMenu.getSelectIdx();
            onlineNewsFeedCurrSel = onlineNewsFeedMenu.getSelectIdx();
            shipFireSFXCurrSel = shipFireSFXMenu.getSelectIdx();
            goldShipCurrSel = goldShipMenu.getSelectIdx();
            greenBlobCurrSel = greenBlobMenu.getSelectIdx();


            // New and old values start equal, so select with no volume change writes back the same
            // volumes.
            newSfxVolume = game.sfxVolume;
            oldSfxVolume = game.sfxVolume;

            newVolVolume = game.masterVolume;
            oldVolVolume = game.masterVolume;

            // Snapshot for back. The array settings capture only element 0, the entry these menus
            // edit.
            oldNoRumble = game.noRumble;
            oldDrift = game.shipDrift[0];
            oldIntensity = game.menuIntensity;
            oldNewsFeed = game.newsFeed;
            oldOnlineNewsFeed = game.onlineNewsFeed;
            oldShipFireSFX = game.shipFireSFX;
            oldGoldShip = game.goldShip[0];
            oldGreenBlob = game.greenBlobs;
        }

		/// <summary>
		/// Called each frame. It advances the timer and updates every menu. Once 0.5 seconds have
		/// passed, it moves focus, applies the active menu's changed selection to the game at once,
		/// then handles back (restore the snapshot) or select (save).
		/// </summary>
		public void process()
		{
            // Number of reachable rows. The gold ship row (6) is counted only after it is
            // unlocked.
            int numRows = 6;
            if (game.goldShipUnlocked)
            {
                numRows = 7;
            }

            bool somethingChanged = false;

			// The 0.5 second gate below is measured from openOptionsScreen, which zeroes the
			// timer.
			timer += game.frameTimeX;

            // Every menu is processed whether or not it is active. The active flags set below
            // decide which selection process reads.
            volMenu.process();
            sfxMenu.process();
            vibrationMenu.process();
            driftMenu.process();
            intensityMenu.process();
            newsFeedMenu.process();
            onlineNewsFeedMenu.process();
            shipFireSFXMenu.process();
            goldShipMenu.process();
            greenBlobMenu.process();

            if (timer >= 0.5f)
			{
				if (game.inputMgr.input[0].isDownPressed())
				{
                    // numRows is 6, or 7 once the gold ship is unlocked, so the rows cycle 0..5 or
                    // 0..6 and the later indices cannot be reached.
                    currMenu = (currMenu + 1) % numRows;
					somethingChanged = true;
				}

				if (game.inputMgr.input[0].isUpPressed())
				{
                    // Adding numRows - 1 steps back one row without going negative. For example,
                    // with 6 rows, row 0 becomes (0 + 5) % 6 = 5.
                    currMenu = (currMenu + (numRows - 1)) % numRows;
					somethingChanged = true;
				}

				if (somethingChanged)
				{
					// After a move, plays a sound, clears every menu's active flag, then activates
					// the menu that matches currMenu.
					game.audioMgr.playUi1();

                    
                    sfxMenu.setActive(false);
                    volMenu.setActive(false);
                    vibrationMenu.setActive(false);
                    driftMenu.setActive(false);
                    intensityMenu.setActive(false);
                    shipFireSFXMenu.setActive(false);
                    goldShipMenu.setActive(false);
					newsFeedMenu.setActive(false);
					onlineNewsFeedMenu.setActive(false);
                    greenBlobMenu.setActive(false);

                    if (currMenu == 0)
                    {
                        volMenu.setActive(true);
                    }
					else if( currMenu == 1)
					{
                        sfxMenu.setActive(true);
					}
                    else if (currMenu == 2)
                    {
                        shipFireSFXMenu.setActive(true);
                    }
                    else if (currMenu == 3)
                    {
                        intensityMenu.setActive(true);
                    }
                    else if (currMenu == 4)
                    {
                        vibrationMenu.setActive(true);
                    }
                    else if (currMenu == 5)
					{
                        driftMenu.setActive(true);
					}
                    else if (currMenu == 6)
                    {
                        goldShipMenu.setActive(true);
                    }
					else if( currMenu == 7)
					{
						onlineNewsFeedMenu.setActive(true);
					}
                    else if (currMenu == 9)
                    {
                        goldShipMenu.setActive(true);
                    }
				}

                if (volMenu.getActive() && (volMenu.getSelectIdx() != volCurrSel))
                {
                    // Index 0..10 becomes volume 0.0..1.0; for example, index 4 gives 0.4. The
                    // value is stored in game and also applied to the music immediately.
                    newVolVolume = volMenu.getSelectIdx() * 0.1f;
                    volCurrSel = volMenu.getSelectIdx();
                    game.masterVolume = newVolVolume;
                    game.music.setMusicVolume(newVolVolume);
                }

                if (sfxMenu.getActive() && (sfxMenu.getSelectIdx() != sfxCurrSel))
                {
                    // Stored in game only. Nothing here plays a sound at the new level.
                    newSfxVolume = sfxMenu.getSelectIdx() * 0.1f;
                    game.sfxVolume = newSfxVolume;
                    sfxCurrSel = sfxMenu.getSelectIdx();
                }

                if( intensityMenu.getActive() && (intensityMenu.getSelectIdx() != intensityCurrSel))
                {
                    // Uses the item's value rather than its index; for example, the 75% item gives
                    // 0.75.
                    game.menuIntensity = intensityMenu.getSelectedItem().getVal() / 100f;
                    intensityCurrSel = intensityMenu.getSelectIdx();
                }

                if (vibrationMenu.getActive() && (vibrationMenu.getSelectIdx() != vibrationCurrSel))
                {
                    vibrationCurrSel = vibrationMenu.getSelectIdx();
                    // Any index other than 0 turns vibration off and zeroes the pad's current
                    // vibration. Choosing on clears noRumble and plays a menu rumble as feedback.
                    if (vibrationCurrSel != 0)
                    {
                        game.inputMgr.input[0].setVibration(0, 0, 0);
                        game.noRumble = true;
                    }
                    else
                    {
                        game.noRumble = false;
                        game.vibeMgr[0].doMenuRumble();
                    }
                }

                if (driftMenu.getActive() && (driftMenu.getSelectIdx() != driftCurrSel))
                {
                    driftCurrSel = driftMenu.getSelectIdx();
                    // Index 0 is on, so it enables drift for the first entry of shipDrift. Any
                    // other index disables it.
                    if (driftCurrSel == 0)
                    {
                        game.shipDrift[0] = true;
                    }
                    else
                    {
                        game.shipDrift[0] = false;
                    }
                }

                if (newsFeedMenu.getActive() && (newsFeedMenu.getSelectIdx() != newsFeedCurrSel))
                {
                    newsFeedCurrSel = newsFeedMenu.getSelectIdx();
                    // Index 0 enables the news feed; any other index disables it.
                    if (newsFeedCurrSel == 0)
                    {
                        game.newsFeed = true;
                    }
                    else
                    {
                        game.newsFeed = false;
                    }
                }

                if (onlineNewsFeedMenu.getActive() && (onlineNewsFeedMenu.getSelectIdx() != onlineNewsFeedCurrSel))
                {
                    onlineNewsFeedCurrSel = onlineNewsFeedMenu.getSelectIdx();
                    if (onlineNewsFeedCurrSel == 0)
                    {
                        game.onlineNewsFeed = true;
                    }
                    else
                    {
                        game.onlineNewsFeed = false;
                    }
                }

                if (shipFireSFXMenu.getActive() && (shipFireSFXMenu.getSelectIdx() != shipFireSFXCurrSel))
                {
                    shipFireSFXCurrSel = shipFireSFXMenu.getSelectIdx();
                    // Index 0 turns the ship fire sound on; any other index turns it off.
                    if (shipFireSFXCurrSel == 0)
                    {
                        game.shipFireSFX = true;
                    }
                    else
                    {
                        game.shipFireSFX = false;
                    }
                }

                if (goldShipMenu.getActive() && (goldShipMenu.getSelectIdx() != goldShipCurrSel))
                {
                    goldShipCurrSel = goldShipMenu.getSelectIdx();
                    // Index 0 (yes) enables the gold ship for the first entry of goldShip.
                    if (goldShipCurrSel == 0)
                    {
                        game.goldShip[0] = true;
                    }
                    else
                    {
                        game.goldShip[0] = false;
                    }
                }

                if (greenBlobMenu.getActive() && (greenBlobMenu.getSelectIdx() != greenBlobCurrSel))
                {
                    greenBlobCurrSel = greenBlobMenu.getSelectIdx();
                    // Index 0 is green and sets greenBlobs true; index 1 is red and sets it false.
                    if (greenBlobCurrSel == 0)
                    {
                        game.greenBlobs = true;
                    }
                    else
                    {
                        game.greenBlobs = false;
                    }
                }


                // Back discards every edit by restoring all snapshots. The music volume is
                // reapplied because it was changed live. Then the screen returns to the main menu
                // without saving.
                if (game.inputMgr.input[0].isBackPressed())
                {
                    game.audioMgr.playUiBack();

                    game.sfxVolume = oldSfxVolume;
                    game.masterVolume = oldVolVolume;

                    game.music.setMusicVolume(game.masterVolume);

                    game.noRumble = oldNoRumble;
                    game.shipDrift[0] = oldDrift;
                    game.menuIntensity = oldIntensity;
                    game.newsFeed = oldNewsFeed;
                    game.onlineNewsFeed = oldOnlineNewsFeed;
                    game.shipFireSFX = oldShipFireSFX;
                    game.goldShip[0] = oldGoldShip;
                    game.greenBlobs = oldGreenBlob;

                    game.setGameMode(EgameMode.EgameMode_MainMenu);
                }

                // Select keeps the values already applied live. Only the two volumes are written
                // again before a save is requested and the main menu is restored.
                if (game.inputMgr.input[0].isSelectPressed())
                {
                    game.audioMgr.playUiSelect();

                    game.masterVolume = newVolVolume;
                    game.sfxVolume = newSfxVolume;

                    game.saveMgr.requestSave();

                    game.setGameMode(EgameMode.EgameMode_MainMenu);
                }
            }
		}
        /// <summary>
        /// Draws the six always-visible rows, plus the gold ship row once unlocked. These are the
        /// same rows that navigation in process can reach.
        /// </summary>
        public void draw()
        {
            sfxMenu.draw();
            volMenu.draw();
            intensityMenu.draw();
            shipFireSFXMenu.draw();
            vibrationMenu.draw();
            driftMenu.draw();
            if( game.goldShipUnlocked)
            {
                goldShipMenu.draw();
            }
        }
	}
}
