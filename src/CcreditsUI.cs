/*
 * Builds and runs the credits screen: a scrolling menu of logos, credit text, album covers and
 * track rows, with a music spectrum drawn behind it. init must run once first, because it stores
 * the game reference and creates the menu that every other method uses. openCreditsScreen refills
 * the menu and resets the timers each time the screen is entered. process is then called each
 * frame to advance two timers, handle the back button and watch the selected row. When the
 * selection stays on a track row for more than 2 time units, it looks up and plays that song. draw
 * renders the spectrum and then the menu.
 */
using Microsoft.Xna.Framework;

namespace Beat_Hazard_XNA
{
    public class CcreditsUI
    {
	    /// <summary>
	    /// Shared game object; it supplies layout sizes, strings, textures, input, audio, the song
	    /// store and the music player.
	    /// </summary>
	    private Game1			game;
	    /// <summary>
	    /// Time since the screen was last opened; process ignores input until it reaches 0.5.
	    /// </summary>
	    private float			timer;
        /// <summary>
        /// Time the current selection has stayed unchanged; playback starts only once this passes
        /// 2.
        /// </summary>
        private float trackTimer;
        /// <summary>
        /// Selected menu index as of the last frame, used to detect when the selection moves.
        /// </summary>
        private int menuIdx;
        /// <summary>
        /// Number attached to the selected row, read when the selection changes; it picks which
        /// song, if any, process plays.
        /// </summary>
        private int menuVal;
        private CUIMenu menu;

        /// <summary>
        /// Does nothing. Until init runs, game and menu are null, so calling any other method first
        /// throws a NullReferenceException.
        /// </summary>
        public CcreditsUI()
        {
        }

        public void init(Game1 gamePtr)
        {
		    game = gamePtr;
            // The menu is created once here and reused. openCreditsScreen only clears and refills
            // it.
            menu = new CUIMenu();
            menu.init(game);
            menu.clearMenuItems();
            // The menu spans the width between the left and right safe margins. For example, with
            // width 1280 and safeX 64, x is 64 and w is 1280 - 128 = 1152. It starts 120 below the
            // safe top, which leaves room for the stamped title.
            int x = game.safeX;
            int y = 120 + game.safeY;
            int w = game.width - x*2;
            int h = 520;
            menu.setPosSize(x,  y,  w,  h);
            menu.setSkipBlank(true);
	    }

        public void openCreditsScreen()
        {
            float y = game.safeY + 20f;
            float x = game.width / 2f;
            Vector2 pos = new Vector2(x, y);
            // Stamps the localized title centred across the screen, 20 below the safe top. With
            // width 1280, x is 640.
            game.spotEffectMgr.doStampInEffect(game.strings.CREDITS, null, pos, Game1.Color_Title, 0, 1, 0.2f, true, true);

            // The menu is cleared before rows are added, so opening the screen again does not
            // append a second copy of the credits.
            menu.clearMenuItems();
            // Resets the change-detection index and the dwell timer, so a song from an earlier
            // visit does not start straight away.
            menuIdx = 0;
            trackTimer = 0;

            // When the ultra flag is set, a second logo row follows the main logo. Otherwise only
            // the main logo is shown.
            if (game.ultra == true)
            {
                menu.addItem(0, "", "", game.logo, true, Game1.Color_Body, null);
                menu.addItem(0, "", "", game.ultraLogo, true, Game1.Color_Body, null);
            }
            else
            {
                menu.addItem(0, "", "", game.logo, true, Game1.Color_Body, null);
            }

            // Rows built with an empty label, no texture and value 0 are blank spacers. Value 0
            // rows never start playback, because process requires a value of at least 1.
            menu.addItem(0, "", "", null, true, Game1.Color_Title, null);
            menu.addItem(37, "For support or help, contact me at www.garlemex.com", "", null, true, Game1.Color_Body, null);

            menu.addItem(37, "Twitter: @GarleMex", "", null, true, Game1.Color_Body, null);
            menu.addItem(37, "FaceBook Fan Page: Beat Hazard Ultra", "", null, true, Game1.Color_Body, null);

		    menu.addItem(0, "", "", null, true, Game1.Color_Title, null);

            // Value 1 here, and value 56 on the next group, are not among the values process
            // tests, so selecting these credit rows never plays anything.
            menu.addItem(1, game.strings.DesignProgrammingArt, "", null, true, Game1.Color_Title, Game1.Color_Body);
            menu.addItem(1, "Sam Carter", "", null, true, Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);

            menu.addItem(56, "XBLIG Conversion", "", null, true, Game1.Color_Title, Game1.Color_Body);
            menu.addItem(56, "SOLRARIX", "", null, true, Game1.Color_Body, Game1.Color_Body);		    
            menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);

		    menu.addItem(0, game.strings.creditsIndieMusic,	 "", null,			true,		Game1.Color_Title, Game1.Color_Body);
		    menu.addItem(0, game.strings.creditsIndieMusic2, "", null,			true,		Game1.Color_Body, Game1.Color_Body);

		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
            menu.addItem(0, "", "", null, true, Game1.Color_Title, null);

            // Each music group starts with a cover row, followed by three blank spacers, one row
            // per track and a link row. Only the track rows' values appear in process. In most
            // groups the link row reuses the cover's value and so plays nothing, but some link
            // rows share a track's value.
            menu.addItem(70, "", "", game.albumCovers[12], true, Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(71, "Mr. Bigshot   by   Lee Parsons", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(72, "www.facebook.com/LeeParsonsMusic", "", null,			true,		Game1.Color_Title, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);


		    // Cover row with value 2. The four track rows below carry 3 to 6, each tested in
		    // process. The link row repeats 2, so it plays nothing.
		    menu.addItem(2, "", "", game.albumCovers[8],	true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(3, "Android Nation   by   Dan Ellis a.k.a. {Z-PuLsE}", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(4, "Enigma   by   Dan Ellis a.k.a. {Z-PuLsE}", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(5, "Take Kontrol   by   Dan Ellis a.k.a. {Z-PuLsE}", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(6, "Electro Injecto   by   Dan Ellis a.k.a. {Z-PuLsE}", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(2, "http://zpulse.bandcamp.com/album/x1", "", null,			true,		Game1.Color_Title, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);

		    // Cover row with value 7. The track rows carry 8 to 11. Each track plays its own entry
		    // when the selection rests on it.
		    menu.addItem(7, "", "", game.albumCovers[10],	true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(8, "Begining Trancemission   by   Ray Fulton", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(9, "Overture For The Dead   by   Ray Fulton", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(10, "Transmutation   by   Ray Fulton", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(11, "Stadium Wave (Platinum Mix)   by   Ray Fulton", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(7, "http://rayfulton.bandcamp.com/", "", null,			true,		Game1.Color_Title, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);

		    // Cover row with value 12. The track rows carry 13 to 16.
		    menu.addItem(12, "", "", game.albumCovers[4],	true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(13, "San Diego   by   Redshirt Theory", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(14, "Rattled Snake   by   Redshirt Theory", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(15, "The Redshirt Anthem   by   Redshirt Theory", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(16, "I Think It's Gonna Rain   by   Redshirt Theory", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(12, "www.facebook.com/RedshirtTheoryMusic", "", null,			true,		Game1.Color_Title, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);

		    // Cover row with value 18. The track rows carry 19 and 20.
		    menu.addItem(18, "", "", game.albumCovers[9],	true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(19, "Beast Mode Nation   by   vTone", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(20, "Syntax   by   vTone", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(18, "www.facebook.com/vtoneofficial", "", null,			true,		Game1.Color_Title, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);

		    // Cover row with value 21. The track rows carry 22 and 23.
		    menu.addItem(21, "", "", game.albumCovers[2],	true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(22, "Who Will Be There   by   Marlow", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(23, "Pillium   by   Marlow", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(21, "www.reverbnation.com/marlow", "", null,			true,		Game1.Color_Title, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);

		    // Cover row with value 24. Its single track row is 25.
		    menu.addItem(24, "", "", game.albumCovers[0],	true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(25, "Ambrient   by   Kadence (aka nova77)", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(24, "www.nova77.newgrounds.com", "", null,			true,		Game1.Color_Title, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);

		    // Cover row with value 26. Its single track row is 27.
		    menu.addItem(26, "", "", game.albumCovers[1],	true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(27, "AsymmetricGrind   by   nightowl/Daydream Anatomy", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(26, "http://daydreamanatomy.bandcamp.com", "", null,			true,		Game1.Color_Title, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);

		    // In this group the link row has value 31, the same as the track row. Resting on the
		    // link therefore plays the track too.
		    menu.addItem(30, "", "", game.albumCovers[5],	true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(31, "Smile Through The Stars   by   Glass Moth", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(31, "http://glassmoth.bandcamp.com/album/halcyon", "", null,			true,		Game1.Color_Title, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);

		    // Cover row with value 32. Its track row is 33.
		    menu.addItem(32, "", "", game.albumCovers[6],	true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(33, "Tendril   by   Neil Foster", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(32, "http://neilfoster.bandcamp.com", "", null,			true,		Game1.Color_Title, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);

		    // Cover row with value 34. Its track row is 35.
		    menu.addItem(34, "", "", game.albumCovers[7],	true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(35, "Typewriter   by   Dreams from Gin", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(34, "www.dreamsfromgin.com", "", null,			true,		Game1.Color_Title, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);

		    // Cover row with value 50. The track rows carry 51 and 52. Unlike the earlier groups,
		    // only one spacer follows the link row before the closing credits.
		    menu.addItem(50, "", "", game.albumCovers[11],	true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
		    menu.addItem(51, "The Lighthouse   by   Last Days of Lorca", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(52, "Clarity Master   by   Last Days of Lorca", "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(50, "http://lastdaysoflorca.com", "", null,			true,		Game1.Color_Title, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);

            // For any language other than English, three localized translation-credit rows and a
            // spacer are inserted before the closing credits.
            if (game.language != Enums.Elanguage.ElanguageEnglish)
            {
                menu.addItem(0, game.strings.LangCredit1, "", null, true, Game1.Color_Title, Game1.Color_Body);
                menu.addItem(0, game.strings.LangCredit2, "", null, true, Game1.Color_Body, Game1.Color_Body);
                menu.addItem(0, game.strings.LangCredit3, "", null, true, Game1.Color_Body, Game1.Color_Body);
                menu.addItem(0, "", "", null, true, Game1.Color_Title, null);
            }

            // The rest of the rows are plain text credits with value 0, so none of them can start
            // playback.
            menu.addItem(0, game.strings.creditsVideo1, "", null, true, Game1.Color_Title, Game1.Color_Body);
            menu.addItem(0, "Jon 'GreyFrame' Miles", "", null, true, Game1.Color_Body, Game1.Color_Body);
            menu.addItem(0, "", "", null, true, Game1.Color_Title, null);

			menu.addItem(0, game.strings.ThanksTo,		     "", null,			true,		Game1.Color_Title, Game1.Color_Body);
			menu.addItem(0, "Chris Dale",     "", null,			true,		Game1.Color_Body, Game1.Color_Body);
            menu.addItem(0, "Robin Hale",     "", null,			true,		Game1.Color_Body, Game1.Color_Body);
            menu.addItem(0, "Pat Young",       "", null,			true,		Game1.Color_Body, Game1.Color_Body);
            menu.addItem(0, "Tom Carter",          "", null,			true,		Game1.Color_Body, Game1.Color_Body);
            menu.addItem(0, game.strings.creditFans,      "", null, true, Game1.Color_Body, Game1.Color_Body);
			menu.addItem(0, game.strings.Thankyou,				 "", null,			true,		Game1.Color_Body, Game1.Color_Body);
		    menu.addItem(0, "", "", null,			true,		Game1.Color_Title,	null);
            menu.addItem(0, game.strings.SpecialThanksTo,       "", null, true, Game1.Color_Title, Game1.Color_Body);
            menu.addItem(0, "Ben Carter", game.strings.TestingAndFeedback, null, true, Game1.Color_Body, Game1.Color_Body);
            menu.addItem(0, "Leo Carter", game.strings.ForBeingGreat, null, true, Game1.Color_Body, Game1.Color_Body);
            // Shows B as Back on the button bar. This matches the back-button check in process.
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, game.strings.Back);
            // Restarting timer here makes the 0.5 input delay in process apply on every entry to
            // the screen, not only on the first one.
            timer = 0;
        }


        public void process()
        {
            // Both timers advance by the same per-frame step, so the 0.5 and 2 thresholds are
            // measured in the same units.
            timer += game.frameTimeX;
            trackTimer += game.frameTimeX;
		    // The menu is updated before the input guard, so it keeps responding during the first
		    // 0.5 while back and playback are held off.
		    menu.process();
            if (timer < 0.5f) { return; }

		    //back button
		    if (game.inputMgr.input[0].isBackPressed() == true)
		    {
			    // There is no return after switching mode, so the selection and playback checks
			    // below still run for the rest of this frame.
			    game.audioMgr.playUiBack();
			    game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
		    }

            // A change is seen only by comparing with menuIdx. Moving the selection resets the
            // dwell timer, so a track must be held for a full 2 units before it plays.
            if (menu.getSelectIdx() != menuIdx)
            {
                trackTimer = 0;
                // The selected row's number is cached once per change instead of being read every
                // frame.
                menuVal = menu.getSelectedItem().getVal();
                menuIdx = menu.getSelectIdx();
                // The A button is hidden because nothing here reads an A press. Playback comes
                // only from resting on a row.
                game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, false, "");
            }

            // Example: the selection moves to a row with value 9. trackTimer resets to 0, and once
            // it exceeds 2 the matching branch below runs. Rows with value 0 fail the menuVal >= 1
            // test and never reach the branches.
            if (trackTimer > 2 && menuVal >= 1)
            {
                // canPlay stays false when menuVal matches no branch, such as the cover and link
                // values 2, 7, 12, 70 or 72. In that case trackTimer is not reset, so this chain
                // is rechecked every frame until the selection moves.
                bool canPlay = false;
                CsongSave song = null;
                // These are separate ifs rather than an else-if chain. Each value is tested once
                // and every tested value is distinct, so at most one branch matches.
                if (menuVal == 3)
                {
                    // Each branch finds the song by its own title string and number and passes the
                    // result to getSongSave. The displayed row text is never used, so editing a
                    // row label does not change which song plays.
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Android Nation", 191));
                    canPlay = true;
                }
                if (menuVal == 4)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Enigma", 228));
                    canPlay = true;
                }
                if (menuVal == 5)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Take Kontrol", 184));
                    canPlay = true;
                }
                if (menuVal == 6)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Electro Injecto", 202));
                    canPlay = true;
                }
                if (menuVal == 8)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Beginning Trancemission", 231));
                    canPlay = true;
                }
                if (menuVal == 9)
                {
                    // The lookup title here differs from the text shown on the value 9 row. Only
                    // this string and number decide the match.
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Ouverture", 549));
                    canPlay = true;
                }
                if (menuVal == 10)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Transmutation", 239));
                    canPlay = true;
                }
                if (menuVal == 11)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Stadium Wave", 243));
                    canPlay = true;
                }
                if (menuVal == 13)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("San Diego (radio edit)", 279));
                    canPlay = true;
                }
                if (menuVal == 14)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Rattled Snake", 152));
                    canPlay = true;
                }
                if (menuVal == 15)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("The Redshirt Anthem", 286));
                    canPlay = true;
                }
                if (menuVal == 16)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("I Think It's Gonna Rain (revamped)", 255));
                    canPlay = true;
                }
                if (menuVal == 19)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Beast Mode", 259));
                    canPlay = true;
                }
                if (menuVal == 20)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Syntax", 216));
                    canPlay = true;
                }
                if (menuVal == 22)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Who Will Be There", 314));
                    canPlay = true;
                }
                if (menuVal == 23)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Pillium", 195));
                    canPlay = true;
                }
                if (menuVal == 25)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Ambrient", 121));
                    canPlay = true;
                }
                if (menuVal == 27)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("=AsymmetricGrind=", 181));
                    canPlay = true;
                }
                if (menuVal == 31)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Smile Through The Stars", 284));
                    canPlay = true;
                }
                if (menuVal == 33)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Tendril", 328));
                    canPlay = true;
                }
                if (menuVal == 35)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Typewriter", 111));
                    canPlay = true;
                }
                if (menuVal == 51)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("The Lighthouse", 214));
                    canPlay = true;
                }
                if (menuVal == 52)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Clarity Master", 168));
                    canPlay = true;
                }
                if (menuVal == 71)
                {
                    song = game.playerMgr.getSongSave(game.playerMgr.findSong("Mr. Bigshot", 219));
                    canPlay = true;
                }

                // song and canPlay are set together in every branch, so song has been assigned
                // whenever this block runs.
                if (canPlay == true)
                {
                    // The player starts from the song's saved score and percentComplete, as stored
                    // in the save record.
                    game.music.setCurrSong(song, song.score, song.percentComplete);
                    game.music.playSong();
                    // The volume is applied after playSong, using the game's master volume.
                    game.music.setMusicVolume(game.masterVolume);
                    game.achievementMgr.setVisitMusicWebsite();
                    // Setting trackTimer far below the threshold stops the same song from
                    // restarting every frame. At a step of about 1 per frame it could not pass 2
                    // again within any realistic stay. Moving the selection resets it to 0 and
                    // allows the next track.
                    trackTimer = -100000;
                }
            }
	    }

        public void draw()
        {
		    // The spectrum bands are drawn first so the menu renders on top of them.
		    game.pressStartUI.drawSpectrumBands();
            menu.draw();
        }
    }
}
