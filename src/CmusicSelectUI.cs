/*
 * Shows the player's saved songs as a scrollable list and lets them preview, sort and choose one
 * to play. buildTrackMenu fills trackMenu with one line per playable song save and fills iconMenu
 * with a matching completion icon, so both menus move together. Each track item's value is the
 * song save index, while alphaMenu's A–Z items hold the trackMenu position of the first track
 * under each letter. setAlphaMenu and processAlphaMenu keep that letter strip in step with the
 * list. Each frame, process waits out a short input delay, autoplays a track that stays
 * highlighted for two seconds, cycles the sort order on X, and on select checks that the file can
 * be played before moving to game settings.
 */
using Microsoft.Xna.Framework;
using System;

namespace Beat_Hazard_XNA
{
	public class CmusicSelectUI
	{


		private Game1 game;
        /// <summary>
        /// Track titles and score lines; each item's value is a song save index, or -1 for the
        /// "none found" placeholder.
        /// </summary>
        private CUIMenu trackMenu = new CUIMenu();
        /// <summary>
        /// Holds one icon per track item, added in the same order, so its selection index is always
        /// set to match trackMenu's.
        /// </summary>
        private CUIMenu iconMenu = new CUIMenu();
        private CUIMenu arrowMenu = new CUIMenu();
        /// <summary>
        /// Song save index selected on the previous frame, used to see whether the selection has
        /// stayed on the same track for the autoplay delay.
        /// </summary>
        private int	lastSelected;
        /// <summary>
        /// Time spent on the current track; once past 2 seconds the preview starts, and the timer
        /// is pushed to -10000 so it does not start again.
        /// </summary>
        private float	playTimer;
        private float	homeTimer;
        /// <summary>
        /// Input lock after opening the screen; process returns early until it falls to zero or
        /// below.
        /// </summary>
        private float timer;
        private float pressedButtonTimer;
        /// <summary>
        /// Counts up and wraps back to zero each time it passes one second.
        /// </summary>
        private float demoTimer;

        private int currSelIdx;
        /// <summary>
        /// Letter index last synced with the track list, used to tell which way the player moved on
        /// the letter strip.
        /// </summary>
        private int currAlphaSelIdx;
        /// <summary>
        /// The letter strip is processed and drawn only when there are more than 20 track items.
        /// </summary>
        private bool alphaMenuActive;
        private CUIMenuHoz alphaMenu = new CUIMenuHoz();

        private  bool saveGame;
		
		/// <summary>
		/// Mirrors trackMenu's selection index every frame, even during the input lock.
		/// </summary>
		public int	trackSelected;
        public bool fromDefault;
        public bool fromGameType;
		
        private bool showIndexing;
        /// <summary>
        /// The saved list positions for each sort order, so switching sorts and rebuilding brings
        /// each list back to where it was.
        /// </summary>
        private int albumIdx;
        private int radioIdx;
        private int singlesIdx;
        private int artistIdx;
		
		
		public CmusicSelectUI()
		{
			
		}
		
		
		public void init(Game1 gamePtr)
		{
			
			this.game = gamePtr;
			
		    this.trackMenu.init(game);
            this.trackMenu.setDrawHighlight(false);

            this.iconMenu.init(game);
            this.iconMenu.setDrawHighlight(false);
            this.arrowMenu.init(game);
            this.alphaMenu.init(game);
            this.alphaMenu.setDrawHighlight(false);

			// -1 means no track has been chosen yet.
			this.trackSelected = -1;
            this.albumIdx      = 0;
            this.radioIdx      = 0;
            this.singlesIdx    = 0;
            this.demoTimer     = 0.0f;
		}
		
		public void openMusicSelectMenu()
		{
            int yPos;

            this.trackMenu.clearMenuItems();
            this.trackMenu.setPosSize(game.safeX + 130, game.safeY + 90, (game.width - (game.safeX + 20)), (game.height - (game.safeY +190)));
            this.iconMenu.setPosSize(game.safeX + 50, game.safeY + 90, (game.width - (game.safeX + 20)), (game.height - (game.safeY + 190)));
            this.arrowMenu.setPosSize(game.safeX, game.safeY + 90, (game.width - (game.safeX + 20)), (game.height - (game.safeY + 190)));
            this.iconMenu.setDrawBGIcon(true);

			game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.OK);
			game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, game.strings.Back);

			this.playTimer = 0.0f;
            this.homeTimer = 0.0f;
            this.lastSelected = -1;

            // The letter strip's y position is safeY + 630 - yPos; for example, with yPos 150 on
            // non-iPad devices it sits at safeY + 480.
            yPos = 130;
            if (game.isiPad == false)
            {
                yPos += 20;
            }
            // setup hoz menu
            {
                int i;
                string tempstr;

                this.alphaMenu.clearMenuItems();

                // Adds A–Z as items 0–25, using code points 65–90; setAlphaMenu later fills in
                // each item's value and colour.
                for (i = 0; i < 26; i++)
                {
                    tempstr = Char.ConvertFromUtf32(i + 65);
                    this.alphaMenu.addItem(i, tempstr, null, true, Game1.Color_Red);
                }
            }
            // buildTrackMenu also runs setAlphaMenu, so the letter items must already exist before
            // this call.
            this.buildTrackMenu();
            this.currSelIdx = -1;
            this.arrowMenu.addItem(0, "", "", null, false, Game1.Color_White, null);
			// Opens with a 0.3 second input lock.
			this.timer = 0.3f;
			this.saveGame = false;
            this.pressedButtonTimer = 3.5f;
            game.setWideScreen();

            this.alphaMenu.setPosSize(game.safeX + 200, game.safeY + 630 - yPos, game.width - game.safeX - 400, 50);

        }

        /// <summary>
        /// Rebuilds the letter strip from the current track list; letters with no tracks stay red
        /// with value -1, and letters with tracks turn white and store a list position.
        /// </summary>
        private void setAlphaMenu()
        {
            int i;
            int c;
            int val;

            // clear
            {
                for (i = 0; i < 26; i++)
                {
                    this.alphaMenu.getItem(i).setColour(Game1.Color_Red);
                    this.alphaMenu.getItem(i).setVal(-1);
                }
            }

            // get current alphas
            {
                // The list is walked backwards, so the last write for each letter comes from the
                // lowest position, which means the first track under that letter.
                for (i = (this.trackMenu.getNumItems() - 1); i >= 0; i--)
                {
                    // The first character is turned into a letter index: codes above 90 are
                    // treated as lower case (subtract 97), others as upper case (subtract 65). For
                    // example, 'b' (98) gives 1 and 'B' (66) gives 1, and the result is clamped to
                    // 0–25.
                    c = this.trackMenu.getItem(i).getTxt()[0];
                    if (c > 90)
                    {
                        c -= 97;
                    }
                    else
                    {
                        c -= 65;
                    }
                    c = Math.Min(25, c);
                    // Characters below 'A', such as digits, clamp to 0 and are grouped under A;
                    // characters above 'z' clamp to 25.
                    c = Math.Max(0, c);

                    this.alphaMenu.getItem(c).setVal(i);
                    this.alphaMenu.getItem(c).setColour(Game1.Color_White);
                }
            }

            // set selected
            {
                // The letter of the selected track is highlighted, using the same mapping as
                // above.
                val = this.trackMenu.getSelectedItem().getTxt()[0];
                if (val > 90)
                {
                    val -= 97;
                }
                else
                {
                    val -= 65;
                }
                val = (int)Math.Min(25, val);
                val = (int)Math.Max(0, val);

               this. alphaMenu.setSelectIdx((int)val);
               this.currAlphaSelIdx = this.alphaMenu.getSelectIdx();
            }

        }

        /// <summary>
        /// Turns a move on the letter strip into a jump in the track list, skipping letters with no
        /// tracks, and then resyncs the strip to the selected track's letter.
        /// </summary>
        private void processAlphaMenu()
        {
            int i;
            int val;
            bool validSelect = false;
            
            if (this.alphaMenuActive == false)
            {
                return;
            }

            // check changed
            {
                // Moving right searches forward from the new letter for the next one with tracks;
                // moving left searches backward for the previous one.
                if (this.alphaMenu.getSelectIdx() > this.currAlphaSelIdx)
                {
                    // find next
                    i = this.alphaMenu.getSelectIdx();
                    for (; i < this.alphaMenu.getNumItems(); i++)
                    {
                        if (this.alphaMenu.getItem(i).getVal() != -1)
                        {
                            validSelect = true;
                            this.alphaMenu.setSelectIdx(i);
                            break;
                        }
                    }
                }
                else if (this.alphaMenu.getSelectIdx() < this.currAlphaSelIdx)
                {
                    // find prev
                    i = this.alphaMenu.getSelectIdx();
                    for (; i >= 0; i--)
                    {
                        if (this.alphaMenu.getItem(i).getVal() != -1)
                        {
                            validSelect = true;
                            this.alphaMenu.setSelectIdx(i);
                            break;
                        }
                    }
                }

                // If no letter with tracks lies in that direction, the strip snaps back to the
                // letter it was on.
                if (validSelect == false)
                {
                    this.alphaMenu.setSelectIdx(this.currAlphaSelIdx);
                }
                else 
                {
                    // update
                    {
                        this.currAlphaSelIdx = this.alphaMenu.getSelectIdx();
                        val = this.alphaMenu.getSelectedItem().getVal();
                        // The stored value is a trackMenu position, so it is applied to both menus
                        // directly to keep the icons aligned.
                        this.trackMenu.setSelectIdx(val);
                        this.iconMenu.setSelectIdx(val);
                    }
                }
            }

            // set selected
            {
                // This resync runs every frame, so scrolling the track list itself also moves the
                // highlighted letter.
                val = this.trackMenu.getSelectedItem().getTxt()[0];
                if (val > 90)
                {
                    val -= 97;
                }
                else
                {
                    val -= 65;
                }
                val = (int)Math.Min(25, val);
                val = (int)Math.Max(0, val);

                this.alphaMenu.setSelectIdx((int)val);
                this.currAlphaSelIdx = this.alphaMenu.getSelectIdx();
            }
        }

        /// <summary>
        /// Clears and refills the track and icon menus from the sorted song saves, restores the
        /// saved position for the current sort, redraws the title stamp, and rebuilds the letter
        /// strip.
        /// </summary>
        private void buildTrackMenu()
        {
            int i;
            int j;
            CsongSave sdata;
            string mstr;
            string txt = "";

            this.trackMenu.clearMenuItems();
            this.iconMenu.clearMenuItems();
            this.currSelIdx = -1;
            this.lastSelected = -1;
            this.showIndexing = false;

            // Sorting happens first, so the save indices read below follow the current sort order.
            game.playerMgr.sortSongs();

            setButtons();
            
            j = game.playerMgr.getNumSongSaves();
            for (i = 0; i < j; i++)
            {
                sdata = game.playerMgr.getSongSave(i);
                // PC-sourced songs are skipped when PC playback is not available; this is why a
                // track item's value (the save index) can differ from its position in the list.
                bool platformNotOk = sdata.songSource == Enums.SongSource.PC && !game.song.PCAvailable;

                if (platformNotOk)
                {
                    // dont add it
                    continue;
                }

                mstr = sdata.score.ToString();
                game.convertNumToScore(ref mstr);
                // Builds the detail line: duration, the score formatted by convertNumToScore, and
                // completion as a whole percent cut down from the fraction (0.456 gives 45),
                // followed by the difficulty name.
                mstr = String.Format("{0}     {1}: {2}     {3}: {4}", sdata.duration, game.strings.HighestTrackScore, mstr, game.strings.HighestTrackProgress, (int)(sdata.percentComplete * 100.0f));
                mstr = mstr + "% (" + game.gameMgr.getDifficultyString(sdata.difficulty) + ")";

                Microsoft.Xna.Framework.Color col;
                // Green means fully completed, white means never progressed, and yellow means
                // partly completed.
                if (sdata.percentComplete == 1.0f)
                {
                    col = Game1.Color_Green;
                }
                else if (sdata.percentComplete == 0.0f)
                {
                    col = Game1.Color_White;
                }
                else
                {
                    col = Game1.Color_Yellow;
                }
                // Album and artist sorts put the sort key first so the letter strip groups by it;
                // title sort puts the title first.
                if (game.playerMgr.getSortType() == Enums.EsortType.EsortType_Album)
                {
                    txt = sdata.album + " - " + sdata.title;
                }
                else if (game.playerMgr.getSortType() == Enums.EsortType.EsortType_Artist)
                {
                    txt = sdata.artist + " - " + sdata.title;
                }
                else
                {
                    if (string.IsNullOrEmpty(sdata.artist))
                    {
                        txt = sdata.title;
                    }
                    else
                    {
                        txt = sdata.title + " - " + sdata.artist;
                    }
                }

                this.trackMenu.addItem(i, txt, mstr, null, false, col, Game1.Color_White);

                if (sdata.percentComplete == 1.0f)
                {
                    // A completed track gets the icon for its difficulty (iconFile at difficulty +
                    // 1); every other track gets iconFile[0].
                    this.iconMenu.addItem(0, "", " ", game.iconFile[(int)sdata.difficulty + 1], false, Game1.Color_White, null);
                }
                else
                {
                    this.iconMenu.addItem(0, "", " ", game.iconFile[0], false, Game1.Color_White, null);
                }
            }

            // With no playable songs, one placeholder with value -1 is added, which the autoplay
            // and select code reject.
            if (this.trackMenu.getNumItems() == 0)
            {
                this.trackMenu.addItem(-1, game.strings.NoSinglesFound, "", null, false, Game1.Color_White, Game1.Color_White);
                this.iconMenu.addItem(0, " ", " ", game.iconFile[0], false, Game1.Color_White, null);
            }

            if (game.playerMgr.getSortType() == Enums.EsortType.EsortType_Album)
            {
                this.trackMenu.setSelectIdx(this.albumIdx);
                this.iconMenu.setSelectIdx(this.albumIdx);
            }
            else if (game.playerMgr.getSortType() == Enums.EsortType.EsortType_Artist)
            {
                this.trackMenu.setSelectIdx(this.artistIdx);
                this.iconMenu.setSelectIdx(this.artistIdx);
            }
            else if (game.playerMgr.getSortType() == Enums.EsortType.EsortType_Title)
            {
                this.trackMenu.setSelectIdx(this.singlesIdx);
                this.iconMenu.setSelectIdx(this.singlesIdx);
            }

            // All spot effects are cleared so the title stamps of earlier sorts do not pile up.
            game.spotEffectMgr.clearSpotEffects();

            float xPos;
            float yPos;
            Vector2 vec;

            yPos = game.safeY + 20.0f;

            xPos = (float)(game.width / 2.0f);
            vec = new Vector2(xPos, yPos);
            
            if (game.playerMgr.getSortType() == Enums.EsortType.EsortType_Album)
            {
                game.spotEffectMgr.doStampInEffect("ALBUM LIST", null, vec, Game1.Color_Title, 0.0f, 1.0f, 0.2f, true, true);
            }
            if (game.playerMgr.getSortType() == Enums.EsortType.EsortType_Artist)
            {
                game.spotEffectMgr.doStampInEffect("ARTIST LIST", null, vec, Game1.Color_Title, 0.0f, 1.0f, 0.2f, true, true);
            }
            if (game.playerMgr.getSortType() == Enums.EsortType.EsortType_Title)
            {
                game.spotEffectMgr.doStampInEffect("TITLE LIST", null, vec, Game1.Color_Title, 0.0f, 1.0f, 0.2f, true, true);
            }
            

            setAlphaMenu();

            // The letter strip is used only for lists longer than 20 items.
            if (this.trackMenu.getNumItems() > 20)
            {
                this.alphaMenuActive = true;
            }
            else
            {
                this.alphaMenuActive = false;
            }
        }

        private void getTrackDetails(int idx)
        {
                               

        }
		public void process()
		{
            // demoTimer wraps back to zero each time it passes one second.
            demoTimer += game.frameTimeX;
            if (demoTimer > 1.0f)
            {
                demoTimer = 0.0f;
            }

            this.timer -= game.frameTimeX;

            // keep track of last time a button was pressed
            this.pressedButtonTimer += game.frameTimeX;


            // Updated before the lock check, so other code sees the selection even during the
            // first 0.3 seconds.
            this.trackSelected = this.trackMenu.getSelectIdx();
            if (this.timer > 0.0f)
            {
                return;
            }

            // Runs before the menus process input.
            this.checkKeyPress();
            this.checkNavKeyPress();

            this.trackMenu.process();
            this.iconMenu.process();

            if (this.alphaMenuActive == true)
            {
                this.alphaMenu.process();
            }    

            // Runs after the menus have read input, so it sees this frame's letter strip move.
            this.processAlphaMenu();
               // Saves the position under the current sort, so buildTrackMenu can restore it
               // later.
               if (game.playerMgr.getSortType() == Enums.EsortType.EsortType_Album)
               {
                   this.albumIdx = this.trackMenu.getSelectIdx();
               }
               else if (game.playerMgr.getSortType() == Enums.EsortType.EsortType_Artist)
               {
                   this.artistIdx = this.trackMenu.getSelectIdx();
               }
               else if (game.playerMgr.getSortType() == Enums.EsortType.EsortType_Title)
               {
                   this.singlesIdx = this.trackMenu.getSelectIdx();
               }

            // autoplay song
            if (this.lastSelected == this.trackMenu.getSelectedItem().getVal())
            {
                this.playTimer += game.frameTimeX;
                if (this.playTimer > 2.0f && this.trackMenu.getSelectedItem().getVal() >= 0)
                {
                    // Set far below zero so the preview plays only once for this selection; a new
                    // selection resets it to 0.
                    this.playTimer = -10000.0f;

                    int idx = this.trackMenu.getSelectedItem().getVal();
                    // Preview playback starts with score 0 and progress 0.0.
                    game.music.setCurrSong(game.playerMgr.getSongSave(idx), 0, 0.0f);
                    game.music.playSong();
                    game.music.setMusicVolume(game.masterVolume);
                }
            }
            else
            {
                this.playTimer = 0.0f;
                this.lastSelected = this.trackMenu.getSelectedItem().getVal();
                this.pressedButtonTimer = 0.0f;
            }

            // X cycles the sort order Title → Album → Artist → Title and rebuilds the list.
            if (game.inputMgr.input[0].isXPressed())
            {
                if (game.playerMgr.getSortType() == Enums.EsortType.EsortType_Title)
                {
                    game.playerMgr.setSortType(Enums.EsortType.EsortType_Album);
                }
                else if (game.playerMgr.getSortType() == Enums.EsortType.EsortType_Album)
                {
                    game.playerMgr.setSortType(Enums.EsortType.EsortType_Artist);
                }
                else if (game.playerMgr.getSortType() == Enums.EsortType.EsortType_Artist)
                {
                    game.playerMgr.setSortType(Enums.EsortType.EsortType_Title);
                }
                game.audioMgr.playUiSelect();
                this.buildTrackMenu();
            }
            // back
            else if (this.trackMenu.isBackPressed())
            {
                this.trackMenu.clearButtonPress();
                game.audioMgr.playUiSelect();
                // Back returns to the game type screen or the main menu, depending on how this
                // screen was opened.
                if (this.fromGameType == true)
                {
                    game.setGameMode(Enums.EgameMode.EgameMode_GameType);
                }
                else
                {
                    game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
                }
            }
            // select
            else if (this.trackMenu.isSelectPressed())
            {
                this.pressedButtonTimer = 0.0f;
                if (this.timer > 0.0f)
                {
                    return;
                }

                this.trackMenu.clearButtonPress();
                game.audioMgr.playUiSelect();

                int idx = this.trackMenu.getSelectedItem().getVal();
                // The "none found" placeholder (-1) does nothing when selected.
                if (idx < 0)
                {
                    return;
                }
                CsongSave tempSong = game.playerMgr.getSongSave(idx);

                // make sure we can play this file
                if (game.music.canPlayFile(tempSong) == false)
                {
                    game.errorUI.setErrorMsg(game.strings.DRMProtected, "", Enums.EgameMode.EgameMode_SelectMusic);
                    game.setGameMode(Enums.EgameMode.EgameMode_Error);
                    return;
                }

                // In survival, chill and boss rush modes, the chosen save index is also passed to
                // the game manager.
                if (game.survivalMode == true || game.chillMode == true || game.bossRush == true)
                {
                    game.gameMgr.setSurvivalSongIndex(idx);
                }

                // Unlike the preview, the chosen song is loaded with its saved best score and
                // completion.
                game.music.setCurrSong(tempSong, tempSong.score, tempSong.percentComplete);
                
                game.setGameMode(Enums.EgameMode.EgameMode_GameSettings);
            }
            
		}
		
		
		private void checkKeyPress()
		{
		}
        private void checkNavKeyPress()
        {
             
        }
		public void draw()
		{
            // Arrow, icon and track menus are drawn in that order, so the track text is drawn over
            // the icons.
            this.arrowMenu.draw();
            this.iconMenu.draw();
            this.trackMenu.draw();

            if (this.alphaMenuActive == true)
            {
                Vector2 pos = new Vector2();
                Vector2 posz = new Vector2();

                posz.X = game.width;
                posz.Y = 180.0f;

                pos.X = 0.0f;
                pos.Y = this.alphaMenu.getPos().Y - 15.0f;

                // Draws a black strip, 180 pixels tall and the full screen width, starting 15
                // pixels above the letter strip, behind the letters.
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), pos, Game1.Color_Black, 0.0f, posz);

                this.alphaMenu.draw();
            }
		}
		
        private bool startWindowsBrowser()
        {
            return true;
        }

        public void updateTrackMenu(int idx)
        {
        }

        /// <summary>
        /// The X button label shows the current sort, and the bumpers and d-pad are labelled for
        /// paging and letter jumps.
        /// </summary>
        private void setButtons()
        {
           if (game.playerMgr.getSortType() == Enums.EsortType.EsortType_Title)
			{
                game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_X, true, "SORT (Title)");
            }
           if (game.playerMgr.getSortType() == Enums.EsortType.EsortType_Album)
           {
               game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_X, true, "SORT (Album)");
           }
           if (game.playerMgr.getSortType() == Enums.EsortType.EsortType_Artist)
           {
               game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_X, true, "SORT (Artist)");
           }
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_LBumper, true, "PAGE UP");
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_RBumper, true, "PAGE DOWN");
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_Dpad, true, "NEXT/PREV LETTER");
        }
	}
}
